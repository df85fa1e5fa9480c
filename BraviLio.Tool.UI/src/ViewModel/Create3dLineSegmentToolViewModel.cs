/*
 * Presents the two endpoints of a line segment tool as six editable coordinates, with each setter
 * writing its value into the matching component of Pt1 or Pt2. Update copies the tool's points
 * into the properties and, through those setters, writes the same values back into the tool. Tool
 * has to be set before Update runs, which is why the constructor assigns it first.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dLineSegmentToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Create3dLineSegmentTool Tool { get; }

        public Create3dLineSegmentToolViewModel(Create3dLineSegmentTool tool)
        {
            Tool = tool;
            // Each of the three commands inherited from ObservableObjectAction gets its own new
            // RoutedCommand; this class attaches no handlers to them.
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }
        public void Update()
        {
            StartX = Tool.Pt1.X;
            StartY = Tool.Pt1.Y;
            StartZ = Tool.Pt1.Z;
            EndX = Tool.Pt2.X;
            EndY = Tool.Pt2.Y;
            EndZ = Tool.Pt2.Z;
        }
        public double StartX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                // Setting a Start value changes only the tool's Pt1.
                // Create3dLineSegmentToolResultViewModel reads Pt1 again only in its Update, so
                // its drawn handle keeps the old position until that runs.
                Tool.Pt1.X = value;
            }
        }

        public double StartY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pt1.Y = value;
            }
        }

        public double StartZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pt1.Z = value;
            }
        }

        public double EndX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pt2.X = value;
            }
        }

        public double EndY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pt2.Y = value;
            }
        }

        public double EndZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pt2.Z = value;
            }
        }

    }

}
