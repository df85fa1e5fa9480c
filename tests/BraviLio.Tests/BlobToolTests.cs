/*
 * Runs BlobTool inside a fresh ToolBlock on small grey images drawn in code. The tests check the
 * blobs it finds: their count, areas, centroids and shape features, as well as filters, ROI
 * shapes, threshold modes, morphology, label and colour images, and what survives a project save
 * and reopen. Image paints rectangles onto a background, Tool gives a light-on-dark tool whose
 * outputs are area, centroid X and centroid Y, and Run binds the tool to a block, sets its input
 * and runs the block. The tests share the process-wide Project and the logging hook, so they run
 * one at a time.
 */
using System.Runtime.InteropServices;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>The tool logs to the UI hook on every run, so it runs apart from LogTests, which watches that hook.</summary>
[CollectionDefinition("BlobTool", DisableParallelization = true)]
public class BlobToolCollection { }

/// <summary>BlobTool runs in a tool block on grey images drawn in code, as the studio runs it.</summary>
[Collection("BlobTool")]
public class BlobToolTests
{
    /// <summary>
    /// Every image is 100 x 60, so a pixel's index is y * W + x, e.g. (75, 30) is index 3075.
    /// </summary>
    private const int W = 100, H = 60;

    /// <summary>A W x H grey image of value bg with the rectangles (x, y, w, h, value) drawn in order.</summary>
    private static VisionImage Image(byte bg, params (int x, int y, int w, int h, byte v)[] rects)
    {
        // One byte per pixel, row by row. Later rectangles overwrite earlier ones, and a rectangle
        // reaching past the edge throws.
        var px = new byte[W * H];
        Array.Fill(px, bg);
        foreach (var r in rects)
            for (int y = r.y; y < r.y + r.h; y++)
                for (int x = r.x; x < r.x + r.w; x++)
                    px[y * W + x] = r.v;
        return new VisionImage(W, H, new ImageType(0), px);
    }

    /// <summary>White rectangles of areas 100, 200 and 600 on black.</summary>
    private static VisionImage ThreeRects() => Image(0, (5, 5, 10, 10, 255), (30, 10, 20, 10, 255), (60, 20, 30, 20, 255));

    /// <summary>A tool for light blobs on a dark background (hard threshold 128, no morphology).</summary>
    private static BlobTool Tool()
    {
        var tool = new BlobTool { Polar_Hard = false, HardThreshold = 128, EnableMorph = false };
        // The order of Outputs is the order of each blob's ItemResults, which the first test reads
        // by position.
        tool.Outputs = new List<int> { (int)FilterBlobStdType.kStdArea, (int)FilterBlobStdType.kStdCentroidX, (int)FilterBlobStdType.kStdCentroidY };
        return tool;
    }

    private static BlobTool Run(BlobTool tool, VisionImage image)
    {
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        tool.InputImage = image;
        block.Run();
        return tool;
    }

    /// <summary>
    /// Sorted ascending, so the comparisons do not depend on the order in which the tool reports
    /// blobs.
    /// </summary>
    private static int[] Areas(List<BlobResult> results) => results.Select(r => r.Area).Order().ToArray();

    [Fact]
    public void ThreeRectanglesGiveThreeBlobsWithTheirAreasAndCentroids()
    {
        var tool = Run(Tool(), ThreeRects());

        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        var blobs = tool.FilterResults.OrderBy(r => r.Area).ToList();
        Assert.Equal(new[] { 100, 200, 600 }, blobs.Select(b => b.Area));
        // Centroids are means of integer pixel coordinates, e.g. columns 60..89 give (60 + 89) / 2
        // = 74.5 and rows 20..39 give 29.5.
        Assert.Equal(new[] { 9.5, 39.5, 74.5 }, blobs.Select(b => b.CentroidX));
        Assert.Equal(new[] { 9.5, 14.5, 29.5 }, blobs.Select(b => b.CentroidY));
        // The largest blob's items follow Outputs: area 600, then centroid X 74.5, then centroid Y
        // 29.5. Only the area is marked as an integer.
        Assert.Equal(new[] { 600.0, 74.5, 29.5 }, blobs[2].ItemResults.Select(i => i.Value));
        Assert.True(blobs[2].ItemResults[0].IsInt);
    }

