/*
 * Mirrors one native package-measure record field for field so the marshaller can copy it in
 * sequential order, then turns it into a Core.PackageMeasureSingleResult. The parameterless
 * constructor gives every nested struct and every four-point array a value. The conversion then
 * reads those fixed-size arrays back into the result's lists, so both steps depend on the arrays
 * being non-null.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  // C# 구조체 레이아웃이 C/C++ 레이아웃과 일치하지 않을 수 있다. (관련) https://stackoverflow.com/questions/39713374/c-sharp-struct-size-different-than-in-c-c-plus
  // 따라서 부정합 발생 시 C 구조체 레벨에서 4바이트 정렬을 시도해볼 것.

  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionPackageMeasureSingleResult
  {
    public int type;                                  /// EvrinexTypes.PackageMeasureMethods::Items
    public VisionRRect rBoundingRect;                /// BraviLio.Internal.Tool.PackageMeasure.Single::rBoundingRect
    public VisionRRect rOptimizedRect;               /// BraviLio.Internal.Tool.PackageMeasure.Single::rOptimizedRect
    public VisionVec3d boundingSize;                 /// BraviLio.Internal.Tool.PackageMeasure.Single::boundingSize
    public VisionVec3d optimizedSize;                /// BraviLio.Internal.Tool.PackageMeasure.Single::optimizedSize
    public double integeralVolume;                  /// BraviLio.Internal.Tool.PackageMeasure.Single::integeralVolume
    public VisionVec4d safeDistance;                 /// BraviLio.Internal.Tool.PackageMeasure.Single::safeDistance
    public double frontSd;                          /// BraviLio.Internal.Tool.PackageMeasure.Single::frontSd
    /// <summary>
    /// ByValArray with SizeConst 4 lays the four points inline in the record rather than behind a
    /// pointer. This field and the four like it below each take four point slots, and the managed
    /// array must hold exactly four entries when marshalled to native.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 4)]
    public VisionPoint2d[] verts;                    /// BraviLio.Internal.Tool.PackageMeasure.Single::verts
    public double headAngleH2L;                     /// BraviLio.Internal.Tool.PackageMeasure.Single::headAngleH2L
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 4)]
    public VisionPoint2d[] pixelPoints;              /// BraviLio.Internal.Tool.PackageMeasure.Single::pixelPoints
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 4)]
    public VisionPoint2d[] pixelPointsRGB;           /// BraviLio.Internal.Tool.PackageMeasure.Single::pixelPointsRGB
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 4)]
    public VisionPoint2d[] pixelPointsProj;          /// BraviLio.Internal.Tool.PackageMeasure.Single::pixelPointsProj
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = 4)]
    public VisionPoint2d[] realPoints;               /// BraviLio.Internal.Tool.PackageMeasure.Single::realPoints
    public VisionPoint3d topCenter;                  /// BraviLio.Internal.Tool.PackageMeasure.Single::topCenter

    /// <summary>
    /// Field order here has no effect on layout. What matters is that every array gets four
    /// elements, because default(VisionPackageMeasureSingleResult), or a fresh array of these
    /// structs, skips this constructor and leaves the array fields null.
    /// </summary>
    public VisionPackageMeasureSingleResult()
    {
      type = 0;
      rBoundingRect = new VisionRRect();
      rOptimizedRect = new VisionRRect();
      boundingSize = new VisionVec3d();
      optimizedSize = new VisionVec3d();
      integeralVolume = 0.0;
      safeDistance = new VisionVec4d();
      frontSd = 0.0;
      verts = new VisionPoint2d[4];
      headAngleH2L = 0.0;
      pixelPoints = new VisionPoint2d[4];
      pixelPointsRGB = new VisionPoint2d[4];
      pixelPointsProj = new VisionPoint2d[4];
      realPoints = new VisionPoint2d[4];
      topCenter = new VisionPoint3d();
    }

    /// <summary>
    /// Copies scalars directly and converts each nested struct through its own To method. Each
    /// point array becomes four list entries in index order, so verts[0..3] appear as Verts[0..3].
    /// The Add calls need the Core result's lists to exist already.
    /// </summary>
    public Core.PackageMeasureSingleResult ToPackageMeasureSingleResult()
    {
      var result = new Core.PackageMeasureSingleResult();

      result.Type = type;
      result.RBoundingRect = rBoundingRect.ToRRect();
      result.ROptimizedRect = rOptimizedRect.ToRRect();
      result.BoundingSize = boundingSize.ToVec3d();
      result.OptimizedSize = optimizedSize.ToVec3d();
      result.IntegeralVolume = integeralVolume;
      result.SafeDistance = safeDistance.ToVec4d();
      result.FrontSd = frontSd;
      for (int i = 0; i < verts.Length; ++i)
        result.Verts.Add(verts[i].ToPoint2d());
      result.HeadAngleH2L = headAngleH2L;
      for (int i = 0; i < pixelPoints.Length; ++i)
        result.PixelPoints.Add(pixelPoints[i].ToPoint2d());
      for (int i = 0; i < pixelPointsRGB.Length; ++i)
        result.PixelPointsRGB.Add(pixelPointsRGB[i].ToPoint2d());
      for (int i = 0; i < pixelPointsProj.Length; ++i)
        result.PixelPointsProj.Add(pixelPointsProj[i].ToPoint2d());
      for (int i = 0; i < realPoints.Length; ++i)
        result.RealPoints.Add(realPoints[i].ToPoint2d());
      result.TopCenter = topCenter.ToPoint3d();

      return result;
    }


  }

}
