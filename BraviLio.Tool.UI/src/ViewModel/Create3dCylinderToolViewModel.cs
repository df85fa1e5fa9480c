/*
 * Exposes a cylinder tool's pose and size as editable values and writes every edit straight into
 * the tool. Update pulls the tool's Euler angles (through ToDeg), translation, radius and height
 * into the properties. Because each setter also writes back to the tool, Update itself reassigns
 * every tool value, with the angles going through a ToDeg and ToRad round trip. Angles therefore
 * live in the properties in ToDeg form and in the tool in ToRad form.
 */
using BraviLio.Common.WPF;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dCylinderToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Create3dCylinderTool Tool { get; }
        /// <summary>
        /// Tool must be assigned before Update runs, because every property setter that Update
        /// calls writes into Tool.
        /// </summary>
        public Create3dCylinderToolViewModel(Create3dCylinderTool tool)
        {
            Tool = tool;
            // The three commands inherited from ObservableObjectAction are given fresh
            // RoutedCommand instances; nothing in this class handles them.
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();

            Update();
        }

        public void Update()
        {
            EulerX = Tool.Pose.Euler.X.ToDeg();
            EulerY = Tool.Pose.Euler.Y.ToDeg();
            EulerZ = Tool.Pose.Euler.Z.ToDeg();
            TranslationX = Tool.Pose.Translation.X;
            TranslationY = Tool.Pose.Translation.Y;
            TranslationZ = Tool.Pose.Translation.Z;
            Radius = Tool.Radius;
            Height = Tool.Height;
        }

        public double EulerX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                // The property keeps the value as entered, while the tool receives it after ToRad.
                // Reading the property later returns the entered value, not a round-tripped one.
                Tool.Pose.Euler.X = value.ToRad();
            }
        }

        public double EulerY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pose.Euler.Y = value.ToRad();
            }
        }

        public double EulerZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pose.Euler.Z = value.ToRad();
            }
        }

        public double TranslationX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pose.Translation.X = value;
            }
        }

        public double TranslationY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pose.Translation.Y = value;
            }
        }

        public double TranslationZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Pose.Translation.Z = value;
            }
        }

        public double Radius
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Radius = value;
            }
        }

        public double Height
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                Tool.Height = value;
            }
        }
    }

}
