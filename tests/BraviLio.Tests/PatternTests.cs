/*
 * Draws an asymmetric grey-level pattern at chosen positions, angles and scales, trains the PM2d
 * and PMAlign matchers on it, and checks where, at what angle and scale, and with what score they
 * find it again. TrainedPM2d and TrainedPMAlign return a trained tool already placed in a
 * ToolBlock, and each test swaps InputImage and settings between block runs. Tests in the same
 * xUnit collection do not run in parallel, and Dispose closes the shared Project after the
 * save-and-open tests.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>PM2d and PMAlign train on a drawn pattern and find it again in moved copies.</summary>
[Collection("Project")]
public class PatternTests : IDisposable
{
    private const int W = 160, H = 120;
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio").FullName;

    public void Dispose()
    {
        Project.CloseProject();
        Directory.Delete(_dir, true);
    }

    /// <summary>An asymmetric pattern: a bar with a dark notch and a dot below it.</summary>
    private static double Shape(double u, double v)
    {
        // The bar spans 29 x 13 units at 255, with the part where u > 4 and v < 0 dark at 60; a
        // disc of radius 4 at (-4, 12) is 200, and everything else is 30. The notch makes every
        // turned copy look different, so the angle can be told.
        if (Math.Abs(u) <= 14 && Math.Abs(v) <= 6) return u > 4 && v < 0 ? 60 : 255;
        return (u + 4) * (u + 4) + (v - 12) * (v - 12) <= 16 ? 200 : 30;
    }

    /// <summary>The pattern turned by deg and scaled about each centre (4x4 samples a pixel).</summary>
    private static byte[] Pixels(int w, int h, double deg, double scale, params (double X, double Y)[] centres)
    {
        var px = new byte[w * h];
        double c = Math.Cos(deg * Math.PI / 180), s = Math.Sin(deg * Math.PI / 180);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                double sum = 0;
                // Sample k sits at offsets ((k % 4 - 1.5) / 4, (k / 4 - 1.5) / 4), each -0.375,
                // -0.125, 0.125 or 0.375; for k = 5 both are -0.125. Each sample is turned back by
                // deg and divided by scale, and the brightest copy wins, never below 30.
                for (int k = 0; k < 16; k++)
                {
                    double v = 30;
                    foreach (var (cx, cy) in centres)
                    {
                        double dx = x + (k % 4 - 1.5) / 4 - cx, dy = y + (k / 4 - 1.5) / 4 - cy;
                        v = Math.Max(v, Shape((c * dx + s * dy) / scale, (-s * dx + c * dy) / scale));
                    }
                    sum += v;
                }
                px[y * w + x] = (byte)Math.Round(sum / 16);
            }
        return px;
    }

    private static VisionImage Scene(double deg, params (double, double)[] centres) => Scene(deg, 1, centres);

    private static VisionImage Scene(double deg, double scale, params (double, double)[] centres) =>
        new VisionImage(W, H, new ImageType(0), Pixels(W, H, deg, scale, centres));

    /// <summary>A PM2d tool in a block, trained on a 41x41 patch around the pattern at (60, 50).</summary>
    private static (ToolBlock, PM2dTool) TrainedPM2d()
    {
        // The patch holds the pattern centred at (20, 20), with the anchor there too, so a match's
        // Anchor is where the pattern centre lies in the searched image.
        var patch = new VisionImage(41, 41, new ImageType(0), Pixels(41, 41, 0, 1, (20, 20)));
        var tool = new PM2dTool
        {
            FullTrainingImage = patch, InputImage = patch, IsUseTrainRegion = false,
            TrainAnchor = new Point2d(20, 20), AngleRange = new(-10, 10), ScaleRange = new(1, 1),
        };
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        var (ok, msg, _) = tool.Train();
        Assert.True(ok, msg);
        return (block, tool);
    }

    private static void AssertAt(double x, double y, Point2d p)
    {
        Assert.InRange(p.X, x - 0.5, x + 0.5);
        Assert.InRange(p.Y, y - 0.5, y + 0.5);
    }

    [Fact]
    public void PM2dFindsTheTrainedPatchInAShiftedImage()
    {
        var (block, tool) = TrainedPM2d();
        tool.InputImage = Scene(0, (77, 59));

        block.Run();

        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        var r = tool.Results[0];
        // Both the anchor and the box centre land on the drawn position, and with the scale fixed
        // at 1 the box keeps the 41-pixel patch width.
        AssertAt(77, 59, r.Anchor);
        AssertAt(77, 59, r.RRect.Center);
        Assert.True(r.Score > 0.95, $"score {r.Score}");
        Assert.Equal(1, r.Scale, 6);
        Assert.Equal(41, r.RRect.Size.Width, 6);
    }

    [Fact]
    public void PM2dFindsATurnedAndScaledCopyWithinItsRanges()
    {
        var (block, tool) = TrainedPM2d();
        tool.TrainAnchor = new Point2d(30, 20); // 10 px along the pattern's x axis
        tool.Train();
        tool.AngleRange = new(-60, 60);
        tool.ScaleRange = new(0.8, 1.2);
        tool.InputImage = Scene(35, 1.1, (90, 60));

        block.Run();

        var r = tool.Results[0];
        Assert.InRange(r.Angle, 34, 36);
        Assert.InRange(r.Scale, 1.07, 1.13);
        // Turned 35 degrees and enlarged 1.1 times, the anchor 10 px out along the pattern's axis
        // appears 11 px from (90, 60) along the turned axis, about (99.01, 66.31).
        AssertAt(90 + 11 * Math.Cos(35 * Math.PI / 180), 60 + 11 * Math.Sin(35 * Math.PI / 180), r.Anchor);
        Assert.True(r.Score > 0.9, $"score {r.Score}");

        tool.AngleRange = new(-20, 20); // the turn lies outside the range now
        block.Run();
        Assert.DoesNotContain(tool.Results, m => m.Score > 0.9);
    }

    [Fact]
    public void PM2dKeepsTheBestMatchesInItsRegionUpToTheCountAboveMinScore()
    {
        var (block, tool) = TrainedPM2d();
        tool.InputImage = Scene(0, (40, 40), (115, 80));
        // The copies at (40, 40) and (115, 80) both clear MinScore 0.8, so there are two results
        // until ApproximateCount caps them at one.
        tool.MinScore = 0.8;

        block.Run();
        Assert.Equal(2, tool.Results.Count);
        Assert.Contains(tool.Results, r => Math.Abs(r.Anchor.X - 115) < 0.5 && Math.Abs(r.Anchor.Y - 80) < 0.5);

        tool.ApproximateCount = 1;
        block.Run();
        Assert.Single(tool.Results);

        tool.IsUseSearchRegion = true; // only the copy at (40, 40) lies outside the match region
        // The region covers x 80 to 154 and y 50 to 114.
        tool.MatchROI = new Rect2i(80, 50, 75, 65);
        block.Run();
        AssertAt(115, 80, Assert.Single(tool.Results).Anchor);

        // A scene with no copy still runs successfully, just with an empty result list.
        tool.InputImage = Scene(0);
        block.Run();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        Assert.Empty(tool.Results);
    }

    [Fact]
    public void PM2dTemplateSurvivesProjectSaveAndOpen()
    {
        var path = Path.Combine(_dir, "pm.visionproj");
        Project.CreateProject(path);
        var (block, _) = TrainedPM2d();
        Project.SaveProject(block);
        Project.CloseProject();

        // The reopened tool finds a new copy at (70, 44) without being trained again, so the
        // template was stored in the project file.
        var opened = Project.OpenProject(path);
        var tool = Assert.IsType<PM2dTool>(Assert.Single(opened.Tools));
        tool.InputImage = Scene(0, (70, 44));
        opened.Run();

        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        AssertAt(70, 44, tool.Results[0].Anchor);
    }

    [Fact]
    public void MatchingWithoutATrainedTemplateIsAnError()
    {
        // Untrained, the tool run reports Error with no results, while a bare PM2d throws on
        // Compute and on bytes that are not a template, and serialises to null.
        var tool = new PM2dTool { InputImage = Scene(0, (60, 50)) };
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        block.Run();
        Assert.Equal(RunResult.Error, tool.RunStatus.Result);
        Assert.Empty(tool.Results);

        using var pm = new PM2d();
        Assert.Throws<VisionException>(() => pm.Compute(Scene(0, (60, 50))));
        Assert.Throws<VisionException>(() => pm.Deserialize(new byte[] { 1, 2, 3 }));
        Assert.Null(pm.Serialize());

        var align = new PMAlignTool { InputImage = Scene(0, (60, 50)) };
        block.AddTool(align);
        block.Run();
        Assert.Equal(RunResult.Error, align.RunStatus.Result);
    }

    /// <summary>A PMAlign tool trained on a 41x41 region around (60, 50), origin 10 px to the right.</summary>
    private static (ToolBlock, PMAlignTool) TrainedPMAlign()
    {
        // The train origin (70, 50) is 10 px right of the pattern centre, so a result's X and Y
        // give that origin, while RRect.Center stays on the pattern centre.
        var tool = new PMAlignTool
        {
            TrainRegionOriginX = 60, TrainRegionOriginY = 50, TrainRegionLengthX = 41, TrainRegionLengthY = 41,
            TrainOriginX = 70, TrainOriginY = 50, TrainScaleX = 1, AngleRange = 45,
        };
        Assert.True(tool.CreatePattern(Scene(0, (60, 50))));
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        return (block, tool);
    }

    [Fact]
    public void PMAlignFindsTheTurnedPatternAndItsOrigin()
    {
        var (block, tool) = TrainedPMAlign();
        tool.InputImage = Scene(30, (90, 66));

        block.Run();

        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        var r = Assert.Single(tool.Results);
        Assert.InRange(r.Angle, 29, 31);
        Assert.True(r.Score > 0.9, $"score {r.Score}");
        // Turned 30 degrees about (90, 66), the origin 10 px out moves to (90 + 10 cos 30, 66 + 10
        // sin 30), about (98.66, 71).
        double ox = 90 + 10 * Math.Cos(Math.PI / 6), oy = 66 + 10 * Math.Sin(Math.PI / 6);
        Assert.InRange(r.X, ox - 0.5, ox + 0.5);
        Assert.InRange(r.Y, oy - 0.5, oy + 0.5);
        AssertAt(90, 66, r.RRect.Center);
    }

    [Fact]
    public void PMAlignSettlesOnTheBestAngleWithinItsRange()
    {
        var (block, tool) = TrainedPMAlign();
        tool.InputImage = Scene(0, (90, 66)); // an exact shifted copy
        // For every range from 5 to 45, the unturned copy must come out within 0.3 degrees of 0;
        // afterwards, under range 45, a copy turned by -15 must come out within 0.3 degrees of
        // -15.
        foreach (var range in new[] { 5, 8, 13, 20, 30, 45 })
        {
            tool.AngleRange = range;
            block.Run();
            var r = Assert.Single(tool.Results);
            Assert.True(Math.Abs(r.Angle) <= 0.3, $"range {range}: angle {r.Angle}");
            AssertAt(90, 66, r.RRect.Center);
        }

        tool.InputImage = Scene(-15, (90, 66));
        block.Run();
        Assert.InRange(Assert.Single(tool.Results).Angle, -15.3, -14.7);
    }

    [Fact]
    public void PMAlignPatternSurvivesProjectSaveAndOpen()
    {
        var path = Path.Combine(_dir, "pma.visionproj");
        Project.CreateProject(path);
        var (block, _) = TrainedPMAlign();
        Project.SaveProject(block);
        Project.CloseProject();

        var opened = Project.OpenProject(path);
        var tool = Assert.IsType<PMAlignTool>(Assert.Single(opened.Tools));
        tool.InputImage = Scene(0, (90, 66));
        opened.Run();

        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        AssertAt(90, 66, Assert.Single(tool.Results).RRect.Center);
    }

    [Fact]
    public void PMAlignSearchesOnlyItsRegion()
    {
        var (block, tool) = TrainedPMAlign();
        tool.InputImage = Scene(0, (40, 40), (115, 80));
        tool.IsUseSearchRegion = true;
        // The region is centred at (115, 75) and 80 wide, spanning x 75 to 155, so it holds the
        // copy at (115, 80) but not the one at (40, 40); the result is that copy's origin, 10 px
        // right at (125, 80).
        tool.SearchRegion = new RRect(0, new Point2d(115, 75), new Size2d(80, 80));

        block.Run();

        var r = Assert.Single(tool.Results);
        Assert.InRange(r.X, 124.5, 125.5);
        Assert.InRange(r.Y, 79.5, 80.5);

        // Spanning x 55 to 115 and y 15 to 75, this region holds neither copy's centre, so nothing
        // is found.
        tool.SearchRegion = new RRect(0, new Point2d(85, 45), new Size2d(60, 60));
        block.Run();
        Assert.Empty(tool.Results);
    }
}
