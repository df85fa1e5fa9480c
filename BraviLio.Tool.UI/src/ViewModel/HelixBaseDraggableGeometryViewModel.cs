/*
 * Describes a selectable mesh in a Helix SharpDX scene: geometry, transform, optional name and a
 * Phong material that signals selection.
 */
using System;

using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;

using System.Windows.Controls;
using System.Windows.Media.Media3D;

using BraviLio.Common.WPF.Core;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class HelixBaseDraggableGeometryViewModel: HelixBaseViewModel
    {
        public string Name { get; }
        /// <summary>
        /// Model, ModelTransform and Material throw InvalidOperationException if read while unset,
        /// so both constructors assign all three first; the two-argument form leaves Name null.
        /// </summary>
        public MeshGeometry3D Model
        {
            get => this.GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
            set => this.SetProperty(value);
        }

        public Transform3D ModelTransform
        {
            get => this.GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
            set => this.SetProperty(value);
        }

        /// <summary>
        /// The material is swapped before the flag is stored: red when selected, light gray
        /// otherwise.
        /// </summary>
        public bool IsSelected
        {
            get => this.GetProperty<bool>();
            set {
                if (value)
                {
                    Material = PhongMaterials.Red;
                }
                else
                {
                    Material = PhongMaterials.LightGray;
                }
                this.SetProperty(value); 
            }
        }
        public PhongMaterial Material
        {
            get => this.GetProperty<PhongMaterial>() ?? throw new InvalidOperationException("Material shoudn't be null");
            set => this.SetProperty(value);
        }

        public HelixBaseDraggableGeometryViewModel(MeshGeometry3D model, Transform3D modelTransform, string name)
        {
            Model = model;
            ModelTransform = modelTransform;
            Name = name;
            Material = PhongMaterials.LightGray;
        }

        public HelixBaseDraggableGeometryViewModel(MeshGeometry3D model, Transform3D modelTransform)
        {
            Model = model;
            ModelTransform = modelTransform;
            Material = PhongMaterials.LightGray;
        }
    }
}
