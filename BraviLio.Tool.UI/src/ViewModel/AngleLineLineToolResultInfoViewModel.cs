/*
 * Holds a single Angle value as a bindable property for display.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
	public class AngleLineLineToolResultInfoViewModel : ObservableObject
	{
		public double Angle { get => GetProperty<double>(); set => SetProperty(value); }
	}
}
