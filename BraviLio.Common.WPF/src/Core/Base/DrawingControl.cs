/*
 * Base of the controls that draw over an image. ReDraw runs whenever the control's size changes,
 * so subclasses recompute their scale and geometry there.
 */
using System.Windows.Controls;

namespace BraviLio.Common.WPF.Core.Base;

public class DrawingControl : ContentControl
{
    public DrawingControl()
    {
        SizeChanged += (s, e) => ReDraw();
    }

    public virtual void ReDraw()
    {
    }
}
