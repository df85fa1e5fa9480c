/*
 * Extends the default effects manager with one extra point-rendering pass named CustomPointPass,
 * which CustomPointMaterialCore requests by that exact name, so the two strings must stay
 * identical.
 */
using HelixToolkit.Wpf.SharpDX;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Shaders;
using SharpDX.Direct3D11;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CustomEffectsManager : DefaultEffectsManager
    {
        public CustomEffectsManager() : base()
        {
            LoadCustomTechniqueDescriptions();
        }
        private void LoadCustomTechniqueDescriptions()
        {
            // GetTechnique runs only after the base constructor has finished; the added pass draws
            // points with alpha blending and a less-than depth test.
            var rpoint = GetTechnique("RenderPoints");
            rpoint.AddPass(new ShaderPassDescription("CustomPointPass")
            {
                ShaderList = new ShaderDescription[]
                {
                    DefaultVSShaderDescriptions.VSPoint,
                    DefaultPSShaderDescriptions.PSPoint
                },
                BlendStateDescription = DefaultBlendStateDescriptions.BSAlphaBlend,
                DepthStencilStateDescription = DefaultDepthStencilDescriptions.DSSDepthLess,
            });
        }
    }
}
