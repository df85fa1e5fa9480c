/*
 * Runs the virtual camera device directly through CameraSingle and through CameraSourceTool inside
 * a ToolBlock. A test chooses the frames the device serves by writing PNGs into a per-instance
 * temporary folder with WriteFrame. It then points BRAVILIO_CAMERA_DIR at that folder with
 * SetCameraDir. The constructor and Dispose clear the variable, so a test that never sets it gets
 * the default scene. Block and OpenCamera build the tool or open the one listed device, and
 * DepthAt reads 16-bit pixels back for the asserts.
 */
using System.Runtime.InteropServices;
using BraviLio.App;
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>CameraSourceTool logs to the UI hook and the device's folder is process-wide, so
/// these tests do not run beside others.</summary>
[CollectionDefinition(nameof(CameraTests), DisableParallelization = true)]
public class CameraCollection;

/// <summary>
/// The virtual camera device of the native stand-in, driven through CameraSingle and through
/// CameraSourceTool in a tool block. Its frames come from BRAVILIO_CAMERA_DIR (16-bit PNGs are
/// depth, others colour, taken in turn) or, unset, from a flat scene 1000 mm away.
/// </summary>
[Collection(nameof(CameraTests))]
public class CameraTests : IDisposable
{
    /// <summary>
    /// Every written frame is 8 x 6, and the point counts and projections asserted below are
    /// derived from these two values.
    /// </summary>
    private const int W = 8, H = 6;
    /// <summary>
    /// A GUID name gives each test instance its own folder. WriteFrame creates it lazily, so it may
    /// not exist when Dispose runs.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "bx-camera-" + Guid.NewGuid().ToString("N"));

    // .NET keeps its own copy of the environment on Unix; the device reads the process's.
    [DllImport("libc", EntryPoint = "setenv")] private static extern int setenv(string name, string value, int overwrite);
    [DllImport("libc", EntryPoint = "unsetenv")] private static extern int unsetenv(string name);

    /// <summary>
    /// Null removes the variable from both copies of the environment. Any other value is written
    /// with overwrite 1, which replaces a folder left by an earlier test.
    /// </summary>
    private static void SetCameraDir(string? dir)
    {
        Environment.SetEnvironmentVariable("BRAVILIO_CAMERA_DIR", dir);
        if (dir == null) unsetenv("BRAVILIO_CAMERA_DIR"); else setenv("BRAVILIO_CAMERA_DIR", dir, 1);
    }

    /// <summary>
    /// Each test starts with the variable unset, whatever the process environment held before.
    /// </summary>
    public CameraTests() => SetCameraDir(null);

