/*
 * Mirrors the volume calculator's native result, a volume plus a three-axis bounding box, and
 * copies it into Core form. Both start at -1, so a record that native code never writes reads as
 * -1 throughout.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionDepthImageVolumeCalculatorToolResult
  {
    public double volume;
    public VisionVec3d boundingBox;

    public VisionDepthImageVolumeCalculatorToolResult()
    {
      volume = -1.0;
      boundingBox = new VisionVec3d(-1.0, -1.0, -1.0);
    }

    public Core.DepthImageVolumeCalculatorResult ToDepthImageVolumeCalculatorToolResult()
    {
      return new Core.DepthImageVolumeCalculatorResult
      {
        Volume = volume,
        BoundingBox = boundingBox.ToVec3d()
      };
    }
  }

}
