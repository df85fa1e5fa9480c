/*
 * Presents a line tool's point and direction as six editable values. X, Y and Z write into the
 * tool's Pt, and VX, VY and VZ into its V, each right after the property store is updated. Update
 * copies Pt and V from the tool, so through the setters it also writes the same values back. The
 * constructor assigns Tool before Update because every setter depends on it.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Create3dLineTool Tool { get; }
        public Create3dLineToolViewModel(Create3dLineTool tool)
        {
            Tool = tool;
            // The three commands inherited from ObservableObjectAction receive new RoutedCommand
            // instances and no handlers here.
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();

            Update();
        }
        public void Update()
        {
            X = Tool.Pt.X;
            Y = Tool.Pt.Y;
            Z = Tool.Pt.Z;
            VX = Tool.V.X;
            VY = Tool.V.Y;
            VZ = Tool.V.Z;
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
                Tool.Pt.X = value;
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
                Tool.Pt.Y = value;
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
                Tool.Pt.Z = value;
            }
        }

        public double VX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                // V components are written exactly as typed, with no normalisation.
                // Create3dLineToolResultViewModel places its direction handle at Pt plus its
                // offset times V, so a VX of 2 puts that handle twice as far along X as a VX of 1.
                Tool.V.X = value;
            }
        }

        public double VY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.V.Y = value;
            }
        }

        public double VZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.V.Z = value;
            }
        }
    }

}
