using BraviLio.Core;

namespace BraviLio.Tool;

[Serializable]
/// <summary>
///   An executive tool that receives two point cloud references as input(the first and second)
///   and outputs the concatenation of the two clouds.
/// </summary>
public class PointCloudMergeTool : Tool3D
{
    /// <summary>
    ///   Input point cloud1
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public PointCloud? InputPointCloud1 { get; set; }

    /// <summary>
    ///   Input point cloud2
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public PointCloud? InputPointCloud2 { get; set; }

    /// <summary>
    ///   Output merged point cloud.
    /// </summary>
    [PinType(PinType.Output)]
    [field: NonSerialized]
    public PointCloud? MergedPointCloud { get; set; }

    public PointCloudMergeTool() : base()
    {
        InputPins.Add(new ToolPin("InputPointCloud1", "InputPointCloud1"));
        InputPins.Add(new ToolPin("InputPointCloud2", "InputPointCloud2"));

        OutputPins.Add(new ToolPin("MergedPointCloud", "MergedPointCloud"));
    }

    protected override ToolRunStatus InternalRun()
    {
        if (InputPointCloud1 == null || InputPointCloud2 == null)
            return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Error };

        MergedPointCloud = InputPointCloud1.Append(InputPointCloud2);
        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }
}
