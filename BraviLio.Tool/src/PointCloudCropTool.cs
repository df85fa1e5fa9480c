using BraviLio.Core;

namespace BraviLio.Tool;
[Serializable]
/// <summary>
///   An executive tool that computes a boundary box cropping on a point cloud.
/// </summary>
public class PointCloudCropTool : Tool3D
{
    /// <summary>
    ///   Input point cloud
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public PointCloud? InputPointCloud { get; set; } = null;

    /// <summary>
    ///   Hints whether or not return the inverted result of the cropping.
    /// </summary>
    [PinType(PinType.Input)]
    public bool Invert { get; set; }

    /// <summary>
    /// Cropped point cloud using oriented boundary box
    /// </summary>
    [PinType(PinType.Input)]
    public OrientedBoundingBox3d CropBox { get; set; } = new OrientedBoundingBox3d(new Pose3d(), new Size3d(200, 100, 50));

    /// <summary>
    ///   Output cropped point cloud.
    /// </summary>
    [PinType(PinType.Output)]
    [field: NonSerialized]
    public PointCloud? OutputPointCloud { get; set; }


    public PointCloudCropTool() : base()
    {
        InputPins.Add(new ToolPin("InputPointCloud", "InputPointCloud"));
        InputPins.Add(new ToolPin("CropBox", "CropBox"));
        OutputPins.Add(new ToolPin("OutputPointCloud", "OutputPointCloud"));
    }

    protected override ToolRunStatus InternalRun()
    {
        if (InputPointCloud == null)
            return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Error };

        if (CropBox == null)
            return new ToolRunStatus() { Message = "Oriented bounding box is null", Result = RunResult.Error };

        if (CropBox.Volume <= 0) //error when box sizes are set to 0
            return new ToolRunStatus() { Message = "Oriented bounding volume is not valid (less or equal 0)", Result = RunResult.Error };

        OutputPointCloud = InputPointCloud.Crop(CropBox, Invert);
        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }
}
