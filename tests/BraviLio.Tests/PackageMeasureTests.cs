/*
 * Renders synthetic depth and colour frames and feeds them to BgBuilderTool and
 * PackageMeasureTool. The builder tests check the background plane and depth the builder produces;
 * the measuring tests check the sizes, volumes and corners measured against a known floor. Measure
 * hands PackageMeasureTool a ready plane for that floor, so measuring does not depend on a builder
 * run. Tools run either alone through the imported Run helper or inside a ToolBlock, where
 * repeated runs carry the frame count across calls.
 */
using System.Runtime.InteropServices;
using BraviLio.App;
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Tool;
using static BraviLio.Tests.DepthToolsTests;

namespace BraviLio.Tests;

/// <summary>
/// Background builder and package measuring on scenes built here: a 640 x 480 camera with
/// f = 600 px looking straight down at a floor 1500 mm away, with flat-topped objects drawn on it
/// (their tops only; X, Y in mm on the floor, centred under the camera).
/// </summary>
public class PackageMeasureTests
{
    private const int W = 640, H = 480;
    private const double F = 600, Floor = 1500;

    private record Shape(Func<double, double, bool> Inside, double Height);

    private static Shape Box(double x, double y, double l, double w, double h) =>
        new((px, py) => Math.Abs(px - x) <= l / 2 && Math.Abs(py - y) <= w / 2, h);

    /// <summary>
    /// For pixel (u, v), each top at height h is tested at X = (u - 320) * (1500 - h) / 600, the
    /// floor point that pixel sees at that distance. Shapes are tried tallest first, so the first
    /// hit is the nearest surface, and a pixel that hits none keeps the floor depth 1500.
    /// </summary>
    private static VisionImage Depth(bool camera, params Shape[] shapes)
    {
        var bytes = new byte[W * H * 2];
        for (int v = 0; v < H; v++)
            for (int u = 0; u < W; u++)
            {
                double z = Floor;
                foreach (var s in shapes.OrderByDescending(s => s.Height))
                {
                    double top = Floor - s.Height;
                    if (s.Inside((u - W / 2.0) * top / F, (v - H / 2.0) * top / F)) { z = top; break; }
                }
                BitConverter.TryWriteBytes(bytes.AsSpan((v * W + u) * 2), (ushort)z);
            }
        var img = new VisionImage(W, H, new ImageType(2), bytes);
        if (camera)
            img.SetCameraInfo(new PerspectiveIntrinsic { Fx = F, Fy = F, Cx = W / 2.0, Cy = H / 2.0, IntrinsicWidth = W, IntrinsicHeight = H });
        return img;
    }

    private static VisionImage Color() => new(W, H, new ImageType(16), new byte[W * H * 3]);

    /// <summary>
    /// Reads the 16-bit value two bytes per pixel from row v at the image's own Step, so any row
    /// padding is respected.
    /// </summary>
    private static ushort At(VisionImage img, int u, int v) => (ushort)Marshal.ReadInt16(img.Data() + v * img.Step() + u * 2);

    /// <summary>
    /// The floor z = 1500 is the plane 0x + 0y + 1z - 1500 = 0, so a correct background has normal
    /// (0, 0, 1) and D = -1500; D is checked to whole units only.
    /// </summary>
    private static void AssertPlane(Plane3d p, double d)
    {
        Assert.Equal(0, p.A, 3);
        Assert.Equal(0, p.B, 3);
        Assert.Equal(1, p.C, 3);
        Assert.Equal(d, p.D, 0);
    }

    /// <summary>
    /// The background plane is set directly to the floor, and the caller's action changes settings
    /// before the run, which must succeed.
    /// </summary>
    private static List<PackageMeasureSingleResult> Measure(Action<PackageMeasureTool> set, params Shape[] shapes)
    {
        var tool = new PackageMeasureTool
        {
            InputDepthImage = Depth(true, shapes),
            InputColorImage = Color(),
            BgResult = new EvrinexBgResult { BgPlane = new Plane3d(0, 0, 1, -Floor) },
        };
        set(tool);
        Assert.Equal(RunResult.Success, Run(tool).Result);
        return tool.Result.Vec;
    }

