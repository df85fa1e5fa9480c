using BraviLio.Core;

namespace BraviLio.Tool;
[Serializable]
/// <summary>
///   An executive tool that computes the boundary boxes and bounding volumes.
///   of the point clouds.
/// </summary>
public class PointCloudBoundingBoxTool : Tool3D
{
    /// <summary>
    ///   Input point cloud
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public PointCloud? InputPointCloud { get; set; }

    /// <summary>
    ///   Normal vector to the constraint plane. This empty Vector3d means unconstrained.The
    ///   OBB estimation under plane constraint often results in oriented boxes that can only
    ///   be rotated along a specific axis. One typical use case is to fit an oriented
    ///   bounding box on a car on the floor plane (our up axis will be a unit Z),and therefore
    ///   the oriented box is only aligned with the Z axis. Another
    ///   example would be a door hanging on the wall: our up axis will point in the front
    ///   direction of the car.
    /// </summary>
    [PinType(PinType.Input)]
    public Vec3d ConstraintPlaneNormal { get; set; } = new Vec3d(0, 0, 0);

    /// <summary>
    ///   Output boundary volume.
    /// </summary>
    [PinType(PinType.Output)]
    public BoundingBox3d BoundingBox { get; set; } = new BoundingBox3d();

    /// <summary>
    ///   Output oriented bounding volume.
    /// </summary>
    [PinType(PinType.Output)]
    public OrientedBoundingBox3d OrientedBoundingBox { get; set; } = new OrientedBoundingBox3d();

    public PointCloudBoundingBoxTool() : base()
    {
        InputPins.Add(new ToolPin("InputPointCloud", "InputPointCloud"));

        OutputPins.Add(new ToolPin("BoundingBox", "BoundingBox"));
        OutputPins.Add(new ToolPin("OrientedBoundingBox", "OrientedBoundingBox"));
    }

    protected override ToolRunStatus InternalRun()
    {
        if (InputPointCloud == null)
            return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Error };

        BoundingBox = InputPointCloud.BoundingBox();
        OrientedBoundingBox = InputPointCloud.OrientedBoundingBox(ConstraintPlaneNormal);
        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }
}
