/*
 * Checks the 3D create, distance, intersection and angle tools. Their shape inputs are set
 * directly, they run together in one tool block without an image, and their outputs are compared
 * with values worked out from the chosen shapes. Some shapes are shared by several tools within a
 * test. Pose orientation is checked through Measurement3d's conversions between Euler angles and
 * rotations. Zero-length directions, coinciding segment ends and null inputs must not give OK,
 * while the create tools answer a degenerate line or segment with Warning.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>The 3D geometry tools (create, distance, intersect, angle) run in a tool block.</summary>
public class Geometry3dTests
{
    /// <summary>
    /// No image input is added or connected here; these tools run on their pins alone.
    /// </summary>
    private static ToolBlock Run(params ToolBase[] tools)
    {
        var block = new ToolBlock("Block");
        foreach (var tool in tools)
            block.AddTool(tool);
        block.Run();
        return block;
    }

    private static Point3d P(double x, double y, double z) => new(x, y, z);
    private static Vec3d V(double x, double y, double z) => new(x, y, z);
    private static Pose3d Pose(Vec3d euler, Vec3d translation) => new(euler, translation);

    /// <summary>
    /// Each coordinate is compared to 6 decimal places.
    /// </summary>
    private static void At(double x, double y, double z, Point3d p)
    {
        Assert.Equal(x, p.X, 6);
        Assert.Equal(y, p.Y, 6);
        Assert.Equal(z, p.Z, 6);
    }

    /// <summary>The pose's own z axis, turned into the scene by its Euler angles.</summary>
    private static void AxisAlong(double x, double y, double z, Pose3d pose)
    {
        // Entries 2, 5 and 8 are read as the third column of the 3×3 rotation stored row by row.
        var r = Measurement3d.EulerToRotation(pose.Euler).Data;
        Assert.Equal(x, r[2], 6);
        Assert.Equal(y, r[5], 6);
        Assert.Equal(z, r[8], 6);
    }

    [Fact]
    public void CreateToolsBuildShapesFromTheirPins()
    {
        // The Euler angles 10, 20, 30 and the translation (1,2,3) are shared by the circle,
        // cylinder, rectangle and oriented box.
        var pose = Pose(V(10, 20, 30), V(1, 2, 3));
        var circle = new Create3dCircleTool { Pose = pose, Radius = 2 };
        var cylinder = new Create3dCylinderTool { Pose = pose, Radius = 1, Height = 4 };
        var segment = new Create3dLineSegmentTool { Pt1 = P(0, 0, 0), Pt2 = P(1, 2, 3) };
        var line = new Create3dLineTool { Pt = P(1, 1, 1), V = V(0, 1, 0) };
        // The plane 2z − 4 = 0 keeps its unnormalised coefficients, so D stays −4.
        var plane = new Create3dPlaneTool { A = 0, B = 0, C = 2, D = -4 };
        var rect = new Create3dRectangleTool { Pose = pose, Size = new Size2d(5, 6) };
        var sphere = new Create3dSphereTool { Center = P(4, 5, 6), Radius = 7 };
        var box = new CreateBoundingBoxTool { MinBound = P(-1, -2, -3), MaxBound = P(1, 2, 3) };
        var obb = new CreateOrientedBoundingBoxTool { Pose = pose, Size = new Size3d(2, 3, 4) };
        // A zero direction vector and a segment whose ends coincide each describe no line.
        var noLine = new Create3dLineTool { V = V(0, 0, 0) };
        var noSegment = new Create3dLineSegmentTool { Pt1 = P(1, 1, 1), Pt2 = P(1, 1, 1) };

        Run(circle, cylinder, segment, line, plane, rect, sphere, box, obb, noLine, noSegment);

        Assert.Equal(2, circle.ResultCircle3d.Radius);
        // The stored Euler Z is compared exactly, so the pose is kept as given.
        Assert.Equal(30, circle.ResultCircle3d.Pose.Euler.Z);
        // Converting to a rotation and back must return the same three angles to 9 decimals, so
        // the two conversions invert each other for these angles.
        var euler = Measurement3d.RotationToEuler(Measurement3d.EulerToRotation(circle.ResultCircle3d.Pose.Euler));
        Assert.Equal(10, euler.X, 9);
        Assert.Equal(20, euler.Y, 9);
        Assert.Equal(30, euler.Z, 9);
        Assert.Equal(4, cylinder.ResultCylinder.Height);
        Assert.Equal(3, cylinder.ResultCylinder.Pose.Translation.Z);
        At(1, 2, 3, segment.ResultLineSegment3d.EndPoint);
        Assert.Equal(1, line.ResultLine3d.Vector.Y);
        At(1, 1, 1, line.ResultLine3d.Point);
        Assert.Equal(-4, plane.ResultPlane3d.D);
        Assert.Equal(6, rect.ResultRectangle3d.Size.Height);
        Assert.Equal(7, sphere.ResultSphere.Radius);
        At(4, 5, 6, sphere.ResultSphere.Center);
        At(1, 2, 3, box.ResultBoundingBox.MaxBound);
        // Volume is 2 × 3 × 4 = 24.
        Assert.Equal(24, obb.ResultOrientedBoundingBox.Volume);
        Assert.All(new ToolBase[] { circle, cylinder, segment, line, plane, rect, sphere, box, obb },
            tool => Assert.Equal(RunResult.OK, tool.RunStatus.Result));
        // These degenerate inputs give Warning, not a failure.
        Assert.Equal(RunResult.Warning, noLine.RunStatus.Result);
        Assert.Equal(RunResult.Warning, noSegment.RunStatus.Result);
    }

    [Fact]
    public void DistancesToPointsLinesPlanesAndSolids()
    {
        // A sphere of radius 2 centred 10 up the z axis, used by several tools below.
        var sphere = new Sphere3d(P(0, 0, 10), 2);
        // A cylinder of radius 1 and height 4 centred on (5,0,0), its axis turned from z onto -y.
        var cylinder = new Cylinder3d(Pose(V(90, 0, 0), V(5, 0, 0)), 1, 4);
        // An oriented 4 x 2 x 2 box centred on (0,0,1), turned 30 degrees about z.
        var obb = new OrientedBoundingBox3d(Pose(V(0, 0, 30), V(0, 0, 1)), new Size3d(4, 2, 2));
        // The differences (1,2,2) give √(1 + 4 + 4) = 3.
        var pp = new Distance3dPoint3dPoint3dTool { StartPoint = P(1, 1, 1), EndPoint = P(2, 3, 3) };
        // The line is the z axis, and (3,4) lies 5 from it across the plane, whatever the height.
        var pl = new Distance3dPoint3dLine3dTool { Point = P(3, 4, 7), Line = new Line3d(P(0, 0, -2), V(0, 0, 5)) };
        // The point lies past the segment's end (0,0,5) on the z axis, 9 − 5 = 4 beyond it.
        var ps = new Distance3dPoint3dLineSegment3dTool { Point = P(0, 0, 9), LineSegment = new LineSegment3d(P(0, 0, 0), P(0, 0, 5)) };
        // The plane 2z = 0 is z = 0. |2·(−6)| divided by the normal's length 2 gives 6; x and y do
        // not matter.
        var pPlane = new Distance3dPoint3dPlane3dTool { Point = P(7, -3, -6), Plane = new Plane3d(0, 0, 2, 0) };
        // The point lies inside the sphere, 1 from the centre, so it is 2 − 1 = 1 from the
        // surface.
        var pSphere = new Distance3dPoint3dSphere3dTool { Point = P(0, 0, 11), Sphere = sphere };
        // The height of 4, centred on (5,0,0) along the axis, puts the end caps at y = ±2. This
        // point on the axis at y = 7 is 5 beyond the cap.
        var pCyl = new Distance3dPoint3dCylinder3dTool { Point = P(5, 7, 0), Cylinder = cylinder };
        // (8,0,0) is 3 from the axis at x = 5; subtracting the radius 1 gives 2.
        var pCylSide = new Distance3dPoint3dCylinder3dTool { Point = P(8, 0, 0), Cylinder = cylinder };
        // The box spans −1 to 1 on each axis, and (4,0,0) lies 3 beyond the face x = 1.
        var pBox = new Distance3dPoint3dBoundingBox3dTool { Point = P(4, 0, 0), BoundingBox = new BoundingBox3d(P(-1, -1, -1), P(1, 1, 1)) };
        // Inside the box the distance goes to the nearest face, x = 1, which is 0.5 away.
        var pBoxIn = new Distance3dPoint3dBoundingBox3dTool { Point = P(0.5, 0, 0), BoundingBox = new BoundingBox3d(P(-1, -1, -1), P(1, 1, 1)) };
        // Turning the point back by 30° about z puts it at local (5, 0, 0): x = 5cos²30° +
        // 2.5·sin30° = 3.75 + 1.25 = 5, and y = −5cos30°·sin30° + 2.5cos30° = 0. With a half
        // length of 2, that is 3 beyond the end face.
        var pObb = new Distance3dPoint3dOrientedBoundingBox3dTool { Point = P(5 * Math.Cos(Math.PI / 6), 2.5, 1), OrientedBoundingBox = obb };
        // The vertical line x = 5 passes 5 from the sphere's centre; subtracting the radius 2
        // gives 3.
        var ls = new Distance3dLine3dSphere3dTool { Line = new Line3d(P(5, 0, 0), V(0, 0, 1)), Sphere = sphere };
        // The segment's top end (0,0,4) lies 6 below the centre; subtracting the radius 2 gives 4.
        var ss = new Distance3dLineSegment3dSphere3dTool { LineSegment = new LineSegment3d(P(0, 0, 0), P(0, 0, 4)), Sphere = sphere };
        // The plane z = 0 lies 10 below the centre; subtracting the radius 2 gives 8.
        var planeSphere = new Distance3dPlane3dSphere3dTool { Plane = new Plane3d(0, 0, 1, 0), Sphere = sphere };
        // The centres are 6 apart along y; subtracting the radii 2 and 1 gives 3.
        var sphereSphere = new Distance3dSphere3dSphere3dTool { SphereA = sphere, SphereB = new Sphere3d(P(0, 6, 10), 1) };

        var block = Run(pp, pl, ps, pPlane, pSphere, pCyl, pCylSide, pBox, pBoxIn, pObb, ls, ss, planeSphere, sphereSphere);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(3, pp.Distance, 9);
        Assert.Equal(5, pl.Distance, 9);
        Assert.Equal(4, ps.Distance, 9);
        Assert.Equal(6, pPlane.Distance, 9);
        Assert.Equal(1, pSphere.Distance, 9);
        Assert.Equal(5, pCyl.Distance, 9);
        Assert.Equal(2, pCylSide.Distance, 9);
        Assert.Equal(3, pBox.Distance, 9);
        Assert.Equal(0.5, pBoxIn.Distance, 9);
        Assert.Equal(3, pObb.Distance, 9);
        Assert.Equal(3, ls.Distance, 9);
        Assert.Equal(4, ss.Distance, 9);
        Assert.Equal(8, planeSphere.Distance, 9);
        Assert.Equal(3, sphereSphere.Distance, 9);
    }

    [Fact]
    public void IntersectionsOfLinesPlanesSpheresAndCylinders()
    {
        // A runs along x at height 1, and B runs along y through (2,−1,1), so they meet at
        // (2,0,1). B's direction length of 3 does not matter.
        var ll = new Intersect3dLine3dLine3dTool { LineA = new Line3d(P(0, 0, 1), V(1, 0, 0)), LineB = new Line3d(P(2, -1, 1), V(0, 3, 0)) };
        // One line runs along x at z = 0 and the other along y at z = 1. They are skew and never
        // meet.
        var skew = new Intersect3dLine3dLine3dTool { LineA = new Line3d(P(0, 0, 0), V(1, 0, 0)), LineB = new Line3d(P(0, 0, 1), V(0, 1, 0)) };
        // The vertical line through (1,2) meets the plane z = 5 at (1,2,5).
        var lp = new Intersect3dLine3dPlane3dTool { Line = new Line3d(P(1, 2, 0), V(0, 0, 1)), Plane = new Plane3d(0, 0, 1, -5) };
        // A direction along x keeps the line at z = 0, parallel to the plane z = 5.
        var lpParallel = new Intersect3dLine3dPlane3dTool { Line = new Line3d(P(1, 2, 0), V(1, 0, 0)), Plane = new Plane3d(0, 0, 1, -5) };
        // The centre (3,3,0) lies on the line. The two points lie 2 either side of it along the
        // unit direction (1,1,0)/√2, which shifts x and y by 2/√2 each. The lower point is
        // expected as Point1.
        var lSphere = new Intersect3dLine3dSphere3dTool { Line = new Line3d(P(0, 0, 0), V(1, 1, 0)), Sphere = new Sphere3d(P(3, 3, 0), 2) };
        // The line at z = 5 passes 3 above the top of a radius-2 sphere.
        var lMiss = new Intersect3dLine3dSphere3dTool { Line = new Line3d(P(0, 0, 5), V(1, 0, 0)), Sphere = new Sphere3d(P(0, 0, 0), 2) };
        // The planes z = 2 and x = 3 meet in a line along y through (3,0,2). Only |Vector.Y| is
        // checked, so either sign of the direction passes.
        var planes = new Intersect3dPlane3dPlane3dTool { PlaneA = new Plane3d(0, 0, 1, -2), PlaneB = new Plane3d(1, 0, 0, -3) };
        // The plane x = 3 lies 3 from the centre (0,1,0). The cut circle has radius √(25 − 9) = 4,
        // centre (3,1,0) and its axis along x.
        var cut = new Intersect3dPlane3dSphere3dTool { Plane = new Plane3d(1, 0, 0, -3), Sphere = new Sphere3d(P(0, 1, 0), 5) };
        // The plane z = 5 touches the radius-5 sphere at one point, reported as Tangency with
        // radius 0.
        var touch = new Intersect3dPlane3dSphere3dTool { Plane = new Plane3d(0, 0, 1, -5), Sphere = new Sphere3d(P(0, 0, 0), 5) };
        // The plane z = 9 lies beyond the radius, so the result is Detachment.
        var apart = new Intersect3dPlane3dSphere3dTool { Plane = new Plane3d(0, 0, 1, -9), Sphere = new Sphere3d(P(0, 0, 0), 5) };
        var cylinder = new Cylinder3d(Pose(V(90, 0, 0), V(5, 0, 0)), 1, 4);
        // The plane y = 1 crosses the cylinder's axis square on, within the y span −2..2. The
        // result is a circle of the cylinder's radius 1, centred at y = 1, with its axis along y.
        var ring = new Intersect3dPlane3dCylinder3dTool { Plane = new Plane3d(0, 1, 0, -1), Cylinder = cylinder };
        // On the plane x + y = 0, the cylinder's x range of 4..6 needs y between −6 and −4. That
        // lies outside the cylinder's y span of −2..2, so the plane never reaches it.
        var slanted = new Intersect3dPlane3dCylinder3dTool { Plane = new Plane3d(1, 1, 0, 0), Cylinder = cylinder };

        var block = Run(ll, skew, lp, lpParallel, lSphere, lMiss, planes, cut, touch, apart, ring, slanted);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.True(ll.IsIntersected);
        At(2, 0, 1, ll.Point);
        Assert.False(skew.IsIntersected);
        Assert.True(lp.IsIntersected);
        At(1, 2, 5, lp.Point);
        Assert.False(lpParallel.IsIntersected);
        Assert.Equal(2, lSphere.IntersectionPointNumber);
        double k = 2 / Math.Sqrt(2);
        At(3 - k, 3 - k, 0, lSphere.Point1);
        At(3 + k, 3 + k, 0, lSphere.Point2);
        Assert.Equal(0, lMiss.IntersectionPointNumber);
        Assert.False(lMiss.IsIntersected);
        Assert.True(planes.IsIntersected);
        At(3, 0, 2, planes.Line.Point);
        Assert.Equal(1, Math.Abs(planes.Line.Vector.Y), 9);
        Assert.True(cut.IsIntersected);
        Assert.Equal(4, cut.Circle3d.Radius, 9);
        Assert.Equal(3, cut.Circle3d.Pose.Translation.X, 9);
        Assert.Equal(1, cut.Circle3d.Pose.Translation.Y, 9);
        AxisAlong(1, 0, 0, cut.Circle3d.Pose);
        Assert.Equal(Intersect3dPlane3dSphere3dTool.IntersectModeType.Tangency, touch.IntersectMode);
        Assert.Equal(0, touch.Circle3d.Radius, 9);
        Assert.Equal(Intersect3dPlane3dSphere3dTool.IntersectModeType.Detachment, apart.IntersectMode);
        Assert.False(apart.IsIntersected);
        Assert.True(ring.IsIntersected);
        Assert.Equal(1, ring.Circle3d.Radius, 9);
        Assert.Equal(1, ring.Circle3d.Pose.Translation.Y, 9);
        AxisAlong(0, 1, 0, ring.Circle3d.Pose);
        Assert.False(slanted.IsIntersected);
    }

    [Fact]
    public void AnglesBetweenLinesAndPlanes()
    {
        // The directions (1,0,0) and (−1,1,0) are 135 degrees apart, and the expected result is
        // the acute 45 between the lines.
        var lines = new Angle3dLine3dLine3dTool { LineA = new Line3d(P(0, 0, 0), V(1, 0, 0)), LineB = new Line3d(P(5, 5, 5), V(-1, 1, 0)) };
        // The z and y directions are 90 degrees apart; the lengths 3 and 2 do not matter.
        var square = new Angle3dLine3dLine3dTool { LineA = new Line3d(P(0, 0, 0), V(0, 0, 3)), LineB = new Line3d(P(1, 0, 0), V(0, 2, 0)) };
        // The direction (1,0,1) rises 45 degrees out of the plane z = 1.
        var linePlane = new Angle3dLine3Plane3dTool { Line = new Line3d(P(0, 0, 0), V(1, 0, 1)), Plane = new Plane3d(0, 0, 1, -1) };
        // The normals (0,0,1) and (0,1,1) are 45 degrees apart; the offset 7 does not matter.
        var planes = new Angle3dPlane3dPlane3dTool { PlaneA = new Plane3d(0, 0, 1, 0), PlaneB = new Plane3d(0, 1, 1, 7) };

        var block = Run(lines, square, linePlane, planes);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(45, lines.Angle, 9);
        Assert.Equal(90, square.Angle, 9);
        Assert.Equal(45, linePlane.Angle, 9);
        Assert.Equal(45, planes.Angle, 9);
    }

    [Fact]
    public void MissingOrDegenerateInputGivesNoSuccess()
    {
        // A zero direction and a segment with coinciding ends, shared by several tools below as
        // degenerate input.
        var noLine = new Line3d(P(0, 0, 0), V(0, 0, 0));
        var noSegment = new LineSegment3d(P(1, 1, 1), P(1, 1, 1));
        // Each tool gets one null or degenerate input, and its other pins keep their defaults.
        ToolBase[] tools =
        {
            new Distance3dPoint3dPoint3dTool { EndPoint = null },
            new Distance3dPoint3dLine3dTool { Line = noLine },
            new Distance3dPoint3dLineSegment3dTool { LineSegment = noSegment },
            new Distance3dPoint3dPlane3dTool { Plane = null },
            new Distance3dPoint3dSphere3dTool { Sphere = null },
            new Distance3dPoint3dCylinder3dTool { Cylinder = null },
            new Distance3dPoint3dBoundingBox3dTool { BoundingBox = null },
            new Distance3dPoint3dOrientedBoundingBox3dTool { OrientedBoundingBox = null },
            new Distance3dLine3dSphere3dTool { Line = noLine },
            new Distance3dLineSegment3dSphere3dTool { LineSegment = noSegment },
            new Distance3dPlane3dSphere3dTool { Plane = null },
            new Distance3dSphere3dSphere3dTool { SphereB = null },
            new Intersect3dLine3dLine3dTool { LineB = noLine },
            new Intersect3dLine3dPlane3dTool { Line = noLine },
            new Intersect3dLine3dSphere3dTool { Line = noLine },
            new Intersect3dPlane3dPlane3dTool { PlaneB = null },
            new Intersect3dPlane3dSphere3dTool { Sphere = null },
            new Intersect3dPlane3dCylinder3dTool { Cylinder = null },
            new Angle3dLine3dLine3dTool { LineA = noLine },
            new Angle3dLine3Plane3dTool { Line = noLine },
            new Angle3dPlane3dPlane3dTool { PlaneA = null },
            new Create3dCircleTool { Pose = null },
            new Create3dSphereTool { Center = null },
        };

        Run(tools);

        Assert.All(tools, tool => Assert.NotEqual(RunResult.OK, tool.RunStatus.Result));
    }
}
