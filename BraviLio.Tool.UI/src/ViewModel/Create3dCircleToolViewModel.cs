/*
 * Two-way binding between editable fields and a 3D circle tool's pose and radius. Update copies
 * the tool's values into the properties. Each property setter stores its value and, when a tool is
 * attached, writes it straight back. Angles pass through Utility.ToDeg on the way out and
 * Utility.ToRad on the way in.
 */
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dCircleToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Null when the parameterless constructor is used; the setters then only store the value.
        /// </summary>
        Create3dCircleTool _tool;

        public Create3dCircleToolViewModel(Create3dCircleTool tool)
        {
            _tool = tool;
            // Each instance gets its own RoutedCommand objects for AddCommand, SubCommand and
            // ButtonClickCommand.
            base.AddCommand = new RoutedCommand();
            base.SubCommand = new RoutedCommand();
            base.ButtonClickCommand = new RoutedCommand();
            Update();
        }

        public Create3dCircleToolViewModel() { }

        /// <summary>
        /// Assigning each property runs its setter, so Update also writes every value back to the
        /// tool; the angles make a round trip through ToDeg and ToRad before the tool receives them
        /// again.
        /// </summary>
        public void Update()
        {
            if (_tool != null)
            {
                EulerX = Utility.ToDeg(_tool.Pose.Euler.X);
                EulerY = Utility.ToDeg(_tool.Pose.Euler.Y);
                EulerZ = Utility.ToDeg(_tool.Pose.Euler.Z);
                TranslationX = _tool.Pose.Translation.X;
                TranslationY = _tool.Pose.Translation.Y;
                TranslationZ = _tool.Pose.Translation.Z;
                Radius = _tool.Radius;
            }
        }

        public double EulerX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    // Entered angles go through Utility.ToRad before reaching the tool, so the
                    // property and the tool hold the angle in different forms.
                    _tool.Pose.Euler.X = Utility.ToRad(value);
                }
            }
        }

        public double EulerY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    _tool.Pose.Euler.Y = Utility.ToRad(value);
                }
            }
        }

        public double EulerZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    _tool.Pose.Euler.Z = Utility.ToRad(value);
                }
            }
        }

        public double TranslationX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    // Translation and radius values reach the tool unchanged.
                    _tool.Pose.Translation.X = value;
                }
            }
        }

        public double TranslationY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    _tool.Pose.Translation.Y = value;
                }
            }
        }

        public double TranslationZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    _tool.Pose.Translation.Z = value;
                }
            }
        }

        public double Radius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                if (_tool != null)
                {
                    _tool.Radius = value;
                }
            }
        }
    }
}
