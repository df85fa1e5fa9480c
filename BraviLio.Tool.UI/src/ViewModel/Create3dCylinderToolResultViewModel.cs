/*
 * Shows a cylinder tool in 3D as a fixed unit cylinder mesh placed by one composed transform, and
 * keeps that transform in step with the tool in both directions. Update builds the transform from
 * the tool's radius, height, Euler angles and translation, and assigns it with isSettingByCode
 * raised, so the setter only stores it. Any other assignment to ModelTransform goes the other way:
 * the setter reads translation, scale and Euler angles out of the matrix, writes them into the
 * tool and raises DataChanged.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dCylinderToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dCylinderTool Tool { get; }
        /// <summary>
        /// True only while Update assigns ModelTransform. It tells the setter that the value came
        /// from the tool and must not be copied back or reported.
        /// </summary>
        private bool isSettingByCode = false;

        public MeshGeometry3D Model
        {
            get
            {
                return GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null"); ;
            }
            set
            {
                SetProperty<MeshGeometry3D>(value);
            }
        }

        public Transform3D ModelTransform
        {
            get
            {
                return GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); ;
            }
            set
            {
                SetProperty<Transform3D>(value);
                if (!isSettingByCode)
                {
                    Tool.Pose.Translation.X = value.Value.OffsetX;
                    Tool.Pose.Translation.Y = value.Value.OffsetY;
                    Tool.Pose.Translation.Z = value.Value.OffsetZ;

                    (var radius, var _, var height) = value.ExtractScaleFromTransform();
                    Tool.Radius = radius;
                    Tool.Height = height;

                    (var eulerX, var eulerY, var eulerZ) = value.ExtractEulerFromTransfrom();
                    Tool.Pose.Euler.X = eulerX;
                    Tool.Pose.Euler.Y = eulerY;
                    Tool.Pose.Euler.Z = eulerZ;

                    DataChanged?.Invoke();
                }
            }
        }

        public Create3dCylinderToolResultViewModel(Create3dCylinderTool tool)
        {
            Tool = tool;
            Title = Tool.Name;

            MeshBuilder meshBuilder = new MeshBuilder();
            // This is a unit cylinder along Z from -0.5 to 0.5 with radius 1, 100 divisions and
            // both ends capped, so scaling by (Radius, Radius, Height) gives the true size. For
            // example, radius 2 and height 5 span z from -2.5 to 2.5 before rotation.
            meshBuilder.AddCylinder(new SharpDX.Vector3(0, 0, -0.5f), new SharpDX.Vector3(0, 0, 0.5f), 1, 100, true, true);
            MeshGeometry3D meshGeometry3D = meshBuilder.ToMeshGeometry3D();
            Model = meshGeometry3D;

            Update();
        }
        public void Update()
        {
            Transform3DGroup transform3DGroup = new Transform3DGroup();
            // Transform3DGroup applies its children in order, so the mesh is scaled about its own
            // centre, then rotated, then moved. Any other order would also scale the rotated shape
            // or the offset.
            var scaleTransform = new ScaleTransform3D(Tool.Radius, Tool.Radius, Tool.Height);
            var rotationTransform = TransformUtility.MakeRotationTransformFromEuler(Tool.Pose.Euler.X, Tool.Pose.Euler.Y, Tool.Pose.Euler.Z);
            var translateTransform = new TranslateTransform3D(Tool.Pose.Translation.X, Tool.Pose.Translation.Y, Tool.Pose.Translation.Z);
            transform3DGroup.Children.Add(scaleTransform);
            transform3DGroup.Children.Add(rotationTransform);
            transform3DGroup.Children.Add(translateTransform);
            isSettingByCode = true;
            ModelTransform = transform3DGroup;
            isSettingByCode = false;
        }
    }
}
