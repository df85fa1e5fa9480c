/*
 * Computes the angle between two 3D lines for the tool pipeline. The constructor registers the two
 * line input pins and the angle output pin. InternalRun checks both lines with Util.Is3DLine
 * before handing them to Measurement3d.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool;

/// <summary>
///     3D两条直线之间的夹角
/// </summary>
[Serializable]
public class Angle3dLine3dLine3dTool : Tool3D
{
    public Angle3dLine3dLine3dTool() : base(null)
    {
        InputPins.Add(new ToolPin("LineA", nameof(LineA)));
        InputPins.Add(new ToolPin("LineB", nameof(LineB)));
        OutputPins.Add(new ToolPin("Angle", nameof(Angle)));
    }

    [PinType(PinType.Input)]
    public Line3d LineA { get; set; } = new();

    [PinType(PinType.Input)]
    public Line3d LineB { get; set; } = new();

    [PinType(PinType.Output)]
    public double Angle { get; set; }
    protected override ToolRunStatus InternalRun()
    {
        // Reset first so a rejected input leaves NaN on the output pin rather than the previous
        // run's angle.
        Angle = double.NaN;
        if (!Util.Is3DLine(LineA) || !Util.Is3DLine(LineB))
        {
            return new ToolRunStatus {Message = "LineA或者LineB不能构成一条直线", Result = RunResult.Warning};
        }

        Angle = Measurement3d.AngleLine3dLine3d(LineA, LineB);
        return new ToolRunStatus {Message = "", Result = RunResult.Success};
    }
}