    [Fact]
    public void AreaFilterKeepsOnlyTheLargeRectangle()
    {
        var tool = Tool();
        tool.Filterkeys = new List<int> { (int)FilterBlobStdType.kStdArea };
        // The area range 300..10000 keeps only the 30 x 20 rectangle. Results still holds all
        // three blobs, so the filter shapes FilterResults alone.
        tool.Filtervalues = new List<Size2f> { new Size2f(300, 10000) };
        Run(tool, ThreeRects());

        Assert.Equal(new[] { 600 }, Areas(tool.FilterResults));
        Assert.Equal(new[] { 100, 200, 600 }, Areas(tool.Results));
    }

    [Fact]
    public void RingGivesOneHole()
    {
        // A 30 x 30 square with a 10 x 10 hole cut in it: 900 - 100 = 800 pixels. The hole spans
        // columns 30..39, and its contour may lie one pixel either side, hence 29..40.
        var tool = Run(Tool(), Image(0, (20, 10, 30, 30, 255), (30, 20, 10, 10, 0)));

        var ring = Assert.Single(tool.FilterResults);
        Assert.Equal(800, ring.Area);
        Assert.Equal(1, ring.Holes);
        Assert.Single(ring.InnerContours);
        Assert.All(ring.InnerContours[0].Data, p => Assert.InRange(p.X, 29, 40));
    }

    [Fact]
    public void RectangleRoiCoveringOneRectangleGivesOneBlob()
    {
        var tool = Tool();
        tool.Shape = 1;
        // Shape 1 selects RectRoi. Columns 55..94 and rows 15..44 hold the third rectangle
        // (60..89, 20..39) and no part of the other two.
        tool.RectRoi = new Rect2i(55, 15, 40, 30);
        Run(tool, ThreeRects());

        Assert.Equal(new[] { 600 }, Areas(tool.FilterResults));
    }

    /// <summary>
    /// Shapes 2 to 5 select RRectRoi, PolygonRoi, CircleRoi and EllipseRoi1. Each is placed around
    /// (75, 30) so it takes in the 600-pixel rectangle and leaves out the others; the circle, for
    /// instance, reaches the third rectangle's far corner (89, 39) at about 16.6 but ends 26
    /// columns from centre, before column 49 of the second.
    /// </summary>
    public static TheoryData<Action<BlobTool>> OtherRois => new()
    {
        t => { t.Shape = 2; t.RRectRoi = new RRect(30, new Point2d(75, 30), new Size2d(45, 45)); },
        t => { t.Shape = 3; t.PolygonRoi = new Polygon2i(new List<Point2i> { new(55, 15), new(95, 15), new(95, 45), new(55, 45) }); },
        t => { t.Shape = 4; t.CircleRoi = new Circle2d(new Point2d(75, 30), 25); },
        t => { t.Shape = 5; t.EllipseRoi1 = new Ellipse2d(new Point2d(75, 30), new Size2d(46, 34), 0); },
    };

    [Theory, MemberData(nameof(OtherRois))]
    public void EveryRoiShapeCutsTheImageToOneRectangle(Action<BlobTool> roi)
    {
        var tool = Tool();
        roi(tool);
        Run(tool, ThreeRects());

        Assert.Equal(new[] { 600 }, Areas(tool.FilterResults));
    }

    [Fact]
    public void EmptyInputImageIsAWarningWithNoBlobs()
    {
        var tool = Run(Tool(), new VisionImage());

        // An empty input gives a warning, not a failure, and leaves no filtered blobs.
        Assert.Equal(RunResult.Warning, tool.RunStatus.Result);
        Assert.Empty(tool.FilterResults);
    }

    [Fact]
    public void NativeFailureIsAnErrorAndModeParametersNeedTheirMode()
    {
        var tool = Tool();
        tool.SegMode = Blob.ModeToString(Blob.ThresholdMode.SUBSTRACT_IMAGE);
        // A 10 x 10 standard image cannot be subtracted from the 100 x 60 input, so the native
        // call fails. The run turns that into a Failure whose message names the standard image.
        tool.StandardImage = new VisionImage(10, 10, new ImageType(0), new byte[100]);
        Run(tool, ThreeRects());

        Assert.Equal(RunResult.Failure, tool.RunStatus.Result);
        Assert.Contains("standard image", tool.RunStatus.Message);
        // The hard threshold setter throws while SegMode is a different mode, so a mode's
        // parameters can be set only after its mode is chosen.
        Assert.Throws<Blob.ThresholdModeTypeError>(() => { tool.HardThreshold = 10; });
    }

