/*
 * Shows a CreateBoundingBoxTool as a box in a 3D view and as six bound numbers in a panel. The
 * result view model builds a unit cube once, then turns the tool's min and max corners into a
 * center translation and an extent scale. The transform setter converts any new transform back
 * into min and max on the tool and raises DataChanged. The panel view model copies the corners
 * into its properties on Update and writes each edit straight to the tool. An info view model
 * holds the six values for display, with no link to a tool.
 */
using System;
using System.Windows.Media.Media3D;
using HelixToolkit.SharpDX.Core  ;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core  ;
using BraviLio.Tool;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateBoundingBoxToolResultInfoViewModel:ObservableObject
    {
        public double MinX { get => GetProperty(() => MinX); set => SetProperty(value, () => MinX); }
        public double MinY { get => GetProperty(() => MinY); set => SetProperty(value, () => MinY); }
        public double MinZ { get => GetProperty(() => MinZ); set => SetProperty(value, () => MinZ); }
        public double MaxX { get => GetProperty(() => MaxX); set => SetProperty(value, () => MaxX); }
        public double MaxY { get => GetProperty(() => MaxY); set => SetProperty(value, () => MaxY); }
        public double MaxZ { get => GetProperty(() => MaxZ); set => SetProperty(value, () => MaxZ); }
        public CreateBoundingBoxToolResultInfoViewModel()
        {
        }
    }
    public class CreateBoundingBoxToolResultViewModel : GeometryBaseViewModel
    {
        private CreateBoundingBoxTool Tool;
        public MeshGeometry3D Model { get =>GetProperty(()=>Model) ?? throw new InvalidOperationException("Model shoudn't be null"); set => SetProperty(value,()=>Model); }

        /// <summary>
        /// The setter inverts Update: min is the center minus half the extent, and max is the
        /// center plus half. Center (2, 1, 3) with scale (4, 2, 6) gives min (0, 0, 0) and max (4,
        /// 2, 6).
        /// </summary>
        public Transform3D ModelTransform
        {
            get => GetProperty(() => ModelTransform) ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); set
            {
                SetProperty(value, () => ModelTransform);
                double x = value.Value.OffsetX;
                double y = value.Value.OffsetY;
                double z = value.Value.OffsetZ;
                (double width, double height, double depth) = TransformUtility.ExtractScaleFromTransform(value);
                Tool.MinBound.X = x - width / 2;
                Tool.MinBound.Y = y - height / 2;
                Tool.MinBound.Z = z - depth / 2;
                Tool.MaxBound.X = x + width / 2;
                Tool.MaxBound.Y = y + height / 2;
                Tool.MaxBound.Z = z + depth / 2;
                // Raised on every assignment, including the one Update makes, after all six bounds
                // are written.
                DataChanged?.Invoke();
            }
        }
        public CreateBoundingBoxToolResultViewModel(CreateBoundingBoxTool tool)
        {
            Tool = tool;
            Title = tool.Name;
            MeshBuilder mlb = new MeshBuilder();
            // The cube is 1 by 1 by 1 and centred on the origin, so scaling by the extents and
            // translating to the midpoint reproduces the tool's box exactly.
            mlb.AddBox(new SharpDX.Vector3(0, 0, 0), 1, 1, 1);
            var model = mlb.ToMeshGeometry3D();
            Model = model;
            Update();
        }
        public void Update()
        {
            Transform3DGroup transform3DGroup = new Transform3DGroup();
            // The midpoint of each axis becomes the translation, and max minus min becomes the
            // scale; min (0, 0, 0) and max (4, 2, 6) give center (2, 1, 3) and scale (4, 2, 6).
            var x = (Tool.MaxBound.X + Tool.MinBound.X)/2;
            var y = (Tool.MaxBound.Y + Tool.MinBound.Y)/2;
            var z = (Tool.MaxBound.Z + Tool.MinBound.Z)/2;
            TranslateTransform3D translateTransform3D = new TranslateTransform3D(x, y, z);
            ScaleTransform3D scaleTransform3D = new ScaleTransform3D(Tool.MaxBound.X - Tool.MinBound.X, Tool.MaxBound.Y - Tool.MinBound.Y, Tool.MaxBound.Z - Tool.MinBound.Z);
            // Scale is added before translation so the cube is resized about its own center before
            // it moves.
            transform3DGroup.Children.Add(scaleTransform3D);
            transform3DGroup.Children.Add(translateTransform3D);
            ModelTransform = transform3DGroup;
        }
    }
    public class CreateBoundingBoxToolViewModel : ObservableObjectAction ,IDataUpdate
    {
        private CreateBoundingBoxTool Tool;

        public CreateBoundingBoxToolViewModel(CreateBoundingBoxTool tool)
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }
        /// <summary>
        /// Each assignment runs the matching setter, which stores the value on the tool again.
        /// </summary>
        public void Update()
        {
            this.MinX = Tool.MinBound.X;
            this.MinY = Tool.MinBound.Y;
            this.MinZ = Tool.MinBound.Z;
            this.MaxX = Tool.MaxBound.X;
            this.MaxY = Tool.MaxBound.Y;
            this.MaxZ = Tool.MaxBound.Z;
        }
        public double MinX { get => GetProperty(() => MinX); set { SetProperty(value, () => MinX);Tool.MinBound.X = value; } }
        public double MinY { get => GetProperty(() => MinY); set { SetProperty(value, () => MinY); Tool.MinBound.Y = value; } }
        public double MinZ { get => GetProperty(() => MinZ); set { SetProperty(value, () => MinZ);Tool.MinBound.Z = value; } }
        public double MaxX { get => GetProperty(() => MaxX); set { SetProperty(value, () => MaxX); Tool.MaxBound.X = value; } }
        public double MaxY { get => GetProperty(() => MaxY); set { SetProperty(value, () => MaxY); Tool.MaxBound.Y = value; } }
        public double MaxZ { get => GetProperty(() => MaxZ); set { SetProperty(value, () => MaxZ); Tool.MaxBound.Z = value; } }

    }
}
