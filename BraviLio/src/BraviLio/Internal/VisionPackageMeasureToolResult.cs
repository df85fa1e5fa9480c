/*
 * Holds two native package-measure layouts: a background record built from managed data to pass
 * inward, and the full measurement record read back and expanded into a Core.PackageMeasureResult.
 * The second record reaches its per-package results through a native vector pointer.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  // C# 구조체 레이아웃이 C/C++ 레이아웃과 일치하지 않을 수 있다. (관련) https://stackoverflow.com/questions/39713374/c-sharp-struct-size-different-than-in-c-c-plus
  // 따라서 부정합 발생 시 C 구조체 레벨에서 4바이트 정렬을 시도해볼 것.

  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionBgResult
  {
    internal VisionPlane bgPlane;									/// BraviLio.Internal.Tool.PackageMeasure::bgPlane
    internal IntPtr bgDepth;										/// BraviLio.Internal.Tool.PackageMeasure::bgDepth
    internal IntPtr bgColor;										/// BraviLio.Internal.Tool.PackageMeasure::bgColor

    public VisionBgResult()
    {
      bgPlane = new VisionPlane();
      bgDepth = IntPtr.Zero;
      bgColor = IntPtr.Zero;
    }

    /// <summary>
    /// Copies the four plane coefficients A to D one by one and takes each image's native handle. A
    /// null BgDepth or BgColor becomes IntPtr.Zero, so native code receives a zero pointer instead
    /// of an image.
    /// </summary>
    public VisionBgResult(Core.EvrinexBgResult result)
    {
      bgPlane = new VisionPlane
      {
        A = result.BgPlane.A,
        B = result.BgPlane.B,
        C = result.BgPlane.C,
        D = result.BgPlane.D,
      };

      bgDepth = result.BgDepth?.NativeImage() ?? IntPtr.Zero;
      bgColor = result.BgColor?.NativeImage() ?? IntPtr.Zero;
    }

    /// <summary>
    /// Copies the plane and clones both images, so the result stays valid after
    /// BgBuilder_clearBgResult frees the native ones. A zero pointer becomes a null image.
    /// </summary>
    public Core.EvrinexBgResult ToEvrinexBgResult()
    {
      return new Core.EvrinexBgResult
      {
        BgPlane = bgPlane.ToPlane3d(),
        BgDepth = bgDepth == IntPtr.Zero ? null : new Core.VisionImage(bgDepth, true),
        BgColor = bgColor == IntPtr.Zero ? null : new Core.VisionImage(bgColor, true),
      };
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  internal struct Result_C
  {
    internal VisionExtrinsic C;																/// BraviLio.Internal.Tool.PackageMeasure::C
    internal VisionPoint2d scaleXY;															/// BraviLio.Internal.Tool.PackageMeasure::scaleXY
    /// <summary>
    /// Inline array of exactly four points in the native layout; the constructor allocates it so
    /// the conversion loop below always sees four entries.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 4)]
    internal VisionPoint2d[] projSafeVerts;													/// BraviLio.Internal.Tool.PackageMeasure::projSafeVerts
    internal VisionPlane bgPlane;															/// BraviLio.Internal.Tool.PackageMeasure::bgPlane
    internal VisionSize2i depthSize;														/// BraviLio.Internal.Tool.PackageMeasure::depthSize
    internal IntPtr frontDepthMask;															/// BraviLio.Internal.Tool.PackageMeasure::frontDepthMask
    internal IntPtr frontDepthImage;														/// BraviLio.Internal.Tool.PackageMeasure::frontDepthImage
    internal IntPtr vec;																	/// BraviLio.Internal.Tool.PackageMeasure::vec

    public Result_C()
    {
      C = new VisionExtrinsic();
      scaleXY = new VisionPoint2d();
			projSafeVerts = new VisionPoint2d[4];
			bgPlane = new VisionPlane();
      depthSize = new VisionSize2i();
      frontDepthMask = IntPtr.Zero;
      frontDepthImage = IntPtr.Zero;
      vec = IntPtr.Zero;
    }

    /// <summary>
    /// Converts each nested struct through its own method and wraps both depth pointers as
    /// Core.VisionImage objects. It reads the vec pointer as a vector of
    /// VisionPackageMeasureSingleResult records and converts each in turn, so Vec keeps the native
    /// order.
    /// </summary>
    public Core.PackageMeasureResult ToPackageMeasureResult()
    {
      var result = new Core.PackageMeasureResult();

      result.C = C.ToExtrinsics();
      result.ScaleXY = scaleXY.ToPoint2d();
      for (int i = 0; i < projSafeVerts.Length; ++i)
        result.ProjSafeVerts.Add(projSafeVerts[i].ToPoint2d());
      result.BgPlane = bgPlane.ToPlane3d();
      result.DepthSize = depthSize.ToSize2i();
      result.FrontDepthMask = new Core.VisionImage(frontDepthMask, true);
      result.FrontDepthImage = new Core.VisionImage(frontDepthImage, true);
      var measureResults = new PInvoke.VectorOfSingleResult(vec).ToArray();
      for (int i = 0; i < measureResults.Length; ++i)
        result.Vec.Add(measureResults[i].ToPackageMeasureSingleResult());

      return result;
    }
  }
}
