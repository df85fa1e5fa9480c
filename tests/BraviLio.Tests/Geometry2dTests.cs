/*
 * Checks the 2D distance, angle, intersection and fit tools. Each tool is wired into a tool block
 * that supplies an image, the block runs once, and every output is compared with a value worked
 * out by hand from the chosen shapes. The Run helper connects the block's Image input to each
 * tool's InputImage pin. A tool run without that link, or with its image cleared, is expected to
 * report a result other than OK. Degenerate shapes, parallel or coincident lines and point sets
 * too small to fit are checked for a non-OK result or for a point count of 0 or -1, not for exact
 * numbers.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>AngleLineLineTool logs to the UI hook, so these tests do not run beside LogTests.</summary>
[CollectionDefinition(nameof(Geometry2dTests), DisableParallelization = true)]
public class Geometry2dCollection;

/// <summary>The 2D measuring tools (distance, angle, intersection, fit) run in a tool block on an image.</summary>
[Collection(nameof(Geometry2dTests))]
public class Geometry2dTests
{
    /// <summary>Runs the tools in one block whose input image feeds every tool's InputImage pin.</summary>
    private static ToolBlock Run(params ToolBase[] tools)
    {
        var block = new ToolBlock("Block");
        block.AddInput("Image", typeof(VisionImage));
        // The image is 8 by 8 with 64 bytes, one per pixel. No assertion reads its content; it
        // only has to be present for the tools to run.
        block.SetValueForFakeProperty("Image", new VisionImage(8, 8, new ImageType(0), new byte[64]));
        foreach (var tool in tools)
        {
            block.AddTool(tool);
            // Only tools added through this helper get the image link. Tools run by themselves
            // later in this file lack it and are expected not to succeed.
            block.AddConnection(new ToolConnection(block, "Image", tool, "InputImage"));
        }
        // A single block run executes every added tool, and the tests then read each tool's
        // outputs directly.
        block.Run();
        return block;
    }

    /// <summary>
    /// Compares to 6 decimal places, which absorbs rounding from trigonometry, such as cos(90°) not
    /// being exactly 0.
    /// </summary>
    private static void At(double x, double y, Point2d p)
    {
        Assert.Equal(x, p.X, 6);
        Assert.Equal(y, p.Y, 6);
    }

    private static Point2d P(double x, double y) => new(x, y);
    private static LineSegment2d Seg(double x1, double y1, double x2, double y2) => new(P(x1, y1), P(x2, y2));

    [Fact]
    public void DistancesAndTheirClosestPoints()
    {
        // From (0,0) to (3,4) is a 3-4-5 triangle, so Distance is 5 and Angle is atan2(4, 3) ≈
        // 53.130102 degrees.
        var pp = new DistancePointPointTool { StartPoint = P(0, 0), EndPoint = P(3, 4) };
        // A line through the origin at angle 0 is the x axis. The perpendicular from (3,4) lands
        // at (3,0), 4 away.
        var pl = new DistancePointLineTool { Point = P(3, 4), Line = new Line2d(P(0, 0), 0) };
        // The perpendicular from (5,3) would land at x = 5, beyond the segment's end at (2,0).
        // That end is the closest point, √(3² + 3²) = √18 away.
        var ps = new DistancePointSegmentTool { Point = P(5, 3), Segment = Seg(0, 0, 2, 0) };
        // The point lies 10 from the centre along the x axis, so the rim point is (4,0) and the
        // distance is 10 − 4 = 6.
        var pc = new DistancePointCircleTool { Point = P(10, 0), Circle = new Circle2d(P(0, 0), 4) };
        // The horizontal line y = 10 lies 10 above the centre. The gap is 10 − 5 = 5, between
        // (0,10) on the line and the top of the circle at (0,5).
        var lc = new DistanceLineCircleTool { Line = new Line2d(P(0, 10), 0), Circle = new Circle2d(P(0, 0), 5) };
        // Angle 180 through (-3,0) is still the x axis. Of the segment's points, the end (0,2)
        // lies lowest, 2 above (0,0).
        var sl = new DistanceSegmentLineTool { Segment = Seg(0, 2, 4, 6), Line = new Line2d(P(-3, 0), 180) };
        // The nearest pair is A's end (2,0) and B's end (3,1), one unit apart in both x and y,
        // giving √2.
        var ss = new DistanceSegmentSegmentTool { SegmentA = Seg(0, 0, 2, 0), SegmentB = Seg(3, 1, 3, 5) };
        // The segment's middle (6,0) is nearest the centre. Subtracting the radius 2 leaves 4 to
        // the rim point (2,0).
        var sc = new DistanceSegmentCircleTool { Segment = Seg(6, -1, 6, 1), Circle = new Circle2d(P(0, 0), 2) };
        // Centres 5 apart minus radii 1 and 2 leaves a gap of 2, from (1,0) on A to (3,0) on B.
        var cc = new DistanceCircleCircleTool { CircleA = new Circle2d(P(0, 0), 1), CircleB = new Circle2d(P(5, 0), 2) };

        var block = Run(pp, pl, ps, pc, lc, sl, ss, sc, cc);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(5, pp.Distance, 9);
        Assert.Equal(53.130102, pp.Angle, 5);
        Assert.Equal(4, pl.Distance, 9);
        At(3, 0, pl.PointOnLine);
        Assert.Equal(Math.Sqrt(18), ps.Distance, 5);
        At(2, 0, ps.PointOnSegment);
        Assert.Equal(6, pc.Distance, 9);
        At(4, 0, pc.PointOnCircle);
        Assert.Equal(5, lc.Distance, 9);
        At(0, 10, lc.PointOnLine);
        At(0, 5, lc.PointOnCircle);
        Assert.Equal(2, sl.Distance, 9);
        At(0, 2, sl.PointOnSegment);
        At(0, 0, sl.PointOnLine);
        Assert.Equal(Math.Sqrt(2), ss.Distance, 9);
        At(2, 0, ss.PointOnSegmentA);
        At(3, 1, ss.PointOnSegmentB);
        Assert.Equal(4, sc.Distance, 9);
        At(6, 0, sc.PointOnSegment);
        At(2, 0, sc.PointOnCircle);
        Assert.Equal(2, cc.Distance, 9);
        At(1, 0, cc.PointOnCircleA);
        At(3, 0, cc.PointOnCircleB);
    }

    [Fact]
    public void ShapesThatMeetOrNestMeasureToTheirRims()
    {
        // The segment crosses the x axis. Its y = −1 + 4t is 0 at t = 0.25, where x = 1 + 2·0.25 =
        // 1.5, so the distance is 0 and that crossing is the reported point.
        var crossing = new DistanceSegmentLineTool { Segment = Seg(1, -1, 3, 3), Line = new Line2d(P(0, 0), 0) };
        // The segment lies wholly inside the circle, so the distance is measured to the rim. Each
        // end is 1 from the centre, giving 5 − 1 = 4.
        var inside = new DistanceSegmentCircleTool { Segment = Seg(-1, 0, 1, 0), Circle = new Circle2d(P(0, 0), 5) };
        // B lies inside A. B's farthest point, (2,0), is 3 from A's rim at (5,0) in the same
        // direction.
        var nested = new DistanceCircleCircleTool { CircleA = new Circle2d(P(0, 0), 5), CircleB = new Circle2d(P(1, 0), 1) };
        // Centres 8 apart with radii 5 make the circles overlap. The rims cross at x = 4, y = ±3
        // (a 3-4-5 triangle), so the distance is 0 and the test expects (4,3) on A.
        var overlapping = new DistanceCircleCircleTool { CircleA = new Circle2d(P(0, 0), 5), CircleB = new Circle2d(P(8, 0), 5) };
        // The two diagonals of the square from (0,0) to (2,2) cross at their shared midpoint
        // (1,1).
        var touching = new DistanceSegmentSegmentTool { SegmentA = Seg(0, 0, 2, 2), SegmentB = Seg(0, 2, 2, 0) };
        // A point at the centre is equally far from every rim point. Only the distance, equal to
        // the radius 3, is checked, not which rim point is returned.
        var centre = new DistancePointCircleTool { Point = P(1, 1), Circle = new Circle2d(P(1, 1), 3) };

        Run(crossing, inside, nested, overlapping, touching, centre);

        Assert.Equal(0, crossing.Distance, 9);
        At(1.5, 0, crossing.PointOnLine);
        Assert.Equal(4, inside.Distance, 9);
        At(-1, 0, inside.PointOnSegment);
        Assert.Equal(3, nested.Distance, 9);
        At(5, 0, nested.PointOnCircleA);
        At(2, 0, nested.PointOnCircleB);
        Assert.Equal(0, overlapping.Distance, 9);
        At(4, 3, overlapping.PointOnCircleA);
        Assert.Equal(0, touching.Distance, 9);
        At(1, 1, touching.PointOnSegmentA);
        Assert.Equal(3, centre.Distance, 9);
    }

    [Fact]
    public void AnglesOfPointsAndLines()
    {
        // The direction (2,2) from start to end gives 45 degrees.
        var diagonal = new AnglePointPointTool { StartPoint = P(1, 1), EndPoint = P(3, 3) };
        // Pointing along −x gives 180, so the result is not folded into the range −90..90.
        var backwards = new AnglePointPointTool { StartPoint = P(0, 0), EndPoint = P(-2, 0) };
        // 55 − 10 = 45. Both this case and the next agree with B's angle minus A's.
        var lines = new AngleLineLineTool { LineA = new Line2d(P(0, 0), 10), LineB = new Line2d(P(5, 5), 55) };
        // 0 − 30 = −30, so the result keeps the sign of the turn from A to B.
        var turnedBack = new AngleLineLineTool { LineA = new Line2d(P(0, 0), 30), LineB = new Line2d(P(5, 5), 0) };

        var block = Run(diagonal, backwards, lines, turnedBack);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(45, diagonal.Angle, 9);
        Assert.Equal(180, backwards.Angle, 9);
        Assert.Equal(45, lines.Angle, 9);
        Assert.Equal(-30, turnedBack.Angle, 9);
    }

    [Fact]
    public void IntersectionsCountAndPlaceTheirPoints()
    {
        // The x axis and the vertical line x = 2 (angle 90 through (2,-3)) meet once, at (2,0), at
        // 90 degrees.
        var ll = new IntersectLineLineTool { LineA = new Line2d(P(0, 0), 0), LineB = new Line2d(P(2, -3), 90) };
        // Angle 180 through (0,1) is parallel to the x axis but one unit away, so NumPoints is 0.
        var parallel = new IntersectLineLineTool { LineA = new Line2d(P(0, 0), 0), LineB = new Line2d(P(0, 1), 180) };
        // Both lines are the x axis. A coincident pair reports NumPoints −1 instead of a point.
        var same = new IntersectLineLineTool { LineA = new Line2d(P(0, 0), 0), LineB = new Line2d(P(4, 0), 0) };
        // The x axis cuts the circle at x = ±5, and the point at x = −5 comes first as
        // IntersectionPoint0.
        var lc = new IntersectLineCircleTool { Line = new Line2d(P(-9, 0), 0), Circle = new Circle2d(P(0, 0), 5) };
        // The same pair as the overlap case above. The rims cross at (4,3), expected first, and
        // (4,−3), expected second.
        var cc = new IntersectCircleCircleTool { CircleA = new Circle2d(P(0, 0), 5), CircleB = new Circle2d(P(8, 0), 5) };
        // Centres 8 apart with radii summing to 2 leave the circles apart: no point, and
        // IsIntersected is false.
        var apart = new IntersectCircleCircleTool { CircleA = new Circle2d(P(0, 0), 1), CircleB = new Circle2d(P(8, 0), 1) };
        // Identical circles give −1, the same code used for coincident lines.
        var coincide = new IntersectCircleCircleTool { CircleA = new Circle2d(P(1, 1), 2), CircleB = new Circle2d(P(1, 1), 2) };
        // The vertical segment x = 1, from y = −1 to 1, crosses the x axis at (1,0).
        var sl = new IntersectSegmentLineTool { Segment = Seg(1, -1, 1, 1), Line = new Line2d(P(0, 0), 0) };
        // The segment spans y from 1 to 2 and never reaches y = 0. It misses the line even though
        // its infinite extension would not.
        var slMiss = new IntersectSegmentLineTool { Segment = Seg(1, 1, 1, 2), Line = new Line2d(P(0, 0), 0) };
        var ss = new IntersectSegmentSegmentTool { SegmentA = Seg(0, 0, 2, 2), SegmentB = Seg(0, 2, 2, 0) };
        // The lines carrying these segments, y = x and y = 3 − x, meet at (1.5,1.5). That point
        // lies beyond the ends of both segments, so nothing is counted.
        var ssMiss = new IntersectSegmentSegmentTool { SegmentA = Seg(0, 0, 1, 1), SegmentB = Seg(3, 0, 2, 1) };
        // The segment starts at the centre, inside the circle, and crosses the rim only once, at
        // (5,0).
        var scOnce = new IntersectSegmentCircleTool { Segment = Seg(0, 0, 10, 0), Circle = new Circle2d(P(0, 0), 5) };
        // The segment passes through the circle from below, entering at (0,−5) and leaving at
        // (0,5), which are expected in that order.
        var scTwice = new IntersectSegmentCircleTool { Segment = Seg(0, -10, 0, 10), Circle = new Circle2d(P(0, 0), 5) };
        // Both ends lie inside the circle and the rim is never crossed, so the count is 0.
        var scInside = new IntersectSegmentCircleTool { Segment = Seg(0, 0, 1, 0), Circle = new Circle2d(P(0, 0), 5) };

        var block = Run(ll, parallel, same, lc, cc, apart, coincide, sl, slMiss, ss, ssMiss, scOnce, scTwice, scInside);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(1, ll.NumPoints);
        At(2, 0, ll.IntersectionPoint);
        Assert.Equal(90, ll.Angle, 9);
        Assert.Equal(0, parallel.NumPoints);
        Assert.Equal(-1, same.NumPoints);
        Assert.Equal(2, lc.NumPoints);
        At(-5, 0, lc.IntersectionPoint0);
        At(5, 0, lc.IntersectionPoint1);
        Assert.True(cc.IsIntersected);
        Assert.Equal(2, cc.NumPoints);
        At(4, 3, cc.IntersectionPoint0);
        At(4, -3, cc.IntersectionPoint1);
        Assert.False(apart.IsIntersected);
        Assert.Equal(0, apart.NumPoints);
        Assert.Equal(-1, coincide.NumPoints);
        Assert.Equal(1, sl.NumPoints);
        At(1, 0, sl.IntersectionPoint);
        Assert.False(slMiss.IsIntersected);
        Assert.Equal(0, slMiss.NumPoints);
        Assert.Equal(1, ss.NumPoints);
        At(1, 1, ss.IntersectionPoint);
        Assert.Equal(0, ssMiss.NumPoints);
        Assert.Equal(1, scOnce.NumPoints);
        At(5, 0, scOnce.IntersectionPoint0);
        Assert.Equal(2, scTwice.NumPoints);
        At(0, -5, scTwice.IntersectionPoint0);
        At(0, 5, scTwice.IntersectionPoint1);
        Assert.Equal(0, scInside.NumPoints);
    }

    [Fact]
    public void AnIntersectionRunThatFailsEarlyReportsNoIntersection()
    {
        // All three tools report an intersection on the first, linked run, which the assertion
        // after Run confirms.
        var ss = new IntersectSegmentSegmentTool { SegmentA = Seg(0, 0, 2, 2), SegmentB = Seg(0, 2, 2, 0) };
        var sl = new IntersectSegmentLineTool { Segment = Seg(1, -1, 1, 1), Line = new Line2d(P(0, 0), 0) };
        var cc = new IntersectCircleCircleTool { CircleA = new Circle2d(P(0, 0), 5), CircleB = new Circle2d(P(8, 0), 5) };
        Run(ss, sl, cc);
        Assert.True(ss.IsIntersected && sl.IsIntersected && cc.IsIntersected);

        // Clearing the image makes each tool's own run fail before it measures. The final
        // assertion shows IsIntersected is reset to false, not left true from the earlier run.
        ss.InputImage = sl.InputImage = cc.InputImage = null;
        foreach (var tool in new ToolBase[] { ss, sl, cc })
        {
            // The tool runs directly, outside the block, so no connection refills InputImage.
            tool.Run();
            Assert.NotEqual(RunResult.OK, tool.RunStatus.Result);
        }
        Assert.False(ss.IsIntersected || sl.IsIntersected || cc.IsIntersected);
    }

    [Fact]
    public void FitsRecoverTheShapeThePointsWereTakenFrom()
    {
        // Produces twelve points 30 degrees apart on an ellipse about (cx, cy), with semi-axis a
        // along x and b along y. With a = b the points lie on a circle.
        List<Point2d> Around(double cx, double cy, double a, double b) =>
            Enumerable.Range(0, 12).Select(i => P(cx + a * Math.Cos(i * Math.PI / 6), cy + b * Math.Sin(i * Math.PI / 6))).ToList();
        // All four points satisfy y = x + 1, so an exact fit has slope 1.
        var line = new FitLineTool { Points = new() { P(0, 1), P(1, 2), P(2, 3), P(5, 6) } };
        var circle = new FitCircleTool { Points = Around(2, -1, 3, 3) };
        var ellipse = new FitEllipseTool { Points = Around(10, 5, 4, 2) };

        var block = Run(line, circle, ellipse);

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        var l = line.ResultLine;
        // Every point on y = x + 1 has Y − X = 1, so this holds whichever point the fit reports.
        Assert.Equal(1, l.Point.Y - l.Point.X, 5);
        // A zero sine accepts either 45 or 225 degrees, so the direction of the fitted line is not
        // assumed.
        Assert.Equal(0, Math.Sin((l.Angle - 45) * Math.PI / 180), 5);
        At(2, -1, circle.ResultCircle.Center);
        Assert.Equal(3, circle.ResultCircle.Radius, 6);
        Assert.Equal(10, ellipse.ResultEllipse.Center.X, 3);
        Assert.Equal(5, ellipse.ResultEllipse.Center.Y, 3);
        // Semi-axes 4 and 2 give full axes of 8 and 4. Sorting avoids assuming which of Width and
        // Height holds the longer one.
        var axes = new[] { ellipse.ResultEllipse.Size.Width, ellipse.ResultEllipse.Size.Height }.Order().ToArray();
        Assert.Equal(4, axes[0], 3);
        Assert.Equal(8, axes[1], 3);
        var pin = Assert.Single(ellipse.OutputPins);   // the pin the studio offers for links
        // Reading the value through the pin's path returns the ResultEllipse object itself, so a
        // link from that pin passes on the same instance.
        Assert.Same(ellipse.ResultEllipse, new PropertyHolder(ellipse, pin.Path).Value);
    }

    [Fact]
    public void SavedFitEllipseToolKeepsItsPoints()
    {
        // A unique file name in the temp folder keeps repeated or concurrent runs from clashing.
        var path = Path.Combine(Path.GetTempPath(), $"bravilio-{Guid.NewGuid():N}.visionproj");
        // Eight points 45 degrees apart on an ellipse centred on the origin, with semi-axes 3
        // along x and 1 along y.
        var points = Enumerable.Range(0, 8).Select(i => P(3 * Math.Cos(i * Math.PI / 4), Math.Sin(i * Math.PI / 4))).ToList();
        BraviLio.Serialization.BasaltSerializer.SaveObjectToFile(new FitEllipseTool { Points = points }, path);
        var opened = (FitEllipseTool)BraviLio.Serialization.BasaltSerializer.LoadObjectFromFile(path);
        // The file is removed before the run, so the tool works only from the loaded object.
        File.Delete(path);

        Run(opened);

        Assert.Equal(RunResult.OK, opened.RunStatus.Result);
        // A centre at (0,0) can only come from the saved points, which shows Points survived the
        // save and load.
        At(0, 0, opened.ResultEllipse.Center);
    }

    [Fact]
    public void BadInputGivesNoSuccess()
    {
        // These tools run on their own, with no block and no InputImage.
        ToolBase[] withoutImage =
        {
            new DistancePointPointTool(), new DistancePointLineTool(), new DistancePointSegmentTool(),
            new DistancePointCircleTool(), new DistanceLineCircleTool(), new DistanceSegmentLineTool(),
            new DistanceSegmentSegmentTool(), new DistanceSegmentCircleTool(), new DistanceCircleCircleTool(),
            new AnglePointPointTool(), new AngleLineLineTool(), new IntersectLineLineTool(), new IntersectLineCircleTool(),
            new IntersectCircleCircleTool(), new IntersectSegmentLineTool(), new IntersectSegmentSegmentTool(),
            new IntersectSegmentCircleTool(), new FitLineTool(), new FitCircleTool(), new FitEllipseTool(),
        };
        foreach (var tool in withoutImage)
        {
            tool.Run();
            Assert.NotEqual(RunResult.OK, tool.RunStatus.Result);
        }

        // These tools run in a block with an image, so each failure comes from the shape alone.
        // The inputs are a NaN coordinate, a null line, a zero and a negative radius, zero-length
        // segments, three collinear points for a circle and a single point for a line.
        ToolBase[] badGeometry =
        {
            new DistancePointPointTool { EndPoint = P(double.NaN, 0) },
            new DistancePointLineTool { Line = null },
            new DistancePointCircleTool { Circle = new Circle2d(P(0, 0), 0) },
            new DistanceCircleCircleTool { CircleB = new Circle2d(P(0, 0), -1) },
            new DistanceSegmentSegmentTool { SegmentB = Seg(1, 1, 1, 1) },
            new IntersectSegmentCircleTool { Segment = Seg(2, 2, 2, 2) },
            new FitCircleTool { Points = new() { P(0, 0), P(1, 1), P(2, 2) } },
            new FitLineTool { Points = new() { P(0, 0) } },
        };
        Run(badGeometry);
        Assert.All(badGeometry, tool => Assert.NotEqual(RunResult.OK, tool.RunStatus.Result));
    }
}
