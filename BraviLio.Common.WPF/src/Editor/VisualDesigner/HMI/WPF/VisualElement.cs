/*
 * One built WPF element of the HMI with the visual object it came from, and how children are
 * added to it and laid out in it (null when it takes no children).
 */
using System.Windows;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.HMI.WPF;

public delegate void AddVisualChildElement(VisualElement element, VisualElement child);

public delegate void LayoutVisualChildElement(VisualElement element, VisualElement child);

public struct VisualElement
{
	public VisualObject visualObject;
	public FrameworkElement element;
	public AddVisualChildElement addVisualChild;
	public LayoutVisualChildElement layoutVisualChild;
}
