/*
 * Exposes the coefficients of the two planes as eight editable properties: AA to AD for PlaneA and
 * BA to BD for PlaneB. Each setter stores the value and writes it to the tool. Update copies the
 * tool into the properties, so it also writes the same values back.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dPlane3dPlane3dToolViewModel : ObservableObjectAction,IDataUpdate
    {
        private Intersect3dPlane3dPlane3dTool Tool;

        public Intersect3dPlane3dPlane3dToolViewModel(Intersect3dPlane3dPlane3dTool tool)
        {
            this.Tool = tool;
            AddCommand = new();
            SubCommand = new();
            ButtonClickCommand = new();
            Update();
        }


        public void Update()
        {
            // The coefficients pass through unchanged, and nothing normalises or checks them. For
            // example, entering 2, 0, 0, 4 for plane A stores exactly those four numbers in the
            // tool.
            AA = this.Tool.PlaneA.A;
            AB = this.Tool.PlaneA.B;
            AC = this.Tool.PlaneA.C;
            AD = this.Tool.PlaneA.D;

            BA = this.Tool.PlaneB.A;
            BB = this.Tool.PlaneB.B;
            BC = this.Tool.PlaneB.C;
            BD = this.Tool.PlaneB.D;
        }

        public double AA
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneA.A = value; }
        }

        public double AB
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneA.B = value; }
        }

        public double AC
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneA.C = value; }
        }
        public double AD
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneA.D = value; }
        }

        public double BA
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneB.A = value; }
        }

        public double BB
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneB.B = value; }
        }

        public double BC
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneB.C = value; }
        }
        public double BD
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); this.Tool.PlaneB.D = value; }
        }


    }

}
