/*
 * Tests for the checkerboard, hand-eye and multi-camera calibration tools and for multi-camera
 * depth merging. Apart from the virtual-device tests at the end, every input is rendered here.
 * Board ray-casts four sub-samples per pixel from an ideal pinhole camera onto the board plane, so
 * the ground-truth poses built with Pose, Mul and Inv are known exactly, and the tools' recovered
 * transforms can be compared against them. Hand-eye views are derived from a chosen gripper pose
 * through a fixed camera or board transform. Multi-camera views are rendered through each camera's
 * pose relative to camera 0. Run comes from DepthToolsTests through the static using.
 */
using BraviLio.App;
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Tool;
using static BraviLio.Tests.DepthToolsTests;

namespace BraviLio.Tests;

/// <summary>
/// The calibration tools on views of a checkerboard drawn here: a pinhole camera (f = 600 px,
/// 800 x 600) sees a board of 8 x 5 inner corners (25 mm squares, corner (i, j) at board point
/// (25 i, 25 j, 0)) from a pose given as board -> camera.
/// </summary>
public class CalibrationTests
{
    /// <summary>
    /// Image size in pixels and the count of inner board corners along x and y.
    /// </summary>
    private const int W = 800, H = 600, NX = 8, NY = 5;
    private const double F = 600, Sq = 25;

