/*
 * Builds a point material that draws through the CustomPointPass pass added by
 * CustomEffectsManager. The WPF material creates a CustomPointMaterialCore from its own settings,
 * and that core creates material variables bound to that pass.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Shaders;
using HelixToolkit.SharpDX.Core.Model;
using HelixToolkit.Wpf.SharpDX;
using SharpDX.Direct3D11;
using System.Windows;

namespace BraviLio.Tool.UI.ViewModel
{
     /// <summary>
     /// 自定义点云材料核心类，表示点云的材料属性。
     /// </summary>
    public class CustomPointMaterialCore : PointMaterialCore
    {
        public override MaterialVariable CreateMaterialVariables(IEffectsManager manager, IRenderTechnique technique)
        {
            // The pass name must equal the one registered in CustomEffectsManager.
            return new PointMaterialVariable(manager, technique, this, "CustomPointPass");
        }
    }

    /// <summary>
    /// 自定义点云材料类，用于表示点云的材料属性。
    /// </summary>
    public class CustomPointMaterial : PointMaterial
    {
        protected override MaterialCore OnCreateCore()
        {
            // Double-valued settings are narrowed to float for the core, so a FadingFarDistance of
            // 100.0 becomes 100f; Width and Height are fixed at 10 instead of being taken from the
            // material.
            return new CustomPointMaterialCore
            {
                Name = Name,
                PointColor = Color.ToColor4(),
                EnableDistanceFading = EnableDistanceFading,
                FadingNearDistance = (float)FadingNearDistance,
                FadingFarDistance = (float)FadingFarDistance,
                Width = 10f,
                Height = 10f,
                Figure = Figure,
                FigureRatio = (float)FigureRatio,
            };
        }

        protected override Freezable CreateInstanceCore() => new CustomPointMaterial() { Name = Name };
    }
}
