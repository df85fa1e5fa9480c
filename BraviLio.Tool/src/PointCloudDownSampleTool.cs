using BraviLio.Core;
using BraviLio.App;

namespace BraviLio.Tool;

[Serializable]
/// <summary>
///   An executive tool that performs down sampling on a point cloud. Down sampling
///   on a point cloud is a preliminary data processing step.
/// </summary>
public class PointCloudDownSampleTool : Tool3D
{
    /// <summary>
    ///   Input point cloud
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public PointCloud? InputPointCloud { get; set; }

    /// <summary>
    ///   Specify the down sample method type to be performed.
    /// </summary>
    [PinType(PinType.Input)]
    public DownSampleMethodType DownSampleMethod { get; set; }
    public enum DownSampleMethodType
    {
        Voxel,
        Uniform,
        Random,
        FarthestPoint
    };

    /// <summary>
    ///   Voxel size to be applied in down sampling if Voxel mode is selected.
    /// </summary>
    [PinType(PinType.Input)]
    public double VoxelSize { get; set; } = 5;

    /// <summary>
    ///   Number of points to be sampled among one hundred points.
    ///   (0~100)
    /// </summary>
    [PinType(PinType.Input)]
    public int EveryPoints { get; set; } = 5;

    /// <summary>
    ///   Ratio of the sample to be down sampled.
    ///   (0,1)
    /// </summary>
    [PinType(PinType.Input)]
    public double SamplingRatio { get; set; } = 0.1;

    /// <summary>
    ///   Number of points to be down sampled.
    ///   (1,999999)
    /// </summary>
    [PinType(PinType.Input)]
    public int NumSamples { get; set; } = 200;
    /// <summary>
    ///   Output down sampled point cloud.
    /// </summary>
    [PinType(PinType.Output)]
    [field: NonSerialized]
    public PointCloud? OutputPointCloud { get; set; }

    public PointCloudDownSampleTool() : base()
    {
        InputPins.Add(new ToolPin("InputPointCloud", "InputPointCloud"));

        OutputPins.Add(new ToolPin("OutputPointCloud", "OutputPointCloud"));
    }

    protected override ToolRunStatus InternalRun()
    {
        if (InputPointCloud == null)
            return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Error };

        switch (DownSampleMethod)
        {
            case DownSampleMethodType.Voxel:
                OutputPointCloud = PointCloudDownSampler.DownSampleWithVoxelMode(InputPointCloud, VoxelSize);
                break;
            case DownSampleMethodType.Uniform:
                OutputPointCloud = PointCloudDownSampler.DownSampleWithUniformMode(InputPointCloud, EveryPoints);
                break;
            case DownSampleMethodType.Random:
                OutputPointCloud = PointCloudDownSampler.DownSampleWithRandomMode(InputPointCloud, SamplingRatio);
                break;
            case DownSampleMethodType.FarthestPoint:
                OutputPointCloud = PointCloudDownSampler.DownSampleWithFarthestPointMode(InputPointCloud, NumSamples);
                break;
            default:
                throw new VisionException(-1, "Invalid DownSampleMethodType");
        }

        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }

    protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default)
    {
        if (InputPointCloud == null)
            return new ToolRunStatus() { Message = "Input point cloud is null", Result = RunResult.Error };

        OutputPointCloud = await Task.Run(() =>
        {
            switch (DownSampleMethod)
            {
                case DownSampleMethodType.Voxel:
                    return PointCloudDownSampler.DownSampleWithVoxelMode(InputPointCloud, VoxelSize);
                case DownSampleMethodType.Uniform:
                    return PointCloudDownSampler.DownSampleWithUniformMode(InputPointCloud, EveryPoints);
                case DownSampleMethodType.Random:
                    return PointCloudDownSampler.DownSampleWithRandomMode(InputPointCloud, SamplingRatio);
                case DownSampleMethodType.FarthestPoint:
                    return PointCloudDownSampler.DownSampleWithFarthestPointMode(InputPointCloud, NumSamples);
                default:
                    throw new VisionException(-1, "Invalid DownSampleMethodType");
            }
        });

        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }
}
