/*
 * Tests for the caliper, find-line and find-circle tools on 8-bit images made by Draw. Each
 * image's inside function gives a signed distance in pixels to the drawn edge, so the clamp in
 * Draw anti-aliases the edge. Builders set up each tool on a known shape, and Run from
 * DepthToolsTests runs it. Assertions check edge position, polarity, contrast and score, the
 * fitted line or circle, and the result when no edge of the wanted polarity exists. Each tool
 * reports its own RunResult names: RTNOERROR, SUCCESS, Ok, Failure and Ng.
 */
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.Common;
using static BraviLio.Tests.DepthToolsTests;

namespace BraviLio.Tests;

/// <summary>
/// Caliper, find line and find circle run in a tool block on 8-bit images drawn here: level 200
/// on 0, edges anti-aliased by the share of each pixel they cover. Polarity codes: 0 dark to
/// light, 1 light to dark, 2 any.
/// </summary>
public class CaliperTests
{
    /// <summary>Image whose pixel (x, y) is 200 * clamp(inside(x, y) + 0.5, 0, 1).</summary>
    private static VisionImage Draw(int w, int h, Func<double, double, double> inside)
    {
        // A pixel on the edge (distance 0) gets 100; one at least half a pixel inside gets 200,
        // and one at least half a pixel outside gets 0.
        var bytes = new byte[w * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                bytes[y * w + x] = (byte)Math.Round(200 * Math.Clamp(inside(x, y) + 0.5, 0, 1));
        return new VisionImage(w, h, new ImageType(0), bytes);
    }

    /// <summary>A bright bar covering the pixels 120 to 159 of every row.</summary>
    private static VisionImage Bar() => Draw(200, 100, (x, y) => x < 140 ? x - 119.5 : 159.5 - x);

    /// <summary>Bright right of the line through (160, 120) at 80 degrees.</summary>
    private static VisionImage HalfPlane() =>
        Draw(320, 240, (x, y) => (x - 160) * Math.Sin(80 * Math.PI / 180) - (y - 120) * Math.Cos(80 * Math.PI / 180));

    /// <summary>
    /// A disk of radius 50 centred at (110, 125).
    /// </summary>
    private static VisionImage Disk() => Draw(240, 240, (x, y) => 50 - Math.Sqrt((x - 110) * (x - 110) + (y - 125) * (y - 125)));

    /// <summary>
    /// The search rectangle is centred at (140, 50), 100 px along the search direction (x 90 to 190
    /// at 0 degrees) and 40 px across, covering both bar edges.
    /// </summary>
    private static CaliperTool Caliper(VisionImage img, CaliperToolEdgePattern model, double direction = 0) => new()
    {
        InputImage = img,
        Region = new CaliperToolProjectionRegion(direction, new RRect(0, new Point2d(140, 50), new Size2d(100, 40))),
        ExpectedEdgeModel = model,
    };

    private static FindLineTool FindLine(VisionImage img, En_CaliperProjectionDirection dir)
    {
        // The endpoints lie 100 px either side of (160, 120) along the 80-degree line, so the 8
        // calipers straddle the true edge and search 40 px across it.
        double c = Math.Cos(80 * Math.PI / 180), s = Math.Sin(80 * Math.PI / 180);
        return new FindLineTool
        {
            InputImage = img, CaliperNum = 8, ProjectionLength = 10, SearchLength = 40, SearchDirectionEn = dir,
            StartPoint = new Point2d(160 - 100 * c, 120 - 100 * s), EndPoint = new Point2d(160 + 100 * c, 120 + 100 * s),
        };
    }

    /// <summary>
    /// The expected circle is off by 5 px in x and y and 2 px in radius, within the 30 px search
    /// length.
    /// </summary>
    private static FindCircleTool FindCircle(VisionImage img, En_CaliperProjectionDirection dir) => new()
    {
        InputImage = img, ExpectedCenter = new Point2f(105, 120), ExpectedRadius = 48, BeginAngle = 0, EndAngle = 360,
        CaliperNumber = 12, ProjectionLength = 10, SearchLength = 30, CaliperDirection = dir,
    };

    [Fact]
    public void CaliperFindsTheDarkToLightStep()
    {
        var tool = Caliper(Bar(), new CaliperToolEdgePattern { Polarity1 = 0 });

        Assert.Equal(RunResult.RTNOERROR, Run(tool).Result);
        var edge = Assert.Single(tool.Results);
        // The bar steps from pixel 119 (0) to pixel 120 (200), so the edge lands near x = 120; Y
        // is the region centre row.
        Assert.Equal(120, edge.Position.X, 1.0);
        Assert.Equal(50, edge.Position.Y, 1e-6);
        Assert.Equal(0, edge.Polarity);
        // The full step gives contrast 200, and the score is contrast scaled by 255: 200 / 255,
        // about 0.784.
        Assert.Equal(200, edge.Contrast, 1.0);
        Assert.Equal(200 / 255.0, edge.Score, 0.01);
        Assert.Equal(edge.Score, edge.Scores["contrast"]);
    }

    [Fact]
    public void CaliperPolarityFollowsTheSearchDirection()
    {
        var any = Caliper(Bar(), new CaliperToolEdgePattern { Polarity1 = 2 });
        Run(any);
        // With polarity "any", both bar edges are found: the rise at 120 (polarity 0) and the fall
        // between 159 and 160 (polarity 1).
        Assert.Equal(new[] { (120.0, 0), (160.0, 1) },
            any.Results.OrderBy(e => e.Position.X).Select(e => (Math.Round(e.Position.X), e.Polarity)));

        // Searching at 180 degrees crosses the bar right to left, so the edge at 160 becomes the
        // dark-to-light one.
        var reversed = Caliper(Bar(), new CaliperToolEdgePattern { Polarity1 = 0 }, direction: 180);
        Run(reversed);
        Assert.Equal(160, Assert.Single(reversed.Results).Position.X, 1.0);
    }

    [Fact]
    public void CaliperEdgePairsAreScoredByTheirWidth()
    {
        CaliperTool Pair(int halfWidth)
        {
            var tool = Caliper(Bar(), new CaliperToolEdgePattern
            {
                SingleEdge = false, Position1 = -halfWidth, Polarity1 = 0, Position2 = halfWidth, Polarity2 = 1,
            });
            Run(tool);
            return tool;
        }

        var pair = Assert.Single(Pair(20).Results);
        // Edges at -20 and +20 from the pair centre match the bar's width of 40, centred at 139.5
        // between the two edges; the width score is 1.
        Assert.Equal(40, pair.Width, 0.1);
        Assert.Equal(139.5, pair.Position.X, 0.1);
        Assert.Equal(1, pair.Scores["width"], 0.01);
        // A pair expected 20 wide yields no result on the 40-wide bar.
        Assert.Empty(Pair(10).Results);
    }

    [Fact]
    public void CaliperThresholdsDropWeakEdges()
    {
        var uniform = Caliper(Draw(200, 100, (x, y) => 0), new CaliperToolEdgePattern { Polarity1 = 2 });
        // A uniform image still runs without error; it simply yields no edges.
        Assert.Equal(RunResult.RTNOERROR, Run(uniform).Result);
        Assert.Empty(uniform.Results);

        var contrast = Caliper(Bar(), new CaliperToolEdgePattern { Polarity1 = 2 });
        // 201 is above the bar's contrast of 200.
        contrast.ContrastThreshold = 201;
        Run(contrast);
        Assert.Empty(contrast.Results);

        var score = Caliper(Bar(), new CaliperToolEdgePattern { Polarity1 = 2 });
        // 0.8 is above both edges' score of 200 / 255, about 0.784.
        score.ScoreThreshold = 0.8;
        Run(score);
        Assert.Empty(score.Results);
    }

    [Fact]
    public void FindLineFitsTheDrawnLine()
    {
        // Searching OUTWARD across the half-plane meets dark-to-light edges, so all 8 report
        // polarity 0.
        var tool = FindLine(HalfPlane(), En_CaliperProjectionDirection.OUTWARD);

        Assert.Equal(RunResult.SUCCESS, Run(tool).Result);
        Assert.Equal(80, tool.ResultLine.Angle, 0.2);
        double a = 80 * Math.PI / 180;
        // Signed distance of the fitted line's point from the drawn line, which must be within 0.2
        // px.
        Assert.Equal(0, (tool.ResultLine.Point.X - 160) * Math.Sin(a) - (tool.ResultLine.Point.Y - 120) * Math.Cos(a), 0.2);
        Assert.Equal(8, tool.EdgeResult.Count);
        Assert.All(tool.EdgeResult, e => Assert.Equal(0, e.Polarity));
    }

    [Fact]
    public void FindCircleFitsTheDrawnCircle()
    {
        var tool = FindCircle(Disk(), En_CaliperProjectionDirection.INWARD);

        Assert.Equal(RunResult.Ok, Run(tool).Result);
        Assert.Equal(110, tool.ResultCircle.Center.X, 0.3);
        Assert.Equal(125, tool.ResultCircle.Center.Y, 0.3);
        Assert.Equal(50, tool.ResultCircle.Radius, 0.3);
        // One edge for each of the 12 calipers spread over the full 0 to 360 degrees.
        Assert.Equal(12, tool.EdgeResult.Count);
    }

    [Fact]
    public void FindLineAndFindCircleFailWithoutEdges()
    {
        var blank = Draw(320, 240, (x, y) => 0);
        // The blank image has no edges, so both fits fail.
        Assert.Equal(RunResult.Failure, Run(FindLine(blank, En_CaliperProjectionDirection.OUTWARD)).Result);
        Assert.Equal(RunResult.Ng, Run(FindCircle(blank, En_CaliperProjectionDirection.INWARD)).Result);

        // Searching the other way turns the dark-to-light edges into light-to-dark ones.
        Assert.Equal(RunResult.Failure, Run(FindLine(HalfPlane(), En_CaliperProjectionDirection.INWARD)).Result);
        Assert.Equal(RunResult.Ng, Run(FindCircle(Disk(), En_CaliperProjectionDirection.OUTWARD)).Result);
    }
}
