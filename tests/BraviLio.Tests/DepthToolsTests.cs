/*
 * Runs each depth tool alone in a ToolBlock on synthetic depth images of known geometry and checks
 * the figures they report. Depth builds an image from a z(x, y) function and can attach
 * perspective intrinsics, which the tools need. Run wraps a single tool in a fresh block and
 * returns its status, so a test can change properties and run again.
 */
using System.Runtime.InteropServices;
using BraviLio.App;
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.Common;

namespace BraviLio.Tests;

/// <summary>
/// The depth-image tools run in a tool block on depth images built here: a 64 x 48 camera with
/// f = 900 px looking at a floor 1000 mm away, optionally with a 20 x 20 px box 100 mm high on it
/// (its top at 900 mm, where one pixel covers 1 mm x 1 mm).
/// </summary>
public class DepthToolsTests
{
    /// <summary>
    /// At the 1000 mm floor one pixel spans 1000 / 900, about 1.11 mm; only the box top at 900 mm
    /// maps to 1 mm.
    /// </summary>
    private const int W = 64, H = 48;
    private const double F = 900;

    /// <summary>
    /// The box covers x 20 to 39 and y 14 to 33: 400 pixels centred on (29.5, 23.5).
    /// </summary>
    private static bool InBox(int x, int y) => x >= 20 && x < 40 && y >= 14 && y < 34;

