// Stand-in for three HelixToolkit.Wpf.SharpDX namespaces that callers import without using any
// type from them. A namespace exists only where a type is declared, so each holds one internal
// empty class; nothing outside this assembly can see it.
namespace HelixToolkit.Wpf.SharpDX.Model.Scene
{
    internal static class NamespaceMarker
    {
    }
}

namespace HelixToolkit.Wpf.SharpDX.Controls
{
    internal static class NamespaceMarker
    {
    }
}

namespace HelixToolkit.Wpf.SharpDX.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
