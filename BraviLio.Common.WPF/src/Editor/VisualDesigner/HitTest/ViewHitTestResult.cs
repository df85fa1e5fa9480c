/*
 * Result of a designer hit test: the visual that was hit, the adorner panel it lies in (if any)
 * and the visual object it belongs to (if any).
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Editor.VisualDesigner.Adorners;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.HitTest;

/// <summary>
/// ElementSelection lets Left-Alt step through stacked elements; Default does not.
/// </summary>
public enum HitTestType
{
	Default,
	ElementSelection,
}

public class ViewHitTestResult
{
	public static readonly ViewHitTestResult NoHit = new ViewHitTestResult(null);

	public Visual VisualHit { get; }
	public AdornerPanel AdornerHit { get; set; }
	public VisualObject VisualObjectHit { get; set; }

	public ViewHitTestResult(Visual visualHit)
	{
		VisualHit = visualHit;
	}
}
