/*
 * Computes the direction angle of the segment from StartPoint to EndPoint. AngleUtil.GetAngle
 * takes the raw coordinates, and AngleUtil.GetAngle180 reduces that angle before it is published
 * on the Angle pin. Like the line tool, it refuses to run without a non-empty input image.
 */
using BraviLio.Core;

namespace BraviLio.Tool;

/// <summary>
///     2D两点之间的夹角
/// </summary>
[Serializable]
public class AnglePointPointTool : ToolBase
{
    public AnglePointPointTool() : base(null)
    {
        InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
        InputPins.Add(new ToolPin("StartPoint", nameof(StartPoint)));
        InputPins.Add(new ToolPin("EndPoint", nameof(EndPoint)));

        OutputPins.Add(new ToolPin("Angle", nameof(Angle)));

        StartPoint = new Point2d {X = 10, Y = 10};
        EndPoint = new Point2d {X = 30, Y = 40};
    }

    [PinType(PinType.Input)]
    [field: NonSerialized]
    public VisionImage InputImage { get; set; }

    [PinType(PinType.Input)]
    public Point2d StartPoint { get; set; }

    [PinType(PinType.Input)]
    public Point2d EndPoint { get; set; }

    /// <summary>
    /// Angle is not serialized, so a deserialized tool reports 0 until it runs again.
    /// </summary>
    [field: NonSerialized]
    [PinType(PinType.Output)]
    public double Angle { get; set; }

    protected override ToolRunStatus InternalRun()
    {
        var result = new ToolRunStatus();
        // A missing or empty image yields Warning with Angle left unchanged.
        if (InputImage == null || InputImage.Empty())
        {
            result.Message = "输入图像为空";
            result.Result = RunResult.Warning;

            return result;
        }

        var angle = AngleUtil.GetAngle(StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y);
        Angle = AngleUtil.GetAngle180(angle);
        result.Message = "";
        result.Result = RunResult.Success;
        return result;
    }
}
