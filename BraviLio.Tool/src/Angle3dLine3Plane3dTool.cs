/*
 * Measurement tool with a 3D line and a plane as input pins and the angle between them as its
 * output pin. Each run resets Angle to NaN. It returns a warning when the line input does not form
 * a line; otherwise it computes the angle with Measurement3d.AngleLine3Plane3d.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool;

/// <summary>
///     3D直线和平面直线之间的夹角
/// </summary>
[Serializable]
public class Angle3dLine3Plane3dTool : Tool3D
{
    public Angle3dLine3Plane3dTool() : base(null)
    {
        InputPins.Add(new ToolPin("Line", nameof(Line)));
        InputPins.Add(new ToolPin("Plane", nameof(Plane)));
        OutputPins.Add(new ToolPin("Angle", nameof(Angle)));
        // The defaults give the tool usable inputs before any pin is wired.
        Plane = new Plane3d(0, 0, 1, 1);
        Line = new Line3d();
    }

    [PinType(PinType.Input)]
    public Line3d Line { get; set; }

    [PinType(PinType.Input)]
    public Plane3d Plane { get; set; }

    /// <summary>
    ///     直线和平面之间的夹角
    /// </summary>
    [PinType(PinType.Output)]
    public double Angle { get; set; }

    /// <summary>
    /// 预览的平面大小
    /// </summary>
    public Size2d PreviewSize { get; set; } = new(ToolsDefine.DefaultPlanePreviewSize,
        ToolsDefine.DefaultPlanePreviewSize);

    protected override ToolRunStatus InternalRun()
    {
        // Reset first so that a run ending in the warning leaves NaN instead of the previous
        // angle.
        Angle = double.NaN;
        if (!Util.Is3DLine(Line))
        {
            return new ToolRunStatus {Message = "Line不能构成一条直线", Result = RunResult.Warning};
        }

        Angle = Measurement3d.AngleLine3Plane3d(Line, Plane);
        return new ToolRunStatus {Message = "", Result = RunResult.Success};
    }
}
