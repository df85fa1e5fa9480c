// Stand-in for the HelixToolkit.SharpDX.Core effects manager and render techniques. Written from
// the callers: a manager keeps named techniques, a technique keeps the passes added to it. No
// shader is compiled and no device is created.
using HelixToolkit.SharpDX.Core.Shaders;

namespace HelixToolkit.SharpDX.Core
{
    public interface IEffectsManager : IDisposable
    {
        void DisposeAllResources();
    }

    public interface IRenderTechnique
    {
        void AddPass(ShaderPassDescription pass);
    }

    public class EffectsManager : IEffectsManager
    {
        private readonly Dictionary<string, RenderTechnique> techniques = new Dictionary<string, RenderTechnique>();

        /// <summary>The technique of that name; one is made on first request.</summary>
        public IRenderTechnique GetTechnique(string name)
        {
            if (!techniques.TryGetValue(name, out var technique))
            {
                technique = new RenderTechnique();
                techniques.Add(name, technique);
            }
            return technique;
        }

        public void DisposeAllResources() => techniques.Clear();

        public void Dispose()
        {
            DisposeAllResources();
            GC.SuppressFinalize(this);
        }

        private sealed class RenderTechnique : IRenderTechnique
        {
            private readonly List<ShaderPassDescription> passes = new List<ShaderPassDescription>();

            public void AddPass(ShaderPassDescription pass) => passes.Add(pass);
        }
    }

    public class DefaultEffectsManager : EffectsManager
    {
        public DefaultEffectsManager()
        {
        }
    }
}
