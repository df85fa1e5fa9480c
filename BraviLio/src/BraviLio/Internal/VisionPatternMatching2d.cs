/*
 * Mirrors two native pattern-matching result records, a 2D match and an alignment match, and
 * copies each into its Core counterpart. Both conversions are plain field copies, except for
 * nested rectangle, point and matrix structs, which convert through their own methods.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  // C# 구조체 레이아웃이 C/C++ 레이아웃과 일치하지 않을 수 있다. (관련) https://stackoverflow.com/questions/39713374/c-sharp-struct-size-different-than-in-c-c-plus
  // 따라서 부정합 발생 시 C 구조체 레벨에서 4바이트 정렬을 시도해볼 것.

  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionPM2dResult
  {
    public VisionRRect rRect;				    /// Basalt.Vision.Internal.Tool.PatternMatching2d.Result::RRect
		public VisionPoint2d anchor;	            /// Basalt.Vision.Internal.Tool.PatternMatching2D.Result::Anchor
		public double scale;						/// Basalt.Vision.Internal.Tool.PatternMatching2D.Result::Scale
    public double angle;							/// Basalt.Vision.Internal.Tool.PatternMatching2D.Result::Angle
    public double score;							/// Basalt.Vision.Internal.Tool.PatternMatching2D.Result::Score
    public double fineCoef;						/// Basalt.Vision.Internal.Tool.PatternMatching2D.Result::FineCoef

    public Core.PM2dResult ToPM2dResult()
    {
      return new Core.PM2dResult
      {
        RRect = rRect.ToRRect(),
		Anchor = anchor.ToPoint2d(),
		Scale = scale,
		Angle = angle,
        Score = score,
        FineCoef = fineCoef,
      };
    }
  }

  /// <summary>
  /// Serializable lets the struct take part in runtime serialization; it has no effect on the
  /// native layout fixed by StructLayout.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionPMAlignResult
  {
    public double score;							/// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::Score;
    public double x;								    /// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::X;
    public double y;								    /// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::Y;
    public double scaleX;						  /// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::ScaleX;
    public double scaleY;						  /// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::ScaleY;
    public double angle;							/// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::Angle;
    public VisionRRect rt;						/// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::RRect;
    public VisionMat33d pose;					  /// Basalt.Vision.Internal.Tool.PatternMatchingAlign.Result::Pose;

    /// <summary>
    /// Starts score, x and y at -1, both scales at 1 and angle at 0. A record the native side never
    /// writes therefore converts to those values rather than to all zeros.
    /// </summary>
    public VisionPMAlignResult()
    {
      score = -1.0;
      x = -1.0;
      y = -1.0;
      scaleX = 1.0;
      scaleY = 1.0;
      angle = 0.0;
      rt = new VisionRRect();
      pose = new VisionMat33d();
    }

    /// <summary>
    /// The native field rt feeds RRect. The other fields copy under matching names, with the
    /// rectangle and the 3x3 pose converted by their own methods.
    /// </summary>
    public Core.PMAlignResult ToPMAlignResult()
    {
      return new Core.PMAlignResult
      {
        Score = score,
        X = x,
        Y = y,
        ScaleX = scaleX,
        ScaleY = scaleY,
        Angle = angle,
        RRect = rt.ToRRect(),
        Pose = pose.ToMat33d(),
      };
    }
  }
}
