/*
 * Checks image saving and loading, the folder image source and the convert tool, each run alone in
 * a new tool block. Test images come from Bgr, whose pixel values follow from their coordinates.
 * Pixels copies an image's raw bytes out for comparison. Each test instance gets its own temporary
 * folder, which Dispose deletes with its contents.
 */
using System.Runtime.InteropServices;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.Common;

namespace BraviLio.Tests;

/// <summary>Image load, save, folder source and convert tools, each run in a tool block.</summary>
public class ImageTests : IDisposable
{
    /// <summary>
    /// Created for each test instance, so every test writes into a folder of its own.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio-img").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// The block has no inputs, so the tool's pins must be set beforehand. Only the tool's own
    /// status is returned.
    /// </summary>
    internal static RunResult Run(ITool tool)
    {
        var block = new ToolBlock();
        block.AddTool(tool);
        block.Run();
        return tool.RunStatus.Result;
    }

    /// <summary>A BGR image whose pixel (x, y) is (x, y, x + y) times 3.</summary>
    internal static VisionImage Bgr(int w, int h)
    {
        // Three bytes per pixel, laid out row after row.
        var px = new byte[w * h * 3];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                for (int c = 0; c < 3; c++)
                    px[(y * w + x) * 3 + c] = (byte)(3 * (c == 0 ? x : c == 1 ? y : x + y));
        return new VisionImage(w, h, new ImageType(16), px);
    }

    internal static byte[] Pixels(VisionImage img)
    {
        var bytes = new byte[img.DataSize()];
        // Copies DataSize() bytes from the native buffer that Data() points to.
        Marshal.Copy(img.Data(), bytes, 0, bytes.Length);
        return bytes;
    }

    [Fact]
    public void SavedImageLoadsBackWithTheSamePixels()
    {
        var image = Bgr(40, 30);
        var path = Path.Combine(_dir, "a.png");
        var save = new ImageSaveTool { InputImage = image, FilePath = path };
        Assert.Equal(RunResult.Success, Run(save));

        var load = new ImageLoadTool { ImageFilePath = path };
        Assert.Equal(RunResult.Success, Run(load));

        Assert.Equal("a.png", load.FileName);
        Assert.Equal((40, 30, 16), (load.OutputImage.Width, load.OutputImage.Height, load.OutputImage.ImageFormat()));
        // PNG is lossless, so the bytes must match exactly.
        Assert.Equal(Pixels(image), Pixels(load.OutputImage));
    }

    [Fact]
    public void SaveIntoAMissingFolderAndLoadOfAMissingFileFail()
    {
        var save = new ImageSaveTool { InputImage = Bgr(4, 4), FilePath = Path.Combine(_dir, "no", "a.png") };
        // Only "not Success" is asserted; any failing status is accepted.
        Assert.NotEqual(RunResult.Success, Run(save));

        var load = new ImageLoadTool { ImageFilePath = Path.Combine(_dir, "missing.png") };
        Assert.Equal(RunResult.Failure, Run(load));
        Assert.Null(load.OutputImage);
        // The failure message must name the missing file.
        Assert.Contains("missing.png", load.RunStatus.Message);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SourceReturnsTheFolderImagesInTurn(bool loop)
    {
        foreach (var w in new[] { 10, 20, 30 })
            Assert.Equal(0, App.Pcvl_IO.WriteImage(Bgr(w, 5), Path.Combine(_dir, $"{w}.png")));
        var source = new ImageSourceTool { Folder = _dir, IsLoop = loop };

        var widths = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(RunResult.Success, Run(source));
            Assert.Equal($"{source.OutputImage.Width}.png", source.FileName);
            widths.Add(source.OutputImage.Width);
        }

        // Sorting means the first three runs must cover all three files, in any order.
        Assert.Equal(new[] { 10, 20, 30 }, widths.Take(3).Order());
        // When looping, the fourth run wraps back to the first image; otherwise it repeats the
        // last one.
        Assert.Equal(loop ? widths[0] : widths[2], widths[3]);

        source.Folder = Path.Combine(_dir, "no");
        // A missing folder is reported as Failed.
        Assert.Equal(RunResult.Failed, Run(source));
    }

