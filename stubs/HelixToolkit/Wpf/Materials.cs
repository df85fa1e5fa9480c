// Stand-in for the HelixToolkit.Wpf.SharpDX materials. Written from the callers: Freezables that
// carry the material settings; a material makes a core for the renderer, and there is none here.
using System.Windows;
using System.Windows.Media;
using global::SharpDX;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Model;

namespace HelixToolkit.Wpf.SharpDX
{
    public abstract class Material : Freezable
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>The renderer's side of this material; null when a material makes none.</summary>
        protected virtual MaterialCore? OnCreateCore() => null;
    }

    public class PhongMaterial : Material
    {
        public Color4 DiffuseColor { get; set; }

        protected override Freezable CreateInstanceCore() => new PhongMaterial();
    }

    /// <summary>Ready-made Phong materials; each read gives a new one.</summary>
    public static class PhongMaterials
    {
        public static PhongMaterial Red => new PhongMaterial { Name = "Red", DiffuseColor = new Color4(1f, 0f, 0f, 1f) };

        public static PhongMaterial LightGray => new PhongMaterial { Name = "LightGray", DiffuseColor = new Color4(211f / 255, 211f / 255, 211f / 255, 1f) };
    }

    public class PointMaterial : Material
    {
        public System.Windows.Media.Color Color { get; set; } = Colors.Black;

        public PointFigure Figure { get; set; }

        public double FigureRatio { get; set; }

        public bool EnableDistanceFading { get; set; }

        public double FadingNearDistance { get; set; }

        public double FadingFarDistance { get; set; }

        protected override MaterialCore? OnCreateCore()
        {
            return new PointMaterialCore
            {
                Name = Name,
                PointColor = Color.ToColor4(),
                Figure = Figure,
                FigureRatio = (float)FigureRatio,
                EnableDistanceFading = EnableDistanceFading,
                FadingNearDistance = (float)FadingNearDistance,
                FadingFarDistance = (float)FadingFarDistance,
            };
        }

        protected override Freezable CreateInstanceCore() => new PointMaterial();
    }
}
