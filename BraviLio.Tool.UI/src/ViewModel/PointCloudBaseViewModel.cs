/*
 * Sets up the default 3D camera for point-cloud views on top of the shared Helix base view model.
 */
using HelixToolkit.SharpDX.Core;
using System.Windows;
using System.Windows.Controls;
using HelixToolkit.Wpf.SharpDX;
using System.Windows.Media.Media3D;
using BraviLio.Core;
using VM = BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.Common;
using HelixToolkit.SharpDX.Core.Shaders;
using SharpDX.Direct3D11;
using Stopwatch = System.Diagnostics.Stopwatch;
using BraviLio.Common.WPF.Core.Implementation;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 点云模型基类，继承自 HelixBaseViewModel，用于管理点云模型的数据和操作。
    /// </summary>
    public class PointCloudBaseViewModel : HelixBaseViewModel
    {
        public PointCloudBaseViewModel() : base()
        {
            // The camera sits 1000 units from the origin on the negative Z side and looks along
            // +Z. Position plus LookDirection is (0, 0, 1000), so the origin lies halfway along
            // the view vector.
            Camera.Position = new Point3D(0, 0, -1000);
            Camera.LookDirection = new Vector3D(0, 0, 2000);
            ZoomAroundMouseDownPoint = true;
        }
    }
}
