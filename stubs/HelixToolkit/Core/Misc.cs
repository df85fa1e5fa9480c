// Stand-in for assorted HelixToolkit.SharpDX.Core types the callers name: the MSAA level and
// point figure enums (no member is named by the callers), the Direct2D image format, the render
// context and hit results a viewport would give, and the line scene node.
namespace HelixToolkit.SharpDX.Core
{
    public enum MSAALevel
    {
    }

    public enum PointFigure
    {
    }

    public enum Direct2DImageFormat
    {
        R8G8B8A8_UNorm,
    }

    /// <summary>What a viewport renders with. No viewport renders here, so none is ever made.</summary>
    public class RenderContext
    {
        private RenderContext()
        {
        }

        public object? Camera { get; }
    }

    /// <summary>One model under a point of a viewport.</summary>
    public class HitTestResult
    {
        public object? ModelHit { get; set; }
    }
}

namespace HelixToolkit.SharpDX.Core.Model.Scene
{
    public class LineNode
    {
    }
}
