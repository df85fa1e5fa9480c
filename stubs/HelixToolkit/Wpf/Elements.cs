// Stand-in for the HelixToolkit.Wpf.SharpDX scene elements. Written from the callers: plain
// FrameworkElements carrying the dependency properties the callers bind (geometry, material,
// transform, rendering switch, colour); they render nothing.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Geometry3D = HelixToolkit.SharpDX.Core.Geometry3D;
using HelixToolkit.SharpDX.Core;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class Element3D : FrameworkElement
    {
        public static readonly DependencyProperty IsRenderingProperty =
            DependencyProperty.Register(nameof(IsRendering), typeof(bool), typeof(Element3D), new PropertyMetadata(true));

        public static readonly DependencyProperty TransformProperty =
            DependencyProperty.Register(nameof(Transform), typeof(Transform3D), typeof(Element3D), new PropertyMetadata(Transform3D.Identity));

        public bool IsRendering
        {
            get => (bool)GetValue(IsRenderingProperty);
            set => SetValue(IsRenderingProperty, value);
        }

        public Transform3D Transform
        {
            get => (Transform3D)GetValue(TransformProperty);
            set => SetValue(TransformProperty, value);
        }
    }

    public abstract class GeometryModel3D : Element3D
    {
        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register(nameof(Geometry), typeof(Geometry3D), typeof(GeometryModel3D), new PropertyMetadata(null));

        public Geometry3D? Geometry
        {
            get => (Geometry3D?)GetValue(GeometryProperty);
            set => SetValue(GeometryProperty, value);
        }
    }

    public abstract class MaterialGeometryModel3D : GeometryModel3D
    {
        public static readonly DependencyProperty MaterialProperty =
            DependencyProperty.Register(nameof(Material), typeof(Material), typeof(MaterialGeometryModel3D), new PropertyMetadata(null));

        public Material? Material
        {
            get => (Material?)GetValue(MaterialProperty);
            set => SetValue(MaterialProperty, value);
        }
    }

    public class MeshGeometryModel3D : MaterialGeometryModel3D
    {
    }

    /// <summary>A mesh the user could drag; nothing is shown, so nothing is dragged.</summary>
    public class DraggableGeometryModel3D : MeshGeometryModel3D
    {
    }

    public class PointMaterialGeometryModel3D : MaterialGeometryModel3D
    {
    }

    public class LineGeometryModel3D : GeometryModel3D
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(nameof(Color), typeof(Color), typeof(LineGeometryModel3D), new PropertyMetadata(Colors.Black));

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Thickness and Smoothness are plain properties here, so a XAML binding on either fails.
        /// In HelixToolkit both are dependency properties.
        /// </summary>
        public double Thickness { get; set; } = 1;

        public double Smoothness { get; set; }
    }

    public class PointGeometryModel3D : GeometryModel3D
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(nameof(Color), typeof(Color), typeof(PointGeometryModel3D), new PropertyMetadata(Colors.Black));

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Size is a plain property here and cannot be a binding target. In HelixToolkit it is a
        /// dependency property.
        /// </summary>
        public Size Size { get; set; } = new Size(1, 1);

        public bool FixedSize { get; set; }
    }
}
