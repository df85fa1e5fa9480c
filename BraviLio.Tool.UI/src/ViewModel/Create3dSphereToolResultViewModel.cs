/*
 * Connects a Create3dSphereTool to a 3D sphere overlay and to an edit panel. The result view model
 * builds a unit sphere once, then sizes and places it with a scale-then-translate transform taken
 * from the tool's center and radius. Setting that transform writes the center and radius back to
 * the tool and raises DataChanged. The panel view model exposes the center and radius as bindable
 * numbers that write into the tool. A separate info view model only holds numbers for display.
 */
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF.Core;
using HelixToolkit.SharpDX.Core  ;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using System;
using BraviLio.Core  ;
using SharpDX;
using static HelixToolkit.Wpf.SharpDX.Media3DExtension;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dSphereToolResultInfoViewModel : ObservableObject
    {
        public double X { get => GetProperty(() => X); set => SetProperty(value, () => X); }
        public double Y { get => GetProperty(() => Y); set => SetProperty(value, () => Y); }
        public double Z { get => GetProperty(() => Z); set => SetProperty(value, () => Z); }
        public double Radius { get => GetProperty(() => Radius); set => SetProperty(value, () => Radius); }
        public Create3dSphereToolResultInfoViewModel()
        {
        }
    }

    public class Create3dSphereToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dSphereTool Tool;
        public MeshGeometry3D Model { get => GetProperty(() => Model) ?? throw new InvalidOperationException("Model shoudn't be null"); set => SetProperty(value, () => Model); }
        /// <summary>
        /// The setter takes the center from the matrix offsets and the radius from the X scale
        /// returned by SharpDX Decompose, so it assumes a uniform scale. For radius 2 at (1, 0, 0),
        /// the matrix has scale 2 and offset (1, 0, 0), which gives back the same values. Every
        /// assignment, including the one in UpdateSphere, writes to the tool and raises
        /// DataChanged.
        /// </summary>
        public Transform3D ModelTransform
        {
            get => GetProperty(() => ModelTransform) ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); set
            {
                SetProperty(value, () => ModelTransform);
                Tool.Center.X = value.Value.OffsetX;
                Tool.Center.Y = value.Value.OffsetY;
                Tool.Center.Z = value.Value.OffsetZ;
                Matrix tmp = value.ToMatrix();
                tmp.Decompose(out Vector3 scale, out SharpDX.Quaternion rotation, out Vector3 translation);
                Tool.Radius = scale.X;
                DataChanged?.Invoke();
            }
        }
        public Create3dSphereToolResultViewModel(Create3dSphereTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            MeshBuilder mlb = new MeshBuilder();
            // With radius 1 at the origin, the scale in UpdateSphere equals the tool radius
            // directly; 32 by 32 sets the tessellation.
            mlb.AddSphere(new Vector3(0, 0, 0), 1, 32, 32);
            var model = mlb.ToMeshGeometry3D();
            Model = model;
            UpdateSphere();
        }
        public void UpdateSphere()
        {
            Transform3DGroup transform3DGroup = new Transform3DGroup();
            TranslateTransform3D translateTransform3D = new TranslateTransform3D(Tool.Center.X, Tool.Center.Y, Tool.Center.Z);
            ScaleTransform3D scaleTransform3D = new ScaleTransform3D(Tool.Radius, Tool.Radius, Tool.Radius);
            transform3DGroup.Children.Add(scaleTransform3D);
            transform3DGroup.Children.Add(translateTransform3D);
            ModelTransform = transform3DGroup;
        }
    }
    public class Create3dSphereToolViewModel : ObservableObjectAction ,IDataUpdate
    {
        private Create3dSphereTool Tool;
        public Create3dSphereToolViewModel(Create3dSphereTool tool)
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }
        /// <summary>
        /// Without a tool, Update and every setter skip the tool, so the properties act as plain
        /// values, and no commands are created.
        /// </summary>
        public Create3dSphereToolViewModel()
        {
        }
        public void Update()
        {
            if (Tool is null)
                return;
            X = Tool.Center.X;
            Y = Tool.Center.Y;
            Z = Tool.Center.Z;
            Radius = Tool.Radius;
        }
        public double X { get => GetProperty(() => X); set { SetProperty(value, () => X); if (Tool is not null) Tool.Center.X = value; } }
        public double Y { get => GetProperty(() => Y); set { SetProperty(value, () => Y); if (Tool is not null) Tool.Center.Y = value; } }
        public double Z { get => GetProperty(() => Z); set { SetProperty(value, () => Z); if (Tool is not null) Tool.Center.Z = value; } }
        public double Radius { get => GetProperty(() => Radius); set { SetProperty(value, () => Radius); if (Tool is not null) Tool.Radius = value; } }

    }
}
