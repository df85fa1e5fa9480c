/*
 * Exposes the A, B, C and D coefficients of the tool's two plane equations as bindable properties.
 * Each setter stores the value and writes it straight into the tool, and Update copies the tool's
 * current coefficients back into the properties. The constructor creates the three commands and
 * then calls Update so the properties start in step with the tool.
 */
using BraviLio.Common.WPF.Core;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Angle3dPlane3dPlane3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Angle3dPlane3dPlane3dTool Tool { get; set; }

        public Angle3dPlane3dPlane3dToolViewModel(Angle3dPlane3dPlane3dTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }

        /* PlaneA Equation */
        public double AA { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneA.A = value; } }
        public double AB { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneA.B = value; } }
        public double AC { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneA.C = value; } }
        public double AD { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneA.D = value; } }

        /* PlaneB Equation */
        public double BA { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneB.A = value; } }
        public double BB { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneB.B = value; } }
        public double BC { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneB.C = value; } }
        public double BD { get => GetProperty<double>(); set { SetProperty(value); Tool.PlaneB.D = value; } }

        /// <summary>
        /// Goes through the setters, so each value is also written back into the tool unchanged;
        /// call it after the tool's planes change elsewhere.
        /// </summary>
        public void Update()
        {
            /* PlaneA Equation */
            AA = Tool.PlaneA.A;
            AB = Tool.PlaneA.B;
            AC = Tool.PlaneA.C;
            AD = Tool.PlaneA.D;

            /* PlaneB Equation */
            BA = Tool.PlaneB.A;
            BB = Tool.PlaneB.B;
            BC = Tool.PlaneB.C;
            BD = Tool.PlaneB.D;
        }
    }
}