    /// <summary>
    /// Plain 4 x 4 matrix product; the poses chain right to left, as in Mul(g, CamToGripper) for
    /// camera -&gt; base.
    /// </summary>
    private static double[,] Mul(double[,] a, double[,] b)
    {
        var r = new double[4, 4];
        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 4; j++)
                for (int k = 0; k < 4; k++) r[i, j] += a[i, k] * b[k, j];
        return r;
    }

    /// <summary>
    /// Inverts a rigid transform [R t; 0 1] as [R^T  -R^T t; 0 1]. This is only valid when the
    /// top-left 3 x 3 is a rotation, which holds for the matrices built by Pose and their products.
    /// Row 3 stays (0, 0, 0) from array initialisation, and only its last entry is set.
    /// </summary>
    private static double[,] Inv(double[,] m)
    {
        var r = new double[4, 4];
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++) r[i, j] = m[j, i];
            // Accumulates -sum_j R[j, i] t[j], which is row i of -R^T t.
            for (int j = 0; j < 3; j++) r[i, 3] -= m[j, i] * m[j, 3];
        }
        r[3, 3] = 1;
        return r;
    }

    /// <summary>Pose with rotation Rz(z) Ry(y) Rx(x) (degrees) and translation t.</summary>
    private static double[,] Pose(double x, double y, double z, double tx, double ty, double tz)
    {
        double a = x * Math.PI / 180, b = y * Math.PI / 180, c = z * Math.PI / 180;
        double ca = Math.Cos(a), sa = Math.Sin(a), cb = Math.Cos(b), sb = Math.Sin(b), cc = Math.Cos(c), sc = Math.Sin(c);
        // Builds Rz(c) * Ry(b) * Rx(a). For example, Pose(0, 0, 90, ...) gives a first column of
        // (0, 1, 0), so the x axis maps onto y.
        return new double[,]
        {
            { cc * cb, cc * sb * sa - sc * ca, cc * sb * ca + sc * sa, tx },
            { sc * cb, sc * sb * sa + cc * ca, sc * sb * ca - cc * sa, ty },
            { -sb, cb * sa, cb * ca, tz },
            { 0, 0, 0, 1 },
        };
    }

    /// <summary>
    /// The principal point is at the image centre (400, 300). These are the same numbers Board
    /// projects with, so the tools see a camera without distortion.
    /// </summary>
    private static PerspectiveIntrinsic Intrinsic => new() { Fx = F, Fy = F, Cx = W / 2.0, Cy = H / 2.0, IntrinsicWidth = W, IntrinsicHeight = H };

    /// <summary>The board seen from boardToCam (2 x 2 samples a pixel, white around the board, the square outside corner (0, 0) black).</summary>
    private static VisionImage Board(double[,] boardToCam, string camId = "")
    {
        // Rendering casts rays out of the camera, so it needs the camera pose in board
        // coordinates.
        var c = Inv(boardToCam);  // camera -> board
        var bytes = new byte[W * H];
        for (int v = 0; v < H; v++)
            for (int u = 0; u < W; u++)
            {
                int sum = 0;
                for (int s = 0; s < 4; s++)
                {
                    // Sub-sample s sits on a 2 x 2 grid at +-0.25 px: s = 0 gives (-0.25, -0.25)
                    // and s = 3 gives (+0.25, +0.25). Dividing by F gives the ray direction at
                    // camera z = 1.
                    double dx = (u - 0.25 + 0.5 * (s % 2) - W / 2.0) / F, dy = (v - 0.25 + 0.5 * (s / 2) - H / 2.0) / F;
                    double ox = c[0, 3], oy = c[1, 3], oz = c[2, 3];
                    // The ray direction (dx, dy, 1) rotated into the board frame; the third column
                    // is used without a factor because the direction's z is 1.
                    double rx = c[0, 0] * dx + c[0, 1] * dy + c[0, 2], ry = c[1, 0] * dx + c[1, 1] * dy + c[1, 2], rz = c[2, 0] * dx + c[2, 1] * dy + c[2, 2];
                    // k is where the ray meets the board plane z = 0; bx and by index the 25 mm
                    // square hit. For example, a hit at board (37.5, 12.5) gives bx = 1 and by =
                    // 0.
                    double k = -oz / rz, bx = Math.Floor((ox + k * rx) / Sq), by = Math.Floor((oy + k * ry) / Sq);
                    // Squares -1 to NX-1 by -1 to NY-1 surround the 8 x 5 inner corners with one
                    // ring, giving 9 x 6 squares. k > 0 drops hits behind the camera.
                    bool inside = k > 0 && bx >= -1 && bx < NX && by >= -1 && by < NY;
                    // Squares with even bx + by are black, so square (0, 0) between corners (0, 0)
                    // and (1, 1) is black. Every other sample is white. For negative indices, & 1
                    // still gives the parity, so (-1, -1) is black.
                    sum += inside && ((int)(bx + by) & 1) == 0 ? 0 : 255;
                }
                // Averaging four 0-or-255 samples gives 0, 63, 127, 191 or 255, anti-aliasing the
                // square edges.
                bytes[v * W + u] = (byte)(sum / 4);
            }
        var img = new VisionImage(W, H, new ImageType(0), bytes);
        // The camera id is how the multi-camera tools tell views apart.
        img.SetCameraInfo(Intrinsic, camId);
        return img;
    }

    private static string TempDir() => Directory.CreateTempSubdirectory("calib").FullName;

    // ------------------------------------------------------------------ checkerboard

    [Fact]
    public void CheckerboardCalibrationMapsImageCornersToTheirSquares()
    {
        // The board is tilted a few degrees about each axis, shifted so it stays in view, and set
        // 450 mm in front of the camera.
        var view = Board(Pose(-10, 12, 5, -60, -40, 450));
        var tool = new CalibCheckerboardTool { InputImage = view, BoardSize = new Size2i(NX, NY), SquareSize = new Size2i(25, 25) };
        Assert.True(tool.GrabCalibrationImage());
        Assert.True(tool.Calibration());
        // One uncalibrated point per detected inner corner: 8 * 5 = 40.
        Assert.Equal(NX * NY, tool.Uncalib.Count);

        // Right after the calibration the image of board corner (2, 1) maps back to its square
        // position, and back again.
        var (u, v) = Corner21();
        var real = tool.OriginalImgToRealWorld(u, v);
        // Real-world coordinates are board millimetres, so corner (2, 1) is at (2 * 25, 1 * 25) =
        // (50, 25).
        Assert.Equal(50, real.X, 0.3);
        Assert.Equal(25, real.Y, 0.3);
        var p = tool.RealWorldTOriginalImg(50, 25);
        Assert.Equal(u, p.X, 0.3);
        Assert.Equal(v, p.Y, 0.3);

        // The run produces the rectified output image that Out samples.
        Assert.Equal(RunResult.Success, Run(tool).Result);
        Assert.False(tool.OutputImage.Empty());

        // The rectified output shows the squares where the real world has them: the square
        // between corners (0, 0) and (1, 1) is black, its neighbour along x white.
        byte Out(double x, double y)
        {
            var o = tool.RealWorldToOutputImg(x, y);
            // Reads the byte at the output pixel; Step gives the row stride in bytes.
            return System.Runtime.InteropServices.Marshal.ReadByte(tool.OutputImage.Data() + (int)o.Y * tool.OutputImage.Step() + (int)o.X);
        }
        // (12.5, 12.5) is the centre of black square (0, 0), and (37.5, 12.5) is the centre of
        // white square (1, 0).
        Assert.InRange(Out(12.5, 12.5), 0, 10);
        Assert.InRange(Out(37.5, 12.5), 245, 255);
    }

    /// <summary>Image point of board corner (2, 1) in the view the checkerboard tests use.</summary>
    private static (double, double) Corner21()
    {
        var c = Pose(-10, 12, 5, -60, -40, 450);
        // Board point (50, 25, 0) uses only pose columns 0, 1 and 3. Pinhole projection then adds
        // the principal point (400, 300).
        double X = c[0, 0] * 2 * Sq + c[0, 1] * Sq + c[0, 3], Y = c[1, 0] * 2 * Sq + c[1, 1] * Sq + c[1, 3], Z = c[2, 0] * 2 * Sq + c[2, 1] * Sq + c[2, 3];
        return (F * X / Z + W / 2.0, F * Y / Z + H / 2.0);
    }

    [Fact]
    public void ReopenedCheckerboardToolKeepsItsSettings()
    {
        // The Rotation setting must survive the save and load.
        var tool = new CalibCheckerboardTool { InputImage = Board(Pose(-10, 12, 5, -60, -40, 450)), BoardSize = new Size2i(NX, NY), SquareSize = new Size2i(25, 25), Rotation = 90 };
        tool.GrabCalibrationImage();
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        var path = Path.Combine(TempDir(), "calib.visionproj");
        // The whole block goes to a file and back. Calibration then succeeds on the loaded tool,
        // so the grabbed image and the settings came back with it.
        BraviLio.Serialization.BasaltSerializer.SaveObjectToFile(block, path);

        var opened = (CalibCheckerboardTool)((ToolBlock)BraviLio.Serialization.BasaltSerializer.LoadObjectFromFile(path)).Tools[0];
        Assert.True(opened.Calibration());
        var (u, v) = Corner21();
        var real = opened.OriginalImgToRealWorld(u, v);  // (50, 25) turned by 90 degrees
        // Turning (x, y) by +90 degrees gives (-y, x): (50, 25) becomes (-25, 50).
        Assert.Equal(-25, real.X, 0.3);
        Assert.Equal(50, real.Y, 0.3);
    }

    [Fact]
    public void CheckerboardToolRefusesWithoutABoardOrACalibration()
    {
        var blank = new VisionImage(W, H, new ImageType(0), Enumerable.Repeat((byte)255, W * H).ToArray());
        var tool = new CalibCheckerboardTool { InputImage = blank, BoardSize = new Size2i(NX, NY) };
        Assert.False(tool.Calibration());  // no calibration image grabbed
        tool.GrabCalibrationImage();
        Assert.False(tool.Calibration());  // no board in it
        Assert.Empty(tool.Uncalib);
        // Running without a successful calibration reports RTSOFTWARNNING rather than an error.
        Assert.Equal(RunResult.RTSOFTWARNNING, Run(tool).Result);
    }

    // ------------------------------------------------------------------ hand-eye

    // Camera -> gripper to be recovered, and the board -> base pose it is fixed at.
    private static readonly double[,] CamToGripper = Pose(3, -4, 90, 30, -20, 50);
    /// <summary>
    /// Rx(180) flips the board so its z axis points down along base -z. Board origin sits at base
    /// (-80, 60, 0).
    /// </summary>
    private static readonly double[,] BoardToBase = Pose(180, 0, 0, -80, 60, 0);

    // Gripper Euler ZYX angles (x, y, z) in degrees; the position puts the camera 450 mm from the
    // board centre (7.5, 10, 0) along its optical axis.
    private static readonly double[][] Arm =
    {
        new double[] { 180, 0, 0 }, new double[] { 168, 10, 10 }, new double[] { 192, -8, -15 },
        new double[] { 172, -12, 25 }, new double[] { 190, 12, -30 }, new double[] { 176, 6, 40 },
    };

    /// <summary>
    /// Returns the gripper pose as three Euler angles and a position. c is the gripper rotation
    /// times camera -&gt; gripper, so column 2 is the optical axis in base coordinates, and column
    /// 3 is the camera offset from the gripper. The position is the board centre minus 450 mm along
    /// the axis minus that offset. The board centre (87.5, 50, 0) in board coordinates maps through
    /// BoardToBase to (87.5 - 80, -50 + 60, 0) = (7.5, 10, 0).
    /// </summary>
    private static double[] ArmPose(int k)
    {
        var q = Arm[k];
        var c = Mul(Pose(q[0], q[1], q[2], 0, 0, 0), CamToGripper);  // camera rotation and offset
        return new[] { q[0], q[1], q[2], 7.5 - 450 * c[0, 2] - c[0, 3], 10 - 450 * c[1, 2] - c[1, 3], -450 * c[2, 2] - c[2, 3] };
    }

    /// <summary>
    /// Saves the first `frames` arm poses. For each one it renders the board as the camera sees it
    /// and passes the arm pose in as float angles and position. SaveFrame's index must run 0, 1, 2,
    /// ... in step with k.
    /// </summary>
    private static HandEyeCalibTool HandEye(int frames, Func<double[,], double[,]> boardToCam)
    {
        var tool = new HandEyeCalibTool { Dir = TempDir(), PatternSize = new Vec2i(NX, NY), SquareSize = Sq };
        tool.Start();
        for (int k = 0; k < frames; k++)
        {
            var q = ArmPose(k);
            // boardToCam receives the gripper -> base pose and returns board -> camera; the
            // eye-in-hand and eye-to-hand tests supply different chains.
            tool.InputImage = Board(boardToCam(Pose(q[0], q[1], q[2], q[3], q[4], q[5])));
            tool.MechanicalArmAngle = new Vec3f((float)q[0], (float)q[1], (float)q[2]);
            tool.MechanicalArmXYZ = new Point3f((float)q[3], (float)q[4], (float)q[5]);
            var (index, img) = tool.SaveFrame();
            Assert.Equal(k, index);
            Assert.False(img.Empty());
        }
        return tool;
    }

    /// <summary>
    /// Rotation entries must match within 0.01 and translations within 1.5 mm. Data is read
    /// row-major, entry (i, j) at i * 4 + j.
    /// </summary>
    private static void AssertPose(double[,] expected, Extrinsic actual)
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++) Assert.Equal(expected[i, j], actual.Data[i * 4 + j], 0.01);
            Assert.Equal(expected[i, 3], actual.Data[i * 4 + 3], 1.5);
        }
    }

    [Fact]
    public void HandEyeEyeInHandRecoversTheCameraOnTheGripper()
    {
        // board -> camera = (gripper -> base * camera -> gripper)^-1 * board -> base
        var tool = HandEye(6, g => Mul(Inv(Mul(g, CamToGripper)), BoardToBase));
        // The solve happens on Run, using the frames saved so far.
        Assert.Equal(RunResult.Success, Run(tool).Result);
        AssertPose(CamToGripper, tool.Extrinsic);
        // ErrorCoef is only checked for range; exact poses and rendering keep it small.
        Assert.InRange(tool.ErrorCoef, 0, 1);
    }

    [Fact]
    public void HandEyeEyeToHandRecoversTheCameraOnTheBase()
    {
        // Camera fixed above the base looking down; the board rides on the gripper.
        var camToBase = Pose(180, 2, 10, -30, -10, 900);
        var boardToGripper = Pose(0, 0, 0, -80, -60, 10);
        // Board -> camera = (camera -> base)^-1 * gripper -> base * board -> gripper.
        var tool = HandEye(6, g => Mul(Mul(Inv(camToBase), g), boardToGripper));
        // The calibration type is set after the frames are saved and before Run, which does the
        // solve.
        tool.CalibType = EnHandEyeCalibType.kEyeToHand;
        Assert.Equal(RunResult.Success, Run(tool).Result);
        AssertPose(camToBase, tool.Extrinsic);
    }

    [Fact]
    public void HandEyeNeedsThreeFramesAndDeletesByPoseIndex()
    {
        var tool = HandEye(3, g => Mul(Inv(Mul(g, CamToGripper)), BoardToBase));
        // Deleting saved frame 1 drops GroupIndex to 2 while PoseIndex stays at 3. Deleting index
        // 1 again then throws.
        Assert.True(tool.DeleteFrame(1));
        Assert.Equal(2, tool.GroupIndex);
        Assert.Equal(3, tool.PoseIndex);
        Assert.Throws<VisionException>(() => tool.DeleteFrame(1));
        // Two frames remain, below the three-frame minimum the message names.
        Assert.Equal(RunResult.ERROR, Run(tool).Result);
        Assert.Contains("3 frames", tool.RunStatus.Message);

        // An all-zero, black image has no corners to detect.
        tool.InputImage = new VisionImage(W, H, new ImageType(0), new byte[W * H]);
        Assert.Throws<VisionException>(() => tool.SaveFrame());  // no board in the image
        // The failed save leaves the frame count unchanged.
        Assert.Equal(2, tool.GroupIndex);
    }

    // ------------------------------------------------------------------ multi-camera

    private static List<double> Data(double[,] m) => Enumerable.Range(0, 16).Select(i => m[i / 4, i % 4]).ToList();

    [Fact]
    public void MultiCamCalibrationFindsEachCameraAndTheGround()
    {
        // Camera 0 sees the board about 500 mm away. Camera 1 sits 150 mm along camera 0's x axis
        // and is turned 15 degrees about y, so both views hold the whole board.
        var boardToCam0 = Pose(-10, 12, 5, -90, -60, 500);
        var cam1ToCam0 = Pose(0, -15, 3, 150, 10, 20);
        var tool = new MultiCamCalibTool { Dir = TempDir(), PatternSize = new Vec2i(NX, NY), SquareSize = Sq };
        tool.Start();
        // Camera B's view uses board -> cam1 = (cam1 -> cam0)^-1 * board -> cam0. The ids "A" and
        // "B" name the extrinsics in the result.
        tool.InputImages = new List<VisionImage> { Board(boardToCam0, "A"), Board(Mul(Inv(cam1ToCam0), boardToCam0), "B") };
        Assert.Equal(0, tool.SaveFrame());
        // With one good group saved, SaveFrame returns group index 0 and Compute returns 0.
        // Compute returns -1 when no group exists.
        Assert.Equal(0, tool.Compute());
        Assert.Equal(RunResult.Success, Run(tool).Result);

        var ext = tool.MultiCameraExtrinsics;
        Assert.Equal(new[] { "A", "B" }, ext.CamExtrinsics.Select(e => e.CameraID));
        // The first camera is the reference with an identity pose; the second must come out as
        // cam1ToCam0.
        AssertPose(Pose(0, 0, 0, 0, 0, 0), ext.CamExtrinsics[0].ExtrinsicData);
        AssertPose(cam1ToCam0, ext.CamExtrinsics[1].ExtrinsicData);
        Assert.InRange(tool.ErrorCoef, 0, 0.2);

        // The ground camera sees the board square-on at camera A's distance from it.
        var g = ext.GroundExtrinsic.Data;
        // Maps a board point through board -> cam0 and then through the ground extrinsic g, giving
        // its ground-frame coordinates.
        double[] Ground(double bx, double by)
        {
            var p = Enumerable.Range(0, 3).Select(i => boardToCam0[i, 0] * bx + boardToCam0[i, 1] * by + boardToCam0[i, 3]).ToArray();
            return Enumerable.Range(0, 3).Select(i => g[i * 4] * p[0] + g[i * 4 + 1] * p[1] + g[i * 4 + 2] * p[2] + g[i * 4 + 3]).ToArray();
        }
        // (0, 0) and (175, 100) are the first and last inner corners: 7 * 25 = 175 and 4 * 25 =
        // 100.
        var (o, c) = (Ground(0, 0), Ground(175, 100));
        // Equal z means the ground plane is parallel to the board. The x and y differences of
        // exactly 175 and 100 show its axes line up with the board's, unscaled.
        Assert.Equal(o[2], c[2], 0.5);
        Assert.InRange(o[2], 400, 500);
        Assert.Equal(175, c[0] - o[0], 0.5);
        Assert.Equal(100, c[1] - o[1], 0.5);
    }

    [Fact]
    public void MultiCamCalibrationKeepsOnlyGroupsWithTheBoardInEveryImage()
    {
        var tool = new MultiCamCalibTool { Dir = TempDir(), PatternSize = new Vec2i(NX, NY), SquareSize = Sq };
        tool.Start();
        // Nothing is saved yet, so Compute reports -1 and Run reports Fail.
        Assert.Equal(-1, tool.Compute());  // no frame group saved
        Assert.Equal(RunResult.Fail, Run(tool).Result);

        var blank = new VisionImage(W, H, new ImageType(0), Enumerable.Repeat((byte)255, W * H).ToArray());
        tool.InputImages = new List<VisionImage> { Board(Pose(-10, 12, 5, -90, -60, 500), "A"), blank };
        // A group in which any image lacks the board is refused and not counted.
        Assert.Throws<VisionException>(() => tool.SaveFrame());
        Assert.Equal(0, tool.GroupIndex);
    }

    /// <summary>Depth image (80 x 60, f = 60 px) of the plane z = 1000 in camera 0's frame, seen by a
    /// camera with the given camera -> camera 0 pose.</summary>
    private static VisionImage PlaneDepth(double[,] camToCam0, string id)
    {
        // For pixel ray d = (dx, dy, 1), a point at depth Z has cam0 z = (R row 2 . d) * Z + t_z.
        // Setting that to 1000 gives Z = (1000 - t_z) / dz. For the identity pose, dz = 1 and
        // every pixel holds 1000.
        const int w = 80, h = 60;
        const double f = 60;
        var bytes = new byte[w * h * 2];
        for (int v = 0; v < h; v++)
            for (int u = 0; u < w; u++)
            {
                double dx = (u - w / 2.0) / f, dy = (v - h / 2.0) / f;
                double dz = camToCam0[2, 0] * dx + camToCam0[2, 1] * dy + camToCam0[2, 2];
                // Writes the rounded depth into the pixel's two-byte slot.
                BitConverter.TryWriteBytes(bytes.AsSpan((v * w + u) * 2), (ushort)Math.Round((1000 - camToCam0[2, 3]) / dz));
            }
        var img = new VisionImage(w, h, new ImageType(2), bytes);
        img.SetCameraInfo(new PerspectiveIntrinsic { Fx = f, Fy = f, Cx = w / 2.0, Cy = h / 2.0, IntrinsicWidth = w, IntrinsicHeight = h }, id);
        return img;
    }

    [Fact]
    public void MergingTwoDepthViewsOfOnePlaneGivesOnePlane()
    {
        // Camera B sits 60 mm along x and is turned 10 degrees about y, pointing its axis toward
        // +x.
        var cam1ToCam0 = Pose(0, 10, 0, 60, 0, 0);
        // The merged image has 80 x 60 cells of 25 mm, centred on column 40 and row 30. Column 76
        // is at x = (76 - 40) * 25 = 900 mm, and column 4 is at -900 mm.
        var merge = new MultiCamMerge { PixelLength = new Size2d(25, 25), ImageSize = new Size2d(80, 60) };
        var ext = new MultiCamExtrinsics();  // listed B first: images are matched by camera id
        ext.CamExtrinsics.Add(new ExtrinsicWithID { CameraID = "B", ExtrinsicData = new Extrinsic { Data = Data(cam1ToCam0) } });
        ext.CamExtrinsics.Add(new ExtrinsicWithID { CameraID = "A", ExtrinsicData = new Extrinsic() });
        merge.Extrinsics = ext;

        var (depth, _) = merge.Compute(false, new List<VisionImage> { PlaneDepth(Pose(0, 0, 0, 0, 0, 0), "A"), PlaneDepth(cam1ToCam0, "B") }, new List<VisionImage>());
        var px = new ushort[80 * 60];
        for (int y = 0; y < 60; y++)
            for (int x = 0; x < 80; x++) px[y * 80 + x] = (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(depth.Data() + y * depth.Step() + x * 2);
        // Every filled cell lies on the plane within 1 mm.
        Assert.All(px.Where(z => z != 0), z => Assert.InRange(z, 999, 1001));
        // Camera A's half-width of 40 px at f = 60 reaches x = 1000 * 40 / 60, about 667 mm, at
        // the plane. Turned 10 degrees, B's right edge reaches about 60 + 1000 * tan(43.7
        // degrees), about 1016 mm, and its left edge only about -380 mm.
        Assert.Equal(1000, px[30 * 80 + 76]);  // x = 900 mm: only camera B sees it
        Assert.Equal(0, px[30 * 80 + 4]);     // x = -900 mm: neither camera sees it

        // Only B's extrinsic is kept, with an identity ground. Neither image id, A nor C, is in
        // that list, so Compute throws.
        merge.Extrinsics = new MultiCamExtrinsics(ext.CamExtrinsics.Take(1).ToList(), new Extrinsic());
        Assert.Throws<VisionException>(() => merge.Compute(false, new List<VisionImage> { PlaneDepth(Pose(0, 0, 0, 0, 0, 0), "A"), PlaneDepth(cam1ToCam0, "C") }, new List<VisionImage>()));
    }
}

