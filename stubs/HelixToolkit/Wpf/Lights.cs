// Stand-in for the HelixToolkit.Wpf.SharpDX lights. Written from the callers (the studio's tool
// block page places one of each in its viewport): plain scene elements; they light nothing.
namespace HelixToolkit.Wpf.SharpDX
{
    public class AmbientLight3D : Element3D
    {
    }

    public class DirectionalLight3D : Element3D
    {
    }
}
