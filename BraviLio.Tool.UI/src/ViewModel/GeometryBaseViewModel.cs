/*
 * Places the 3D camera at (50, 50, 50) looking along (-50, -50, -50), so it points at the origin.
 */
using System.Windows.Media.Media3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class GeometryBaseViewModel : HelixBaseViewModel
    {
        public GeometryBaseViewModel()
        {
            Camera.Position = new Point3D(50, 50, 50);
            Camera.LookDirection = new Vector3D(-50, -50, -50);
        }
    }

}