    /// <summary>Background 20; A = 100 alone, B = 200 with C = 100 touching it below.</summary>
    private static VisionImage Grades() => Image(20, (5, 5, 10, 10, 100), (30, 5, 20, 10, 200), (30, 15, 20, 5, 100));

    /// <summary>
    /// SegMode is set first in each row because the parameter setters check it. On Grades,
    /// threshold 150 keeps only B. The inverted threshold 50 keeps the background, 6000 - 400
    /// pixels. Soft and relative soft drop A, which never reaches the upper level, but keep C
    /// joined to B (300). Pixel mapping to 90..110 keeps A and C apart (100 each). Subtracting a
    /// flat 20 with threshold 50 keeps A (diff 80) and B + C (diff 180), and inverting the polarity
    /// keeps nothing.
    /// </summary>
    public static TheoryData<Action<BlobTool>, int[]> Modes => new()
    {
        { t => { t.SegMode = "HardThresholding"; t.HardThreshold = 150; }, new[] { 200 } },
        { t => { t.SegMode = "HardThresholding"; t.Polar_Hard = true; t.HardThreshold = 50; }, new[] { W * H - 400 } },
        { t => { t.SegMode = "SoftThresholding"; t.Polar_Soft = false; t.SoftLowThreshold = 90; t.SoftHighThreshold = 150; }, new[] { 300 } },
        { t => { t.SegMode = "RelativeHardThresholding"; t.Polar_RelativeHard = false; t.RelativeHardLowTail = 0; t.RelativeHardHighTail = 0; t.RelativeHardRatio = 0.3; }, new[] { 100, 300 } },
        { t => { t.SegMode = "HardDynamicThresholding"; t.Polar_HardDynamic = false; }, new[] { 100, 300 } },
        { t => { t.SegMode = "RelativeSoftThresholding"; t.Polar_RelativeSoft = false; t.RelativeSoftLowTail = 0; t.RelativeSoftHighTail = 0; t.RelativeSoftLowRatio = 0.3; t.RelativeSoftHighRatio = 0.9; }, new[] { 300 } },
        { t => { t.SegMode = "PixelMappingThresholding"; t.Polar_PixelMapping = false; t.MapLowThreshold = 90; t.MapHighThreshold = 110; }, new[] { 100, 100 } },
        { t => { t.SegMode = "SubtractImageThresholding"; t.Polar_SubtractImage = false; t.SubtractThreshold = 50; t.StandardImage = Image(20); }, new[] { 100, 300 } },
        { t => { t.SegMode = "SubtractImageThresholding"; t.Polar_SubtractImage = true; t.SubtractThreshold = 50; t.StandardImage = Image(20); }, new int[0] },
    };

    [Theory, MemberData(nameof(Modes))]
    public void EachThresholdModeSegmentsByItsOwnRule(Action<BlobTool> mode, int[] areas)
    {
        var tool = Tool();
        mode(tool);
        Run(tool, Grades());

        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        Assert.Equal(areas, Areas(tool.FilterResults));
    }

    /// <summary>
    /// The image holds a 10 x 10 square and a 20 x 1 line. A square dilate grows them to 12 x 12 =
    /// 144 and 22 x 3 = 66.
    /// </summary>
    [Theory]
    [InlineData(1, new[] { 18, 80 })]        // horizontal erode: 10x10 -> 8x10, 20x1 line -> 18x1
    [InlineData(2, new[] { 64 })]            // square erode: the line goes
    [InlineData(5, new[] { 66, 144 })]       // square dilate
    [InlineData(9, new[] { 100 })]           // vertical open removes the one-pixel line only
    public void MorphologyReshapesTheBlobs(int morph, int[] areas)
    {
        var tool = Tool();
        tool.EnableMorph = true;
        tool.Morphs = new List<int> { morph };
        Run(tool, Image(0, (10, 10, 10, 10, 255), (40, 30, 20, 1, 255)));

        Assert.Equal(areas, Areas(tool.FilterResults));
    }

