using HelixToolkit.SharpDX.Core.Model;
using HelixToolkit.SharpDX.Core;

/// <summary>
/// Custom point material core for rendering points with custom technique
/// </summary>
public class CustomPointMaterialCore : PointMaterialCore
{
    /// <summary>
    /// Creates the material variables.
    /// </summary>
    /// <param name="manager">The manager.</param>
    /// <param name="technique">The technique.</param>
    /// <returns></returns>
    public override MaterialVariable CreateMaterialVariables(IEffectsManager manager, IRenderTechnique technique)
    {
        return new PointMaterialVariable(manager, technique, this, "CustomPointPass");
    }
}