    public void Dispose()
    {
        SetCameraDir(null);
        // The Exists check covers tests that never called WriteFrame and so never created the
        // folder.
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    /// <summary>
    /// For 2-byte pixels, byte b takes value &gt;&gt; 8b, which stores the value little-endian: 532
    /// becomes bytes 20 and 2. For any other size every channel gets the same low byte, so 3-byte
    /// colour frames are grey. The write must return 0 or the test fails here.
    /// </summary>
    private void WriteFrame(string name, int type, int pixelSize, Func<int, int, int> value)
    {
        Directory.CreateDirectory(_dir);
        var bytes = new byte[W * H * pixelSize];
        // Index i maps to x = i % W and y = i / W; for example i = 19 gives (3, 2).
        for (int i = 0; i < W * H; i++)
            for (int b = 0; b < pixelSize; b++)
                bytes[i * pixelSize + b] = (byte)(value(i % W, i / W) >> (pixelSize == 2 ? 8 * b : 0));
        Assert.Equal(0, Pcvl_IO.WriteImage(new VisionImage(W, H, new ImageType(type), bytes), Path.Combine(_dir, name)));
    }

    /// <summary>
    /// The address uses the row Step rather than W * 2, so row padding is respected. The signed
    /// Int16 read is cast back to ushort so depths above 32767 keep their value.
    /// </summary>
    private static ushort DepthAt(VisionImage img, int x, int y) =>
        (ushort)Marshal.ReadInt16(img.Data() + y * img.Step() + x * 2);

    /// <summary>
    /// The config callback edits tool.ConfigureInfo before the tool joins the block. The tool is
    /// returned alongside the block so tests can read its outputs after a run.
    /// </summary>
    private static (ToolBlock, CameraSourceTool) Block(Action<CameraConfigInfo>? config = null)
    {
        var tool = new CameraSourceTool();
        config?.Invoke(tool.ConfigureInfo);
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        return (block, tool);
    }

    /// <summary>
    /// Asserts that exactly one device is listed and opens it by id; open returns 0 on success.
    /// </summary>
    private static CameraSingle OpenCamera(CameraConfigInfo config)
    {
        var cam = new CameraSingle();
        var devices = CameraSingle.RefreshCamerasInfo(false);
        Assert.Single(devices);
        Assert.Equal(0, cam.open(devices[0].id, config));
        return cam;
    }

    [Fact]
    public async Task CameraSourceToolTakesTheFolderFramesInTurn()
    {
        // Column x = 0 is zero depth, which leaves it out of the cloud. Every other pixel is 500 +
        // 10x + y, so each value is unique.
        WriteFrame("a_depth.png", 2, 2, (x, y) => x == 0 ? 0 : 500 + 10 * x + y);
        WriteFrame("b_depth.png", 2, 2, (x, y) => 800);
        WriteFrame("c_color.png", 16, 3, (x, y) => 40 * y);
        SetCameraDir(_dir);
        var (block, tool) = Block(c => { c.PointCloudEnable = true; c.IRLeftEnable = true; });

        await block.RunAsync();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        var depth = tool.OutputImageDepth!;
        Assert.Equal((W, H), (depth.Width, depth.Height));
        // At (3, 2) the first depth frame holds 500 + 30 + 2 = 532.
        Assert.Equal(500 + 10 * 3 + 2, DepthAt(depth, 3, 2));
        Assert.Equal((W, H), (tool.OutputImageColor!.Width, tool.OutputImageColor.Height));
        var ir = tool.OutputImageIRLeft!;  // the grey of the colour frame
        // The colour frame at row 2 holds 40 * 2 = 80 in all three channels, so its grey is also
        // 80.
        Assert.Equal(80, Marshal.ReadByte(ir.Data() + 2 * ir.Step() + 3));
        Assert.Null(tool.OutputImageIRRight);
        // the cloud is the depth frame back-projected with fx = fy = 0.875 W, centre (W/2, H/2)
        var points = tool.OutputPointCloud!.Points;
        // Only the zero-depth column is dropped: 7 * 6 = 42 points.
        Assert.Equal((W - 1) * H, points.Length);
        // 10x + y = 32 with y < 6 only at (3, 2), so Single finds exactly that pixel.
        var p = points.Single(q => q.Z == 532);
        // With fx = 0.875 * 8 = 7 and centre x = 4, X = (3 - 4) * 532 / 7 = -76.
        Assert.Equal((3 - W / 2.0) * 532 / (0.875 * W), p.X, 3);
        // Y works the same way with centre y = 3: (2 - 3) * 532 / 7 = -76.
        Assert.Equal((2 - H / 2.0) * 532 / (0.875 * W), p.Y, 3);

        await block.RunAsync();
        // The second run takes the next depth frame, which is flat at 800.
        Assert.Equal(800, DepthAt(tool.OutputImageDepth!, 3, 2));
        // Disposing the block releases the camera the tool opened.
        block.Dispose();
    }

    [Fact]
    public void ConfiguredModesAndFeaturesAreStoredAndReadBack()
    {
        // With colour disabled, the fetched frame below has no colour image.
        var config = new CameraConfigInfo { ColorEnable = false };
        var cam = OpenCamera(config);
        var modes = cam.GetResolutions((int)En_DEVICE_COMPONENT.Depth);
        // The chosen depth mode's width and height come back in w and h, and the captured frame
        // size is checked against them.
        CameraCenter.getResoultion(modes[1], out _, out int w, out int h);
        config.ImageMode_Depth = (uint)modes[1];
        config.DepthPower = 40;
        // The device's feature list is filled into config before configureComponent applies the
        // mode and power.
        cam.DumpAllFeatures(ref config, false);
        Assert.Equal(0, cam.configureComponent(ref config));

        int power = 0;
        Assert.Equal(0, cam.GetDepthPower(ref power));
        Assert.Equal(40, power);
        Assert.Equal(6, config.AllFeatureList.Count);
        Assert.Contains(config.AllFeatureList[5], f => f.FeatureID == 0x1500u);
        uint laser = (uint)En_DEVICE_COMPONENT.COMPONENT_LASER, depthComp = (uint)En_DEVICE_COMPONENT.Depth;
        Assert.NotEqual(0, cam.SetInt(laser, 0x1500u, 101));          // out of range
        Assert.NotEqual(0, cam.SetFloat(laser, 0x1500u, 50));         // wrong type
        Assert.Equal(0, cam.SetFloat(depthComp, 0x210Au, 0.5f));
        float scale = 0;
        Assert.Equal(0, cam.GetFloat(depthComp, 0x210Au, ref scale));
        Assert.Equal(0.5f, scale);
        // The 16 bytes 1 to 16 written to the device must read back unchanged through Item2 of the
        // returned tuple.
        Assert.Equal(0, cam.SetByteArray(0x80000000u, 0x600Au, Enumerable.Range(1, 16).Select(i => (byte)i).ToList()));
        Assert.Equal(Enumerable.Range(1, 16).Select(i => (byte)i), cam.GetByteArray(0x80000000u, 0x600Au).Item2);
        Assert.Equal(0, cam.SetFillHole(new FillHoleData(true, 7, 30)));
        Assert.Equal((true, 7, 30), (cam.GetFillHole().Item2.Enabled, cam.GetFillHole().Item2.KSize, cam.GetFillHole().Item2.HSize));

        Assert.Equal(0, cam.startCapture());
        // The mode is set while capture is running and must be refused.
        Assert.NotEqual(0, cam.SetEnum(depthComp, 0x3109u, (uint)modes[0]));  // not writable while capturing
        var frame = cam.FetchFrame(false, 1000, EnRGBDepthAlignOutputType.Raw)!;
        Assert.Null(frame.colorImg);
        Assert.Equal((w, h), (frame.depthImg!.Width, frame.depthImg.Height));
        // With no folder set, the centre pixel of the scene reads 1000.
        Assert.Equal(1000, DepthAt(frame.depthImg, w / 2, h / 2));
        Assert.Equal(0, cam.close());
    }

    [Fact]
    public async Task FetchFailsWhenClosedStoppedOrNotTriggered()
    {
        // Slave mode makes the device wait for a trigger before delivering a frame; baseInfo
        // reports it as 1.
        var config = new CameraConfigInfo { TriggerMode = En_TRIGGER_MODE.TY_TRIGGER_MODE_SLAVE };
        var cam = new CameraSingle();
        Assert.NotEqual(0, cam.open("no such device", config));
        cam = OpenCamera(config);
        Assert.Equal(1, cam.baseInfo.TriggerMode);
        Assert.Null(cam.FetchFrame(false, 10, EnRGBDepthAlignOutputType.Raw));  // not capturing
        Assert.Equal(0, cam.startCapture());
        // Capture is running but no trigger was sent, so the 50 ms wait ends with no frame.
        Assert.Null(cam.FetchFrame(false, 50, EnRGBDepthAlignOutputType.Raw));  // no trigger: timeout
        Assert.Equal(0, cam.SendSoftTrigger());
        // One soft trigger releases exactly the frame fetched here.
        Assert.NotNull(cam.FetchFrame(false, 50, EnRGBDepthAlignOutputType.Raw));
        Assert.Equal(0, cam.close());
        Assert.Null(cam.FetchFrame(false, 10, EnRGBDepthAlignOutputType.Raw));

        // the tool: a soft trigger per run; no trigger option, or capture stopped behind its
        // back, fails the run (no frame is kept from the run before)
        var (block, tool) = Block(c => { c.TriggerMode = En_TRIGGER_MODE.TY_TRIGGER_MODE_SLAVE; c.TriggerOption = EnTriggerOption.OneTrigger; });
        await block.RunAsync();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        tool.ConfigureInfo.TriggerOption = EnTriggerOption.Trigger_None;
        await block.RunAsync();
        Assert.NotEqual(RunResult.Success, tool.RunStatus.Result);
        tool.ConfigureInfo.TriggerOption = EnTriggerOption.OneTrigger;
        tool.CameraContext!.Camera.stopCapture();
        await block.RunAsync();
        Assert.NotEqual(RunResult.Success, tool.RunStatus.Result);
        Assert.Null(tool.OutputImageDepth);
        block.Dispose();
    }

    [Fact]
    public async Task DeviceGoneRaisesOfflineAndTheToolReopensWhenItIsBack()
    {
        WriteFrame("depth.png", 2, 2, (x, y) => 600);
        WriteFrame("color.png", 16, 3, (x, y) => 90);
        SetCameraDir(_dir);
        var (block, tool) = Block();
        var events = new List<int>();
        await block.RunAsync();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        // The callback is attached only after the first run, because CameraContext exists only
        // once the tool has opened the camera.
        tool.CameraContext!.Camera.ControlCallback = (id, sn) => events.Add(id);

        // Moving the folder away makes the device disappear. The next run must raise exactly one
        // offline event and set OffLine.
        Directory.Move(_dir, _dir + "-away");
        await block.RunAsync();
        Assert.Equal(new[] { (int)En_EVENT_LIST.TY_EVENT_DEVICE_OFFLINE }, events);
        Assert.True(tool.CameraContext.Camera.OffLine);
        // The run after the loss reports the offline state in its message and clears the OffLine
        // flag.
        await block.RunAsync();
        Assert.EndsWith("设备离线!", tool.RunStatus.Message);
        Assert.False(tool.CameraContext.Camera.OffLine);

        Directory.Move(_dir + "-away", _dir);
        // Once the folder is back, the run reopens the device and reads its depth of 600 again.
        await block.RunAsync();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        Assert.Equal(600, DepthAt(tool.OutputImageDepth!, 1, 1));
        block.Dispose();
    }

    [Fact]
    public void DeviceIpIsForcedAndListed()
    {
        var settings = new DeviceIPSettings();
        Assert.Equal(0, settings.GetNetInterfaceList());
        // Exactly one interface is listed, and its type is 4.
        Assert.Equal(4, Assert.Single(settings.InterfaceList).type);
        var device = CameraSingle.RefreshCamerasInfo(false).Single();
        // 300 is not a valid IPv4 octet, so the request by id is refused.
        Assert.NotEqual(0, settings.ForceIPSetting(device.id, "", "10.0.0.300", "255.255.255.0", "10.0.0.1", false));
        // An empty id with the device's MAC selects the device; the new address then shows up when
        // the devices are listed again.
        Assert.Equal(0, settings.ForceIPSetting("", device.iface.netInfo.mac, "10.0.0.5", "255.255.255.0", "10.0.0.1", false));
        Assert.Equal("10.0.0.5", CameraSingle.RefreshCamerasInfo(false).Single().iface.netInfo.ip);
        // With the final flag true and empty addresses, the device's listed IP returns to the one
        // read at the start.
        Assert.Equal(0, settings.ForceIPSetting(device.id, "", "", "", "", true));
        Assert.Equal(device.iface.netInfo.ip, CameraSingle.RefreshCamerasInfo(false).Single().iface.netInfo.ip);
    }
}
