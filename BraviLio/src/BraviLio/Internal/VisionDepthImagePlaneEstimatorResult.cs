/*
 * Mirrors the plane estimator's native result and copies it into a
 * Core.DepthImagePlaneEstimatorResult, with the normal and plane converted through their own
 * methods.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionDepthImagePlaneEstimatorResult
  {
    public Int32 num;                 /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::Num
    public double sd;                 /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::SD
    public double offSet;             /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::OffSet
    public double tilt;               /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::Tilt
    public double rotation;           /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::Rotation
    public VisionVec3d normal;        /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::Normal
    public VisionPlane plane;         /// Basalt.Vision.Internal.Tool.DepthImagePlaneEstimatorTool::Plane

    /// <summary>
    /// num and sd start at -1, while offset, tilt and rotation start at 0, so an unfilled record
    /// converts with Num -1 and RMSE -1.
    /// </summary>
    public VisionDepthImagePlaneEstimatorResult()
    {
      num = -1;
      sd = -1.0;
      offSet = 0;
      tilt = 0;
      rotation = 0;
      normal = new VisionVec3d();
      plane = new VisionPlane();
    }

    /// <summary>
    /// The native sd field is exposed as RMSE; all other fields keep their names.
    /// </summary>
    public Core.DepthImagePlaneEstimatorResult ToDepthImagePlaneEstimatorResult()
    {
      return new Core.DepthImagePlaneEstimatorResult
      {
        Num = num,
        RMSE = sd,
        OffSet = offSet,
        Tilt = tilt,
        Rotation = rotation,
        Normal = normal.ToVec3d(),
        Plane = plane.ToPlane3d()
      };
    }
  }
}