    [Fact]
    public void BackgroundIsAveragedOverItsFramesThenSavedAndLoadedUnderDirWithSuffix()
    {
        string dir = Path.Combine(Path.GetTempPath(), "bg-" + Guid.NewGuid().ToString("N"));
        try
        {
            var tool = new BgBuilderTool { AverageImage_BgCount = 3, Dir = dir, NameSuffix = "_a", EnableDepth = true, EnableColor = true };
            var block = new ToolBlock("Block");
            block.AddTool(tool);
            // With AverageImage_BgCount = 3, the first two runs only collect frames and warn; the
            // third completes the average and writes the files.
            for (int i = 0; i < 2; i++)
            {
                tool.InputDepthImage = Depth(true);
                tool.InputColorImage = Color();
                block.Run();
                Assert.Equal(RunResult.Warning, tool.RunStatus.Result);
                Assert.Contains("need more compute", tool.RunStatus.Message);
            }
            block.Run();

            Assert.Equal(RunResult.Success, tool.RunStatus.Result);
            Assert.True(tool.IsBgResult);
            AssertPlane(tool.BgPlane, -Floor);
            Assert.Equal(1500, At(tool.BgDepth, 10, 10));
            Assert.EndsWith("bgPlane_a.txt", tool.BgPlaneFileName);
            Assert.True(File.Exists(tool.BgDepthFileName) && File.Exists(tool.BgColorFileName));

            // A fresh builder has no background until LoadBg reads the files named from Dir and
            // NameSuffix; a suffix with no files makes LoadBg throw with status -3.
            using var loader = new BgBuilder(BgBuilder.ComputeMode.AverageImage) { Dir = dir, NameSuffix = "_a" };
            Assert.False(loader.IsValidBg());
            loader.LoadBg();
            Assert.True(loader.IsValidBg());
            var loaded = loader.GetBgResult();
            AssertPlane(loaded.BgPlane, -Floor);
            Assert.Equal(1500, At(loaded.BgDepth, 10, 10));

            loader.NameSuffix = "_missing";
            Assert.Equal(-3, Assert.Throws<VisionException>(loader.LoadBg).Status);
        }
        finally
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    [Fact]
    public async Task FixedZTakesOneFrameAndAutoExtractLeavesTheBoxOutOfTheFloor()
    {
        // FixedZ needs no camera info and completes on a single frame, giving the plane z = 1200
        // and that depth at the image centre.
        var fixedZ = new BgBuilderTool { BgComputeMode = BgBuilder.ComputeMode.FixedZ, FixedZ_Z = 1200, InputDepthImage = Depth(false), InputColorImage = Color() };
        Assert.Equal(RunResult.Success, Run(fixedZ).Result);
        AssertPlane(fixedZ.BgPlane, -1200);
        Assert.Equal(1200, At(fixedZ.BgDepth, 320, 240));

        // Every run passes all modes' settings again, so the second frame must not trip over them.
        var auto = new BgBuilderTool { BgComputeMode = BgBuilder.ComputeMode.AutoExtract, AutoExtract_BgCount = 2 };
        var block = new ToolBlock("Block");
        block.AddTool(auto);
        foreach (var expected in new[] { RunResult.Warning, RunResult.Success })
        {
            auto.InputDepthImage = Depth(true, Box(0, 0, 300, 200, 100));
            auto.InputColorImage = Color();
            await block.RunAsync();
            Assert.Equal(expected, auto.RunStatus.Result);
        }
        Assert.True(auto.IsBgResult);
        AssertPlane(auto.BgPlane, -Floor);
        // Pixel (320, 240) lies under the box top at 1400, yet the background reads 1500 there, so
        // the box was left out of the extracted floor.
        Assert.Equal(1500, At(auto.BgDepth, 320, 240));
    }

    [Fact]
    public void MeasuresTheBoxOnTheFloor()
    {
        var p = Assert.Single(Measure(_ => { }, Box(0, 0, 300, 200, 100)));

        // For the 300 x 200 x 100 box the volume is 6e6, the top sits at 1500 - 100 = 1400, and
        // each top corner lies sqrt(150^2 + 100^2) = 180.3 from the centre; HeadAngleH2L near 0
        // modulo 180 puts the long side along X.
        Assert.Equal(0, p.Type);
        Assert.Equal(300, p.BoundingSize.X, 3.0);
        Assert.Equal(200, p.BoundingSize.Y, 3.0);
        Assert.Equal(100, p.BoundingSize.Z, 0.5);
        Assert.Equal(6e6, p.IntegeralVolume, 0.03 * 6e6);
        Assert.Equal(0, Math.Abs(p.HeadAngleH2L) % 180, 1.0);
        Assert.Equal(1400, p.TopCenter.Z, 0.5);
        Assert.Equal(0, p.TopCenter.X, 2.0);
        Assert.Equal(4, p.RealPoints.Count);
        Assert.All(p.RealPoints, c => Assert.Equal(180.3, Math.Sqrt(c.X * c.X + c.Y * c.Y), 3.0));
    }

    [Fact]
    public void EveryBoxIsAPackageWithMultiObjOtherwiseTheLargest()
    {
        // The 300 x 200 box at x = -250 is the larger one: with MultiObj it comes first, and
        // without MultiObj it is the only result.
        Shape[] boxes = { Box(250, 0, 200, 150, 80), Box(-250, 0, 300, 200, 100) };

        var all = Measure(t => t.MultiObj = true, boxes);
        Assert.Equal(2, all.Count);
        Assert.Equal(300, all[0].BoundingSize.X, 4.0);
        Assert.Equal(200, all[1].BoundingSize.X, 4.0);
        Assert.Equal(80, all[1].BoundingSize.Z, 0.5);

        var one = Assert.Single(Measure(t => t.MultiObj = false, boxes));
        Assert.Equal(300, one.BoundingSize.X, 4.0);
    }

    [Fact]
    public void LeastHeightAndRoiChooseThePixels()
    {
        Shape[] boxes = { Box(250, 0, 200, 150, 15), Box(-250, 0, 300, 200, 100) };

        // The 15 mm box is dropped at LeastHeight 20 and kept at 10. The ROI keeps columns 0 to
        // 319; the left box centre maps to u = 320 - 250 * 600 / 1400, about 213, and the right
        // one to about 421, so only the 100 mm box remains.
        Assert.Single(Measure(t => { t.MultiObj = true; t.LeastHeight = 20; }, boxes));
        Assert.Equal(2, Measure(t => { t.MultiObj = true; t.LeastHeight = 10; }, boxes).Count);
        var left = Assert.Single(Measure(t => { t.MultiObj = true; t.LeastHeight = 10; t.InputRoi = new Rect2i(0, 0, 320, 480); }, boxes));
        Assert.Equal(100, left.BoundingSize.Z, 0.5);
    }

    [Fact]
    public void ADiscIsIrregularUnlessAlwaysBoxAndEachKindTakesItsOwnFix()
    {
        // The disc's volume is pi * 100^2 * 100 = pi * 1e6. As an irregular package (Type 1) only
        // IrregFix is added to its size; forced to a box (Type 0), only BoxFix is added, and the
        // volume becomes the product of the corrected sizes.
        var disc = new Shape((x, y) => x * x + y * y <= 100 * 100, 100);

        var irregular = Assert.Single(Measure(t => t.IrregFix = new Vec3f(9, 0, 0), disc));
        Assert.Equal(1, irregular.Type);
        Assert.Equal(Math.PI * 1e6, irregular.IntegeralVolume, 0.03 * Math.PI * 1e6);
        Assert.Equal(irregular.BoundingSize.X + 9, irregular.OptimizedSize.X, 3);

        var box = Assert.Single(Measure(t => { t.AlwaysBox = true; t.BoxFix = new Vec3f(5, 0, 0); t.IrregFix = new Vec3f(9, 0, 0); }, disc));
        Assert.Equal(0, box.Type);
        Assert.Equal(box.BoundingSize.X + 5, box.OptimizedSize.X, 3);
        Assert.Equal(box.OptimizedSize.X * box.OptimizedSize.Y * box.OptimizedSize.Z, box.IntegeralVolume, 1);
    }

    [Fact]
    public void MeasureWithoutABackgroundPlaneFails()
    {
        // A plane whose coefficients are all zero has no normal, and the measuring run fails.
        var tool = new PackageMeasureTool { InputDepthImage = Depth(true), InputColorImage = Color(), BgResult = new EvrinexBgResult { BgPlane = new Plane3d(0, 0, 0, 0) } };
        Assert.Equal(RunResult.RunFailure, Run(tool).Result);
    }

    [Fact]
    public void DepthWithoutCameraInfoFailsBothTools()
    {
        // The two tools report a missing camera info differently: the measuring tool gives
        // RunFailure and leaves Result null, while the builder gives Failed with a message naming
        // camera info.
        var measure = new PackageMeasureTool { InputDepthImage = Depth(false), InputColorImage = Color(), BgResult = new EvrinexBgResult() };
        Assert.Equal(RunResult.RunFailure, Run(measure).Result);
        Assert.Null(measure.Result);

        var builder = new BgBuilderTool { InputDepthImage = Depth(false), InputColorImage = Color() };
        var status = Run(builder);
        Assert.Equal(RunResult.Failed, status.Result);
        Assert.Contains("camera info", status.Message);
    }
}
