/*
 * Covers core data handling: images written to PNG and read back through Pcvl_IO, the licence
 * calls, and a ToolBlock holding an image and a point cloud saved to a project and reopened.
 * Project is driven through static calls, so the class joins the "Project" collection. Dispose
 * closes any open project before deleting the per-instance temporary folder.
 */
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using BraviLio.Tool;

namespace BraviLio.Tests;

[Collection("Project")]
public class CoreDataTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio").FullName;

    public void Dispose()
    {
        Project.CloseProject();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Pixel i is i * 7 mod 251, which varies the bytes and always fits in a byte; for example i =
    /// 36 gives 252 mod 251 = 1. Type 0 is used for one channel and 16 otherwise.
    /// </summary>
    internal static VisionImage Gradient(int width, int height, int channels = 1)
    {
        var pixels = new byte[width * height * channels];
        for (int i = 0; i < pixels.Length; ++i)
            pixels[i] = (byte)(i * 7 % 251);
        return new VisionImage(width, height, new ImageType(channels == 1 ? 0 : 16), pixels);
    }

    [Fact]
    public void ImageWrittenToPngReadsBackWithTheSamePixels()
    {
        using var img = Gradient(40, 30, 3);
        var path = Path.Combine(_dir, "g.png");

        Assert.Equal(0, Pcvl_IO.WriteImage(img, path));
        using var back = new VisionImage();
        Pcvl_IO.ReadImage(back, path);

        // A step of 120 is 40 pixels * 3 bytes, so the row comes back with no padding.
        Assert.Equal((40, 30, 120), (back.Width, back.Height, back.Step()));
        Assert.Equal(img.ImageFormat(), back.ImageFormat());
        Assert.Equal(ImageTests.Pixels(img), ImageTests.Pixels(back));
        Assert.Throws<VisionException>(() => Pcvl_IO.ReadImage(back, Path.Combine(_dir, "missing.png")));
    }

    [Fact]
    public void LicenceCheckAlwaysRefusesWithAMessage()
    {
        var msg = "";
        // Any key is refused with a nonzero code and a non-blank message.
        var code = Pcvl_IO.CheckLicense("ANY-KEY-AT-ALL", ref msg);

        Assert.NotEqual(0, code);
        Assert.False(string.IsNullOrWhiteSpace(msg));
        Assert.NotEqual(0, Pcvl_IO.GetlicenseInfo("ANY-KEY-AT-ALL").status);
        var fingerprint = Pcvl_IO.GetMachineFingerprint();
        Assert.False(string.IsNullOrWhiteSpace(fingerprint));
        // The fingerprint must be the same on two calls.
        Assert.Equal(fingerprint, Pcvl_IO.GetMachineFingerprint());
    }

    [Fact]
    public void ProjectKeepsAnImageAndAPointCloud()
    {
        var points = new[] { new VisionPoint3f(1, 2, 3), new VisionPoint3f(-4, 5.5f, 6) };
        var colors = new[] { new VisionColor3b(10, 20, 30), new VisionColor3b(40, 50, 60) };
        // Two points with two matching colours form the cloud, which rides in the block as an
        // input.
        var cloud = new PointCloud(NativeMethods.point_cloud_new3(points, 2, colors, 2), false);
        var block = new ToolBlock("Data");
        block.AddInput("Image", Gradient(8, 5));
        block.AddInput("Cloud", cloud);
        var path = Path.Combine(_dir, "data.visionproj");
        Project.CreateProject(path);
        // CreateProject sets the path that SaveProject writes the block to, and OpenProject later
        // reads it back.
        Project.SaveProject(block);

        var opened = Project.OpenProject(path);

        var img = Assert.IsType<VisionImage>(opened.GetValueForFakeProperty("Image"));
        Assert.Equal(ImageTests.Pixels(Gradient(8, 5)), ImageTests.Pixels(img));
        var back = Assert.IsType<PointCloud>(opened.GetValueForFakeProperty("Cloud"));
        // Points and colours must come back in the same order with the same values.
        Assert.Equal(points, back.Points);
        Assert.Equal(colors, back.Colors);
    }
}
