/*
 * Holds a single double, Angle, kept through ObservableObject's GetProperty and SetProperty for
 * the two-line result display.
 */
using SharpDX;
using System.Windows;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF.Core;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Angle3dLine3dLine3dToolResultInfoViewModel : ObservableObject
    {
        public double Angle { get => GetProperty<double>(); set => SetProperty(value); } 
    }
}
