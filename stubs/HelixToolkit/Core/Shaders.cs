// Stand-in for the HelixToolkit.SharpDX.Core.Shaders descriptions. Written from the callers:
// named descriptions of shaders and passes; nothing is compiled.
using SharpDX.Direct3D11;

namespace HelixToolkit.SharpDX.Core.Shaders
{
    public class ShaderDescription
    {
        /// <summary>
        /// This stub keeps only a name. HelixToolkit's shader description also carries the shader
        /// stage and its byte code, so nothing made from this one can be compiled or bound.
        /// </summary>
        public ShaderDescription(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ShaderPassDescription
    {
        public ShaderPassDescription(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ShaderDescription[] ShaderList { get; set; } = Array.Empty<ShaderDescription>();

        public BlendStateDescription BlendStateDescription { get; set; }

        public DepthStencilStateDescription DepthStencilStateDescription { get; set; }
    }

    public static class DefaultVSShaderDescriptions
    {
        public static readonly ShaderDescription VSPoint = new ShaderDescription("VSPoint");
    }

    public static class DefaultPSShaderDescriptions
    {
        public static readonly ShaderDescription PSPoint = new ShaderDescription("PSPoint");
    }

    public static class DefaultBlendStateDescriptions
    {
        /// <summary>Source over destination, weighted by the source alpha.</summary>
        public static BlendStateDescription BSAlphaBlend
        {
            get
            {
                var description = new BlendStateDescription();
                description.RenderTarget[0] = new RenderTargetBlendDescription
                {
                    IsBlendEnabled = true,
                    SourceBlend = BlendOption.SourceAlpha,
                    DestinationBlend = BlendOption.InverseSourceAlpha,
                    BlendOperation = BlendOperation.Add,
                    SourceAlphaBlend = BlendOption.One,
                    DestinationAlphaBlend = BlendOption.InverseSourceAlpha,
                    AlphaBlendOperation = BlendOperation.Add,
                    RenderTargetWriteMask = ColorWriteMaskFlags.All,
                };
                return description;
            }
        }
    }

    public static class DefaultDepthStencilDescriptions
    {
        /// <summary>Depth test on, nearer wins, depth written; no stencil.</summary>
        public static DepthStencilStateDescription DSSDepthLess => new DepthStencilStateDescription
        {
            IsDepthEnabled = true,
            DepthWriteMask = DepthWriteMask.All,
            DepthComparison = Comparison.Less,
            IsStencilEnabled = false,
        };
    }
}
