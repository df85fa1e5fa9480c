/*
 * Shows a plane tool in 3D as a unit square scaled to the tool's preview size and posed from its
 * A, B, C and D values, and feeds edits of that pose back into the tool. Update builds the scale,
 * rotation and translation and assigns the group with isSettingByCode raised, so the setter only
 * stores it. Any other assignment takes width and height from the transform's scale, derives A to
 * D with MakePlaneFromTransform, writes them into the tool, raises DataChanged and then calls
 * Update.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dPlaneToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dPlaneTool Tool { get; }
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
                    (var width, var height, var _) = value.ExtractScaleFromTransform();

                    Tool.PreviewSize.Width = width;
                    Tool.PreviewSize.Height = height;

                    var plane = TransformUtility.MakePlaneFromTransform(value);
                    Tool.A = plane.A;
                    Tool.B = plane.B;
                    Tool.C = plane.C;
                    Tool.D = plane.D;
                    
                    DataChanged?.Invoke();
                    // Update replaces the transform just stored with one rebuilt from the tool, so
                    // the model shows only what the size and A, B, C, D express. DataChanged has
                    // already fired while ModelTransform still held the assigned value.
                    Update();
                }
            }
        }

        public Create3dPlaneToolResultViewModel(Create3dPlaneTool tool)
        {
            Tool = tool;
            MeshBuilder meshBuilder = new MeshBuilder();
            // A square of side 1 centred on the origin in the z = 0 plane, so scaling by (Width,
            // Height, 1) gives exactly those side lengths.
            SharpDX.Vector3 vector31 = new SharpDX.Vector3(-0.5f, -0.5f, 0);
            SharpDX.Vector3 vector32 = new SharpDX.Vector3(0.5f, -0.5f, 0);
            SharpDX.Vector3 vector33 = new SharpDX.Vector3(0.5f, 0.5f, 0);
            SharpDX.Vector3 vector34 = new SharpDX.Vector3(-0.5f, 0.5f, 0);
            meshBuilder.AddTriangle(vector34, vector32, vector31);
            meshBuilder.AddTriangle(vector33, vector32, vector34);

            Model = meshBuilder.ToMeshGeometry3D();

            Update();
        }

        public void Update()
        {
            var scaleTransform = new ScaleTransform3D(Tool.PreviewSize.Width, Tool.PreviewSize.Height, 1);
            var rotationTransform = TransformUtility.MakeRotationTransformFromPlane(Tool.A, Tool.B, Tool.C);
            var translationTransform = TransformUtility.MakeTranslationTransformFromPlane(Tool.A, Tool.B, Tool.C, Tool.D);
            Transform3DGroup transform3DGroup = new Transform3DGroup();
            transform3DGroup.Children.Add(scaleTransform);
            transform3DGroup.Children.Add(rotationTransform);
            transform3DGroup.Children.Add(translationTransform);
            
            isSettingByCode = true;
            ModelTransform = transform3DGroup;
            isSettingByCode = false;
        }

    }

}