    [Fact]
    public void ShapeFeaturesOfARectangle()
    {
        var tool = Tool();
        // Requests all 38 feature kinds, so the dictionary below holds one value for each.
        tool.Outputs = Enumerable.Range(0, 38).ToList();
        Run(tool, Image(0, (30, 10, 20, 10, 255)));

        var blob = Assert.Single(tool.FilterResults);
        var v = blob.ItemResults.ToDictionary(i => (FilterBlobStdType)i.Key, i => i.Value);
        Assert.Equal(171, v[FilterBlobStdType.kStdAreaByCrossproduct], 6);   // contour through pixel centres: 19 x 9
        // The perimeter runs along the 19 x 9 contour through pixel centres: 2 * (19 + 9) = 56.
        Assert.Equal(56, v[FilterBlobStdType.kStdPerimeter], 6);
        Assert.Equal(1, v[FilterBlobStdType.kStdConvexity], 6);
        Assert.Equal(0, v[FilterBlobStdType.kStdHoles]);
        // The bounding rectangle uses whole pixels: top-left (30, 10), size 20 x 10, centre (30 +
        // 10, 10 + 5).
        Assert.Equal((30, 10, 40, 15, 20, 10), ((int)v[FilterBlobStdType.kStdRectTopLeftX], (int)v[FilterBlobStdType.kStdRectTopLeftY],
            (int)v[FilterBlobStdType.kStdRectCenterX], (int)v[FilterBlobStdType.kStdRectCenterY], (int)v[FilterBlobStdType.kStdRectWidth], (int)v[FilterBlobStdType.kStdRectHeight]));
        Assert.Equal(new[] { 9.0, 19.0 }, new[] { v[FilterBlobStdType.kStdRRectWidth], v[FilterBlobStdType.kStdRRectHeight] }.Order().Select(d => Math.Round(d, 4)));
        // The rotated rectangle has sides 9 and 19 and centre (30 + 49) / 2 = 39.5, both taken
        // from the pixel-centre contour.
        Assert.Equal(39.5, v[FilterBlobStdType.kStdRRectCenterX], 4);
        Assert.Equal(Math.Sqrt(19 * 19 + 9 * 9) / 2, v[FilterBlobStdType.kStdCircleRadius], 2);
        // The equal-area radius uses the pixel count of 200, not the contour area of 171.
        Assert.Equal(Math.Sqrt(200 / Math.PI), v[FilterBlobStdType.kStdEqualAreaCircleRadius], 9);
        Assert.Equal(14.5, v[FilterBlobStdType.kStdEllipseCenterY], 1);
        Assert.True(v[FilterBlobStdType.kStdEllipseMajorAxis] > v[FilterBlobStdType.kStdEllipseMinorAxis]);
        // The largest Feret diameter is the contour diagonal, sqrt(361 + 81) ≈ 21.02, and
        // FeretPoints are its two ends. The smallest is the height, 9.
        Assert.Equal(Math.Sqrt(19 * 19 + 9 * 9), v[FilterBlobStdType.kStdFeretMaxDiameter], 9);
        Assert.Equal(9, v[FilterBlobStdType.kStdFeretMinDiamter], 9);
        Assert.Equal(19 * 19 + 9 * 9, Math.Pow(blob.FeretPoints[0].X - blob.FeretPoints[1].X, 2) + Math.Pow(blob.FeretPoints[0].Y - blob.FeretPoints[1].Y, 2));
        // Pixel area over contour perimeter: 200 / 56 ≈ 3.571.
        Assert.Equal(200 / 56.0, v[FilterBlobStdType.kStdAreaToPerimeterRatio], 9);
    }

