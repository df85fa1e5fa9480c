/*
 * Mirrors the caliper tool's native records: a projection region and an edge pattern that travel
 * both ways between Core objects and native layout, and an edge result read back from native code.
 * The edge result carries its named scores as two parallel native vectors, which the conversion
 * zips into a dictionary.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  // C# 구조체 레이아웃이 C/C++ 레이아웃과 일치하지 않을 수 있다. (관련) https://stackoverflow.com/questions/39713374/c-sharp-struct-size-different-than-in-c-c-plus
  // 따라서 부정합 발생 시 C 구조체 레벨에서 4바이트 정렬을 시도해볼 것.

  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionCaliperToolProjectionRegion
  {
    public double direction;        
    public VisionRRect region;      

    public VisionCaliperToolProjectionRegion()
    {
      direction = 0.0;
      region = new VisionRRect();
    }

    /// <summary>
    /// The float direction widens to double on assignment, and the rectangle is stored as passed.
    /// </summary>
    public VisionCaliperToolProjectionRegion(float dir, VisionRRect rect)
    {
      direction = dir;
      region = rect;
    }

    public VisionCaliperToolProjectionRegion(Core.CaliperToolProjectionRegion p)
    {
      direction = p.Direction;
      region = new VisionRRect(p.Region);
    }

    public Core.CaliperToolProjectionRegion ToCaliperToolProjectionRegion()
    {
      return new Core.CaliperToolProjectionRegion
      {
        Direction = direction,
        Region = region.ToRRect()
      };
    }
  }

  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionCaliperToolEdgePattern
  {
    /// <summary>
    /// Marshals the bool as a single byte, matching a one-byte C++ bool. Without it, the default
    /// four-byte Win32 BOOL would shift every following field.
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    public bool singleEdge;
    public int position1;
    public int polarity1;
    public int position2;
    public int polarity2;

    public VisionCaliperToolEdgePattern()
    {
      singleEdge = true;
      position1 = 0;
      polarity1 = 0;
      position2 = 0;
      polarity2 = 0;
    }

    /// <summary>
    /// The first block resets every field to the parameterless defaults, then each field is
    /// overwritten from p, so the result depends only on p.
    /// </summary>
    public VisionCaliperToolEdgePattern(Core.CaliperToolEdgePattern p)
    {
      singleEdge = true;
      position1 = 0;
      polarity1 = 0;
      position2 = 0;
      polarity2 = 0;
      singleEdge = p.SingleEdge;
      position1 = p.Position1;
      polarity1 = p.Polarity1;
      position2 = p.Position2;
      polarity2 = p.Polarity2;
    }

    public Core.CaliperToolEdgePattern ToCaliperToolEdgePattern()
    {
      return new Core.CaliperToolEdgePattern
      {
        SingleEdge = singleEdge,
        Position1 = position1,
        Polarity1 = polarity1,
        Position2 = position2,
        Polarity2 = polarity2
      };
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  internal struct VisionCaliperToolEdgeResult
  {
    public VisionPoint2d position;    
    public Int32 polarity;            
    public double contrast;           
    public double score;              
    public double width;              
    public double contrastE1;         
    public IntPtr scoresKeys;         
    public IntPtr scoresValues;       

    public VisionCaliperToolEdgeResult()
    {
      position = new VisionPoint2d();
      polarity = 0;
      contrast = 0.0;
      score = 0.0;
      width = 0.0;
      contrastE1 = 0.0;
      scoresKeys = IntPtr.Zero;
      scoresValues = IntPtr.Zero;
    }

    /// <summary>
    /// Reads scoresKeys as a vector of strings and scoresValues as a vector of doubles and pairs
    /// them by index, so keys a and b with values 0.9 and 0.4 give a mapped to 0.9 and b mapped to
    /// 0.4. The loop length comes from the key count, and a repeated key makes Dictionary.Add
    /// throw.
    /// </summary>
    public Core.CaliperToolEdgeResult ToCaliperToolEdgeResult()
    {
      var result = new Core.CaliperToolEdgeResult();
      result.Position = position.ToPoint2d();
      result.Polarity = polarity;
      result.Contrast = contrast;
      result.Score = score;
      result.Width = width;
      result.ContrastE1 = contrastE1;
      result.Scores = new Dictionary<string, double>();
      var scoresKeyAry = new PInvoke.VectorOfString(scoresKeys).ToArray();
      var scoresValAry = new PInvoke.VectorOfDouble(scoresValues).ToArray();
      for (int i = 0, size = scoresKeyAry.Length; i < size; ++i)
        result.Scores.Add(scoresKeyAry[i], scoresValAry[i]);
      return result;
    }
  }
}
