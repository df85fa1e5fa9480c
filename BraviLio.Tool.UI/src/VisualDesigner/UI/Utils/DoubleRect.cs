/*
 * Holds a settable width and height as doubles, with no position or checks; any value, negative
 * included, is kept as given.
 */
using HelixToolkit.Wpf.SharpDX;
using SharpDX;
using System.Windows.Media.Media3D;

namespace BraviLio.Tool.UI.VisualDesigner.UI.Utils
{
    public class DoubleRect
    {
        public DoubleRect(double width,double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }
}
