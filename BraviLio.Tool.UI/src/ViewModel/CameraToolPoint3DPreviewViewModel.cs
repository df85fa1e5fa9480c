/*
 * Turns the point cloud output by a camera source tool into 3D preview geometry for a Helix
 * SharpDX viewport. Update clears both geometries and then fills one of them based on the
 * interactive mode. Normal and Smooth fill the point geometry, with Smooth thinning large clouds.
 * Fast draws only the cloud's axis-aligned box as 12 line segments. Every coordinate is multiplied
 * by scaleFactor on the way in, and the default camera, grid and zoom limits are set up in those
 * same scaled units. The position, color and box collections are fields reused between updates, so
 * each rebuild clears or overwrites them instead of allocating new ones.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Tool.UI.View;
using static HelixToolkit.SharpDX.Core.Model.Scene.LineNode;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;
using ChosenPlaneType = HelixToolkit.Wpf.SharpDX.ChosenPlaneType;
using Point3D = System.Windows.Media.Media3D.Point3D;
using PointGeometry3D = HelixToolkit.SharpDX.Core.PointGeometry3D;
using System.Drawing;
using Color = System.Windows.Media.Color;
using Media3D = System.Windows.Media.Media3D;
using BraviLio.Internal;
using System.Data;
using BraviLio.App;
using BraviLio.Camera;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// The constructor builds empty geometries and does not call Update, so nothing from the cloud
    /// is drawn until Update runs, either directly or through the InteractiveMode setter.
    /// </summary>
    public class CameraToolPoint3DPreviewViewModel : PointCloudBaseViewModel

    {
        public CameraSourceTool _tool { get; set; }
        private HelixToolkit.Wpf.SharpDX.PerspectiveCamera defaultCamera;

        public double LineThickness { get; set; }

        public PointGeometry3D PointCloudGeom { get; }

        public LineGeometry3D BoundingBoxGeom { get; }

        public LineGeometry3D Grid { get; private set; }
        public Color GridColor { get; private set; }

        public Transform3D GridTransform { get; private set; }

        public bool IsColor3D { get; init; }

        /// <summary>
        /// Read from the tool on each access, so Update, SavePointCloud and bindings all see
        /// whatever the tool outputs at that moment.
        /// </summary>
        public PointCloud? PointCloud => _tool.OutputPointCloud;

        public Color PointCloudColor
        {
            get => GetProperty<Color>();
            // The constructor assigns this before CustomPointMaterial exists, which is why the
            // material update is guarded; after construction each new color is pushed straight
            // into the material.
            set
            {
                SetProperty(value);
                if (this.CustomPointMaterial is not null)
                {
                    CustomPointMaterial.Color = value;
                }
            }
        }

        /// <summary>
        /// Reused on every rebuild: UpdatePointCloudGeometry clears them and assigns these same
        /// instances to PointCloudGeom, so the geometry keeps referring to them between updates.
        /// </summary>
        private Vector3Collection pointCloudPositions = new Vector3Collection();
        private Color4Collection pointCloudColors = new Color4Collection();
        /// <summary>
        /// Hold 24 entries once InitBoundingBoxGeom has run: 12 box edges, each stored as a start
        /// and an end corner, with indices simply 0 to 23.
        /// </summary>
        private Vector3Collection boundingBoxPositions = new Vector3Collection();
        private IntCollection boundingBoxIndices = new IntCollection();

        /// <summary>
        /// Three selectable modes with localized labels; Normal and Smooth show the points, Fast
        /// shows only the bounding box.
        /// </summary>
        public List<InteractiveModeDesc> InteractiveModes
        {
            get;
        } = new List<InteractiveModeDesc>()
{
            new InteractiveModeDesc(InteractiveMode.Normal, LanguageManage.GetString("ViewPort3D_InteractiveMode_Normal")),
            new InteractiveModeDesc(InteractiveMode.Smooth, LanguageManage.GetString("ViewPort3D_InteractiveMode_Smooth")),
            new InteractiveModeDesc(InteractiveMode.Fast, LanguageManage.GetString("ViewPort3D_InteractiveMode_Fast")),

};

        public HelixToolkit.Wpf.SharpDX.PerspectiveCamera DefaultCamera
        {
            get => defaultCamera;
            init => defaultCamera = value;
        }

        /// <summary>
        /// Multiplied into every point and box coordinate; with 1e-3 a point at z = 500 lands at z
        /// = 0.5 in the scene, and the AABB comment below treats cloud units as millimetres.
        /// </summary>
        private float scaleFactor = 1e-3f;

        /// <summary>
        /// Default camera start in scene units: 500 scaled by 1e-3 gives z = -0.5, and the look
        /// direction points along +Z toward the origin.
        /// </summary>
        private Point3D position = new Point3D(0, 0, -500 * 1e-3f);
        private Vector3D lookDirection = new Vector3D(0, 0, 2);

        private InteractiveMode interactiveMode;
        public InteractiveMode InteractiveMode
        {
            get => interactiveMode;
            set
            {
                // Every mode change rebuilds the geometry, so switching to Fast drops the points
                // and draws the box instead.
                SetProperty(ref interactiveMode, value);
                Update();
            }
        }

        public CustomPointMaterial CustomPointMaterial { get; }

        /// <summary>
        /// Scratch buffer for the 8 box corners, overwritten on each bounding-box update.
        /// </summary>
        private SharpDX.Vector3[] aabbCorners = new SharpDX.Vector3[8];

        /// <summary>
        /// InitBoundingBoxGeom gives the box collections their 24 slots before any indexed write,
        /// and ResetCamera configures DefaultCamera, which then becomes the active Camera.
        /// </summary>
        public CameraToolPoint3DPreviewViewModel(CameraSourceTool tool, bool color3D)
        {
            _tool = tool;
            IsColor3D = color3D;
            PointCloudColor = Utility.PointColor;
            PointCloudGeom = new PointGeometry3D();
            LineThickness = 0.5;
            // A grid spanning -5 to 5 on the plane with normal +Y, drawn shifted 0.5 along Y by
            // GridTransform.
            Grid = LineBuilder.GenerateGrid(SharpDX.Vector3.UnitY, -5, 5, -5, 5);
            GridColor = Colors.DarkGray;
            GridTransform = new TranslateTransform3D(0, 0.5, 0);
            BoundingBoxGeom = new LineGeometry3D();
            this.InitBoundingBoxGeom();
            this.DefaultCamera = new HelixToolkit.Wpf.SharpDX.PerspectiveCamera();

            ResetCamera();

            this.Camera = this.DefaultCamera;

            CustomPointMaterial = new CustomPointMaterial()
            {
                Color = PointCloudColor
            };
        }

        /// <summary>
        /// Restores a fixed view: 60-degree field of view, camera at (0, 0, -0.5) looking along +Z
        /// with -Y as up, clip planes from 0.001 to 100 and zoom limits from 1e-4 to 200, all in
        /// scaled scene units. Reassigning Camera switches the viewport back to DefaultCamera if
        /// another camera was set.
        /// </summary>
        public void ResetCamera()
        {
            this.DefaultCamera.FieldOfView = 60;
            this.DefaultCamera.Position = position;
            this.DefaultCamera.LookDirection = lookDirection;
            this.DefaultCamera.UpDirection = new System.Windows.Media.Media3D.Vector3D(0, -1, 0);
            this.DefaultCamera.NearPlaneDistance = 0.001f;
            this.DefaultCamera.FarPlaneDistance = 100d;
            this.ZoomDistanceLimitNear = 100 * 1e-6f;
            this.ZoomDistanceLimitFar = 200;
            this.Camera = this.DefaultCamera;
        }

        /// <summary>
        /// Rebuilds the displayed geometry from the tool's current cloud; any exception while
        /// building is written to the log as an error and does not reach the caller.
        /// </summary>
        public void Update()
        {
            // 先清空点云几何数据，以防旧数据残留
            this.PointCloudGeom.ClearAllGeometryData();
            this.BoundingBoxGeom.ClearAllGeometryData();

            try
            {
                this.UpdatePointCloud();
            }
            catch (Exception ex)
            {
                Log.LogShow(ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// 更新点云在 3D 视图中的显示
        /// <para/>
        /// 若当前交互模式为正常模式或平滑模式，则显示点云几何体（PointCloudGeom），并隐藏包围盒几何体（清空 BoundingBoxGeom）；
        /// 若当前交互模式为快速模式，则显示包围盒几何体（BoundingBoxGeom），并隐藏点云几何体（清空 PointCloudGeom）。
        /// <para/>
        /// BoundingBoxGeom: 用于显示点云包围盒（线框），用于快速模式。
        /// PointCloudGeom: 用于显示点云点（顶点），用于正常模式和平滑模式。
        /// </summary>
        private void UpdatePointCloud()
        {

            // With no tool nothing is drawn; Update has already cleared both geometries.
            if (_tool == null)
            {
                return;
            }

            var cloud = this.PointCloud;

            // With no cloud both flags are false, and the last branch empties both geometries.
            bool showPointCloud = cloud != null && (this.InteractiveMode == InteractiveMode.Normal
                || this.InteractiveMode == InteractiveMode.Smooth);

            bool showBoundingBox = (cloud != null && this.InteractiveMode == InteractiveMode.Fast);

            if (showPointCloud)
            {
                this.UpdatePointCloudGeometry(cloud!);

                // Only one geometry holds data at a time, so a box left from an earlier Fast
                // update is dropped here.
                this.BoundingBoxGeom.Positions = null;
                this.BoundingBoxGeom.Indices = null;
            }
            else if (showBoundingBox)
            {
                UpdateBoundingBoxGeometry(cloud!);

                this.PointCloudGeom.Positions = null;
                this.PointCloudGeom.Colors = null;
            }
            else
            {
                this.PointCloudGeom.Positions = null;
                this.PointCloudGeom.Colors = null;

                this.BoundingBoxGeom.Positions = null;
                this.BoundingBoxGeom.Indices = null;
            }
        }

        /// <summary>
        /// Smooth mode thins the cloud with an integer stride of Length / 100000, never below 1,
        /// while Normal always keeps every point. Example: 350,000 points in Smooth give step 3, so
        /// indices 0, 3, 6 and so on are kept, 116,667 points. Below 200,000 points the stride is 1
        /// in both modes.
        /// </summary>
        private void UpdatePointCloudGeometry(PointCloud pointCloud)
        {
            int step = 1;
            var threshold = 100000;
            var privatePoints = pointCloud.Points;
            step = privatePoints.Length / threshold;
            if (step < 1)
            {
                step = 1;
            }
            if (this.InteractiveMode == InteractiveMode.Normal)
            {
                step = 1;
            }

            var positions = this.pointCloudPositions;
            positions.Clear();


            // 一次性把 Position 数组转换为 Vector3 集合（注意单位换算）
            for (int i = 0; i < privatePoints.Length; i += step)
            {
                var p = privatePoints[i];
                float x = p.X;
                float y = p.Y;
                float z = p.Z;
                // Each coordinate is only scaled into scene units; no other transform is applied.
                var v = new SharpDX.Vector3(x * scaleFactor, y * scaleFactor, z * scaleFactor);
                positions.Add(v);
            }
            PointCloudGeom.Positions = positions;

            // 转换颜色（若有）
            VisionColor3b[] cols;
            cols = pointCloud.Colors;
            var colors = this.pointCloudColors;
            colors.Clear();
            // Colors are used only when there is exactly one per point; because they are sampled
            // with the same stride, the i-th kept color still matches the i-th kept point.
            if (cols != null && cols.Length == privatePoints.Length)
            {
                for (int i = 0; i < cols.Length; i += step)
                {
                    var c = cols[i];
                    float r = c.Red / 255.0f;
                    float g = c.Green / 255.0f;
                    float b = c.Blue / 255.0f;
                    var col = new SharpDX.Color4(r, g, b, 1f);
                    colors.Add(col);
                }
                PointCloudGeom.Colors = colors;
            }
            else
            {
                // 若无颜色信息则清空
                PointCloudGeom.Colors = null;
            }


            // 从 Positions/Colors 生成底层顶点数据
            PointCloudGeom.UpdateVertices();
        }

        /// <summary>
        /// Draws the cloud as the 12 edges of its axis-aligned box, with the min and max bounds
        /// scaled the same way as the points.
        /// </summary>
        private void UpdateBoundingBoxGeometry(PointCloud pointCloud)
        {
            var visionAABB = pointCloud.BoundingBox();          // 返回 AABB（单位为毫米）
                                                                // 把包围盒的 Min/Max 从毫米换算为米并构造 8 个角点
            var minX = (float)(visionAABB.MinBound.X * scaleFactor);
            var minY = (float)(visionAABB.MinBound.Y * scaleFactor);
            var minZ = (float)(visionAABB.MinBound.Z * scaleFactor);

            var maxX = (float)(visionAABB.MaxBound.X * scaleFactor);
            var maxY = (float)(visionAABB.MaxBound.Y * scaleFactor);
            var maxZ = (float)(visionAABB.MaxBound.Z * scaleFactor);

            // 生成包围盒的八个角点
            aabbCorners[0] = new SharpDX.Vector3(minX, minY, minZ);
            aabbCorners[1] = new SharpDX.Vector3(maxX, minY, minZ);
            aabbCorners[2] = new SharpDX.Vector3(maxX, maxY, minZ);
            aabbCorners[3] = new SharpDX.Vector3(minX, maxY, minZ);

            aabbCorners[4] = new SharpDX.Vector3(minX, minY, maxZ);
            aabbCorners[5] = new SharpDX.Vector3(maxX, minY, maxZ);
            aabbCorners[6] = new SharpDX.Vector3(maxX, maxY, maxZ);
            aabbCorners[7] = new SharpDX.Vector3(minX, maxY, maxZ);

            // Ensures both collections hold 24 slots before the indexed writes below, which need
            // every index from 0 to 23 to exist.
            InitBoundingBoxGeom();
            // Pairs 0 to 7 are the minZ face edges, 8 to 15 the maxZ face edges, and 16 to 23 the
            // four edges joining corner k to corner k + 4.
            boundingBoxPositions[0] = aabbCorners[0];
            boundingBoxPositions[1] = aabbCorners[1];
            boundingBoxPositions[2] = aabbCorners[1];
            boundingBoxPositions[3] = aabbCorners[2];
            boundingBoxPositions[4] = aabbCorners[2];
            boundingBoxPositions[5] = aabbCorners[3];
            boundingBoxPositions[6] = aabbCorners[3];
            boundingBoxPositions[7] = aabbCorners[0];
            boundingBoxPositions[8] = aabbCorners[4];
            boundingBoxPositions[9] = aabbCorners[5];
            boundingBoxPositions[10] = aabbCorners[5];
            boundingBoxPositions[11] = aabbCorners[6];
            boundingBoxPositions[12] = aabbCorners[6];
            boundingBoxPositions[13] = aabbCorners[7];
            boundingBoxPositions[14] = aabbCorners[7];
            boundingBoxPositions[15] = aabbCorners[4];
            boundingBoxPositions[16] = aabbCorners[0];
            boundingBoxPositions[17] = aabbCorners[4];
            boundingBoxPositions[18] = aabbCorners[1];
            boundingBoxPositions[19] = aabbCorners[5];
            boundingBoxPositions[20] = aabbCorners[2];
            boundingBoxPositions[21] = aabbCorners[6];
            boundingBoxPositions[22] = aabbCorners[3];
            boundingBoxPositions[23] = aabbCorners[7];

            // 写入 AABB 到几何对象（用于 high-level 的线框渲染）
            this.BoundingBoxGeom.Positions = boundingBoxPositions;
            this.BoundingBoxGeom.Indices = boundingBoxIndices;
            // Force the low-level raster (Vertices) to update so the renderer picks up new data.
            this.BoundingBoxGeom.UpdateVertices();
        }

        /// <summary>
        /// Sizes positions and indices to 24 and sets index i to i, so each consecutive pair of
        /// positions forms one line segment.
        /// </summary>
        private void InitBoundingBoxGeom()
        {
            boundingBoxPositions.Resize(24);
            boundingBoxIndices.Resize(24);
            for (int i = 0; i < 24; i++)
            {
                boundingBoxIndices[i] = i;
            }
        }

        /// <summary>
        /// 将当前要显示的PoindClould保存到文件
        /// </summary>
        /// <param name="filePath"></param>
        public void SavePointCloud(string filePath)
        {
            // Does nothing when the tool has no output cloud; the file writing itself is left to
            // App.Pcvl_IO.WritePointCloud.
            if (this.PointCloud != null)
            {
                App.Pcvl_IO.WritePointCloud(this.PointCloud, filePath);
            }
        }
        public void OnMouseDown3D(object sender, MouseDown3DEventArgs e)
        {

        }

        /// <summary>
        /// Empties the reused collections and detaches them from both geometries, then forces a
        /// garbage collection and waits for pending finalizers before returning.
        /// </summary>
        public void Dispose()
        {
            // 清空复用集合
            this.pointCloudPositions.Clear();
            this.pointCloudColors.Clear();

            this.PointCloudGeom.ClearAllGeometryData();
            this.BoundingBoxGeom.ClearAllGeometryData();

            this.PointCloudGeom.Positions = null;
            this.PointCloudGeom.Colors = null;

            this.BoundingBoxGeom.Positions = null;
            this.BoundingBoxGeom.Indices = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
