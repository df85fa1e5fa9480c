/*
 * A bindable read-out of an oriented bounding box: three Euler angles, three translation
 * components, and a width, height and depth. These are grouped the same way as the tool's Pose and
 * Size, and each setter only stores the value and notifies.
 */
using System.Windows;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using static BraviLio.Common.WPF.TransformUtility;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateOrientedBoundingBoxToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// No unit conversion happens here; each value is shown exactly as the caller assigns it.
        /// </summary>
        public double EulerX { get => GetProperty<double>(); set => SetProperty(value); }
        public double EulerY { get => GetProperty<double>(); set => SetProperty(value); }
        public double EulerZ { get => GetProperty<double>(); set => SetProperty(value); }

        public double TranslationX { get => GetProperty<double>(); set => SetProperty(value); }
        public double TranslationY { get => GetProperty<double>(); set => SetProperty(value); }
        public double TranslationZ { get => GetProperty<double>(); set => SetProperty(value); }

        public double SizeWidth { get => GetProperty<double>(); set => SetProperty(value); }
        public double SizeHeight { get => GetProperty<double>(); set => SetProperty(value); }
        public double SizeDepth { get => GetProperty<double>(); set => SetProperty(value); }
    }
}
