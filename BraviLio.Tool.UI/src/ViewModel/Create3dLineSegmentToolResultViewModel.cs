/*
 * Shows a line segment tool in 3D as two sphere handles with the line between them, and feeds
 * handle moves back into the tool. Each handle's transform setter copies only the translation
 * offsets into Pt1 or Pt2, rebuilds the line from the tool's two points and raises DataChanged.
 * Update places both handles from the tool through those same setters, so it also writes the
 * tool's own values back and raises DataChanged twice.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using SharpDX;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dLineSegmentToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dLineSegmentTool Tool { get; }
        public LineGeometry3D LineModel
        {
            get
            {
                return GetProperty<LineGeometry3D>() ?? throw new System.InvalidOperationException("LineModel shoudn't be null");
            }
            set
            {
                SetProperty<LineGeometry3D>(value);
            }
        }
        
        public MeshGeometry3D StartPointModel
        {
            get
            {
                return GetProperty<MeshGeometry3D>() ?? throw new System.InvalidOperationException("StartPointModel shoudn't be null");
            }
            set
            {
                SetProperty<MeshGeometry3D>(value);
            }
        }

        public Transform3D StartPointTransform
        {
            get
            {
                return GetProperty<Transform3D>() ?? throw new InvalidOperationException("StartPointTransform shoudn't be null"); ;
            }
            set
            {
                SetProperty<Transform3D>(value);
                
                // Only the matrix offsets are read. Any rotation or scale in the assigned
                // transform changes how the sphere is drawn but has no effect on Pt1.
                Tool.Pt1.X = value.Value.OffsetX;
                Tool.Pt1.Y = value.Value.OffsetY;
                Tool.Pt1.Z = value.Value.OffsetZ;

                // The line has to be rebuilt here because LineModel is a separate geometry, not
                // derived from the handle transforms.
                UpdateLine();

                DataChanged?.Invoke();
            }
        }
        public MeshGeometry3D EndPointModel 
        { 
            get
            {
                return GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("EndPointModel shoudn't be null"); ;
            }
            set
            {
                SetProperty<MeshGeometry3D>(value);
            }
        }
        public Transform3D EndPointTransform 
        {
            get
            {
                return GetProperty<Transform3D>() ?? throw new InvalidOperationException("EndPointTransform shoudn't be null"); ;
            }
            set
            {
                SetProperty<Transform3D>(value);
                Tool.Pt2.X = value.Value.OffsetX;
                Tool.Pt2.Y = value.Value.OffsetY;
                Tool.Pt2.Z = value.Value.OffsetZ;

                UpdateLine();

                DataChanged?.Invoke();
            }
        }

        public Create3dLineSegmentToolResultViewModel(Create3dLineSegmentTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            MeshBuilder meshBuilder = new MeshBuilder();
            // A single sphere of radius 0.5 at the origin serves as both handle meshes. The same
            // instance is assigned twice, and each handle is placed only by its transform.
            meshBuilder.AddSphere(Vector3.Zero, 0.5);
            MeshGeometry3D meshGeometry3D = meshBuilder.ToMeshGeometry3D();
            StartPointModel = meshGeometry3D;
            EndPointModel = meshGeometry3D;

            Update();
        }
        public void Update()
        {
            StartPointTransform = new TranslateTransform3D(Tool.Pt1.X, Tool.Pt1.Y, Tool.Pt1.Z);
            EndPointTransform = new TranslateTransform3D(Tool.Pt2.X, Tool.Pt2.Y, Tool.Pt2.Z);
            // Both setters above have already rebuilt the line, so this third rebuild draws the
            // same Pt1-to-Pt2 segment again.
            UpdateLine();
        }


        private void UpdateLine()
        {
            var meshBuilder = new LineBuilder();

            // The double coordinates are narrowed to float for the line vertices. Large or very
            // precise values therefore lose digits in the drawn line, while the tool keeps the
            // doubles.
            var start = new Vector3((float)Tool.Pt1.X, (float)Tool.Pt1.Y, (float)Tool.Pt1.Z);
            var end = new Vector3((float)Tool.Pt2.X, (float)Tool.Pt2.Y, (float)Tool.Pt2.Z);

            meshBuilder.AddLine(start, end);

            LineModel = meshBuilder.ToLineGeometry3D();
        }
    }

}