/// <summary>MultiCamMergeTool runs camera source tools on the virtual device (its flat scene:
/// a plane 1000 mm away), so it runs beside no other camera test.</summary>
[Collection(nameof(CameraTests))]
public class MultiCamMergeToolTests
{
    [Fact]
    public void MergeToolRunsItsCamerasAndFusesTheirDepth()
    {
        // Both source tools open the virtual device, whose scene is a flat plane 1000 mm away.
        var cams = Enumerable.Range(0, 2).Select(_ => new CameraSourceTool()).ToList();
        foreach (var cam in cams) cam.Run();  // opens the device
        var ext = new MultiCamExtrinsics();
        // The only extrinsic listed is an identity, keyed by the id the first camera's depth image
        // reports.
        ext.CamExtrinsics.Add(new ExtrinsicWithID { CameraID = cams[0].OutputImageDepth!.GetCameraID(), ExtrinsicData = new Extrinsic() });
        var tool = new MultiCamMergeTool { MultiCameraExtrinsics = ext, PixelLength = new Size2d(5, 5), ImageSize = new Size2d(40, 30) };
        tool.InputCameraList = cams.Select(c => new CameraChannelInfo("", BraviLio.Camera.En_DEVICE_COMPONENT.Depth) { CameraTool = c }).ToList();
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        block.Run();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        // Centre cell (20, 15) of the 40 x 30 output holds the plane's depth of 1000 mm.
        Assert.Equal(1000, (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(tool.OutputDepthImage.Data() + 15 * tool.OutputDepthImage.Step() + 20 * 2));

        // With one depth image left, the run reports RunInfoInvalid.
        tool.InputCameraList.RemoveAt(1);  // one depth image is too few
        block.Run();
        Assert.Equal(RunResult.RunInfoInvalid, tool.RunStatus.Result);
        block.Dispose();  // closes the cameras in its list
        // The removed camera is no longer in the block's list, so it is closed here.
        cams[1].closeCamera();
    }

    [Fact]
    public void MergeToolReadsItsExtrinsicsFromTheCalibrationToolFile()
    {
        var cams = Enumerable.Range(0, 2).Select(_ => new CameraSourceTool()).ToList();
        foreach (var cam in cams) cam.Run();  // opens the device
        var calib = new MultiCamCalibTool { MultiCameraExtrinsics = new MultiCamExtrinsics() };
        calib.MultiCameraExtrinsics.CamExtrinsics.Add(new ExtrinsicWithID { CameraID = cams[0].OutputImageDepth!.GetCameraID(), ExtrinsicData = new Extrinsic() });
        var path = Path.Combine(Directory.CreateTempSubdirectory("calib").FullName, "MultiCamCalibTool.temp");
        BraviLio.Serialization.BasaltSerializer.SaveObjectToFile(calib, path);  // as the calibration window keeps it

        // No extrinsics are given directly; the tool reads them from the saved calibration tool
        // file.
        var tool = new MultiCamMergeTool { CalibFileFullPath = path, PixelLength = new Size2d(5, 5), ImageSize = new Size2d(40, 30) };
        tool.InputCameraList = cams.Select(c => new CameraChannelInfo("", BraviLio.Camera.En_DEVICE_COMPONENT.Depth) { CameraTool = c }).ToList();
        var block = new ToolBlock("Block");
        block.AddTool(tool);
        block.Run();
        Assert.Equal(RunResult.Success, tool.RunStatus.Result);
        Assert.Equal(1000, (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(tool.OutputDepthImage.Data() + 15 * tool.OutputDepthImage.Step() + 20 * 2));

        // Data[11] is row 2, column 3, the z translation. Moving the camera 200 mm along z puts
        // the plane at 1200 mm.
        calib.MultiCameraExtrinsics.CamExtrinsics[0].ExtrinsicData.Data[11] = 200;  // another file: the camera 200 mm further
        // The new file is written under a new path, and the next run shows its values.
        tool.CalibFileFullPath = Path.ChangeExtension(path, ".2.temp");
        BraviLio.Serialization.BasaltSerializer.SaveObjectToFile(calib, tool.CalibFileFullPath);
        block.Run();
        Assert.Equal(1200, (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(tool.OutputDepthImage.Data() + 15 * tool.OutputDepthImage.Step() + 20 * 2));
        block.Dispose();  // closes the cameras in its list
    }
}
