/*
 * Base of the controls that draw over an image (graphics editor, ROI rectangles, package
 * measurement): the derived class lays its shapes out again in ReDraw, which also runs whenever
 * the control's size changes.
 */
namespace BraviLio.Common.WPF.Core.Base;

using System.Windows.Controls;

public abstract class DrawingControl : UserControl
{
    protected DrawingControl()
    {
        SizeChanged += (sender, e) => ReDraw();
    }

    /// <summary>
    /// 按当前尺寸重新绘制
    /// </summary>
    public abstract void ReDraw();
}
