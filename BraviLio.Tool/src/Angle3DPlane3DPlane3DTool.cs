/*
 * Computes the angle between two 3D planes. The constructor registers two plane inputs and an
 * angle output, and seeds both planes with defaults. InternalRun passes the planes straight to
 * Measurement3d without validating them. PreviewSizeA and PreviewSizeB are plain settings that the
 * run does not read.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool;

/// <summary>
///     3D两个平面之间的夹角
/// </summary>
[Serializable]
public class Angle3dPlane3dPlane3dTool : Tool3D
{
    public Angle3dPlane3dPlane3dTool() : base(null)
    {
        InputPins.Add(new ToolPin("PlaneA", nameof(PlaneA)));
        InputPins.Add(new ToolPin("PlaneB", nameof(PlaneB)));

        OutputPins.Add(new ToolPin("Angle", nameof(Angle)));

        // The two default planes differ only in the sign of the third constructor argument, so a
        // fresh tool has inputs before anything is wired.
        Plane3d planeA = new(0, 0, 1, 1);
        Plane3d planeB = new(0, 0, -1, 1);
        PlaneA = planeA;
        PlaneB = planeB;
    }

    /// <summary>
    ///     平面A
    /// </summary>
    [PinType(PinType.Input)]
    public Plane3d PlaneA { get; set; }

    /// <summary>
    ///     平面B
    /// </summary>
    [PinType(PinType.Input)]
    public Plane3d PlaneB { get; set; }

    /// <summary>
    ///     两个面之间的夹角
    /// </summary>
    [PinType(PinType.Output)]
    public double Angle { get; set; }

    /// <summary>
    /// 预览的平面A大小
    /// </summary>
    public Size2d PreviewSizeA { get; set; } = new(ToolsDefine.DefaultPlanePreviewSize,
        ToolsDefine.DefaultPlanePreviewSize);

    /// <summary>
    /// 预览的平面B大小
    /// </summary>
    public Size2d PreviewSizeB { get; set; } = new(ToolsDefine.DefaultPlanePreviewSize,
        ToolsDefine.DefaultPlanePreviewSize);

    protected override ToolRunStatus InternalRun()
    {
        Angle = double.NaN;
        Angle = Measurement3d.AnglePlane3dPlane3d(PlaneA, PlaneB);
        return new ToolRunStatus {Message = "", Result = RunResult.Success};
    }
}
