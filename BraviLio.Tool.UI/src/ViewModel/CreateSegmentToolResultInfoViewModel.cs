/*
 * Holds bindable start and end coordinates of a segment result. Each setter only stores the value
 * and raises change notification.
 */
using System.Windows;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using static BraviLio.Common.WPF.TransformUtility;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateSegmentToolResultInfoViewModel : ObservableObject
    {
        public double StartX { get => GetProperty<double>(); set => SetProperty(value); }
        public double StartY { get => GetProperty<double>(); set => SetProperty(value); }
        public double EndX { get => GetProperty<double>(); set => SetProperty(value); }
        public double EndY { get => GetProperty<double>(); set => SetProperty(value); }
    }
}
