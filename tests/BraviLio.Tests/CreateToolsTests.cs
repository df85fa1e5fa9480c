/*
 * Runs the 2D create tools in a ToolBlock whose "Image" input is wired to each tool's InputImage
 * pin, then checks the geometry they produce. Tools can also feed one another through further
 * connections, such as a line driving its parallel and perpendicular. Direction and on-line checks
 * use sine-based tolerances. The last test saves a block of all the tools, reopens it and compares
 * a string of every output.
 */
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>The 2D create tools run in a tool block on an image, as the studio runs them.</summary>
[Collection("Project")]
public class CreateToolsTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio").FullName;

    public void Dispose()
    {
        Project.CloseProject();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// A blank 16 x 8 single-channel image; its content does not matter because it only has to be
    /// present on the pin.
    /// </summary>
    private static VisionImage Image() => new VisionImage(16, 8, new ImageType(0), new byte[16 * 8]);

    /// <summary>A block whose input image feeds every tool's InputImage pin.</summary>
    private static ToolBlock Block(params ToolBase[] tools)
    {
        var block = new ToolBlock("Block");
        block.AddInput("Image", typeof(VisionImage));
        // The input is declared by type first and given its value afterwards.
        block.SetValueForFakeProperty("Image", Image());
        foreach (var tool in tools)
        {
            block.AddTool(tool);
            block.AddConnection(new ToolConnection(block, "Image", tool, "InputImage"));
        }
        return block;
    }

    /// <summary>
    /// The cross product of (p - line.Point) with the direction (cos a, sin a) is zero only when p
    /// lies on the line, with the angle in degrees. For the 30 degree line through (1, 1), the
    /// point (1 + cos 30, 1 + sin 30) gives cos30 sin30 - sin30 cos30 = 0.
    /// </summary>
    private static void AssertOnLine(Point2d p, Line2d line)
    {
        double a = line.Angle * Math.PI / 180;
        Assert.Equal(0, (p.X - line.Point.X) * Math.Sin(a) - (p.Y - line.Point.Y) * Math.Cos(a), 9);
    }

    private static void AssertSameDirection(double expectedDeg, double actualDeg)
    {
        // The sine of the difference is zero for any multiple of 180 degrees, so 30 and 210 both
        // pass. Only the line's direction is checked, not which way it points.
        Assert.Equal(0, Math.Sin((actualDeg - expectedDeg) * Math.PI / 180), 9);
    }

    [Fact]
    public void CircleHasTheGivenCentreAndRadius()
    {
        var circle = new CreateCircleTool { CenterPoint = new Point2d(3, 4), Radius = 2.5 };
        var block = Block(circle);

        block.Run();

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(3, circle.ResultCircle.Center.X);
        Assert.Equal(4, circle.ResultCircle.Center.Y);
        Assert.Equal(2.5, circle.ResultCircle.Radius);
    }

    [Fact]
    public void LinesFollowTheirInputLine()
    {
        var line = new CreateLineTool { Point = new Point2d(1, 1), Angle = 30 };
        var parallel = new CreateLineParallelTool { Point = new Point2d(5, -2) };
        var perpendicular = new CreateLinePerpendicularTool { Point = new Point2d(4, 7) };
        var bisect = new CreateLineBisectPointsTool { StartPoint = new Point2d(0, 0), EndPoint = new Point2d(4, 4) };
        var block = Block(line, parallel, perpendicular, bisect);
        block.AddConnection(new ToolConnection(line, "ResultLine", parallel, "Line"));
        block.AddConnection(new ToolConnection(line, "ResultLine", perpendicular, "Line"));

        block.Run();

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        AssertOnLine(new Point2d(5, -2), parallel.ResultLine);
        AssertSameDirection(30, parallel.ResultLine.Angle);
        // The perpendicular's own Point must lie on the base line, and the line must also pass
        // through (4, 7).
        AssertOnLine(perpendicular.ResultLine.Point, line.ResultLine);
        AssertOnLine(new Point2d(4, 7), perpendicular.ResultLine);
        AssertSameDirection(120, perpendicular.ResultLine.Angle);
        // The bisector of (0, 0) to (4, 4) passes through the midpoint (2, 2) at 135 degrees, at
        // right angles to the segment's 45.
        Assert.Equal(2, bisect.ResultLine.Point.X, 9);
        Assert.Equal(2, bisect.ResultLine.Point.Y, 9);
        AssertSameDirection(135, bisect.ResultLine.Angle);
    }

    [Fact]
    public void SegmentsJoinTheirPointsAndAverageTwoSegments()
    {
        var segment = new CreateSegmentTool { StartPoint = new Point2d(0, 0), EndPoint = new Point2d(10, 2) };
        // Start points and end points are averaged separately. A runs (0, 0) to (10, 2) and B runs
        // (4, 6) to (0, 8), giving (2, 3) to (5, 5).
        var average = new CreateSegmentAvgSegsTool
        {
            SegmentB = new LineSegment2d(new Point2d(4, 6), new Point2d(0, 8)),
        };
        var block = Block(segment, average);
        block.AddConnection(new ToolConnection(segment, "ResultSegment", average, "SegmentA"));

        block.Run();

        Assert.Equal(RunResult.OK, block.RunStatus.Result);
        Assert.Equal(10, segment.ResultSegment.EndPoint.X);
        Assert.Equal(2, average.ResultSegment.StartPoint.X);
        Assert.Equal(3, average.ResultSegment.StartPoint.Y);
        Assert.Equal(5, average.ResultSegment.EndPoint.X);
        Assert.Equal(5, average.ResultSegment.EndPoint.Y);
    }

    [Fact]
    public void SavedProjectOfCreateToolsOpensAndRunsAgain()
    {
        var path = Path.Combine(_dir, "create.visionproj");
        Project.CreateProject(path);
        var block = Block(new CreateCircleTool { Radius = 7 }, new CreateLineTool { Angle = 45 },
            new CreateLineParallelTool(), new CreateLinePerpendicularTool(), new CreateLineBisectPointsTool(),
            new CreateSegmentTool(), new CreateSegmentAvgSegsTool());
        // The block runs once before saving so that the outputs string captures the values the
        // reopened project must reproduce.
        block.Run();
        string before = Outputs(block);
        Project.SaveProject(block);
        // The project is closed before it is opened again, so the second run works only from what
        // was saved.
        Project.CloseProject();

        var opened = Project.OpenProject(path);
        opened.Run();

        Assert.Equal(RunResult.OK, opened.RunStatus.Result);
        // The radius of 7 surviving the reopen shows that tool settings are saved, not just
        // outputs.
        Assert.Equal(7, opened.Tools.OfType<CreateCircleTool>().Single().Radius);
        Assert.Equal(before, Outputs(opened));
    }

    /// <summary>
    /// One field group per tool, joined with ";" in the block's Tools order. The comparison
    /// therefore also requires the reopened project to keep that order. Tools not listed contribute
    /// an empty string.
    /// </summary>
    private static string Outputs(ToolBlock block) => string.Join(";", block.Tools.Select(tool => tool switch
    {
        CreateCircleTool t => $"{t.ResultCircle.Center.X},{t.ResultCircle.Center.Y},{t.ResultCircle.Radius}",
        CreateLineTool t => Line(t.ResultLine),
        CreateLineParallelTool t => Line(t.ResultLine),
        CreateLinePerpendicularTool t => Line(t.ResultLine),
        CreateLineBisectPointsTool t => Line(t.ResultLine),
        CreateSegmentTool t => Segment(t.ResultSegment),
        CreateSegmentAvgSegsTool t => Segment(t.ResultSegment),
        _ => "",
    }));

    private static string Line(Line2d l) => $"{l.Point.X},{l.Point.Y},{l.Angle}";

    private static string Segment(LineSegment2d s) => $"{s.StartPoint.X},{s.StartPoint.Y},{s.EndPoint.X},{s.EndPoint.Y}";
}
