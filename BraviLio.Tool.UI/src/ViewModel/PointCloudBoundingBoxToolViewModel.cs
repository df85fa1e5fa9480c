/*
 * Binds the X, Y and Z components of the tool's ConstraintPlaneNormal for two-way editing. The
 * constructor creates the three routed commands and calls Update to pull the current components.
 * Each setter writes its component straight back into the tool, so Update's own assignments write
 * the same values back once.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    internal class PointCloudBoundingBoxToolViewModel : BraviLio.Common.WPF.Core.ObservableObjectAction, BraviLio.Common.WPF.Core.IDataUpdate
    {
        PointCloudBoundingBoxTool _tool;
        public PointCloudBoundingBoxToolViewModel(PointCloudBoundingBoxTool tool)
        {
            _tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }

        /// <summary>
        /// Copies the normal one component at a time; each assignment goes through a setter that
        /// writes into the tool immediately.
        /// </summary>
        public void Update()
        {
            X = _tool.ConstraintPlaneNormal.X;
            Y = _tool.ConstraintPlaneNormal.Y;
            Z = _tool.ConstraintPlaneNormal.Z;
        }

        public double X
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                // Only this one component changes, and the value is stored exactly as entered.
                _tool.ConstraintPlaneNormal.X = value;
            }
        }

        public double Y
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                _tool.ConstraintPlaneNormal.Y = value;
            }
        }

        public double Z
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                _tool.ConstraintPlaneNormal.Z = value;
            }
        }
    }
}
