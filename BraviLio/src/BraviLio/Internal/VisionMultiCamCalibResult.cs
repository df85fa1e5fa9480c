/*
 * Mirrors the multi-camera calibration result and pairs it into Core form. Camera IDs and their
 * extrinsics arrive as two parallel native vectors, alongside one ground extrinsic.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionMultiCamCalibResult
  {
    public IntPtr camExtrinsicKeys;         /// Basalt.Vision.Internal.Tool.MultiCamCalibTool.Result
    public IntPtr camExtrinsicValues;       /// Basalt.Vision.Internal.Tool.MultiCamCalibTool.Result
    public VisionExtrinsic groundExtrinsic; /// Basalt.Vision.Internal.Tool.MultiCamCalibTool.Result

    public VisionMultiCamCalibResult()
    {
      camExtrinsicKeys = IntPtr.Zero;
      camExtrinsicValues = IntPtr.Zero;
      groundExtrinsic = new VisionExtrinsic();
    }

    public Core.MultiCamCalibResult ToMultiCamCalibResult()
    {
      var result = new Core.MultiCamCalibResult();
      var extArray = new PInvoke.VectorOfExtrinsic(camExtrinsicValues).ToArray();
      var idArray = new PInvoke.VectorOfString(camExtrinsicKeys).ToArray();
      // Pairs IDs and extrinsics by index up to the length of the shorter vector, so 3 IDs with 2
      // extrinsics yield 2 entries and the third ID is dropped.
      for (int i = Math.Min(idArray.Length, extArray.Length), j = 0; j < i; j++)
      {
        var camExt = new Core.ExtrinsicWithID();
        camExt.CameraID = idArray[j];
        camExt.ExtrinsicData = extArray[j].ToExtrinsics();
        result.CamExtrinsic.Add(camExt);
      }
      result.GroundExtrinsic = groundExtrinsic.ToExtrinsics();
      return result;
    }
  }
}
