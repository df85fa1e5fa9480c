/*
 * Turns the tools of a tool block into 3D models and puts them into a viewport. UpdateGeometry
 * disposes and clears the shared list of geometry view models. It then walks every tool and lets
 * CreateGeometryModels pick a builder by the tool's runtime type. Most builders append a unit
 * shape at the origin together with a scale, rotate and translate transform; point clouds and
 * endpoint segments are added as they are. ShowViewPortContent replaces everything after the first
 * three viewport items with the rebuilt list, and SetViewPortGrid supplies the viewport to draw
 * into. Dispose releases the viewport, the models and the effects manager.
 */
using HelixToolkit.Wpf.SharpDX;
using SharpDX;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Studio.ViewModel;
using BraviLio.Tool;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Studio
{
    /// <summary>
    /// Holds one viewport and one page view model, and rebuilds the model list from the tool block
    /// on every UpdateGeometry call.
    /// </summary>
    public class ViewPort3DManager : IDisposable
    {
        /// <summary>
        /// Set once Dispose(bool) has run, so a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The tools read by UpdateGeometry; it is set only by the constructor, and when it is null
        /// or empty UpdateGeometry returns at once.
        /// </summary>
        public ToolBlock ToolBlock { get; private set; }
        /// <summary>
        /// Starts as a fresh control, but SetViewPortGrid replaces it with the page's control;
        /// after Dispose it is null, which UpdateGeometry and ShowViewPortGridContent both check.
        /// </summary>
        public Viewport3DX Viewport3DX { get; set; } = new Viewport3DX();

        // ViewModels
        public ToolPage3dViewModel ToolPage3DViewModel { get; init; } = new ToolPage3dViewModel();

        // Constructor
        public ViewPort3DManager(ToolBlock toolBlock)
        {
            // Nothing is built here; no models exist until UpdateGeometry runs.
            this.ToolBlock = toolBlock;
        }

        /// <summary>
        /// Rebuilds every preview model from the current tool results and redraws them, so it has
        /// to run after the tools so the builders read fresh results.
        /// </summary>
        public void UpdateGeometry()
        {
            // With no tools the previous models stay in the list and on screen, because the
            // disposal and clearing below are skipped.
            if (ToolBlock == null || ToolBlock.Tools.Count == 0)
                return;

            // Remove existing models
            foreach (var item in ToolPage3DViewModel.GeometryViewModels)
            {
                // Each old model is disposed before the list is cleared so the resources it holds
                // are released; clearing alone would only drop the references.
                item.Dispose();
            }

            // Empties the shared list that every builder below appends to, so models from the
            // previous run are not doubled.
            ToolPage3DViewModel.GeometryViewModels.Clear();

            // Update GeometryViewModels
            foreach (var tool in ToolBlock.Tools)
            {
                // Builders run in tool order, so the list, and later the viewport items, follow
                // the order of the tools in the block.
                CreateGeometryModels(tool);
            }

            // Show in Viewport3DX
            if (Viewport3DX != null)
                ShowViewPortContent(Viewport3DX);
        }

        /// <summary>
        /// Picks a builder by testing the tool's runtime type branch by branch; the first match
        /// wins, and a tool that matches no branch adds nothing. Each model is labelled with the
        /// tool name, plus a suffix naming the shown property when one tool adds several shapes.
        /// </summary>
        public void CreateGeometryModels(ITool tool)
        {
            if (tool is Create3dSphereTool create3dSphere)
            {
                // Add3dSphere returns a mesh builder that already has the real radius plus a
                // translation to the center, so the transform only sets the position.
                var result = Add3dSphere(create3dSphere.ResultSphere);
                // Labelled with the bare tool name, since this tool adds only one shape.
                HelixBaseDraggableGeometryViewModel model = new HelixBaseDraggableGeometryViewModel(result.Item1.ToMeshGeometry3D(), result.Item2, tool.Name);
                ToolPage3DViewModel.GeometryViewModels.Add(model);
            }
            else if (tool is PointCloudLoadTool pcl)
            {
                // AddPointCloud skips a null cloud, so a load tool that has not produced a cloud
                // adds no points.
                AddPointCloud(pcl.ResultPointCloud, pcl.Name + ".ResultPointCloud");
            }
            else if (tool is PointCloudSaveTool pcs)
            {
                AddPointCloud(pcs.InputPointCloud, pcs.Name + ".InputPointCloud");
            }
            else if (tool is PointCloudTransformTool pctt)
            {
                AddPointCloud(pctt.InputPointCloud, pctt.Name + ".InputPointCloud");
                AddPointCloud(pctt.OutputPointCloud, pctt.Name + ".OutputPointCloud");
            }
            else if (tool is PointCloudCropTool pcct)
            {
                // The output cloud is added before the input cloud, so it comes first among this
                // tool's models and viewport items.
                AddPointCloud(pcct.OutputPointCloud, pcct.Name + ".OutputPointCloud");
                AddPointCloud(pcct.InputPointCloud, pcct.Name + ".InputPointCloud");
                // The crop box goes through the oriented-box path: a unit cube scaled to the box
                // size, turned by its Euler angles and moved to its pose translation.
                var boundingBoxGeometry = AddOrientedBoundingBox(pcct.CropBox);
                var boundingBoxModel = new HelixBaseDraggableGeometryViewModel(boundingBoxGeometry.Item1, boundingBoxGeometry.Item2, tool.Name + ".CropBox");
                ToolPage3DViewModel.GeometryViewModels.Add(boundingBoxModel);
            }
            else if (tool is PointCloudMergeTool pcmt)
            {
                AddPointCloud(pcmt.InputPointCloud1, pcmt.Name + ".InputPointCloud1");
                AddPointCloud(pcmt.InputPointCloud2, pcmt.Name + ".InputPointCloud2");
                AddPointCloud(pcmt.MergedPointCloud, pcmt.Name + ".OutputPointCloud");
            }
            else if (tool is PointCloudPointRemoveTool pcprt)
            {
                AddPointCloud(pcprt.InputPointCloud, pcprt.Name + ".InputPointCloud");
                AddPointCloud(pcprt.OutputPointCloud, pcprt.Name + ".OutputPointCloud");
            }
            else if (tool is PointCloudBoundingBoxTool pcbbt)
            {
                AddPointCloud(pcbbt.InputPointCloud, pcbbt.Name + ".InputPointCloud");
                // Both boxes of the tool are drawn, the oriented one and the axis-aligned one,
                // each with its own transform and label.
                var obbGeometry = AddOrientedBoundingBox(pcbbt.OrientedBoundingBox);
                var obbModel = new HelixBaseDraggableGeometryViewModel(obbGeometry.Item1, obbGeometry.Item2, tool.Name + ".OrientedBoundingBox");
                ToolPage3DViewModel.GeometryViewModels.Add(obbModel);
                var bbGeometry = AddBoundingBox(pcbbt.BoundingBox);
                var bbModel = new HelixBaseDraggableGeometryViewModel(bbGeometry.Item1, bbGeometry.Item2, tool.Name + ".BoundingBox");
                ToolPage3DViewModel.GeometryViewModels.Add(bbModel);
            }
            else if (tool is Create3dLineSegmentTool create3dLineSegment)
            {
                // The segment runs between its two stored endpoints and is not stretched like the
                // infinite lines built by Add3dLine.
                var point3dLine = new HelixToolkit.SharpDX.Core.LineBuilder();
                // Coordinates are narrowed to float because the Helix vectors are single
                // precision.
                var startPoint = new Vector3((float)create3dLineSegment.Pt1.X, (float)create3dLineSegment.Pt1.Y, (float)create3dLineSegment.Pt1.Z);
                var endPoint = new Vector3((float)create3dLineSegment.Pt2.X, (float)create3dLineSegment.Pt2.Y, (float)create3dLineSegment.Pt2.Z);
                point3dLine.AddLine(startPoint, endPoint);
                // No transform is passed, so the endpoints are already in world coordinates.
                var line3dModel = new LineGeometryViewModel(point3dLine.ToLineGeometry3D(closed: false), tool.Name);
                ToolPage3DViewModel.GeometryViewModels.Add(line3dModel);
            }
            else if (tool is Extract3dSphereTool extract3dSphere)
            {
                // Extract tools show their input cloud together with the fitted shape.
                ExtractSphere(extract3dSphere);
            }
            else if (tool is Extract3dCylinderTool extract3dCylinder)
            {
                ExtractCylinder(extract3dCylinder);
            }
            else if (tool is Extract3dPlaneTool extract3dPlane)
            {
                ExtractPlane(extract3dPlane);
            }
            else if (tool is Create3dRectangleTool create3dRectangle)
            {
                // Outline of a unit square centered on the origin in the XY plane; the transform
                // below stretches it to the rectangle size.
                var rectangle3dLine = new HelixToolkit.SharpDX.Core.LineBuilder();
                var pt0 = new Vector3(-0.5f, -0.5f, 0);
                var pt1 = new Vector3(+0.5f, -0.5f, 0);
                var pt2 = new Vector3(+0.5f, +0.5f, 0);
                var pt3 = new Vector3(-0.5f, +0.5f, 0);
                // The four segments go corner to corner and the last one returns to pt0, so the
                // outline is already closed without asking the builder to close it.
                rectangle3dLine.AddLine(pt0, pt1);
                rectangle3dLine.AddLine(pt1, pt2);
                rectangle3dLine.AddLine(pt2, pt3);
                rectangle3dLine.AddLine(pt3, pt0);

                var rectangle3dModel = rectangle3dLine.ToLineGeometry3D(closed: false);

                // Set the position and rotation.
                var t = new Transform3DGroup();
                // Translation comes straight from the pose, and the rotation is built from its
                // Euler angles by TransformUtility.
                var translate = new TranslateTransform3D(create3dRectangle.Pose.Translation.X, create3dRectangle.Pose.Translation.Y, create3dRectangle.Pose.Translation.Z);
                var rotate = TransformUtility.MakeRotationTransformFromEuler(create3dRectangle.Pose.Euler.X, create3dRectangle.Pose.Euler.Y, create3dRectangle.Pose.Euler.Z);
                // Scaling the unit square by Width and Height makes its sides exactly that long:
                // with a size of 40 by 20, corner (0.5, 0.5) lands at (20, 10) before rotation.
                var scale = new ScaleTransform3D(create3dRectangle.Size.Width, create3dRectangle.Size.Height, 1); //Z축을 0으로 하면 3D 공간에서 면 계산을 못해서 렌더링에 문제가 생김

                // The transformation matrices are multiplied in reverse.
                t.Children.Add(scale);
                // Rotation comes after scaling so the rectangle turns about its own center, and
                // translation comes last so the turn does not swing it around the world origin.
                t.Children.Add(rotate);
                t.Children.Add(translate);

                // The outline and its transform go to the model together, so the line geometry
                // stays in unit coordinates.
                var rectModel3 = new LineGeometryViewModel(rectangle3dModel, t, tool.Name);
                ToolPage3DViewModel.GeometryViewModels.Add(rectModel3);
            }
            else if (tool is Distance3dPoint3dLineSegment3dTool distance3dPoint3dLineSegment3dTool)
            {
                CreateDistance3dPoint3dLineSegment3dTool(distance3dPoint3dLineSegment3dTool);
            }
            else if (tool is Create3dCircleTool create3dCircleTool)
            {
                Create3dCircle(create3dCircleTool);
            }
            else if (tool is Distance3dPoint3dSphere3dTool distance3dPoint3dSphere3dTool)
            {
                Distance3dPointSphere(distance3dPoint3dSphere3dTool);
            }
            else if (tool is Distance3dPoint3dPoint3dTool distance3dPoint3dPointTool)
            {
                Distance3dPointPoint(distance3dPoint3dPointTool);
            }
            else if (tool is Distance3dSphere3dSphere3dTool distance3dSphere3dSphereTool)
            {
                Distance3dSphereSphere(distance3dSphere3dSphereTool);
            }
            else if (tool is Distance3dPoint3dCylinder3dTool distance3dPoint3dCylinder3dTool)
            {
                Distance3dPointCylinder(distance3dPoint3dCylinder3dTool);
            }
            else if (tool is Distance3dLineSegment3dSphere3dTool distance3dLineSegment3dSphere3dTool)
            {
                CreateDistance3dLineSegment3dSphere3dTool(distance3dLineSegment3dSphere3dTool);
            }
            else if (tool is Create3dLineTool create3dLineTool)
            {
                Create3dLine(create3dLineTool);
            }
            else if (tool is Create3dPlaneTool create3dPlaneTool)
            {
                Create3dPlane(create3dPlaneTool);
            }
            else if (tool is Distance3dPoint3dPlane3dTool distance3dPoint3dPlane3dTool)
            {
                Distance3dPoint3dPlane3d(distance3dPoint3dPlane3dTool);
            }
            else if (tool is Intersect3dLine3dSphere3dTool intersect3dLineSphereTool)
            {
                Intersect3dLineSphere(intersect3dLineSphereTool);
            }
            else if (tool is Distance3dLine3dSphere3dTool distance3dLine3dSphere3dToolTool)
            {
                Distance3dLine3dSphere3d(distance3dLine3dSphere3dToolTool);
            }
            else if (tool is Distance3dPlane3dSphere3dTool distance3dPlaneSphereTool)
            {
                Distance3dPlane3dSphere3d(distance3dPlaneSphereTool);
            }
            else if (tool is Intersect3dLine3dLine3dTool intersect3dLineLineTool)
            {
                Intersect3dLineLine(intersect3dLineLineTool);
            }
            else if (tool is Intersect3dLine3dPlane3dTool intersect3dLinePlaneTool)
            {
                Intersect3dLinePlane(intersect3dLinePlaneTool);
            }
            else if (tool is Intersect3dPlane3dPlane3dTool Intersect3dPlanePlaneTool)
            {
                Intersect3dPlanePlane(Intersect3dPlanePlaneTool);
            }
            else if (tool is Distance3dPoint3dLine3dTool Distance3dPoint3dLine3dTool)
            {
                Distance3dPoint3dLine3d(Distance3dPoint3dLine3dTool);
            }
            else if (tool is Intersect3dPlane3dSphere3dTool Intersect3dPlaneSphereTool)
            {
                Intersect3dPlaneSphere(Intersect3dPlaneSphereTool);
            }
            else if (tool is Intersect3dPlane3dCylinder3dTool Intersect3dPlaneCylinderTool)
            {
                Intersect3dPlaneCylinder(Intersect3dPlaneCylinderTool);
            }
            else if (tool is CreateOrientedBoundingBoxTool CreateOrientedBoundingBoxTool)
            {
                CreateOrientedBoundingBox(CreateOrientedBoundingBoxTool);
            }
            else if (tool is CreateBoundingBoxTool CreateBoundingBoxTool)
            {
                CreateBoundingBox(CreateBoundingBoxTool);
            }
            else if (tool is Angle3dPlane3dPlane3dTool Angle3dPlaneTool)
            {
                Angle3dPlanePlane(Angle3dPlaneTool);
            }
            else if (tool is Angle3dLine3dLine3dTool Angle3dLineLineTool)
            {
                Angle3dLineLine(Angle3dLineLineTool);
            }
            else if (tool is Angle3dLine3Plane3dTool Angle3dLinePlaneTool)
            {
                Angle3dLinePlane(Angle3dLinePlaneTool);
            }
            else if (tool is Distance3dPoint3dOrientedBoundingBox3dTool Distance3dPoint3dOrientedBoundingBoxTool)
            {
                Distance3dPoint3dOrientedBoundingBox3d(Distance3dPoint3dOrientedBoundingBoxTool);
            }
            else if (tool is Distance3dPoint3dBoundingBox3dTool Distance3dPoint3dBoundingBoxTool)
            {
                Distance3dPointBoundingBox(Distance3dPoint3dBoundingBoxTool);
            }
            else if (tool is DepthToPointCloudTool DepthToPointCloudTool)
            {
                DepthToPointCloud(DepthToPointCloudTool);
            }
            else if (tool is PointCloudDownSampleTool PointCloudDownSampleTool)
            {
                PointCloudDownSample(PointCloudDownSampleTool);
            }
            else if (tool is CameraSourceTool CameraSourceTool)
            {
                // Camera sources use the colored-cloud path; every other tool's clouds are drawn
                // without per-point colors.
                CameraSource(CameraSourceTool);
            }
            else if (tool is Create3dCylinderTool create3dCylinder)
            {
                Create3dCylinder( create3dCylinder );
            }
        }

        /// <summary>
        /// Draws the result cylinder from the shared unit cylinder mesh and the transform built by
        /// AddCylinder.
        /// </summary>
        void Create3dCylinder(Create3dCylinderTool tool)
        {
            var cylinderModel = new HelixBaseDraggableGeometryViewModel(CylinderModel(), AddCylinder(tool.ResultCylinder), tool.Name + ".Cylinder");
            ToolPage3DViewModel.GeometryViewModels.Add(cylinderModel);
        }

        void CameraSource(CameraSourceTool tool)
        {
            // Goes through AddCameraPointCloud, which keeps per-point colors when the cloud has
            // exactly one color per point.
            AddCameraPointCloud(tool.OutputPointCloud, tool.Name + ".OutputPointCloud");
        }

        void PointCloudDownSample(PointCloudDownSampleTool tool)
        {
            // Shows the cloud both before and after downsampling, each under its own label.
            AddPointCloud(tool.InputPointCloud, tool.Name + ".InputPointCloud");
            AddPointCloud(tool.OutputPointCloud, tool.Name + ".OutputPointCloud");
        }

        void DepthToPointCloud(DepthToPointCloudTool tool)
        {
            AddPointCloud(tool.OutputPointCloud, tool.Name + ".OutputPointCloud");
        }

        /// <summary>
        /// Draws the query point as a sphere of radius 1 and the axis-aligned box as a solid unit
        /// cube stretched over the box bounds.
        /// </summary>
        private void Distance3dPointBoundingBox(Distance3dPoint3dBoundingBox3dTool tool)
        {
            var sphere = new HelixToolkit.SharpDX.Core.MeshBuilder();
            // The marker radius is a fixed 1 in world units, so how big it looks depends on the
            // scene scale and not on the data.
            sphere.AddSphere(new Vector3(0, 0, 0), 1d, 32, 32);
            var point = new HelixBaseDraggableGeometryViewModel(sphere.ToMeshGeometry3D(), new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z), tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(point);

            var box = new HelixToolkit.SharpDX.Core.MeshBuilder();
            // default(Vector3) centers the cube on the origin, so it spans -0.5 to 0.5 on each
            // axis before scaling.
            box.AddBox(default(Vector3), 1, 1, 1);

            var t = new Transform3DGroup();
            // The center is the midpoint of each pair of bounds; MinBound (0, 0, 0) and MaxBound
            // (4, 2, 6) give (2, 1, 3).
            double cX = (tool.BoundingBox.MaxBound.X + tool.BoundingBox.MinBound.X) / 2;
            double cY = (tool.BoundingBox.MaxBound.Y + tool.BoundingBox.MinBound.Y) / 2;
            double cZ = (tool.BoundingBox.MaxBound.Z + tool.BoundingBox.MinBound.Z) / 2;
            var translate = new TranslateTransform3D(cX, cY, cZ);
            // The scale factors are the extents, here (4, 2, 6). The cube's half-width of 0.5
            // becomes 2 in X, and after the move to center 2 the cube spans 0 to 4, which matches
            // the bounds.
            var scale = new ScaleTransform3D(
                            tool.BoundingBox.MaxBound.X - tool.BoundingBox.MinBound.X,
                            tool.BoundingBox.MaxBound.Y - tool.BoundingBox.MinBound.Y,
                            tool.BoundingBox.MaxBound.Z - tool.BoundingBox.MinBound.Z);
            // Scaling comes before translation so the cube grows about the origin before it is
            // moved; in the other order the center offset would be scaled as well.
            t.Children.Add(scale);
            t.Children.Add(translate);
            var boundingBox = new HelixBaseDraggableGeometryViewModel(box.ToMeshGeometry3D(), t, tool.Name + ".BoundingBox");
            ToolPage3DViewModel.GeometryViewModels.Add(boundingBox);
        }

        private void Distance3dPoint3dOrientedBoundingBox3d(Distance3dPoint3dOrientedBoundingBox3dTool tool)
        {
            var sphere = new HelixToolkit.SharpDX.Core.MeshBuilder();
            sphere.AddSphere(new Vector3(0, 0, 0), 1d, 32, 32);
            var point = new HelixBaseDraggableGeometryViewModel(sphere.ToMeshGeometry3D(), new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z), tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(point);

            // Same oriented-box path as the crop tool and the bounding-box tool.
            var result = AddOrientedBoundingBox(tool.OrientedBoundingBox);
            var orientedBoundingBoxModel = new HelixBaseDraggableGeometryViewModel(result.Item1, result.Item2, tool.Name + ".OrientedBoundingBox");
            ToolPage3DViewModel.GeometryViewModels.Add(orientedBoundingBoxModel);
        }

        private void Angle3dLinePlane(Angle3dLine3Plane3dTool tool)
        {
            // The infinite line is drawn as a long segment through its point, built by Add3dLine.
            var line3dModel = new LineGeometryViewModel(Add3dLine(tool.Line).ToLineGeometry3D(closed: false), tool.Name + ".Line");
            ToolPage3DViewModel.GeometryViewModels.Add(line3dModel);

            // A plane has no edges of its own, so the tool's preview size decides how much of it
            // is drawn.
            var planeResult = Add3dPlane(tool.Plane, tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(planeResult.Item1, planeResult.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);
        }

        private void Angle3dLineLine(Angle3dLine3dLine3dTool tool)
        {
            var lineALine3dModel = new LineGeometryViewModel(Add3dLine(tool.LineA).ToLineGeometry3D(closed: false), tool.Name + ".LineA");
            ToolPage3DViewModel.GeometryViewModels.Add(lineALine3dModel);

            var lineBLine3dModel = new LineGeometryViewModel(Add3dLine(tool.LineB).ToLineGeometry3D(closed: false), tool.Name + ".LineB");
            ToolPage3DViewModel.GeometryViewModels.Add(lineBLine3dModel);
        }
        /// <summary>
        /// Draws both planes, each with its own preview size, so that their crossing can be seen.
        /// </summary>
        private void Angle3dPlanePlane(Angle3dPlane3dPlane3dTool tool)
        {
            var planeAresult = Add3dPlane(tool.PlaneA, tool.PreviewSizeA.Width, tool.PreviewSizeA.Height);
            var planeaModel = new HelixBaseDraggableGeometryViewModel(planeAresult.Item1, planeAresult.Item2, tool.Name + ".PlaneA");
            ToolPage3DViewModel.GeometryViewModels.Add(planeaModel);

            var planeBresult = Add3dPlane(tool.PlaneB, tool.PreviewSizeB.Width, tool.PreviewSizeB.Height);
            var planebModel = new HelixBaseDraggableGeometryViewModel(planeBresult.Item1, planeBresult.Item2, tool.Name + ".PlaneB");
            ToolPage3DViewModel.GeometryViewModels.Add(planebModel);
        }

        private void CreateBoundingBox(CreateBoundingBoxTool tool)
        {
            // Mesh and transform come from AddBoundingBox, and the model is labelled with the
            // tool's result property.
            var result = AddBoundingBox(tool.ResultBoundingBox);
            var boundingBoxModel = new HelixBaseDraggableGeometryViewModel(result.Item1, result.Item2, tool.Name + ".ResultBoundingBox");
            ToolPage3DViewModel.GeometryViewModels.Add(boundingBoxModel);
        }

        private void CreateOrientedBoundingBox(CreateOrientedBoundingBoxTool tool)
        {
            var result = AddOrientedBoundingBox(tool.ResultOrientedBoundingBox);
            var orientedBoundingBoxModel = new HelixBaseDraggableGeometryViewModel(result.Item1, result.Item2, tool.Name + ".ResultOrientedBoundingBox");
            ToolPage3DViewModel.GeometryViewModels.Add(orientedBoundingBoxModel);
        }

        private void Intersect3dPlaneCylinder(Intersect3dPlane3dCylinder3dTool tool)
        {
            var planeresult = Add3dPlane(tool.Plane, tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(planeresult.Item1, planeresult.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);

            // The variable is reused for the cylinder; the plane model was already added to the
            // list, so reassigning the variable does not affect it.
            planeModel = new HelixBaseDraggableGeometryViewModel(CylinderModel(), AddCylinder(tool.Cylinder), tool.Name + ".Cylinder");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);
        }
        private void Intersect3dPlaneSphere(Intersect3dPlane3dSphere3dTool tool)
        {
            var planeresult = Add3dPlane(tool.Plane, tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(planeresult.Item1, planeresult.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);

            // Add3dSphere gives a mesh already sized to the radius, so the transform holds only
            // the center offset.
            var sphereresult = Add3dSphere(tool.Sphere);
            var sphereModel = new HelixBaseDraggableGeometryViewModel(sphereresult.Item1.ToMeshGeometry3D(), sphereresult.Item2, tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(sphereModel);
        }

        private void Distance3dPoint3dLine3d(Distance3dPoint3dLine3dTool tool)
        {
            // A fixed radius-1 marker at the query point, the same marker the other point-based
            // tools use.
            var sphere = new HelixToolkit.SharpDX.Core.MeshBuilder();
            sphere.AddSphere(new Vector3(0, 0, 0), 1d, 32, 32);
            var point = new HelixBaseDraggableGeometryViewModel(sphere.ToMeshGeometry3D(), new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z), tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(point);

            var lineModel = new LineGeometryViewModel(Add3dLine(tool.Line).ToLineGeometry3D(closed: false), tool.Name + ".Line");
            ToolPage3DViewModel.GeometryViewModels.Add(lineModel);
        }

        private void Intersect3dPlanePlane(Intersect3dPlane3dPlane3dTool tool)
        {
            var planeAresult = Add3dPlane(tool.PlaneA, tool.PreviewSizeA.Width, tool.PreviewSizeA.Height);
            var planeaModel = new HelixBaseDraggableGeometryViewModel(planeAresult.Item1, planeAresult.Item2, tool.Name + ".PlaneA");
            ToolPage3DViewModel.GeometryViewModels.Add(planeaModel);

            var planeBresult = Add3dPlane(tool.PlaneB, tool.PreviewSizeB.Width, tool.PreviewSizeB.Height);
            var planebModel = new HelixBaseDraggableGeometryViewModel(planeBresult.Item1, planeBresult.Item2, tool.Name + ".PlaneB");
            ToolPage3DViewModel.GeometryViewModels.Add(planebModel);
        }

        private void Intersect3dLinePlane(Intersect3dLine3dPlane3dTool tool)
        {
            var line3dModel = new LineGeometryViewModel(Add3dLine(tool.Line).ToLineGeometry3D(closed: false), tool.Name + ".Line");
            ToolPage3DViewModel.GeometryViewModels.Add(line3dModel);

            var planeresult = Add3dPlane(tool.Plane, tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(planeresult.Item1, planeresult.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);
        }

        private void Intersect3dLineLine(Intersect3dLine3dLine3dTool tool)
        {
            var lineALine3dModel = new LineGeometryViewModel(Add3dLine(tool.LineA).ToLineGeometry3D(closed: false), tool.Name + ".LineA");
            ToolPage3DViewModel.GeometryViewModels.Add(lineALine3dModel);

            var lineBLine3dModel = new LineGeometryViewModel(Add3dLine(tool.LineB).ToLineGeometry3D(closed: false), tool.Name + ".LineB");
            ToolPage3DViewModel.GeometryViewModels.Add(lineBLine3dModel);
        }

        private void Distance3dPlane3dSphere3d(Distance3dPlane3dSphere3dTool tool)
        {
            var planeresult = Add3dPlane(tool.Plane, tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(planeresult.Item1, planeresult.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);

            var sphereresult = Add3dSphere(tool.Sphere);
            var sphereModel = new HelixBaseDraggableGeometryViewModel(sphereresult.Item1.ToMeshGeometry3D(), sphereresult.Item2, tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(sphereModel);
        }

        private void Distance3dLine3dSphere3d(Distance3dLine3dSphere3dTool tool)
        {
            var lineModel = new LineGeometryViewModel(Add3dLine(tool.Line).ToLineGeometry3D(closed: false), tool.Name + ".Line");
            ToolPage3DViewModel.GeometryViewModels.Add(lineModel);

            var sphereresult = Add3dSphere(tool.Sphere);
            var sphereModel = new HelixBaseDraggableGeometryViewModel(sphereresult.Item1.ToMeshGeometry3D(), sphereresult.Item2, tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(sphereModel);
        }

        private void Intersect3dLineSphere(Intersect3dLine3dSphere3dTool tool)
        {
            var lineModel = new LineGeometryViewModel(Add3dLine(tool.Line).ToLineGeometry3D(closed: false), tool.Name + ".Line");
            ToolPage3DViewModel.GeometryViewModels.Add(lineModel);

            var sphereresult = Add3dSphere(tool.Sphere);
            var sphereModel = new HelixBaseDraggableGeometryViewModel(sphereresult.Item1.ToMeshGeometry3D(), sphereresult.Item2, tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(sphereModel);
        }

        private void Distance3dPoint3dPlane3d(Distance3dPoint3dPlane3dTool tool)
        {
            var planeresult = Add3dPlane(tool.Plane, tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(planeresult.Item1, planeresult.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);

            var sphere = new HelixToolkit.SharpDX.Core.MeshBuilder();
            sphere.AddSphere(new Vector3(0, 0, 0), 1d, 32, 32);
            var point = new HelixBaseDraggableGeometryViewModel(sphere.ToMeshGeometry3D(), new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z), tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(point);
        }

        private void Create3dPlane(Create3dPlaneTool tool)
        {
            // The four plane coefficients are wrapped into a Plane3d so the same Add3dPlane path
            // serves created and measured planes.
            var result = Add3dPlane(new Plane3d(tool.A, tool.B, tool.C, tool.D), tool.PreviewSize.Width, tool.PreviewSize.Height);
            var planeModel = new HelixBaseDraggableGeometryViewModel(result.Item1, result.Item2, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);
        }

        private void Create3dLine(Create3dLineTool tool)
        {
            var lineModel = new LineGeometryViewModel(Add3dLine(tool.ResultLine3d).ToLineGeometry3D(closed: false), tool.Name + ".Line");
            ToolPage3DViewModel.GeometryViewModels.Add(lineModel);
        }

        /// <summary>
        /// Builds a sphere mesh with the real radius at the origin, with 32 divisions around and 32
        /// from pole to pole. The builder itself is returned with a translation to the center, and
        /// callers convert it with ToMeshGeometry3D.
        /// </summary>
        private (HelixToolkit.SharpDX.Core.MeshBuilder, TranslateTransform3D) Add3dSphere(Sphere3d sphere)
        {
            var meshbuilder = new HelixToolkit.SharpDX.Core.MeshBuilder();
            meshbuilder.AddSphere(new Vector3(0, 0, 0), sphere.Radius, 32, 32);
            var translate = new TranslateTransform3D(sphere.Center.X, sphere.Center.Y, sphere.Center.Z);
            return (meshbuilder, translate);
        }

        /// <summary>
        /// Maps an axis-aligned box to a unit cube plus a transform, using the same
        /// center-and-extent mapping traced in Distance3dPointBoundingBox.
        /// </summary>
        private (HelixToolkit.SharpDX.Core.MeshGeometry3D, Transform3DGroup) AddBoundingBox(BoundingBox3d box)
        {
            var modelBox = new HelixToolkit.SharpDX.Core.MeshBuilder();
            modelBox.AddBox(default, 1, 1, 1);
            var modelMesh = modelBox.ToMeshGeometry3D();

            Transform3DGroup modelTransform = new Transform3DGroup();
            // The midpoint of each pair of bounds gives the point the cube is moved to.
            double cX = (box.MaxBound.X + box.MinBound.X) / 2;
            double cY = (box.MaxBound.Y + box.MinBound.Y) / 2;
            double cZ = (box.MaxBound.Z + box.MinBound.Z) / 2;
            var translate = new TranslateTransform3D(cX, cY, cZ);
            // Extent per axis; a zero extent flattens the cube on that axis, and a negative one,
            // when MaxBound is below MinBound, mirrors it.
            var scale = new ScaleTransform3D(
                            box.MaxBound.X - box.MinBound.X,
                            box.MaxBound.Y - box.MinBound.Y,
                            box.MaxBound.Z - box.MinBound.Z);
            modelTransform.Children.Add(scale);
            modelTransform.Children.Add(translate);

            return (modelMesh, modelTransform);
        }

        /// <summary>
        /// Maps an oriented box to the unit cube scaled by Width, Height and Depth, turned by the
        /// pose's Euler angles and moved to the pose translation. Because the cube is centered on
        /// the origin, that translation becomes the box center.
        /// </summary>
        private (HelixToolkit.SharpDX.Core.MeshGeometry3D, Transform3DGroup) AddOrientedBoundingBox(OrientedBoundingBox3d box)
        {
            var modelBox = new HelixToolkit.SharpDX.Core.MeshBuilder();
            modelBox.AddBox(default, 1, 1, 1);
            var modelMesh = modelBox.ToMeshGeometry3D();

            var modelTransform = new Transform3DGroup();

            var translate = new TranslateTransform3D(box.Pose.Translation.X, box.Pose.Translation.Y, box.Pose.Translation.Z);
            // TransformUtility turns the Euler angles into a rotation; their units and axis order
            // are decided there.
            var rotate = TransformUtility.MakeRotationTransformFromEuler(box.Pose.Euler.X, box.Pose.Euler.Y, box.Pose.Euler.Z);
            var scale = new ScaleTransform3D(
                            box.Size.Width,
                            box.Size.Height,
                            box.Size.Depth);

            // The transformation matrices are multiplied in reverse.
            modelTransform.Children.Add(scale);
            // Rotation after scaling keeps Width, Height and Depth along the box's own axes;
            // scaling after rotation would distort a turned box instead of sizing it.
            modelTransform.Children.Add(rotate);
            modelTransform.Children.Add(translate);

            return (modelMesh, modelTransform);
        }

        /// <summary>
        /// Builds a unit square of two triangles in the XY plane and a transform that sizes it to
        /// width by height. It then applies a rotation from A, B and C and a translation from all
        /// four coefficients, both built by TransformUtility. A plane is infinite, so width and
        /// height only set how much of it is drawn.
        /// </summary>
        private (HelixToolkit.SharpDX.Core.MeshGeometry3D, Transform3DGroup) Add3dPlane(Plane3d plane, double width, double height)
        {
            var plane3dMesh = new HelixToolkit.SharpDX.Core.MeshBuilder();
            var pt1 = new Vector3(-0.5f, -0.5f, 0);
            var pt2 = new Vector3(+0.5f, -0.5f, 0);
            var pt3 = new Vector3(+0.5f, +0.5f, 0);
            var pt4 = new Vector3(-0.5f, +0.5f, 0);
            // The two triangles share the diagonal from pt4 to pt2 and together cover the square;
            // their vertex order decides which side faces the front.
            plane3dMesh.AddTriangle(pt4, pt2, pt1);
            plane3dMesh.AddTriangle(pt3, pt2, pt4);
            // The mesh stays in unit coordinates; all sizing and placement live in the returned
            // transform.
            var plane3dModel = plane3dMesh.ToMeshGeometry3D();

            // Set the size.
            var scale = new ScaleTransform3D(width, height, 1); //Z축을 0으로 하면 3D 공간에서 면 계산을 못해서 렌더링에 문제가 생김

            // Set the orientation.
            var rotate = TransformUtility.MakeRotationTransformFromPlane(plane.A, plane.B, plane.C);

            // Set the position.
            var translate = TransformUtility.MakeTranslationTransformFromPlane(plane.A, plane.B, plane.C, plane.D);

            // The transformation matrices are multiplied in reverse.
            var t = new Transform3DGroup();
            // Scale comes first so width and height run along the square's own X and Y before it
            // is turned and moved.
            t.Children.Add(scale);
            t.Children.Add(rotate);
            t.Children.Add(translate);

            return (plane3dModel, t);
        }

        /// <summary>
        /// Turns an infinite line into a segment you can draw by stepping Utility.LineLength times
        /// the direction vector both ways from the line's point.
        /// </summary>
        private HelixToolkit.SharpDX.Core.LineBuilder Add3dLine(Line3d line)
        {
            var Length = Utility.LineLength;
            // Example: Point (1, 0, 0), Vector (0, 1, 0) and a length of 100 give a start of (1,
            // -100, 0) and an end of (1, 100, 0). The drawn length is 2 × LineLength × the
            // vector's magnitude, so it is 2 × LineLength only when the vector has unit length.
            var startX = (float)line.Point.X - Length * (float)line.Vector.X;
            var startY = (float)line.Point.Y - Length * (float)line.Vector.Y;
            var startZ = (float)line.Point.Z - Length * (float)line.Vector.Z;
            var endX = (float)line.Point.X + Length * (float)line.Vector.X;
            var endY = (float)line.Point.Y + Length * (float)line.Vector.Y;
            var endZ = (float)line.Point.Z + Length * (float)line.Vector.Z;

            var point3dLine = new HelixToolkit.SharpDX.Core.LineBuilder();
            var startPoint = new Vector3(startX, startY, startZ);
            var endPoint = new Vector3(endX, endY, endZ);
            point3dLine.AddLine(startPoint, endPoint);
            // The builder is returned unconverted, and each caller calls ToLineGeometry3D on it.
            return point3dLine;
        }

        /// <summary>
        /// Draws the segment between its stored endpoints, and the sphere with its real radius
        /// translated to its center.
        /// </summary>
        private void CreateDistance3dLineSegment3dSphere3dTool(Distance3dLineSegment3dSphere3dTool tool)
        {
            var point3dLine = new HelixToolkit.SharpDX.Core.LineBuilder();
            var startPoint = new Vector3((float)tool.LineSegment.StartPoint.X, (float)tool.LineSegment.StartPoint.Y, (float)tool.LineSegment.StartPoint.Z);
            var endPoint = new Vector3((float)tool.LineSegment.EndPoint.X, (float)tool.LineSegment.EndPoint.Y, (float)tool.LineSegment.EndPoint.Z);
            point3dLine.AddLine(startPoint, endPoint);
            var line3dModel = new LineGeometryViewModel(point3dLine.ToLineGeometry3D(closed: false), tool.Name + ".LineSegment");
            ToolPage3DViewModel.GeometryViewModels.Add(line3dModel);

            var sphere = new HelixToolkit.SharpDX.Core.MeshBuilder();
            // The radius goes straight into the mesh here, so the transform only moves the sphere.
            sphere.AddSphere(new Vector3(0, 0, 0), tool.Sphere.Radius, 32, 32);
            var sphereModel = new HelixBaseDraggableGeometryViewModel(sphere.ToMeshGeometry3D(), new TranslateTransform3D(tool.Sphere.Center.X, tool.Sphere.Center.Y, tool.Sphere.Center.Z), tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(sphereModel);
        }

        /// <summary>
        /// Draws a radius-1 marker at the point and the segment between its stored endpoints.
        /// </summary>
        private void CreateDistance3dPoint3dLineSegment3dTool(Distance3dPoint3dLineSegment3dTool tool)
        {
            var sphere = new HelixToolkit.SharpDX.Core.MeshBuilder();
            sphere.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var point = new HelixBaseDraggableGeometryViewModel(sphere.ToMeshGeometry3D(), new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z), tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(point);

            var point3dLine = new HelixToolkit.SharpDX.Core.LineBuilder();
            var startPoint = new Vector3((float)tool.LineSegment.StartPoint.X, (float)tool.LineSegment.StartPoint.Y, (float)tool.LineSegment.StartPoint.Z);
            var endPoint = new Vector3((float)tool.LineSegment.EndPoint.X, (float)tool.LineSegment.EndPoint.Y, (float)tool.LineSegment.EndPoint.Z);
            point3dLine.AddLine(startPoint, endPoint);
            var line3dModel = new LineGeometryViewModel(point3dLine.ToLineGeometry3D(closed: false), tool.Name + ".LineSegment");
            ToolPage3DViewModel.GeometryViewModels.Add(line3dModel);
        }

        /// <summary>
        /// The shared cylinder shape has its axis along Z from -0.5 to 0.5, so its height is 1 and
        /// it is centered on the origin; it has 100 sides and both ends capped. A new mesh is built
        /// on every call.
        /// </summary>
        private HelixToolkit.SharpDX.Core.MeshGeometry3D CylinderModel()
        {
            var cylinder = new HelixToolkit.SharpDX.Core.MeshBuilder();
            // Because the axis is centered on the origin, the pose translation in AddCylinder
            // places the middle of the cylinder, not one of its ends.
            cylinder.AddCylinder(new Vector3(0.0f, 0.0f, -0.5f), new Vector3(0.0f, 0.0f, 0.5f), 1.0, 100, true, true);
            return cylinder.ToMeshGeometry3D();
        }

        /// <summary>
        /// Sizes and places the unit cylinder: X and Y are scaled by Radius and Z by Height, then
        /// the shape is turned by the pose's Euler angles and moved to its translation.
        /// </summary>
        private Transform3DGroup AddCylinder(Cylinder3d cylinder)
        {
            Transform3DGroup t1 = new Transform3DGroup();
            // Set the size.
            var scale = new ScaleTransform3D(cylinder.Radius, cylinder.Radius, cylinder.Height);
            // Set the position and orientation.
            var rotate = TransformUtility.MakeRotationTransformFromEuler(cylinder.Pose.Euler.X, cylinder.Pose.Euler.Y, cylinder.Pose.Euler.Z);
            var translate = new TranslateTransform3D(cylinder.Pose.Translation.X, cylinder.Pose.Translation.Y, cylinder.Pose.Translation.Z);

            // The transformation matrices are multiplied in reverse.
            t1.Children.Add(scale);
            // Scaling before rotating keeps Height along the cylinder's own axis; Height 10
            // stretches the -0.5 to 0.5 axis to -5 to 5 before the turn.
            t1.Children.Add(rotate);
            t1.Children.Add(translate);

            return t1;
        }

        /// <summary>
        /// Draws a radius-1 marker at the point, and the cylinder through CylinderModel and
        /// AddCylinder.
        /// </summary>
        private void Distance3dPointCylinder(Distance3dPoint3dCylinder3dTool tool)
        {
            var point = new HelixToolkit.SharpDX.Core.MeshBuilder();
            point.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var p = point.ToMeshGeometry3D();

            // The translation is wrapped in a group as its only child, which acts the same as a
            // lone translation.
            var t1 = new Transform3DGroup();
            var translate = new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z);
            t1.Children.Add(translate);

            var pointModel = new HelixBaseDraggableGeometryViewModel(p, t1, tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);

            var cylinderModel = new HelixBaseDraggableGeometryViewModel(CylinderModel(), AddCylinder(tool.Cylinder), tool.Name + ".Cylinder");
            ToolPage3DViewModel.GeometryViewModels.Add(cylinderModel);
        }

        /// <summary>
        /// One unit-sphere mesh serves both spheres; each model gets its own scale-then-translate
        /// group, so the same geometry appears at two sizes and places.
        /// </summary>
        private void Distance3dSphereSphere(Distance3dSphere3dSphere3dTool tool)
        {
            var sphereModel = new HelixToolkit.SharpDX.Core.MeshBuilder();
            sphereModel.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var sphere = sphereModel.ToMeshGeometry3D();

            var t1 = new Transform3DGroup();
            // Uniform scaling by the radius turns the unit sphere into the real one; radius 2.5
            // and center (1, 1, 1) give a sphere of radius 2.5 around (1, 1, 1), because the scale
            // acts about the origin before the move.
            var scale = new ScaleTransform3D(tool.SphereA.Radius, tool.SphereA.Radius, tool.SphereA.Radius);
            var translate = new TranslateTransform3D(tool.SphereA.Center.X, tool.SphereA.Center.Y, tool.SphereA.Center.Z);
            t1.Children.Add(scale);
            t1.Children.Add(translate);

            var pointModel = new HelixBaseDraggableGeometryViewModel(sphere, t1, tool.Name + ".SphereA");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);

            // A new group is needed for the second sphere; changing the first group would also
            // move the first model.
            t1 = new Transform3DGroup();
            scale = new ScaleTransform3D(tool.SphereB.Radius, tool.SphereB.Radius, tool.SphereB.Radius);
            translate = new TranslateTransform3D(tool.SphereB.Center.X, tool.SphereB.Center.Y, tool.SphereB.Center.Z);
            t1.Children.Add(scale);
            t1.Children.Add(translate);

            pointModel = new HelixBaseDraggableGeometryViewModel(sphere, t1, tool.Name + ".ShpereB");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);
        }

        private void Distance3dPointPoint(Distance3dPoint3dPoint3dTool tool)
        {
            // Both endpoints share this one marker mesh and are placed by separate translations.
            var point = new HelixToolkit.SharpDX.Core.MeshBuilder();
            point.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var p = point.ToMeshGeometry3D();

            var t1 = new Transform3DGroup();
            var translate = new TranslateTransform3D(tool.StartPoint.X, tool.StartPoint.Y, tool.StartPoint.Z);
            t1.Children.Add(translate);

            var pointModel = new HelixBaseDraggableGeometryViewModel(p, t1, tool.Name + ".StartPoint");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);

            // A fresh group, so the start marker keeps its own position.
            t1 = new Transform3DGroup();
            translate = new TranslateTransform3D(tool.EndPoint.X, tool.EndPoint.Y, tool.EndPoint.Z);
            t1.Children.Add(translate);

            pointModel = new HelixBaseDraggableGeometryViewModel(p, t1, tool.Name + ".EndPoint");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);
        }

        /// <summary>
        /// The point marker and the sphere reuse the same radius-1 mesh; the sphere is made by
        /// scaling that mesh by its radius before moving it to its center.
        /// </summary>
        private void Distance3dPointSphere(Distance3dPoint3dSphere3dTool tool)
        {
            var point = new HelixToolkit.SharpDX.Core.MeshBuilder();
            point.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var p = point.ToMeshGeometry3D();

            var t1 = new Transform3DGroup();
            var translate = new TranslateTransform3D(tool.Point.X, tool.Point.Y, tool.Point.Z);
            t1.Children.Add(translate);

            var pointModel = new HelixBaseDraggableGeometryViewModel(p, t1, tool.Name + ".Point");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);

            t1 = new Transform3DGroup();

            translate = new TranslateTransform3D(tool.Sphere.Center.X, tool.Sphere.Center.Y, tool.Sphere.Center.Z);
            // Scale joins the group before the translation so the sphere grows about the origin;
            // only the order in which they are added matters, not the order the variables are
            // declared.
            var scale = new ScaleTransform3D(tool.Sphere.Radius, tool.Sphere.Radius, tool.Sphere.Radius);
            t1.Children.Add(scale);
            t1.Children.Add(translate);

            pointModel = new HelixBaseDraggableGeometryViewModel(p, t1, tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);
        }

        /// <summary>
        /// Draws the circle as a dense closed polyline: a unit circle around the origin in the XY
        /// plane, scaled to the radius, turned by the pose and moved to its translation.
        /// </summary>
        private void Create3dCircle(Create3dCircleTool tool)
        {
            var circleMesh = new HelixToolkit.SharpDX.Core.LineBuilder();
            // The normal (0, 0, 0.5) only fixes the circle's plane as XY; with radius 1 and 500000
            // segments the polyline still looks smooth once it is scaled up.
            circleMesh.AddCircle(new Vector3(0, 0, 0), new Vector3(0.0f, 0.0f, 0.5f), 1, 500000);
            var circle = circleMesh.ToLineGeometry3D(false);

            // Set the position and orientation.
            var t = new Transform3DGroup();
            // X and Y are scaled by the radius, so radius 3 puts the unit point (1, 0, 0) at (3,
            // 0, 0) before rotation.
            var scale = new ScaleTransform3D(tool.Radius, tool.Radius, 1); //Z축을 0으로 하면 3D 공간에서 면 계산을 못해서 렌더링에 문제가 생김
            var rotate = TransformUtility.MakeRotationTransformFromEuler(tool.Pose.Euler.X, tool.Pose.Euler.Y, tool.Pose.Euler.Z);
            var translate = new TranslateTransform3D(tool.Pose.Translation.X, tool.Pose.Translation.Y, tool.Pose.Translation.Z);
            // The transformation matrices are multiplied in reverse.
            t.Children.Add(scale);
            t.Children.Add(rotate);
            t.Children.Add(translate);

            var lineModel = new LineGeometryViewModel(circle, t, tool.Name + ".Circle");
            ToolPage3DViewModel.GeometryViewModels.Add(lineModel);
        }

        /// <summary>
        /// Shows the input cloud and the fitted plane; it builds the same unit quad and transforms
        /// as Add3dPlane, but from the tool's own plane and preview size.
        /// </summary>
        private void ExtractPlane(Extract3dPlaneTool tool)
        {
            AddPointCloud(tool.InputPointCloud, tool.Name + ".InputPointCloud");

            var plane3dMesh = new HelixToolkit.SharpDX.Core.MeshBuilder();
            var pt1 = new Vector3(-0.5f, -0.5f, 0);
            var pt2 = new Vector3(+0.5f, -0.5f, 0);
            var pt3 = new Vector3(+0.5f, +0.5f, 0);
            var pt4 = new Vector3(-0.5f, +0.5f, 0);
            // Same two triangles and vertex order as in Add3dPlane, covering the square from -0.5
            // to 0.5.
            plane3dMesh.AddTriangle(pt4, pt2, pt1);
            plane3dMesh.AddTriangle(pt3, pt2, pt4);

            // Set the size.
            var scale = new ScaleTransform3D(tool.PreviewSize.Width, tool.PreviewSize.Height, 1); //Z축을 0으로 하면 3D 공간에서 면 계산을 못해서 렌더링에 문제가 생김

            // Set the orientation.
            var rotate = TransformUtility.MakeRotationTransformFromPlane(tool.Plane.A, tool.Plane.B, tool.Plane.C);

            // Set the position.
            var translate = TransformUtility.MakeTranslationTransformFromPlane(tool.Plane.A, tool.Plane.B, tool.Plane.C, tool.Plane.D);

            // The transformation matrices are multiplied in reverse.
            var t = new Transform3DGroup();
            // The order sets size in the square's own axes first, then orientation, then position.
            t.Children.Add(scale);
            t.Children.Add(rotate);
            t.Children.Add(translate);

            var planeModel = new HelixBaseDraggableGeometryViewModel(plane3dMesh.ToMeshGeometry3D(), t, tool.Name + ".Plane");
            ToolPage3DViewModel.GeometryViewModels.Add(planeModel);
        }

        /// <summary>
        /// Shows the input cloud and the fitted sphere, with its real radius, at its center.
        /// </summary>
        private void ExtractSphere(Extract3dSphereTool tool)
        {
            AddPointCloud(tool.InputPointCloud, tool.Name + ".InputPointCloud");

            var localMesh = new HelixToolkit.SharpDX.Core.MeshBuilder();
            localMesh.AddSphere(new Vector3(0, 0, 0), tool.Sphere.Radius, 32, 32);
            var pointModel = new HelixBaseDraggableGeometryViewModel(localMesh.ToMeshGeometry3D(), new TranslateTransform3D(tool.Sphere.Center.X, tool.Sphere.Center.Y, tool.Sphere.Center.Z), tool.Name + ".Sphere");
            ToolPage3DViewModel.GeometryViewModels.Add(pointModel);
        }

        /// <summary>
        /// Shows the input cloud and the fitted cylinder; the mesh matches CylinderModel and the
        /// transform matches AddCylinder, both built inline here.
        /// </summary>
        private void ExtractCylinder(Extract3dCylinderTool tool)
        {
            AddPointCloud(tool.InputPointCloud, tool.Name + ".InputPointCloud");

            var cylinder = new HelixToolkit.SharpDX.Core.MeshBuilder();
            // Height 1 from z = -0.5 to 0.5, with 100 sides and both caps.
            cylinder.AddCylinder(new Vector3(0.0f, 0.0f, -0.5f), new Vector3(0.0f, 0.0f, 0.5f), 1.0, 100, true, true);

            var t1 = new Transform3DGroup();
            // Set the size.
            var scale = new ScaleTransform3D(tool.Cylinder.Radius, tool.Cylinder.Radius, tool.Cylinder.Height);
            // Set the position and  orientation.
            var rotate = TransformUtility.MakeRotationTransformFromEuler(tool.Cylinder.Pose.Euler.X, tool.Cylinder.Pose.Euler.Y, tool.Cylinder.Pose.Euler.Z);
            var transpose = new TranslateTransform3D(tool.Cylinder.Pose.Translation.X, tool.Cylinder.Pose.Translation.Y, tool.Cylinder.Pose.Translation.Z);
            // The transformation matrices are multiplied in reverse.
            t1.Children.Add(scale);
            // Same order as in AddCylinder: scale, then rotation, then the move to the pose
            // translation.
            t1.Children.Add(rotate);
            t1.Children.Add(transpose);

            var cylinderModel = new HelixBaseDraggableGeometryViewModel(cylinder.ToMeshGeometry3D(), t1, tool.Name + ".Cylinder");
            ToolPage3DViewModel.GeometryViewModels.Add(cylinderModel);
        }

        /// <summary>
        /// Adds a points model for the cloud; a null cloud is skipped, so a tool with no output
        /// adds nothing and no error is raised.
        /// </summary>
        private void AddPointCloud(PointCloud pointCloud, string name)
        {
            if (pointCloud != null)
            {
                // Only positions are copied on this path; any colors the cloud carries are not
                // shown.
                var pointCloudGeometry3D = GeneratePointGeometry3D(pointCloud);

                ToolPage3DViewModel.GeometryViewModels.Add(new HelixPointsViewModel(pointCloudGeometry3D, name));
            }
        }

        /// <summary>
        /// Like AddPointCloud, but keeps per-point colors by going through
        /// GenerateCameraPointGeometry3D.
        /// </summary>
        private void AddCameraPointCloud(PointCloud pointCloud, string name)
        {
            if (pointCloud != null)
            {
                var pointCloudGeometry3D = GenerateCameraPointGeometry3D(pointCloud);

                ToolPage3DViewModel.GeometryViewModels.Add(new HelixPointsViewModel(pointCloudGeometry3D, name));
            }
        }

        /// <summary>
        /// Viewport3DX 컨트롤을 받아 3D 프리뷰 화면을 세팅한다.
        /// Tool3DPage 에서 컨트롤 갖고있는 Device 정보가 필요하여 만듭니다.
        /// </summary>
        /// <param name="viewport"></param>
        public void SetViewPortGrid(Viewport3DX viewport)
        {
            // UpdateGeometry and ShowViewPortGridContent draw into whichever control was set here
            // last.
            this.Viewport3DX = viewport;
        }

        public void ShowViewPortWindow()
        {
        }

        /// <summary>
        /// Redraws the current model list without rebuilding it, and returns when no viewport is
        /// set.
        /// </summary>
        public void ShowViewPortGridContent()
        {
            if (Viewport3DX == null)
                return;

            this.ShowViewPortContent(Viewport3DX);
        }

        /// <summary>
        /// ViewPort3D 에 tool 결과태고리를 그리노록 ModelVisual3D 리스트를 업데이트 시킵니다.
        /// </summary>
        /// <param name="viewport"></param>
        private void ShowViewPortContent(Viewport3DX viewport)
        {
            // If any of these is missing, the viewport is left untouched.
            if (viewport == null || ToolPage3DViewModel == null || ToolPage3DViewModel.GeometryViewModels == null)
                return;

            // The first three items are kept and every later item is removed, so the viewport ends
            // up with its fixed items followed by one entry per model; with three items or fewer
            // nothing is removed. Always removing at index 3 means shifting indexes never skip an
            // item.
            while(viewport.Items.Count > 3)
                viewport.Items.RemoveAt(3);

            foreach (var item in ToolPage3DViewModel.GeometryViewModels)
            {
                // Get3DGeometry turns each view model into a viewport element, and the elements
                // are added in list order.
                viewport.Items.Add(ToolPage3DViewModel.Get3DGeometry(item));
            }
        }

        /// <summary>
        /// Copies every point into a position collection preallocated to the cloud's size; an empty
        /// cloud yields geometry with no positions.
        /// </summary>
        private HelixToolkit.SharpDX.Core.PointGeometry3D GeneratePointGeometry3D(PointCloud pointCloud)
        {
            VisionPoint3f[] points = pointCloud.Points;
            var vector3s = new HelixToolkit.SharpDX.Core.Vector3Collection(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                // The point components go into Vector3 without casts, so they already convert
                // implicitly to float.
                vector3s.Add(new Vector3(points[i].X, points[i].Y, points[i].Z));
            }

            HelixToolkit.SharpDX.Core.PointGeometry3D result = new HelixToolkit.SharpDX.Core.PointGeometry3D();
            result.Positions = vector3s;

            return result;
        }

        /// <summary>
        /// Builds the same positions as GeneratePointGeometry3D, plus one color per point when the
        /// cloud provides them.
        /// </summary>
        private HelixToolkit.SharpDX.Core.PointGeometry3D GenerateCameraPointGeometry3D(PointCloud pointCloud)
        {
            PointCloud p = pointCloud;
            VisionPoint3f[] points = p.Points;
            var vector3s = new HelixToolkit.SharpDX.Core.Vector3Collection(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                vector3s.Add(new Vector3(points[i].X, points[i].Y, points[i].Z));
            }

            var colors = p.Colors;
            HelixToolkit.SharpDX.Core.Color4Collection ?colorCollection = null;
            // Colors are used only when there is exactly one per point; missing colors or a count
            // mismatch leave the collection null, so the points get no per-point colors.
            if (colors != null && colors.Length == points.Length)
            {
                colorCollection = new HelixToolkit.SharpDX.Core.Color4Collection(points.Length);
                for (int i = 0; i < colors.Length; i++)
                {
                    // Channels in the 0 to 255 range are mapped to 0 to 1: 255 gives 1.0 and 128
                    // gives about 0.502.
                    float r = colors[i].Red / 255.0f;
                    float g = colors[i].Green / 255.0f;
                    float b = colors[i].Blue / 255.0f;

                    // Alpha is fixed at 1, so every point is opaque.
                    colorCollection.Add(new Color4(r, g, b, 1));
                }
            }

            HelixToolkit.SharpDX.Core.PointGeometry3D result = new HelixToolkit.SharpDX.Core.PointGeometry3D();
            result.Positions = vector3s;
            result.Colors = colorCollection;

            return result;
        }

        /// <summary>
        /// Cleanup follows the usual dispose pattern: managed resources are released only when
        /// called from Dispose(), and disposedValue turns any later call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposes the viewport in use and drops the reference, so later show calls
                    // find null and return.
                    Viewport3DX?.Dispose();
                    Viewport3DX = null;

                    // Each model is disposed before the list is cleared, as in UpdateGeometry.
                    foreach (var item in ToolPage3DViewModel.GeometryViewModels)
                    {
                        item.Dispose();
                    }

                    // model
                    ToolPage3DViewModel.EffectsManager?.DisposeAllResources();
                    // The effects manager's resources are released before the manager itself, and
                    // the reference is cleared so it cannot be used again.
                    ToolPage3DViewModel.EffectsManager?.Dispose();
                    ToolPage3DViewModel.EffectsManager = null;

                    // The emptied list and then the view model itself are released last, after
                    // everything that uses them.
                    ToolPage3DViewModel.GeometryViewModels.Clear();
                    ToolPage3DViewModel.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 'Dispose(bool disposing)' 메서드에 정리 코드를 입력합니다.
            this.Dispose(disposing: true);
            // Full cleanup has already run, so any finalizer a derived class adds is told not to
            // repeat it.
            GC.SuppressFinalize(this);
        }
    }
}