    [Fact]
    public void LabelAndColourImagesMarkTheBlobs()
    {
        var tool = Tool();
        tool.ReadLabelsMat = true;
        tool.ReadColorsMat = true;
        tool.Filterkeys = new List<int> { (int)FilterBlobStdType.kStdArea };
        tool.Filtervalues = new List<Size2f> { new Size2f(300, 10000) };
        Run(tool, ThreeRects());

        // The label image holds one int per pixel and is copied out of native memory.
        var labels = new int[W * H];
        Marshal.Copy(tool.LabelImage.Data(), labels, 0, labels.Length);
        // Labels 0..3 mean the background plus all three blobs, including the two the area filter
        // removes.
        Assert.Equal(new[] { 0, 1, 2, 3 }, labels.Distinct().Order());
        // Pixel (75, 30) lies in the 600 rectangle, the only kept blob.
        Assert.Equal(tool.FilterResults[0].Label, labels[30 * W + 75]);
        // The colour image holds three bytes per pixel. Pixel (10, 10) lies in the filtered-out
        // 100 rectangle, which stays black.
        var colour = new byte[W * H * 3];
        Marshal.Copy(tool.ColorImage.Data(), colour, 0, colour.Length);
        Assert.NotEqual(0, colour.Skip((30 * W + 75) * 3).Take(3).Sum(b => b));   // the kept blob is coloured
        Assert.Equal(0, colour.Skip((10 * W + 10) * 3).Take(3).Sum(b => b));      // the filtered-out one is not
    }

    [Fact]
    public void SavedProjectKeepsTheSettingsThatShapeTheBlobs()
    {
        // The project lives in a fresh temp folder. The finally closes the project and deletes the
        // folder even when an assertion fails.
        var dir = Directory.CreateTempSubdirectory("bravilio").FullName;
        try
        {
            var tool = Tool();
            tool.SegMode = "SubtractImageThresholding";
            tool.Polar_SubtractImage = false;
            tool.SubtractThreshold = 50;
            tool.StandardImage = Image(20);
            tool.EnableMorph = true;
            tool.Morphs = new List<int> { 2 };
            tool.ReadLabelsMat = true;
            var path = Path.Combine(dir, "blob.visionproj");
            // The project is created before the block is saved into it, and closed before it is
            // reopened from the file.
            Project.CreateProject(path);
            var block = new ToolBlock("Block");
            block.AddTool(tool);
            Project.SaveProject(block);
            Project.CloseProject();

            // The reopened project's first tool is the saved BlobTool.
            var opened = (BlobTool)Project.OpenProject(path).Tools[0];
            Run(opened, Grades());

            Assert.Equal(RunResult.Success, opened.RunStatus.Result);
            Assert.Equal(new[] { 64, 234 }, Areas(opened.FilterResults));   // 8x8 and 18x13 after the erosion
            Assert.False(opened.LabelImage.Empty());
        }
        finally
        {
            Project.CloseProject();
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void SavedProjectKeepsItsRoiShapeAndTheOtherModesSettings()
    {
        var dir = Directory.CreateTempSubdirectory("bravilio").FullName;
        try
        {
            var tool = Tool();
            // The pixel-mapping limits are set while that mode is active, since their setters need
            // it. The tool is then saved in hard mode with a circle ROI.
            tool.SegMode = "PixelMappingThresholding";
            tool.Polar_PixelMapping = false;
            tool.MapLowThreshold = 90;
            tool.MapHighThreshold = 110;
            tool.SegMode = "HardThresholding";
            tool.Shape = 4;
            tool.CircleRoi = new Circle2d(new Point2d(75, 30), 25);
            var path = Path.Combine(dir, "blob.visionproj");
            Project.CreateProject(path);
            var block = new ToolBlock("Block");
            block.AddTool(tool);
            Project.SaveProject(block);
            Project.CloseProject();

            var opened = (BlobTool)Project.OpenProject(path).Tools[0];
            Run(opened, ThreeRects());
            Assert.Equal(new[] { 600 }, Areas(opened.FilterResults));

            // Switching back to pixel mapping over the whole image (Shape 0) gives the same 100
            // and 100 as the Modes table. The limits 90..110 therefore survived the save, although
            // the saved mode was hard.
            opened.SegMode = "PixelMappingThresholding";
            opened.Shape = 0;
            Run(opened, Grades());
            Assert.Equal(new[] { 100, 100 }, Areas(opened.FilterResults));
        }
        finally
        {
            Project.CloseProject();
            Directory.Delete(dir, true);
        }
    }
}
