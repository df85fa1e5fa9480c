using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool;

[Serializable]
/// <summary>
///   An executive tool that removes a specified point or points in a point cloud.
/// </summary>
public class PointCloudPointRemoveTool : Tool3D
{
    /// <summary>
    ///   Input point cloud
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public PointCloud? InputPointCloud { get; set; }

    /// <summary>
    ///   Specify the remove method type to be performed.
    /// </summary>
    [PinType(PinType.Input)]
    public RemoveMethodType RemoveMethod { get; set; }
    public enum RemoveMethodType
    {
        Duplicate,
        NonFinite,
        RadiusOutlier,
        StaticsticalOutlier
    };

    /// <summary>
    /// A boolean field: remove points with NaN values.
    /// </summary>
    [PinType(PinType.Input)]
    public bool RemoveNaN { get; set; } = true;

    /// <summary>
    /// A boolean field: remove points with infinite value.
    /// </summary>
    [PinType(PinType.Input)]
    public bool RemoveInfinite { get; set; } = true;

    /// <summary>
    /// Number of points a point must have within a specified radius.
    /// </summary>
    [PinType(PinType.Input)]
    public int NbPoints { get; set; } = 10;

    /// <summary>
    /// The radius of sphere that will determine which points are neighbouring.
    /// This is only used in outlier remove by radius mode. In other mode, this field is not in use.
    /// </summary>
    [PinType(PinType.Input)]
    public double SearchRadius { get; set; } = 5;

    /// <summary>
    /// The number of points from which to calculate the distance to.
    /// </summary>
    [PinType(PinType.Input)]
    public int NbNeighbors { get; set; } = 10;

    /// <summary>
    /// A multiplier threshold that controls how many allowed values a point must have.
    /// If it has fewer values, then this point will be considered as an outlier point.
    /// </summary>
    [PinType(PinType.Input)]
    public double StdRatio { get; set; } = 0.5;

    /// <summary>
    ///   Output removed point cloud.
    /// </summary>
    [PinType(PinType.Output)]
    [field: NonSerialized]
    public PointCloud? OutputPointCloud { get; set; }

    public PointCloudPointRemoveTool() : base()
    {
        InputPins.Add(new ToolPin("InputPointCloud", "InputPointCloud"));
        OutputPins.Add(new ToolPin("OutputPointCloud", "OutputPointCloud"));
    }

    protected override ToolRunStatus InternalRun()
    {
        if (InputPointCloud == null)
            return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Error };

        switch (RemoveMethod)
        {
            case RemoveMethodType.Duplicate:
                OutputPointCloud = PointCloudPointRemover.RemovePointWithDuplicateMode(InputPointCloud);
                break;
            case RemoveMethodType.NonFinite:
                OutputPointCloud = PointCloudPointRemover.RemovePointWithNonFiniteMode(InputPointCloud, RemoveNaN, RemoveInfinite);
                break;
            case RemoveMethodType.RadiusOutlier:
                OutputPointCloud = PointCloudPointRemover.RemovePointWithRadiusOutlierMode(InputPointCloud, NbPoints, SearchRadius);
                break;
            case RemoveMethodType.StaticsticalOutlier:
                OutputPointCloud = PointCloudPointRemover.RemovePointWithStaticsticalOutlierMode(InputPointCloud, NbNeighbors, StdRatio);
                break;
            default:
                throw new VisionException(-1, "Invalid RemoveMethodType");
        }

        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }
}
