// Stand-in for a HelixToolkit.Wpf.SharpDX enum that a caller names in a using alias only; no
// caller uses a member of it.
namespace HelixToolkit.Wpf.SharpDX
{
    public enum ChosenPlaneType
    {
    }
}
