/*
 * Blittable twins of the flat Core value types (points, sizes, rectangles, vectors, planes). Each
 * converts with new VisionXxx(Xxx) and ToXxx(). The C mirror of every layout is
 * stubs/BasaltExtern/src/types.h.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  /// <summary>
  /// Core.Point2d twin: two doubles.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPoint2d
  {
    /// <summary>
    /// The fields stay in this order because LayoutKind.Sequential places them as written, with X
    /// at offset 0 and Y at offset 8; swapping the declarations would swap the coordinates on the
    /// native side.
    /// </summary>
    public double X;
    public double Y;

    /// <summary>
    /// Sets both coordinates to zero, the same values that default(VisionPoint2d) and the elements
    /// of a new array already hold, so a value built any of these ways reads the same.
    /// </summary>
    public VisionPoint2d()
    {
      X = 0;
      Y = 0;
    }

    public VisionPoint2d(double x, double y)
    {
      X = x;
      Y = y;
    }

    public VisionPoint2d(Core.Point2d p)
    {
      X = p.X;
      Y = p.Y;
    }

    public Core.Point2d ToPoint2d()
    {
      return new Core.Point2d(X, Y);
    }
  }

  /// <summary>
  /// Core.Point2f twin: two floats.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPoint2f
  {
    /// <summary>
    /// Two floats make each element 8 bytes; VectorOfPoint2f.ToArray hands an array of this struct
    /// to native code to fill, so that code writes each element with this size and field order.
    /// </summary>
    public float X;
    public float Y;

    public VisionPoint2f()
    {
      X = 0;
      Y = 0;
    }

    public VisionPoint2f(float x, float y)
    {
      X = x;
      Y = y;
    }

    public VisionPoint2f(Core.Point2f p)
    {
      X = p.X;
      Y = p.Y;
    }

    public Core.Point2f ToPoint2f()
    {
      return new Core.Point2f(X, Y);
    }
  }

  /// <summary>
  /// Core.Point2i twin: two ints.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPoint2i
  {
    /// <summary>
    /// Integer coordinates; TypeConverter.Point2iAryToList turns an array of these into
    /// Core.Point2i values one at a time, keeping their order.
    /// </summary>
    public int X;
    public int Y;

    public VisionPoint2i()
    {
      X = 0;
      Y = 0;
    }

    public VisionPoint2i(int x, int y)
    {
      X = x;
      Y = y;
    }

    public VisionPoint2i(Core.Point2i p)
    {
      X = p.X;
      Y = p.Y;
    }

    public Core.Point2i ToPoint2i()
    {
      return new Core.Point2i(X, Y);
    }
  }

  /// <summary>
  /// Core.Point3d twin: three doubles.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPoint3d
  {
    /// <summary>
    /// Three doubles at offsets 0, 8 and 16, 24 bytes in all; VisionLine3d, VisionSphere3d and the
    /// other 3D twins embed this struct, so a change here shifts their layouts too.
    /// </summary>
    public double X;
    public double Y;
    public double Z;

    public VisionPoint3d()
    {
      X = 0;
      Y = 0;
      Z = 0;
    }

    public VisionPoint3d(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public VisionPoint3d(Core.Point3d p)
    {
      X = p.X;
      Y = p.Y;
      Z = p.Z;
    }

    public Core.Point3d ToPoint3d()
    {
      return new Core.Point3d(X, Y, Z);
    }
  }

  /// <summary>
  /// Core.Point3f twin and point-cloud element: three floats (12 bytes, the same layout as SharpDX.Vector3). Serializable because PointCloud saves its point array.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPoint3f
  {
    /// <summary>
    /// X, Y and Z sit at byte offsets 0, 4 and 8 with no padding between the floats, which is what
    /// gives the 12-byte size.
    /// </summary>
    public float X;
    public float Y;
    public float Z;

    public VisionPoint3f()
    {
      X = 0;
      Y = 0;
      Z = 0;
    }

    public VisionPoint3f(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public VisionPoint3f(Core.Point3f p)
    {
      X = p.X;
      Y = p.Y;
      Z = p.Z;
    }

    public Core.Point3f ToPoint3f()
    {
      return new Core.Point3f(X, Y, Z);
    }
  }

  /// <summary>
  /// Core.Size2d twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionSize2d
  {
    /// <summary>
    /// Width comes before Height; the field order, not the names, decides which value native code
    /// reads first.
    /// </summary>
    public double Width;
    public double Height;

    public VisionSize2d()
    {
      Width = 0;
      Height = 0;
    }

    public VisionSize2d(double width, double height)
    {
      Width = width;
      Height = height;
    }

    public VisionSize2d(Core.Size2d p)
    {
      Width = p.Width;
      Height = p.Height;
    }

    public Core.Size2d ToSize2d()
    {
      return new Core.Size2d(Width, Height);
    }
  }

  /// <summary>
  /// Core.Size2f twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionSize2f
  {
    /// <summary>
    /// The VectorOfSize2f constructor passes an array of this struct together with its count, so
    /// native code reads Width and then Height from each 8-byte element.
    /// </summary>
    public float Width;
    public float Height;

    public VisionSize2f()
    {
      Width = 0;
      Height = 0;
    }

    public VisionSize2f(float width, float height)
    {
      Width = width;
      Height = height;
    }

    public VisionSize2f(Core.Size2f p)
    {
      Width = p.Width;
      Height = p.Height;
    }

    public Core.Size2f ToSize2f()
    {
      return new Core.Size2f(Width, Height);
    }
  }

  /// <summary>
  /// Core.Size2i twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionSize2i
  {
    public int Width;
    public int Height;

    public VisionSize2i()
    {
      Width = 0;
      Height = 0;
    }

    public VisionSize2i(int width, int height)
    {
      Width = width;
      Height = height;
    }

    public VisionSize2i(Core.Size2i p)
    {
      Width = p.Width;
      Height = p.Height;
    }

    public Core.Size2i ToSize2i()
    {
      return new Core.Size2i(Width, Height);
    }
  }

  /// <summary>
  /// Core.Size3d twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionSize3d
  {
    /// <summary>
    /// Depth is the third double; VisionOrientedBoundingBox3d embeds this struct right after its
    /// pose, so these 24 bytes are part of that record's layout as well.
    /// </summary>
    public double Width;
    public double Height;
    public double Depth;

    public VisionSize3d()
    {
      Width = 0;
      Height = 0;
      Depth = 0;
    }

    public VisionSize3d(double width, double height, double depth)
    {
      Width = width;
      Height = height;
      Depth = depth;
    }

    public VisionSize3d(Core.Size3d p)
    {
      Width = p.Width;
      Height = p.Height;
      Depth = p.Depth;
    }

    public Core.Size3d ToSize3d()
    {
      return new Core.Size3d(Width, Height, Depth);
    }
  }

  /// <summary>
  /// Core.Rect2i twin: top-left corner, width, height.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionRect2i
  {
    /// <summary>
    /// The corner comes first and the extent second, so a rectangle at (10, 20) sized 30 by 40 lies
    /// in memory as 10, 20, 30, 40.
    /// </summary>
    public int X;
    public int Y;
    public int W;
    public int H;

    public VisionRect2i()
    {
      X = 0;
      Y = 0;
      W = 0;
      H = 0;
    }

    /// <summary>
    /// Values are stored unchecked: a zero or negative W or H stays as given, and no clipping or
    /// normalization happens here.
    /// </summary>
    public VisionRect2i(int x, int y, int w, int h)
    {
      X = x;
      Y = y;
      W = w;
      H = h;
    }

    public VisionRect2i(Core.Rect2i p)
    {
      X = p.X;
      Y = p.Y;
      W = p.W;
      H = p.H;
    }

    public Core.Rect2i ToRect2i()
    {
      return new Core.Rect2i(X, Y, W, H);
    }
  }

  /// <summary>
  /// Core.Rect2f twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionRect2f
  {
    /// <summary>
    /// Same field order as VisionRect2i but with floats, 16 bytes in all; only the element type
    /// differs, so the three rectangle twins cannot stand in for one another in a native call.
    /// </summary>
    public float X;
    public float Y;
    public float W;
    public float H;

    public VisionRect2f()
    {
      X = 0;
      Y = 0;
      W = 0;
      H = 0;
    }

    public VisionRect2f(float x, float y, float w, float h)
    {
      X = x;
      Y = y;
      W = w;
      H = h;
    }

    public VisionRect2f(Core.Rect2f p)
    {
      X = p.X;
      Y = p.Y;
      W = p.W;
      H = p.H;
    }

    public Core.Rect2f ToRect2f()
    {
      return new Core.Rect2f(X, Y, W, H);
    }
  }

  /// <summary>
  /// Core.Rect2d twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionRect2d
  {
    /// <summary>
    /// Double version, with X, Y, W and H at offsets 0, 8, 16 and 24, 32 bytes in all.
    /// </summary>
    public double X;
    public double Y;
    public double W;
    public double H;

    public VisionRect2d()
    {
      X = 0;
      Y = 0;
      W = 0;
      H = 0;
    }

    public VisionRect2d(double x, double y, double w, double h)
    {
      X = x;
      Y = y;
      W = w;
      H = h;
    }

    public VisionRect2d(Core.Rect2d p)
    {
      X = p.X;
      Y = p.Y;
      W = p.W;
      H = p.H;
    }

    public Core.Rect2d ToRect2d()
    {
      return new Core.Rect2d(X, Y, W, H);
    }
  }

  /// <summary>
  /// Core.Vec2d twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionVec2d
  {
    /// <summary>
    /// Same layout as VisionPoint2d but a separate type, so the compiler rejects one where the
    /// other is expected and moving between them needs an explicit field copy.
    /// </summary>
    public double X;
    public double Y;

    public VisionVec2d()
    {
      X = 0;
      Y = 0;
    }

    public VisionVec2d(double x, double y)
    {
      X = x;
      Y = y;
    }

    public VisionVec2d(Core.Vec2d p)
    {
      X = p.X;
      Y = p.Y;
    }

    public Core.Vec2d ToVec2d()
    {
      return new Core.Vec2d(X, Y);
    }
  }

  /// <summary>
  /// Core.Vec2f twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionVec2f
  {
    public float X;
    public float Y;

    public VisionVec2f()
    {
      X = 0;
      Y = 0;
    }

    public VisionVec2f(float x, float y)
    {
      X = x;
      Y = y;
    }

    public VisionVec2f(Core.Vec2f p)
    {
      X = p.X;
      Y = p.Y;
    }

    public Core.Vec2f ToVec2f()
    {
      return new Core.Vec2f(X, Y);
    }
  }

  /// <summary>
  /// Core.Vec2i twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionVec2i
  {
    public int X;
    public int Y;

    public VisionVec2i()
    {
      X = 0;
      Y = 0;
    }

    public VisionVec2i(int x, int y)
    {
      X = x;
      Y = y;
    }

    public VisionVec2i(Core.Vec2i p)
    {
      X = p.X;
      Y = p.Y;
    }

    public Core.Vec2i ToVec2i()
    {
      return new Core.Vec2i(X, Y);
    }
  }

  /// <summary>
  /// Core.Vec3d twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionVec3d
  {
    /// <summary>
    /// VisionPose3d stores its Euler angles and its translation as two of these, in that order, 48
    /// bytes together.
    /// </summary>
    public double X;
    public double Y;
    public double Z;

    public VisionVec3d()
    {
      X = 0;
      Y = 0;
      Z = 0;
    }

    public VisionVec3d(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public VisionVec3d(Core.Vec3d p)
    {
      X = p.X;
      Y = p.Y;
      Z = p.Z;
    }

    public Core.Vec3d ToVec3d()
    {
      return new Core.Vec3d(X, Y, Z);
    }
  }

  /// <summary>
  /// Core.Vec3f twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionVec3f
  {
    /// <summary>
    /// Float version of VisionVec3d, 12 bytes, laid out like VisionPoint3f.
    /// </summary>
    public float X;
    public float Y;
    public float Z;

    public VisionVec3f()
    {
      X = 0;
      Y = 0;
      Z = 0;
    }

    public VisionVec3f(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public VisionVec3f(Core.Vec3f p)
    {
      X = p.X;
      Y = p.Y;
      Z = p.Z;
    }

    public Core.Vec3f ToVec3f()
    {
      return new Core.Vec3f(X, Y, Z);
    }
  }

  /// <summary>
  /// Core.Vec4d twin.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionVec4d
  {
    /// <summary>
    /// W here is the fourth component, not a width as in the rectangle twins; the four doubles sit
    /// at offsets 0, 8, 16 and 24.
    /// </summary>
    public double X;
    public double Y;
    public double Z;
    public double W;

    public VisionVec4d()
    {
      X = 0;
      Y = 0;
      Z = 0;
      W = 0;
    }

    public VisionVec4d(double x, double y, double z, double w)
    {
      X = x;
      Y = y;
      Z = z;
      W = w;
    }

    public VisionVec4d(Core.Vec4d p)
    {
      X = p.X;
      Y = p.Y;
      Z = p.Z;
      W = p.W;
    }

    public Core.Vec4d ToVec4d()
    {
      return new Core.Vec4d(X, Y, Z, W);
    }
  }

  /// <summary>
  /// Core.Plane3d twin: A*x + B*y + C*z + D = 0.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPlane
  {
    /// <summary>
    /// For example, the plane z = 5 is stored as A = 0, B = 0, C = 1, D = -5.
    /// </summary>
    public double A;
    public double B;
    public double C;
    public double D;

    /// <summary>
    /// With all four values zero, every point satisfies the equation and there is no normal, so at
    /// least one of A, B and C must be set before the value works as a plane.
    /// </summary>
    public VisionPlane()
    {
      A = 0;
      B = 0;
      C = 0;
      D = 0;
    }

    public VisionPlane(double a, double b, double c, double d)
    {
      A = a;
      B = b;
      C = c;
      D = d;
    }

    /// <summary>
    /// Coefficients are copied without scaling in both directions, so (0, 0, 2, -10) stays (0, 0,
    /// 2, -10) even though it describes the same plane as (0, 0, 1, -5).
    /// </summary>
    public VisionPlane(Core.Plane3d p)
    {
      A = p.A;
      B = p.B;
      C = p.C;
      D = p.D;
    }

    public Core.Plane3d ToPlane3d()
    {
      return new Core.Plane3d(A, B, C, D);
    }
  }
}
