/*
 * Holds one caliper's center coordinates and angle, along with the WPF ellipse and rectangle
 * shapes drawn for it.
 */
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components;

// 卡尺 信息
public class CaliperInfo
{
    // 卡尺中心位置
    public double CenterX { get; set; }
    public double CenterY { get; set; }
    // 卡尺角度
    public double Angle { get; set; }
    // 中心位置
    public Ellipse CenterEllipse { get; set; }
    // 卡尺几何信息
    public Rectangle CaliperRectangle { get; set; }
}
