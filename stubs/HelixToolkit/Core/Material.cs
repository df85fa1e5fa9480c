// Stand-in for the HelixToolkit.SharpDX.Core.Model material cores and material variables.
// Written from the callers: a point material core carries the point settings; a material
// variable is what a core would hand the renderer, and there is no renderer here.
using SharpDX;

namespace HelixToolkit.SharpDX.Core.Model
{
    public abstract class MaterialCore
    {
        public string Name { get; set; } = string.Empty;

        public abstract MaterialVariable CreateMaterialVariables(IEffectsManager manager, IRenderTechnique technique);
    }

    public class PointMaterialCore : MaterialCore
    {
        public Color4 PointColor { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public PointFigure Figure { get; set; }

        public float FigureRatio { get; set; }

        public bool EnableDistanceFading { get; set; }

        public float FadingNearDistance { get; set; }

        public float FadingFarDistance { get; set; }

        /// <summary>Points drawn with the technique's own point pass.</summary>
        public override MaterialVariable CreateMaterialVariables(IEffectsManager manager, IRenderTechnique technique)
        {
            return new PointMaterialVariable(manager, technique, this);
        }
    }

    public abstract class MaterialVariable
    {
        protected MaterialVariable(IEffectsManager manager, IRenderTechnique technique)
        {
        }
    }

    public class PointMaterialVariable : MaterialVariable
    {
        /// <param name="passName">The pass of <paramref name="technique"/> that draws the points;
        /// null for the technique's own point pass.</param>
        public PointMaterialVariable(IEffectsManager manager, IRenderTechnique technique, PointMaterialCore material, string? passName = null)
            : base(manager, technique)
        {
        }
    }
}