    [Fact]
    public void ConvertTurnsColourToGreyCropsAndResizes()
    {
        var image = Bgr(40, 30);
        var tool = new ImageConvertTool { InputImage = image, ConvertMode = En_ConvertMode.Grey8 };
        Assert.Equal(RunResult.Success, Run(tool));
        var grey = Pixels(tool.OutputImage);
        // The grey result has one byte per pixel, so pixel (7,5) sits at index 5·40 + 7, with B =
        // 21, G = 15 and R = 36.
        Assert.Equal((40, 30, 0), (tool.OutputImage.Width, tool.OutputImage.Height, tool.OutputImage.ImageFormat()));
        // OpenCV's grey: 0.114 B + 0.587 G + 0.299 R, with B = 3x, G = 3y, R = 3(x + y).
        Assert.Equal(Math.Round(0.114 * 21 + 0.587 * 15 + 0.299 * 36), grey[5 * 40 + 7], 0);

        tool.RegionMode = En_RegionMode.Rectangle;
        // Read as x, y, width and height: the crop is 10×4, and its first pixel is grey pixel
        // (7,5).
        tool.Region = new Rect2d(7, 5, 10, 4);
        Assert.Equal(RunResult.Success, Run(tool));
        Assert.Equal((10, 4), (tool.OutputImage.Width, tool.OutputImage.Height));
        Assert.Equal(grey[5 * 40 + 7], Pixels(tool.OutputImage)[0]);

        // The region is switched off so the resize works on the full 40×30 image.
        tool.RegionMode = En_RegionMode.None;
        tool.ImageResizeMode = En_ImageResizeMode.Size;
        tool.ResizeSize = new Size2i(20, 15);
        Assert.Equal(RunResult.Success, Run(tool));
        Assert.Equal((20, 15, 0), (tool.OutputImage.Width, tool.OutputImage.Height, tool.OutputImage.ImageFormat()));

        tool.ImageResizeMode = En_ImageResizeMode.Coefficient;
        (tool.ResizeScaleX, tool.ResizeScaleY) = (0.5, 2);
        // 40·0.5 = 20 wide and 30·2 = 60 high.
        Assert.Equal(RunResult.Success, Run(tool));
        Assert.Equal((20, 60), (tool.OutputImage.Width, tool.OutputImage.Height));
    }

    [Fact]
    public void ConvertFollowsTheConversionTableAndRefusesBadRegions()
    {
        // An 8×6 grey image in which pixel i has the value i.
        var grey = new VisionImage(8, 6, new ImageType(0), Enumerable.Range(0, 48).Select(i => (byte)i).ToArray());
        // Grey to grey is not in the table; the second entry of the grey row turns it into BGR.
        var tool = new ImageConvertTool { InputImage = grey, ConvertMode = En_ConvertMode.Grey8 };
        Assert.Equal(RunResult.Error, Run(tool));
        Assert.Null(tool.OutputImage);

        // The mode is given by its number, to pick the second entry of the grey row, which yields
        // format 16.
        tool.ConvertMode = (En_ConvertMode)2;
        Assert.Equal(RunResult.Success, Run(tool));
        Assert.Equal(16, tool.OutputImage.ImageFormat());
        // Pixel 9 holds the value 9. Its three BGR bytes sit at indices 27 to 29, and all of them
        // copy it.
        Assert.Equal(new byte[] { 9, 9, 9 }, Pixels(tool.OutputImage)[27..30]);

        tool.RegionMode = En_RegionMode.Rectangle;
        // x = 4 plus width 5 reaches 9, past the 8-pixel width, so the run fails and no output
        // image is left.
        tool.Region = new Rect2d(4, 0, 5, 2);
        Assert.Equal(RunResult.Failure, Run(tool));
        Assert.Null(tool.OutputImage);
    }
}
