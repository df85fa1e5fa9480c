/*
 * Internal holder for a fitted cylinder's display values: three Euler angles, a translation, a
 * radius and a height. Each is a stored double with change notification and no link to any tool,
 * so a caller must copy each value in. The result view model builds its 3D transform from the same
 * kinds of tool values: Pose.Euler, Pose.Translation, Radius and Height.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    internal class Extract3dCylinderToolResultInfoViewModel:ObservableObject
    {
        public double EulerX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double EulerY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double EulerZ
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double TranslationX
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double TranslationY
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double TranslationZ
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double Radius
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double Height
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

    }
}
