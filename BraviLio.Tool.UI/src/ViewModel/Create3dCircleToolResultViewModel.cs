/*
 * Shows a 3D circle tool in the viewport as a fixed unit-radius circle, with the tool's radius and
 * pose carried in the transform, and maps viewport edits of that transform back onto the tool.
 * Update builds the transform from the tool. The ModelTransform setter splits a user-made
 * transform into translation, radius and Euler angles, then raises DataChanged.
 */
using System;
using HelixToolkit.SharpDX.Core;
using SharpDX;

using Color = System.Windows.Media.Color;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Transform3D = System.Windows.Media.Media3D.Transform3D;
using System.Windows.Media.Media3D;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dCircleToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dCircleTool Tool;
        /// <summary>
        /// True only while Update assigns ModelTransform, so rebuilding from the tool neither
        /// writes back into it nor raises DataChanged.
        /// </summary>
        private bool isSettingByCode = false;

        public new LineGeometry3D Model
        {
            get => GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => SetProperty(value);
        }

        public Transform3D ModelTransform
        {
            get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set
            {
                SetProperty(value);

                if (!isSettingByCode)
                {
                    Tool.Pose.Translation.X = value.Value.OffsetX;
                    Tool.Pose.Translation.Y = value.Value.OffsetY;
                    Tool.Pose.Translation.Z = value.Value.OffsetZ;

                    var scale = BraviLio.Common.WPF.TransformUtility.ExtractScaleFromTransform(value);
                    // Only the X scale is read as the radius; Update scales X and Y equally and
                    // keeps Z at 1.
                    Tool.Radius = scale.X;

                    var euler = BraviLio.Common.WPF.TransformUtility.ExtractEulerFromTransfrom(value);
                    Tool.Pose.Euler.X = euler.X;
                    Tool.Pose.Euler.Y = euler.Y;
                    Tool.Pose.Euler.Z = euler.Z;

                    DataChanged?.Invoke();
                }
            }
        }


        public Create3dCircleToolResultViewModel(Create3dCircleTool tool)
        {
            this.Tool = tool;
            this.Title = Tool.Name;

            var circleBuilder = new LineBuilder();
            // A circle of radius 1 around the origin; its size and placement come entirely from
            // ModelTransform.
            circleBuilder.AddCircle(new Vector3(0, 0, 0), new Vector3(0, 0, 0.5f), 1.0f,segments: 500000);
            this.Model = circleBuilder.ToLineGeometry3D();

            Update();
        }

        /// <summary>
        /// Example: radius 20, zero Euler angles and translation (1, 2, 3) take the circle point
        /// (1, 0, 0) to (20, 0, 0) and then to (21, 2, 3).
        /// </summary>
        public void Update()
        {
            // 与算法的公式一致，先缩放、后旋转、再平移。
            Transform3DGroup group = new Transform3DGroup();
            var scaleMat = new ScaleTransform3D(Tool.Radius, Tool.Radius, 1);
            var rotateMat = BraviLio.Common.WPF.TransformUtility.MakeRotationTransformFromEuler(Tool.Pose.Euler.X, Tool.Pose.Euler.Y, Tool.Pose.Euler.Z);
            var translateMat = new TranslateTransform3D(Tool.Pose.Translation.X, Tool.Pose.Translation.Y, Tool.Pose.Translation.Z);
            group.Children.Add(scaleMat);
            group.Children.Add(rotateMat);
            group.Children.Add(translateMat);

            isSettingByCode = true;
            this.ModelTransform = group;
            isSettingByCode = false;
        }
    }
}
