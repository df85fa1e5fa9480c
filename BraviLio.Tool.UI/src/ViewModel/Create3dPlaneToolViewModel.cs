/*
 * Presents a plane tool's A, B, C and D as four editable values, each setter storing the value and
 * then copying it into the matching tool field. Update reads all four from the tool and, through
 * the same setters, writes them straight back. The constructor assigns Tool before Update because
 * the setters need it.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dPlaneToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Create3dPlaneTool Tool { get; }

        public Create3dPlaneToolViewModel(Create3dPlaneTool tool)
        {
            Tool = tool;
            // The inherited AddCommand, SubCommand and ButtonClickCommand get new RoutedCommand
            // instances; no handlers are attached in this class.
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }
        public void Update()
        {
            A = Tool.A;
            B = Tool.B;
            C = Tool.C;
            D = Tool.D;
        }
        public double A
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.A = value;
            }
        }

        public double B
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.B = value;
            }
        }

        public double C
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.C = value;
            }
        }

        public double D
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.D = value;
            }
        }

    }

}
