/*
 * Shows a CreateOrientedBoundingBoxTool as a 3D box and lets edits to the box's transform flow
 * back into the tool. The mesh is a unit cube, and Update builds a scale, rotation and translation
 * transform from the tool's Size and Pose. Update assigns that transform while isSettingByCode is
 * set, so the setter does not write back. Any other assignment to ModelTransform splits the matrix
 * into translation, Euler angles and scale, stores them in the tool, and raises DataChanged.
 */
using System;
using System.Windows;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;

using HelixToolkit.SharpDX;
using HelixToolkit.SharpDX.Core;
using System.Windows.Media.Media3D;
using static System.Windows.Visibility;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateOrientedBoundingBoxToolResultViewModel : GeometryBaseViewModel
    {
        private CreateOrientedBoundingBoxTool Tool = null!;

        public CreateOrientedBoundingBoxToolResultViewModel(CreateOrientedBoundingBoxTool tool)
        {
            Tool = tool;

            Title = tool.Name;

            MeshBuilder meshBuilder = new();
            // This is a 1 by 1 by 1 box at the origin, so the scale transform alone sets the box
            // size: a scale of (2, 3, 4) gives a 2 by 3 by 4 box.
            meshBuilder.AddBox(new(), 1.0, 1.0, 1.0);
            Model = meshBuilder.ToMeshGeometry3D();

            // Update runs after Model is assigned, so the box has both a mesh and a transform once
            // construction ends.
            Update();
        }

        /// <summary>
        /// The getter throws if no mesh has been assigned; the constructor always assigns one
        /// first.
        /// </summary>
        public HelixToolkit.SharpDX.Core.MeshGeometry3D Model { get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null"); set => SetProperty(value); }

        private bool isSettingByCode = false;
        public Transform3D ModelTransform { get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); set { SetProperty(value);
                // During Update the tool already holds these values, so returning here skips
                // writing them back and raising DataChanged.
                if (isSettingByCode) { return; }

                // The offsets of the combined matrix give the translation.
                Tool.Pose.Translation.X = value.Value.OffsetX;
                Tool.Pose.Translation.Y = value.Value.OffsetY;
                Tool.Pose.Translation.Z = value.Value.OffsetZ;

                var (euler_x, euler_y, euler_z) = TransformUtility.ExtractEulerFromTransfrom(value);

                Tool.Pose.Euler.X = euler_x;
                Tool.Pose.Euler.Y = euler_y;
                Tool.Pose.Euler.Z = euler_z;

                // Scale is read back directly as size, which is correct only because the mesh is a
                // unit cube.
                var (scale_x, scale_y, scale_z) = TransformUtility.ExtractScaleFromTransform(value);

                Tool.Size.Width = scale_x;
                Tool.Size.Height = scale_y;
                Tool.Size.Depth = scale_z;

                // This is reached only for assignments made outside Update.
                DataChanged?.Invoke();
            }
        }

        public void Update()
        {
            var transformGroup = new Transform3DGroup();

            var transTrans = new TranslateTransform3D(Tool.Pose.Translation.X, Tool.Pose.Translation.Y, Tool.Pose.Translation.Z);
            var rotTrans = TransformUtility.MakeRotationTransformFromEuler(Tool.Pose.Euler.X, Tool.Pose.Euler.Y, Tool.Pose.Euler.Z);
            var scaleTrans = new ScaleTransform3D(Tool.Size.Width, Tool.Size.Height, Tool.Size.Depth);

            // The children apply in order: scale first, then rotation, then translation, so the
            // box is sized and turned about the origin before it is moved.
            transformGroup.Children.Add(scaleTrans);
            transformGroup.Children.Add(rotTrans);
            transformGroup.Children.Add(transTrans);
            isSettingByCode = true;
            ModelTransform = transformGroup;
            isSettingByCode = false;
        }
    }
}
