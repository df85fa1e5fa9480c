/*
 * Twins of the 3D Core primitives (line, segment, sphere, pose, cylinder, circle, boxes). All are
 * blittable, since native 3D measurements take them by value and return several of them by value.
 * A pose is its Euler angles (degrees) followed by its translation. The C mirror of every layout is
 * stubs/BasaltExtern/src/types.h.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal
{
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionLine3d
  {
    public VisionPoint3d point;
    public VisionVec3d vector;

    public VisionLine3d()
    {
      point = new VisionPoint3d();
      vector = new VisionVec3d(0, 0, 1);
    }

    public VisionLine3d(Core.Line3d p)
    {
      point = new VisionPoint3d(p.Point);
      vector = new VisionVec3d(p.Vector);
    }

    public Core.Line3d ToLine3d()
    {
      return new Core.Line3d(point.ToPoint3d(), vector.ToVec3d());
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionLineSegment3d
  {
    public VisionPoint3d startPoint;
    public VisionPoint3d endPoint;

    public VisionLineSegment3d()
    {
      startPoint = new VisionPoint3d();
      endPoint = new VisionPoint3d();
    }

    public VisionLineSegment3d(Core.LineSegment3d p)
    {
      startPoint = new VisionPoint3d(p.StartPoint);
      endPoint = new VisionPoint3d(p.EndPoint);
    }

    public Core.LineSegment3d ToLineSegment3d()
    {
      return new Core.LineSegment3d(startPoint.ToPoint3d(), endPoint.ToPoint3d());
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionSphere3d
  {
    public VisionPoint3d center;
    public double radius;

    public VisionSphere3d()
    {
      center = new VisionPoint3d();
      radius = 0.0;
    }

    public VisionSphere3d(Core.Sphere3d p)
    {
      center = new VisionPoint3d(p.Center);
      radius = p.Radius;
    }

    public Core.Sphere3d ToSphere3d()
    {
      return new Core.Sphere3d(center.ToPoint3d(), radius);
    }
  }

  /// <summary>
  /// Euler angles in degrees, then the translation.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionPose3d
  {
    public VisionVec3d euler;
    public VisionVec3d translation;

    public VisionPose3d()
    {
      euler = new VisionVec3d();
      translation = new VisionVec3d();
    }

    public VisionPose3d(Core.Pose3d p)
    {
      euler = new VisionVec3d(p.Euler);
      translation = new VisionVec3d(p.Translation);
    }

    public Core.Pose3d ToPose3d()
    {
      return new Core.Pose3d(euler.ToVec3d(), translation.ToVec3d());
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionCylinder3d
  {
    public VisionPose3d pose;
    public double radius;
    public double height;

    public VisionCylinder3d()
    {
      pose = new VisionPose3d();
      radius = 0.0;
      height = 0.0;
    }

    public VisionCylinder3d(Core.Cylinder3d p)
    {
      pose = new VisionPose3d(p.Pose);
      radius = p.Radius;
      height = p.Height;
    }

    public Core.Cylinder3d toCylinder3d()
    {
      return new Core.Cylinder3d(pose.ToPose3d(), radius, height);
    }
  }

  /// <summary>
  /// Native return value of the plane intersections that yield a circle.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionCircle3d
  {
    public VisionPose3d pose;
    public double radius;

    public VisionCircle3d()
    {
      pose = new VisionPose3d();
      radius = 0.0;
    }

    public VisionCircle3d(Core.Circle3d p)
    {
      pose = new VisionPose3d(p.Pose);
      radius = p.Radius;
    }

    public Core.Circle3d ToCircle3d()
    {
      return new Core.Circle3d(pose.ToPose3d(), radius);
    }
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct VisionBoundingBox3d
  {
    public VisionPoint3d minBound;
    public VisionPoint3d maxBound;

    public VisionBoundingBox3d()
    {
      minBound = new VisionPoint3d();
      maxBound = new VisionPoint3d();
    }

    public VisionBoundingBox3d(Core.BoundingBox3d p)
    {
      minBound = new VisionPoint3d(p.MinBound);
      maxBound = new VisionPoint3d(p.MaxBound);
    }

    public Core.BoundingBox3d ToBoundingBox3d()
    {
      return new Core.BoundingBox3d(minBound.ToPoint3d(), maxBound.ToPoint3d());
    }
  }

  /// <summary>
  /// The pose places the box center and orientation; size is the full extent along the pose's X, Y
  /// and Z axes.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VisionOrientedBoundingBox3d
  {
    public VisionPose3d pose;
    public VisionSize3d size;

    public VisionOrientedBoundingBox3d()
    {
      pose = new VisionPose3d();
      size = new VisionSize3d();
    }

    public VisionOrientedBoundingBox3d(Core.OrientedBoundingBox3d p)
    {
      pose = new VisionPose3d(p.Pose);
      size = new VisionSize3d(p.Size);
    }

    public Core.OrientedBoundingBox3d ToOrientedBoundingBox3d()
    {
      return new Core.OrientedBoundingBox3d(pose.ToPose3d(), size.ToSize3d());
    }
  }
}
