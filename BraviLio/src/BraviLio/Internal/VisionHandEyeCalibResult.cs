/*
 * Wraps the hand-eye calibration's single native extrinsic and converts it through ToExtrinsics
 * into a Core.HandEyeCalibResult.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionHandEyeCalibResult
  {
    public VisionExtrinsic Ex; /// Basalt.Vision.Internal.Tool.HandEyeCalibration2.Result.Ex

    public VisionHandEyeCalibResult()
    {
      Ex = new VisionExtrinsic();
    }

    public Core.HandEyeCalibResult ToHandEyeResult()
    {
      var result = new Core.HandEyeCalibResult();
      result.Ex = Ex.ToExtrinsics();
      return result;
    }
  }
}
