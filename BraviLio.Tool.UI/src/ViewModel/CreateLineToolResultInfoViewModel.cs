/*
 * Holds bindable X, Y and Angle values for showing a line tool's result. Each setter only stores
 * the value and notifies, without touching any tool.
 */
using System.Windows;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using static BraviLio.Common.WPF.TransformUtility;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateLineToolResultInfoViewModel : ObservableObject
    {
        public double X { get => GetProperty<double>(); set => SetProperty(value); }
        public double Y { get => GetProperty<double>(); set => SetProperty(value); }
        public double Angle { get => GetProperty<double>(); set => SetProperty(value); }
    }
}
