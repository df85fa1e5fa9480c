/*
 * Measures the angle between two 2D lines through App.Measurement.AngleLineLine. The input image
 * must be present and non-empty for the run to proceed, even though the measurement itself only
 * reads LineA and LineB.
 */
using BraviLio.Core;

namespace BraviLio.Tool;

/// <summary>
///     2D两直线之间的夹角
/// </summary>
[Serializable]
public class AngleLineLineTool : ToolBase
{
    public AngleLineLineTool() : base(null)
    {
        InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
        InputPins.Add(new ToolPin("LineA", nameof(LineA)));
        InputPins.Add(new ToolPin("LineB", nameof(LineB)));

        OutputPins.Add(new ToolPin("Angle", nameof(Angle)));
        // The default lines, through (100,100) and (200,200) with second arguments 0.0 and 45.0,
        // give the tool non-null inputs when nothing is connected.
        LineA = new Line2d(new Point2d(100, 100), 0.0);
        LineB = new Line2d(new Point2d(200, 200), 45.0);
    }

    [PinType(PinType.Input)]
    [field: NonSerialized]
    public VisionImage InputImage { get; set; }

    /// <summary>
    /// 直线A
    /// </summary>
    [PinType(PinType.Input)]
    public Line2d LineA { get; set; }

    /// <summary>
    /// 直线B
    /// </summary>
    [PinType(PinType.Input)]
    public Line2d LineB { get; set; }

    /// <summary>
    ///  直线之间的夹角
    /// </summary>
    [PinType(PinType.Output)]
    public double Angle { get; set; }

    protected override ToolRunStatus InternalRun()
    {
        //InputImage为空 返回错误
        Log.LogShow("AngleLineLineTool InternalRunAsync Run", LogLevel.Info, IsShowInUi: true);
        var result = new ToolRunStatus();
        // On a missing or empty image the run returns Warning and leaves Angle at whatever the
        // previous successful run produced.
        if (InputImage == null || InputImage.Empty())
        {
            result.Message = "输入图像为空";
            result.Result = RunResult.Warning;
            return result;
        }

        var lineA = LineA;
        var lineB = LineB;
        Angle = App.Measurement.AngleLineLine(lineA, lineB);
        result.Message = "";
        result.Result = RunResult.Success;
        return result;
    }
}
