/*
 * Exposes a distance tool's point and oriented box as twelve bindable numbers: box rotation,
 * translation and size, plus the point. Setters store the value and write it straight into the
 * tool. The rotation setters first pass their value through Utility.ToRad, and Update reads the
 * tool's angles through Utility.ToDeg, so the bound angles are the ToDeg form of the stored ones.
 * Update runs in the constructor and refreshes every property from the tool.
 */
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dOrientedBoundingBox3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        Distance3dPoint3dOrientedBoundingBox3dTool Tool;

        
        public Distance3dPoint3dOrientedBoundingBox3dToolViewModel(Distance3dPoint3dOrientedBoundingBox3dTool tool)
        {
            this.Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }

        /// <summary>
        /// Each assignment also writes back through its setter. A rotation therefore makes a ToDeg
        /// then ToRad round trip and may come back changed by floating-point rounding.
        /// </summary>
        public void Update()
        {
            PointX = Tool.Point.X;
            PointY = Tool.Point.Y;
            PointZ = Tool.Point.Z;
            EulerX = Utility.ToDeg(Tool.OrientedBoundingBox.Pose.Euler.X);
            EulerY = Utility.ToDeg(Tool.OrientedBoundingBox.Pose.Euler.Y);
            EulerZ = Utility.ToDeg(Tool.OrientedBoundingBox.Pose.Euler.Z);
            TranslationX = Tool.OrientedBoundingBox.Pose.Translation.X;
            TranslationY = Tool.OrientedBoundingBox.Pose.Translation.Y;
            TranslationZ = Tool.OrientedBoundingBox.Pose.Translation.Z;
            SizeWidth = Tool.OrientedBoundingBox.Size.Width;
            SizeHeight = Tool.OrientedBoundingBox.Size.Height;
            SizeDepth = Tool.OrientedBoundingBox.Size.Depth;
        }

        /// <summary>
        /// Holds the angle in the form Update produced with ToDeg; a value typed here reaches the
        /// tool only after ToRad.
        /// </summary>
        public double EulerX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Pose.Euler.X = Utility.ToRad(value);
            }
        }
        public double EulerY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Pose.Euler.Y = Utility.ToRad(value);
            }
        }
        public double EulerZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Pose.Euler.Z = Utility.ToRad(value);
            }
        }
        /// <summary>
        /// The box centre, used by the result view as the last step of its transform.
        /// </summary>
        public double TranslationX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Pose.Translation.X = value;
            }
        }
        public double TranslationY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Pose.Translation.Y = value;
            }
        }
        public double TranslationZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Pose.Translation.Z = value;
            }
        }
        /// <summary>
        /// Sizes are written as given; nothing here rejects zero or negative values, which the
        /// result view uses as the scale of its unit cube.
        /// </summary>
        public double SizeWidth
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Size.Width = value;
            }
        }
        public double SizeHeight
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Size.Height = value;
            }
        }
        public double SizeDepth
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.OrientedBoundingBox.Size.Depth = value;
            }
        }
        public double PointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.X = value;
            }
        }
        public double PointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.Y = value;
            }
        }
        public double PointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.Point.Z = value;
            }
        }
    }
}
