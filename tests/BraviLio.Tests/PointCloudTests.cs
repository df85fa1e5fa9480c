/*
 * Builds small point clouds from known shapes, runs each point-cloud tool through the imported Run
 * helper, and compares the result with values worked out from those shapes. The checks cover file
 * round trips, merging, transforms, crops, down-sampling, point removal, bounding boxes, and
 * plane, sphere and cylinder fits. Depth mapping is checked on a flat synthetic depth image, whose
 * camera info fixes how pixels map to millimetres. Each test object gets its own temporary folder,
 * which Dispose removes.
 */
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using BraviLio.Tool;
using static BraviLio.Tests.ImageTests;

namespace BraviLio.Tests;

/// <summary>Point-cloud tools, primitive fits and depth mapping, each run in a tool block.</summary>
public class PointCloudTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("bravilio-pc").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private static PointCloud Cloud(IEnumerable<(double X, double Y, double Z)> points)
    {
        var a = points.Select(p => new VisionPoint3f((float)p.X, (float)p.Y, (float)p.Z)).ToArray();
        // Points are narrowed to float and passed with their count; the second array is passed as
        // null with a count of 0.
        return new PointCloud(NativeMethods.point_cloud_new3(a, a.Length, null, 0), false);
    }

    /// <summary>An n by n grid in the z = 0 plane with the given spacing.</summary>
    private static List<(double, double, double)> Grid(int n, double step = 1) =>
        (from i in Enumerable.Range(0, n) from j in Enumerable.Range(0, n) select (i * step, j * step, 0.0)).ToList();

    private static (double X, double Y, double Z) Mean(PointCloud c) =>
        (c.Points.Average(p => p.X), c.Points.Average(p => p.Y), c.Points.Average(p => p.Z));

    [Theory]
    [InlineData("a.xyz")]
    [InlineData("a.ply")]
    [InlineData("a.pcd")]
    public void SavedCloudLoadsBackWithTheSamePoints(string name)
    {
        // The values mix fractions, negatives and 1e4, and must come back exactly equal in every
        // format, not merely close.
        var cloud = Cloud(new[] { (1.5, -2.25, 3.0), (0.1, 0.2, 0.3), (-7.0, 8.0, 1e4) });
        var path = Path.Combine(_dir, name);
        Assert.Equal(RunResult.Success, Run(new PointCloudSaveTool { InputPointCloud = cloud, FilePath = path }));

        var load = new PointCloudLoadTool { FilePath = path };
        Assert.Equal(RunResult.Success, Run(load));

        Assert.Equal(cloud.Points, load.ResultPointCloud.Points);
    }

    [Fact]
    public void LoadOfAMissingFileAndSaveToAMissingFolderFail()
    {
        Assert.Equal(RunResult.Failure, Run(new PointCloudLoadTool { FilePath = Path.Combine(_dir, "none.xyz") }));
        var save = new PointCloudSaveTool { InputPointCloud = Cloud(Grid(2)), FilePath = Path.Combine(_dir, "no", "a.xyz") };
        Assert.Equal(RunResult.Failure, Run(save));
    }

    [Fact]
    public void MergeAddsTheCounts()
    {
        var merge = new PointCloudMergeTool { InputPointCloud1 = Cloud(Grid(3)), InputPointCloud2 = Cloud(Grid(2)) };
        Assert.Equal(RunResult.Success, Run(merge));
        // 9 + 4 = 13, even though the grids share four points, so the merge keeps duplicates.
        Assert.Equal(13, merge.MergedPointCloud.Points.Length);
    }

    [Fact]
    public void TransformScalesRotatesAndTranslates()
    {
        var input = Cloud(new[] { (1.0, 0.0, 0.0), (3.0, 0.0, 0.0) });
        var tool = new PointCloudTransformTool { InputPointCloud = input, Translate = new Vec3f(10, 20, 30) };
        Assert.Equal(RunResult.Success, Run(tool));
        // The points average (2, 0, 0), so the translation moves the mean to (12, 20, 30), while
        // the input cloud's own mean stays where it was.
        Assert.Equal((12.0, 20.0, 30.0), Mean(tool.OutputPointCloud));
        Assert.Equal((2.0, 0.0, 0.0), Mean(input));

        tool.Translate = new Vec3f(0, 0, 0);
        tool.ScaleFactor = 2;
        tool.Euler = new Vec3d(0, 0, 90);
        Assert.Equal(RunResult.Success, Run(tool));
        var p = tool.OutputPointCloud.Points;
        // With no translation, (3, 0, 0) scaled by 2 becomes (6, 0, 0), and a 90-degree turn about
        // z takes it to (0, 6, 0).
        Assert.Equal(0, p[1].X, 4);
        Assert.Equal(6, p[1].Y, 4);
    }

    [Fact]
    public void CropKeepsExactlyThePointsInsideTheOrientedBox()
    {
        var cloud = Cloud(Grid(10));
        var box = new OrientedBoundingBox3d(new Pose3d(new Vec3d(0, 0, 45), new Vec3d(0, 0, 0)), new Size3d(4, 4, 1));
        var tool = new PointCloudCropTool { InputPointCloud = cloud, CropBox = box };
        Assert.Equal(RunResult.Success, Run(tool));
        // Inside a square of side 4 turned by 45 degrees about the origin: |x| + |y| <= 2*sqrt(2).
        Assert.Equal(new[] { (0f, 0f), (0f, 1f), (0f, 2f), (1f, 0f), (1f, 1f), (2f, 0f) },
            tool.OutputPointCloud.Points.Select(p => (p.X, p.Y)).Order());

        // Inverting keeps the other 100 - 6 = 94 grid points; a box of zero depth makes the tool
        // report Error.
        tool.Invert = true;
        Assert.Equal(RunResult.Success, Run(tool));
        Assert.Equal(94, tool.OutputPointCloud.Points.Length);

        tool.CropBox = new OrientedBoundingBox3d(new Pose3d(), new Size3d(4, 4, 0));
        Assert.Equal(RunResult.Error, Run(tool));
    }

    [Theory]
    [InlineData(PointCloudDownSampleTool.DownSampleMethodType.Voxel, 25)]
    [InlineData(PointCloudDownSampleTool.DownSampleMethodType.Uniform, 20)]
    [InlineData(PointCloudDownSampleTool.DownSampleMethodType.Random, 10)]
    [InlineData(PointCloudDownSampleTool.DownSampleMethodType.FarthestPoint, 4)]
    public void DownSamplingKeepsTheExpectedCount(PointCloudDownSampleTool.DownSampleMethodType method, int count)
    {
        // On the 100-point grid, voxels of 2 give 5 x 5 = 25 centroids, such as (0.5, 8.5) for the
        // cell with x 0 to 1 and y 8 to 9. Every 5th point gives 100 / 5 = 20, a ratio of 0.1
        // gives 10, and the 4 farthest points are the corners, whose x + y are 0, 9, 9 and 18.
        var tool = new PointCloudDownSampleTool
        {
            InputPointCloud = Cloud(Grid(10)), DownSampleMethod = method, VoxelSize = 2, EveryPoints = 5, SamplingRatio = 0.1, NumSamples = 4,
        };
        Assert.Equal(RunResult.Success, Run(tool));
        var points = tool.OutputPointCloud.Points;
        Assert.Equal(count, points.Length);
        if (method == PointCloudDownSampleTool.DownSampleMethodType.Voxel)
            Assert.Contains(points, p => p.X == 0.5f && p.Y == 8.5f);
        if (method == PointCloudDownSampleTool.DownSampleMethodType.FarthestPoint)
            Assert.Equal(new[] { 0f, 9f, 9f, 18f }, points.Select(p => p.X + p.Y).Order());
    }

    [Theory]
    [InlineData(PointCloudPointRemoveTool.RemoveMethodType.Duplicate, 102)]
    [InlineData(PointCloudPointRemoveTool.RemoveMethodType.NonFinite, 102)]
    [InlineData(PointCloudPointRemoveTool.RemoveMethodType.RadiusOutlier, 101)]
    [InlineData(PointCloudPointRemoveTool.RemoveMethodType.StaticsticalOutlier, 101)]
    public void PointRemovalDropsTheOddPoints(PointCloudPointRemoveTool.RemoveMethodType method, int count)
    {
        // A 10 x 10 grid, a second (0, 0, 0), a NaN point and a far point.
        var points = Grid(10).Append((0, 0, 0)).Append((double.NaN, 0, 0)).Append((100, 100, 100));
        // 103 points go in. Duplicate drops the second (0, 0, 0) and NonFinite drops the NaN, each
        // leaving 102; both outlier methods drop the NaN and the far point, leaving 101. The
        // far-point check relies on Duplicate and NonFinite being declared before the two outlier
        // methods.
        var tool = new PointCloudPointRemoveTool
        {
            InputPointCloud = Cloud(points), RemoveMethod = method, NbPoints = 3, SearchRadius = 1.5, NbNeighbors = 5, StdRatio = 1,
        };
        Assert.Equal(RunResult.Success, Run(tool));
        var kept = tool.OutputPointCloud.Points;
        Assert.Equal(count, kept.Length);
        Assert.Equal(method == PointCloudPointRemoveTool.RemoveMethodType.Duplicate, kept.Any(p => float.IsNaN(p.X)));
        Assert.Equal(method <= PointCloudPointRemoveTool.RemoveMethodType.NonFinite, kept.Any(p => p.Z == 100));
    }

    [Fact]
    public void BoundingBoxesOfATurnedRectangle()
    {
        // A 20 x 10 rectangle of points turned by 30 degrees about z and lifted to z = 5.
        double c = Math.Cos(Math.PI / 6), s = Math.Sin(Math.PI / 6);
        var points = from i in Enumerable.Range(0, 21) from j in Enumerable.Range(0, 11)
                     select (c * (i - 10) - s * (j - 5), s * (i - 10) + c * (j - 5), 5.0);
        var tool = new PointCloudBoundingBoxTool { InputPointCloud = Cloud(points), ConstraintPlaneNormal = new Vec3d(0, 0, 1) };
        Assert.Equal(RunResult.Success, Run(tool));

        // The extremes come from corners: (-10, 5) reaches x = -(10 cos 30 + 5 sin 30), about
        // -11.16, and (10, 5) reaches y = 10 sin 30 + 5 cos 30, about 9.33. The oriented box
        // recovers the 20 x 10 sides with zero thickness at z = 5.
        Assert.Equal(-(10 * c + 5 * s), tool.BoundingBox.MinBound.X, 4);
        Assert.Equal(10 * s + 5 * c, tool.BoundingBox.MaxBound.Y, 4);
        var obb = tool.OrientedBoundingBox;
        Assert.Equal(new[] { 0.0, 10, 20 }, new[] { obb.Size.Width, obb.Size.Height, obb.Size.Depth }.Select(v => Math.Round(v, 3)).Order());
        Assert.Equal(5, obb.Pose.Translation.Z, 4);
    }

    [Fact]
    public void PlaneExtractionFindsTheNoisyPlaneDespiteOutliers()
    {
        // z = 0.5 x - 0.2 y + 100 with +-0.2 noise, and 40 points far off it.
        var rnd = new Random(1);
        var points = Grid(20, 2).Select(p => (p.Item1, p.Item2, 0.5 * p.Item1 - 0.2 * p.Item2 + 100 + (rnd.NextDouble() - 0.5) * 0.4))
            .Concat(Enumerable.Range(0, 40).Select(i => (rnd.NextDouble() * 40, rnd.NextDouble() * 40, 200 + rnd.NextDouble() * 50)));
        var tool = new Extract3dPlaneTool { InputPointCloud = Cloud(points), FixedNormal = new Vec3f(0, 0, 0), MaxDistance = 2 };
        // z = 0.5x - 0.2y + 100 becomes -0.5x + 0.2y + z - 100 = 0 divided by sqrt(1.29), so C is
        // about 0.880 and D about -88.0. Noise of +-0.2 has a spread of 0.4 / sqrt(12), about
        // 0.115 along z and 0.10 along the normal. With a zero FixedNormal both methods fit the
        // normal.
        var n = 1 / Math.Sqrt(1 + 0.25 + 0.04);
        foreach (var method in new[] { Extract3dPlaneTool.ExtractMethodType.RANSAC, Extract3dPlaneTool.ExtractMethodType.Best })
        {
            tool.ExtractMethod = method;
            Assert.Equal(RunResult.Success, Run(tool));
            Assert.Equal(-0.5 * n, tool.Plane.A, 2);
            Assert.Equal(0.2 * n, tool.Plane.B, 2);
            Assert.Equal(n, tool.Plane.C, 2);
            Assert.Equal(-100 * n, tool.Plane.D, 0);
            Assert.InRange(tool.StandardDeviation, 0.05, 0.2);
        }

        // A fixed normal is kept; only the offset is fitted.
        tool.InputPointCloud = Cloud(Grid(5).Select(p => (p.Item1, p.Item2, 7.0 + p.Item1 % 2)));
        tool.ExtractMethod = Extract3dPlaneTool.ExtractMethodType.RMSE;
        tool.FixedNormal = new Vec3f(0, 0, 2);
        Assert.Equal(RunResult.Success, Run(tool));
        // On the 5 x 5 grid, z is 8 where x is 1 or 3 and 7 elsewhere, so 10 of 25 points sit at
        // 8. The mean 7.4 gives D = -7.4, the spread is sqrt(0.4 * 0.6), about 0.4899, and the
        // normal (0, 0, 2) comes back with unit length.
        Assert.Equal((0.0, 0.0, 1.0, -7.4), (tool.Plane.A, tool.Plane.B, tool.Plane.C, Math.Round(tool.Plane.D, 4)));
        Assert.Equal(0.4899, tool.StandardDeviation, 4);
    }

    [Fact]
    public void SphereAndCylinderExtractionGiveCentreRadiusAndAxis()
    {
        var rnd = new Random(2);
        // Because u, the cosine of the polar angle, is drawn uniformly, the 300 points spread
        // evenly over the sphere of radius 50 at (10, -20, 300).
        var sphere = Enumerable.Range(0, 300).Select(_ =>
        {
            double u = rnd.NextDouble() * 2 - 1, t = rnd.NextDouble() * 2 * Math.PI, r = Math.Sqrt(1 - u * u);
            return (10 + 50 * r * Math.Cos(t), -20 + 50 * r * Math.Sin(t), 300 + 50 * u);
        }).ToList();
        var sphereTool = new Extract3dSphereTool { InputPointCloud = Cloud(sphere) };
        Assert.Equal(RunResult.Success, Run(sphereTool));
        Assert.Equal((10.0, -20.0, 300.0, 50.0), (Math.Round(sphereTool.Sphere.Center.X, 3), Math.Round(sphereTool.Sphere.Center.Y, 3),
            Math.Round(sphereTool.Sphere.Center.Z, 3), Math.Round(sphereTool.Sphere.Radius, 3)));

        // 60 extra points lie scattered in the plane z = 200, below the sphere's lowest point at
        // 250, and RANSAC must still give radius 50.
        sphereTool.InputPointCloud = Cloud(sphere.Concat(Enumerable.Range(0, 60).Select(i => (rnd.NextDouble() * 200, rnd.NextDouble() * 200, 200.0))));
        sphereTool.ExtractMethod = Extract3dSphereTool.ExtractMethodType.RANSAC;
        Assert.Equal(RunResult.Success, Run(sphereTool));
        Assert.Equal(50, sphereTool.Sphere.Radius, 3);

        // Radius 15 around the x axis from x = -20 to 20, through (0, 5, 7); a height of 40 needs the axis found.
        var cylinder = Enumerable.Range(0, 200).Select(i => (-20 + 40.0 * (i % 20) / 19, 5 + 15 * Math.Cos(i * 0.7), 7 + 15 * Math.Sin(i * 0.7)));
        var cylinderTool = new Extract3dCylinderTool { InputPointCloud = Cloud(cylinder) };
        // x steps evenly from -20 to 20, and the angle advances 0.7 rad per point, so the height
        // is 40 and the pose translation is the axis midpoint (0, 5, 7).
        Assert.Equal(RunResult.Success, Run(cylinderTool));
        var cyl = cylinderTool.Cylinder;
        Assert.Equal((15.0, 40.0), (Math.Round(cyl.Radius, 2), Math.Round(cyl.Height, 2)));
        Assert.Equal((0.0, 5.0, 7.0), (Math.Round(cyl.Pose.Translation.X, 2), Math.Round(cyl.Pose.Translation.Y, 2), Math.Round(cyl.Pose.Translation.Z, 2)));
    }

    [Fact]
    public void EmptyCloudsFailInEveryToolFamily()
    {
        // Each of these five tools reports Failure on a cloud with no points.
        Assert.Equal(RunResult.Failure, Run(new PointCloudDownSampleTool { InputPointCloud = new PointCloud() }));
        Assert.Equal(RunResult.Failure, Run(new PointCloudPointRemoveTool { InputPointCloud = new PointCloud() }));
        Assert.Equal(RunResult.Failure, Run(new Extract3dPlaneTool { InputPointCloud = new PointCloud() }));
        Assert.Equal(RunResult.Failure, Run(new Extract3dSphereTool { InputPointCloud = new PointCloud() }));
        Assert.Equal(RunResult.Failure, Run(new Extract3dCylinderTool { InputPointCloud = new PointCloud() }));
    }

    /// <summary>A 40 x 30 depth image of the plane z = 1000 mm, with or without camera info.</summary>
    private static VisionImage FlatDepth(bool cameraInfo)
    {
        // Every pixel is 1000; with fx 500 and centre (20, 15), one pixel spans 1000 / 500 = 2 mm
        // at that distance.
        var bytes = Enumerable.Range(0, 40 * 30).SelectMany(_ => BitConverter.GetBytes((ushort)1000)).ToArray();
        var depth = new VisionImage(40, 30, new ImageType(2), bytes);
        if (cameraInfo)
            depth.SetCameraInfo(new PerspectiveIntrinsic { Fx = 500, Fy = 500, Cx = 20, Cy = 15, IntrinsicWidth = 40, IntrinsicHeight = 30 });
        return depth;
    }

    [Fact]
    public void DepthOfAFlatPlaneGivesPointsAtItsDistance()
    {
        var tool = new DepthToPointCloudTool { InputDepthImage = FlatDepth(true) };
        Assert.Equal(RunResult.Success, Run(tool));
        var points = tool.OutputPointCloud.Points;
        Assert.Equal(1200, points.Length);
        Assert.All(points, p => Assert.Equal(1000f, p.Z));
        // Pixel (0, 0) maps to ((0 - 20) * 1000 / 500, (0 - 15) * 1000 / 500) = (-40, -30), and
        // all 40 x 30 = 1200 pixels give points at z 1000.
        Assert.Equal((-40f, -30f), (points[0].X, points[0].Y));

        tool.RegionEnable = true;
        tool.Roi = new Rect2i(20, 15, 5, 2);
        Assert.Equal(RunResult.Success, Run(tool));
        // The 5 x 2 ROI from (20, 15) gives 10 points, the first at the optical centre, hence (0,
        // 0); without camera info the tool returns kImageFormatError and no cloud.
        Assert.Equal(10, tool.OutputPointCloud.Points.Length);
        Assert.Equal((0f, 0f), (tool.OutputPointCloud.Points[0].X, tool.OutputPointCloud.Points[0].Y));

        tool.InputDepthImage = FlatDepth(false);
        Assert.Equal(RunResult.kImageFormatError, Run(tool));
        Assert.Null(tool.OutputPointCloud);
    }

    [Fact]
    public void OrthographicProjectionMapsDepthByScale()
    {
        // At 1000 mm one pixel is 2 mm wide; at 4 mm per pixel the plane fills the middle half.
        var tool = new OrthographicProjectionTool
        {
            InputDepthImage = FlatDepth(true), ScaleX = 4, ScaleY = 4, CenterX = 20, CenterY = 15, OutputImageWidth = 40, OutputImageHeight = 30,
        };
        Assert.Equal(RunResult.Success, Run(tool));
        var depth = tool.OutputDepthImage;
        Assert.Equal((40, 30, 2), (depth.Width, depth.Height, depth.ImageFormat()));
        var px = Pixels(depth);
        int Z(int x, int y) => BitConverter.ToUInt16(px, (y * 40 + x) * 2);
        // The input spans x -40 to 38 mm, so at 4 mm per pixel about column 20 it starts at column
        // 10, leaving column 9 empty; y from -30 mm lands at 15 - 7.5, and row 7 stays empty.
        Assert.Equal((1000, 1000, 0, 0), (Z(20, 15), Z(10, 8), Z(9, 15), Z(20, 7)));

        tool.InputDepthImage = FlatDepth(false);
        // Without camera info this tool gives Failure, unlike the kImageFormatError from
        // DepthToPointCloudTool.
        Assert.Equal(RunResult.Failure, Run(tool));
    }
}
