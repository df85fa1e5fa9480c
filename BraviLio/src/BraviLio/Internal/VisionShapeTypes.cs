/*
 * Twins of the composite Core value types: 2D shapes (rotated rectangle, circle, ellipse, line,
 * segment, polygon), the 3x3/4x4 matrices, camera calibration data (extrinsic, intrinsics,
 * distortion, multi-camera extrinsics) and the point-cloud colour. Matrices and extrinsics hold
 * their elements in fixed buffers, row by row, so the structs stay blittable and can be returned by
 * value from native code. The C mirror of every layout is stubs/BasaltExtern/src/types.h.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  /// <summary>
  /// Rotated rectangle in OpenCV order: center, full size, angle. The lower-case fields are
  /// mutated in place by callers (rect.center.X = ...).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionRRect
  {
    public VisionPoint2d center;
    public VisionSize2d size;
    public double angle;

    public VisionRRect()
    {
      center = new VisionPoint2d();
      size = new VisionSize2d();
      angle = 0.0;
    }

    /// <summary>
    /// Arguments come in the order angle, center, size; the float angle widens to double.
    /// </summary>
    public VisionRRect(float angle, VisionPoint2d center, VisionSize2d size)
    {
      this.center = center;
      this.size = size;
      this.angle = angle;
    }

    public VisionRRect(Core.RRect p)
    {
      center = new VisionPoint2d(p.Center);
      size = new VisionSize2d(p.Size);
      angle = p.Angle;
    }

    public Core.RRect ToRRect()
    {
      return new Core.RRect(angle, center.ToPoint2d(), size.ToSize2d());
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionCircle
  {
    public VisionPoint2d Center;
    public double Radius;

    public VisionCircle()
    {
      Center = new VisionPoint2d();
      Radius = 0.0;
    }

    public VisionCircle(Core.Circle2d p)
    {
      Center = new VisionPoint2d(p.Center);
      Radius = p.Radius;
    }

    public Core.Circle2d ToCircle2d()
    {
      return new Core.Circle2d(Center.ToPoint2d(), Radius);
    }
  }

  /// <summary>
  /// Ellipse in OpenCV RotatedRect order: center, full axes, angle.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionEllipse
  {
    public VisionPoint2d Center;
    public VisionSize2d Size;
    public double Angle;

    public VisionEllipse()
    {
      Center = new VisionPoint2d();
      Size = new VisionSize2d();
      Angle = 0.0;
    }

    public VisionEllipse(Core.Ellipse2d p)
    {
      Center = new VisionPoint2d(p.Center);
      Size = new VisionSize2d(p.Size);
      Angle = p.Angle;
    }

    public Core.Ellipse2d ToEllipse2d()
    {
      return new Core.Ellipse2d(Center.ToPoint2d(), Size.ToSize2d(), Angle);
    }
  }

  /// <summary>
  /// Line through Point with direction angle Angle (degrees).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionLine
  {
    public VisionPoint2d Point;
    public double Angle;

    public VisionLine()
    {
      Point = new VisionPoint2d();
      Angle = 0.0;
    }

    public VisionLine(Core.Line2d p)
    {
      Point = new VisionPoint2d(p.Point);
      Angle = p.Angle;
    }

    public Core.Line2d ToLine2d()
    {
      return new Core.Line2d(Point.ToPoint2d(), Angle);
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionLineSegment
  {
    public VisionPoint2d StartPoint;
    public VisionPoint2d EndPoint;

    public VisionLineSegment()
    {
      StartPoint = new VisionPoint2d();
      EndPoint = new VisionPoint2d();
    }

    public VisionLineSegment(Core.LineSegment2d p)
    {
      StartPoint = new VisionPoint2d(p.StartPoint);
      EndPoint = new VisionPoint2d(p.EndPoint);
    }

    public Core.LineSegment2d ToLineSegment2d()
    {
      return new Core.LineSegment2d(StartPoint.ToPoint2d(), EndPoint.ToPoint2d());
    }
  }

  /// <summary>
  /// Polygon as a pointer to size consecutive VisionPoint2i. When native code fills it (a getter,
  /// or the outer contour of a blob record) the points belong to the native object. When built
  /// from a Core.Polygon2i the points are copied into unmanaged memory that the struct does not
  /// free; native code copies them on receipt.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPolygonInt
  {
    public IntPtr points;
    public int size;

    public VisionPolygonInt()
    {
      points = IntPtr.Zero;
      size = 0;
    }

    public VisionPolygonInt(Core.Polygon2i p)
    {
      size = p.Data.Count;
      points = IntPtr.Zero;
      if (size > 0)
      {
        int stride = Marshal.SizeOf<VisionPoint2i>();
        points = Marshal.AllocHGlobal(stride * size);
        for (int i = 0; i < size; ++i)
          Marshal.StructureToPtr(new VisionPoint2i(p.Data[i]), points + i * stride, false);
      }
    }

    public Core.Polygon2i ToPolygon2i()
    {
      var result = new Core.Polygon2i();
      if (points == IntPtr.Zero)
        return result;
      int stride = Marshal.SizeOf<VisionPoint2i>();
      for (int i = 0; i < size; ++i)
        result.Data.Add(Marshal.PtrToStructure<VisionPoint2i>(points + i * stride).ToPoint2i());
      return result;
    }
  }

  /// <summary>
  /// One point-cloud colour in the native channel order blue, green, red (3 bytes).
  /// Serializable because PointCloud saves its colour array.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionColor3b
  {
    public byte Blue;
    public byte Green;
    public byte Red;

    public VisionColor3b(byte blue, byte green, byte red)
    {
      Blue = blue;
      Green = green;
      Red = red;
    }
  }

  /// <summary>
  /// 3x3 double matrix, row by row.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public unsafe struct VisionMat33d
  {
    public fixed double data[9];

    public VisionMat33d()
    {
    }

    public VisionMat33d(Core.Mat33d p)
    {
      for (int i = 0; i < 9 && i < p.Data.Count; ++i)
        data[i] = p.Data[i];
    }

    public Core.Mat33d ToMat33d()
    {
      var result = new Core.Mat33d();
      for (int i = 0; i < 9; ++i)
        result.Data[i] = data[i];
      return result;
    }
  }

  /// <summary>
  /// 3x3 float matrix, row by row.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public unsafe struct VisionMat33f
  {
    public fixed float data[9];

    public VisionMat33f()
    {
    }

    public VisionMat33f(Core.Mat33f p)
    {
      for (int i = 0; i < 9 && i < p.Data.Count; ++i)
        data[i] = p.Data[i];
    }

    public Core.Mat33f ToMat33f()
    {
      var result = new Core.Mat33f();
      for (int i = 0; i < 9; ++i)
        result.Data[i] = data[i];
      return result;
    }
  }

  /// <summary>
  /// 4x4 double matrix, row by row. A null Mat44d gives the identity.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public unsafe struct VisionMat44d
  {
    public fixed double data[16];

    public VisionMat44d()
    {
    }

    public VisionMat44d(Core.Mat44d? p)
    {
      p ??= new Core.Mat44d();
      for (int i = 0; i < 16 && i < p.Data.Count; ++i)
        data[i] = p.Data[i];
    }

    public Core.Mat44d ToMat44d()
    {
      var list = new List<double>(16);
      for (int i = 0; i < 16; ++i)
        list.Add(data[i]);
      return new Core.Mat44d(list);
    }
  }

  /// <summary>
  /// Extrinsic as a 4x4 homogeneous transform, row by row.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public unsafe struct VisionExtrinsic
  {
    public fixed double data[16];

    public VisionExtrinsic()
    {
    }

    public VisionExtrinsic(Core.Extrinsic p)
    {
      for (int i = 0; i < 16 && i < p.Data.Count; ++i)
        data[i] = p.Data[i];
    }

    public Core.Extrinsic ToExtrinsics()
    {
      var list = new List<double>(16);
      for (int i = 0; i < 16; ++i)
        list.Add(data[i]);
      return new Core.Extrinsic { Data = list };
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionIntrinsicsDouble
  {
    public double fx;
    public double fy;
    public double cx;
    public double cy;

    public VisionIntrinsicsDouble()
    {
      fx = 0.0;
      fy = 0.0;
      cx = 0.0;
      cy = 0.0;
    }

    public VisionIntrinsicsDouble(Core.IntrinsicsDouble p)
    {
      fx = p.fx;
      fy = p.fy;
      cx = p.cx;
      cy = p.cy;
    }

    public Core.IntrinsicsDouble ToIntrinsicsDouble()
    {
      return new Core.IntrinsicsDouble { fx = fx, fy = fy, cx = cx, cy = cy };
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionIntrinsics
  {
    public float fx;
    public float fy;
    public float cx;
    public float cy;

    public VisionIntrinsics()
    {
      fx = 0f;
      fy = 0f;
      cx = 0f;
      cy = 0f;
    }

    public VisionIntrinsics(Core.Intrinsics p)
    {
      fx = p.fx;
      fy = p.fy;
      cx = p.cx;
      cy = p.cy;
    }

    public Core.Intrinsics ToIntrinsics()
    {
      return new Core.Intrinsics { fx = fx, fy = fy, cx = cx, cy = cy };
    }
  }

  /// <summary>
  /// Distortion coefficients in OpenCV order k1, k2, p1, p2, k3.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionDistcoeffs
  {
    public double k1;
    public double k2;
    public double p1;
    public double p2;
    public double k3;

    public VisionDistcoeffs()
    {
      k1 = 0.0;
      k2 = 0.0;
      p1 = 0.0;
      p2 = 0.0;
      k3 = 0.0;
    }

    public VisionDistcoeffs(Core.Distcoeffs p)
    {
      k1 = p.k1;
      k2 = p.k2;
      p1 = p.p1;
      p2 = p.p2;
      k3 = p.k3;
    }

    public Core.Distcoeffs ToDistcoeffs()
    {
      return new Core.Distcoeffs { k1 = k1, k2 = k2, p1 = p1, p2 = p2, k3 = k3 };
    }
  }

  /// <summary>
  /// One camera's extrinsic with its ID (at most 63 characters).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionExtrinsicWithID
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string cameraID;
    public VisionExtrinsic extrinsic;

    public VisionExtrinsicWithID(Core.ExtrinsicWithID p)
    {
      cameraID = p.CameraID ?? string.Empty;
      extrinsic = p.ExtrinsicData == null ? new VisionExtrinsic() : new VisionExtrinsic(p.ExtrinsicData);
    }

    public Core.ExtrinsicWithID ToExtrinsicWithID()
    {
      return new Core.ExtrinsicWithID { CameraID = cameraID, ExtrinsicData = extrinsic.ToExtrinsics() };
    }
  }

  /// <summary>
  /// Per-camera extrinsics stored inline (up to MaxCameras, camCount in use) plus the ground
  /// extrinsic.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionMultiCamExtrinsics
  {
    public const int MaxCameras = 16;

    public int camCount;
    [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = MaxCameras)]
    public VisionExtrinsicWithID[] camExtrinsics;
    public VisionExtrinsic groundExtrinsic;

    public VisionMultiCamExtrinsics()
    {
      camCount = 0;
      camExtrinsics = new VisionExtrinsicWithID[MaxCameras];
      groundExtrinsic = new VisionExtrinsic();
    }

    public VisionMultiCamExtrinsics(Core.MultiCamExtrinsics p)
    {
      camExtrinsics = new VisionExtrinsicWithID[MaxCameras];
      camCount = Math.Min(p.CamExtrinsics?.Count ?? 0, MaxCameras);
      for (int i = 0; i < camCount; ++i)
        camExtrinsics[i] = new VisionExtrinsicWithID(p.CamExtrinsics![i]);
      groundExtrinsic = p.GroundExtrinsic == null ? new VisionExtrinsic() : new VisionExtrinsic(p.GroundExtrinsic);
    }

    public Core.MultiCamExtrinsics ToMultiCamExtrinsics()
    {
      var result = new Core.MultiCamExtrinsics();
      for (int i = 0; i < camCount && i < camExtrinsics.Length; ++i)
        result.CamExtrinsics.Add(camExtrinsics[i].ToExtrinsicWithID());
      result.GroundExtrinsic = groundExtrinsic.ToExtrinsics();
      return result;
    }
  }
}