    /// <summary>
    /// Depths are rounded to whole millimetres and stored in the machine's byte order, two bytes
    /// per pixel at (y * W + x) * 2. Passing camera false leaves out the intrinsics, which the
    /// tools should refuse.
    /// </summary>
    private static VisionImage Depth(Func<int, int, double> z, bool camera = true)
    {
        var bytes = new byte[W * H * 2];
        for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++)
                BitConverter.TryWriteBytes(bytes.AsSpan((y * W + x) * 2), (ushort)Math.Round(z(x, y)));
        var img = new VisionImage(W, H, new ImageType(2), bytes);
        if (camera)
            img.SetCameraInfo(new PerspectiveIntrinsic { Fx = F, Fy = F, Cx = W / 2.0, Cy = H / 2.0, IntrinsicWidth = W, IntrinsicHeight = H });
        return img;
    }

    private static VisionImage FloorWithBox() => Depth((x, y) => InBox(x, y) ? 900 : 1000);

    /// <summary>A floor tilted about the image's y axis: z = 1000 + 0.5 X in camera coordinates.</summary>
    private static VisionImage TiltedFloor() => Depth((x, y) => 1000 / (1 - 0.5 * (x - W / 2.0) / F));

    internal static ToolRunStatus Run(ToolBase tool)
    {
        // A fresh block on each call means a tool can be re-run after its properties change.
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        block.Run();
        return tool.RunStatus;
    }

    private static byte[] Pixel(VisionImage img, int x, int y, int size)
    {
        var px = new byte[size];
        // The offset uses the row Step, and size bytes are copied for one pixel.
        Marshal.Copy(img.Data() + y * img.Step() + x * size, px, 0, size);
        return px;
    }

    [Fact]
    public void HeightOverTheBoxIsTheBoxHeight()
    {
        var tool = new DepthImageHeightCalculatorTool
        {
            InputDepthImage = FloorWithBox(),
            RoiMode = DepthImageHeightCalculator.EnSelectRoiMode.RotatedRectangle,
            RoiRRect = new RRect(0, new Point2d(29.5, 23.5), new Size2d(16, 16)),
        };

        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal(100, tool.Result.Mean, 6);
        Assert.Equal(100, tool.Result.Median, 6);
        Assert.Equal(256, tool.Result.NumUsedPixels);

        tool.RoiMode = DepthImageHeightCalculator.EnSelectRoiMode.Rectangle;
        // This rectangle covers x 22 to 37 and y 16 to 31, the same 256 box pixels.
        tool.RoiRect = new Rect2i(22, 16, 16, 16);
        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal((100.0, 256), (tool.Result.Mean, tool.Result.NumUsedPixels));

        tool.RoiMode = DepthImageHeightCalculator.EnSelectRoiMode.ROI_CIRCLE;
        tool.RoiCircle = new Circle2d(new Point2d(29.5, 23.5), 8);
        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal(100, tool.Result.Mean, 6);
    }

    [Fact]
    public void HeightRangeFilterAndRegionModeChooseThePixels()
    {
        DepthImageHeightCalculatorResult Heights(Action<DepthImageHeightCalculatorTool> set)
        {
            var tool = new DepthImageHeightCalculatorTool { InputDepthImage = FloorWithBox() };
            set(tool);
            Assert.Equal(RunResult.kSucceed, Run(tool).Result);
            return tool.Result;
        }

        // With no ROI, all 3072 pixels count: the floor gives 0, the box gives 100, and the mean
        // is 100 * 400 / 3072, about 13.02.
        var all = Heights(t => { });
        Assert.Equal((0.0, 100.0, W * H), (all.Minimum, all.Maximum, all.NumUsedPixels));
        Assert.Equal(100 * 400.0 / (W * H), all.Mean, 6);
        Assert.Equal((0.0, 100.0), (all.LowTail, all.HighTail));

        var inRange = Heights(t => { t.HeightRangeFilterEnabled = true; t.HeightRangeFilterLow = 10; t.HeightRangeFilterHigh = 200; });
        // Including only heights from 10 to 200 keeps just the 400 box pixels.
        Assert.Equal((100.0, 400), (inRange.Minimum, inRange.NumUsedPixels));
        var outOfRange = Heights(t =>
        {
            t.HeightRangeFilterEnabled = true; t.HeightRangeFilterLow = 10; t.HeightRangeFilterHigh = 200;
            t.HeightRangeFilterMode = DepthImageHeightCalculator.EnHeightRangeFilterMode.EXCLUDE_VALUES_IN_HEIGHT_RANGE;
        });
        // Excluding that range keeps the 3072 - 400 = 2672 floor pixels, with a maximum of 0.
        Assert.Equal((0.0, W * H - 400), (outOfRange.Maximum, outOfRange.NumUsedPixels));

        // A diamond: its bounding box holds about twice its pixels.
        var diamond = new RRect(45, new Point2d(32, 24), new Size2d(20, 20));
        var roi = Heights(t => { t.RoiMode = DepthImageHeightCalculator.EnSelectRoiMode.ROI_RRECT; t.RoiRRect = diamond; });
        var box = Heights(t =>
        {
            t.RoiMode = DepthImageHeightCalculator.EnSelectRoiMode.ROI_RRECT; t.RoiRRect = diamond;
            t.RegionMode = DepthImageHeightCalculator.EnRegionMode.BOUNDINGBOX_MODE;
        });
        Assert.Equal(roi.NumRegionBoundingBoxPixels, box.NumCarePixels);
        Assert.InRange(roi.NumCarePixels, 0.4 * box.NumCarePixels, 0.6 * box.NumCarePixels);
    }

    [Fact]
    public void VolumeOfTheBoxIsItsAreaTimesItsHeight()
    {
        // 400 pixels of 1 mm x 1 mm at the box top, times 100 mm of height, gives 40000.
        var tool = new DepthImageVolumeCalculatorTool { InputDepthImage = FloorWithBox() };

        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal(400 * 100, tool.Result.Volume, 6);
        Assert.Equal((20, 20, 100), (tool.Result.BoundingBox.X, tool.Result.BoundingBox.Y, tool.Result.BoundingBox.Z));

        // Only a rectangle over the left half of the box counts when the rectangle mode is chosen.
        tool.RoiMode = DepthImageHeightCalculator.EnSelectRoiMode.Rectangle;
        // The rectangle spans x 0 to 29, so it holds 10 x 20 = 200 box pixels, giving 20000.
        tool.RoiRect = new Rect2i(0, 0, 30, H);
        Run(tool);
        Assert.Equal(200 * 100, tool.Result.Volume, 6);

        // Nothing stands at least 101 mm above the floor.
        tool.LeastHeight = 101;
        Run(tool);
        Assert.Equal(0, tool.Result.Volume);
    }

    [Fact]
    public void PlaneEstimatorFindsTheFloorsPlane()
    {
        var tool = new DepthImagePlaneEstimatorTool { InputDepthImage = TiltedFloor() };

        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        // The plane z - 0.5X - 1000 = 0 has normal (-0.5, 0, 1) scaled by 1 / sqrt(1.25). That
        // makes D = -1000 / sqrt(1.25), about -894.4, and the tilt atan(0.5), about 26.57 degrees.
        double n = Math.Sqrt(1.25);
        Assert.Equal(-0.5 / n, tool.Plane.A, 0.002);
        Assert.Equal(0, tool.Plane.B, 0.002);
        Assert.Equal(1 / n, tool.Plane.C, 0.002);
        Assert.Equal(-1000 / n, tool.Plane.D, 1.0);
        Assert.Equal(W * H, tool.Result.Num);
        // Only the rounding of depths to whole millimetres keeps the fit from being exact.
        Assert.InRange(tool.Result.RMSE, 0, 0.5);
        Assert.Equal(Math.Atan(0.5) * 180 / Math.PI, tool.Result.Tilt, 0.1);

        // A rotated-rectangle region on the box top gives the top's plane.
        tool.InputDepthImage = FloorWithBox();
        tool.RoiMode = DepthImagePlaneEstimator.EnSelectRoiMask.ROI_RRECT;
        tool.RoiRRect = new RRect(0, new Point2d(29.5, 23.5), new Size2d(16, 16));
        Run(tool);
        // The box top is flat at z = 900, so D is -900 over its 256 pixels.
        Assert.Equal(-900, tool.Plane.D, 6);
        Assert.Equal(256, tool.Result.Num);
    }

    [Fact]
    public void SpeckleFilterRemovesASmallBlobAndKeepsTheFloor()
    {
        var tool = new DepthSpeckleFilterTool
        {
            InputImage = Depth((x, y) => x >= 5 && x < 8 && y >= 5 && y < 8 ? 1300 : 1000),
            NewVal = 0, MaxSpeckleSize = 20, MaxDiff = 10,
        };

        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal(0, BitConverter.ToUInt16(Pixel(tool.OutputImage, 6, 6, 2)));
        Assert.Equal(1000, BitConverter.ToUInt16(Pixel(tool.OutputImage, 30, 30, 2)));
    }

    [Fact]
    public void SpeckleFilterTakesFloatDepthAndRefusesOtherFormats()
    {
        // Type 5 holds 4-byte floats, with a single pixel at (60, 40) set to 700 among 1000s.
        var floats = new byte[W * H * 4];
        for (int i = 0; i < W * H; i++)
            BitConverter.TryWriteBytes(floats.AsSpan(i * 4), i % W == 60 && i / W == 40 ? 700f : 1000f);
        var tool = new DepthSpeckleFilterTool
        {
            InputImage = new VisionImage(W, H, new ImageType(5), floats),
            MaxSpeckleSize = 5, MaxDistance = 10,
        };

        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal(0f, BitConverter.ToSingle(Pixel(tool.OutputImage, 60, 40, 4)));
        Assert.Equal(1000f, BitConverter.ToSingle(Pixel(tool.OutputImage, 10, 10, 4)));

        tool.InputImage = new VisionImage(W, H, new ImageType(0), new byte[W * H]);
        // An 8-bit single-channel image is refused as a parameter error.
        Assert.Equal(RunResult.kParamError, Run(tool).Result);
    }

    [Fact]
    public void RenderColoursByDepth()
    {
        var tool = new DepthRenderTool
        {
            InputImage = Depth((x, y) => 500 + 30 * x),
            ColorType = (En_DepthRender_OutputColorType)1,
            ColorRangeMode = En_DepthRender_ColorRangeMode.ABS,
            MinDistance = 500,
            MaxDistance = 500 + 30 * (W - 1),
        };

        Assert.Equal(RunResult.kSucceed, Run(tool).Result);
        Assert.Equal(16 /* CV_8UC3 */, tool.OutputImage.ImageFormat());
        Assert.NotEqual(Pixel(tool.OutputImage, 2, 10, 3), Pixel(tool.OutputImage, W - 3, 10, 3));
        Assert.NotEqual(Pixel(tool.OutputImage, 2, 10, 3), Pixel(tool.OutputImage, W / 2, 10, 3));

        // Every depth lies beyond an absolute range of 0..400 mm, so all get its far colour; the
        // dynamic range spans the image's own depths instead.
        (tool.MinDistance, tool.MaxDistance) = (0, 400);
        Run(tool);
        Assert.Equal(Pixel(tool.OutputImage, 2, 10, 3), Pixel(tool.OutputImage, W - 3, 10, 3));
        // Range mode 1 spreads the colours over the image's own depths, so the two ends differ
        // again.
        tool.ColorRangeMode = (En_DepthRender_ColorRangeMode)1;
        Run(tool);
        Assert.NotEqual(Pixel(tool.OutputImage, 2, 10, 3), Pixel(tool.OutputImage, W - 3, 10, 3));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task SetupHelperGivesTheCentrePlaneAndDepth(bool async)
    {
        var tool = new SetupHelperTool { InputImage = TiltedFloor() };
        var block = new ToolBlock("Block");
        block.AddTool(tool);

        // The tool must give the same results whether the block runs synchronously or
        // asynchronously.
        if (async) await block.RunAsync(); else block.Run();

        Assert.Equal(RunResult.Succeeded, tool.RunStatus.Result);
        // The tilted floor is exactly 1000 in the centre column, so both centre figures are 1000.
        Assert.Equal(1000, tool.CenterPlaneDepth);
        Assert.Equal(1000, tool.CenterDepth);
        Assert.Equal(16 /* CV_8UC3 */, tool.OutputImage.ImageFormat());
    }

    [Fact]
    public async Task ToolsRefuseDepthWithoutCameraInfo()
    {
        var height = new DepthImageHeightCalculatorTool { InputDepthImage = Depth((x, y) => 1000, camera: false) };
        Assert.Equal(RunResult.kImageFormatError, Run(height).Result);

        var setup = new SetupHelperTool { InputImage = Depth((x, y) => 1000, camera: false) };
        // The setup tool runs here on its own, without a block, and fails without intrinsics.
        await setup.RunAsync();
        Assert.Equal(RunResult.Failure, setup.RunStatus.Result);
    }
}
