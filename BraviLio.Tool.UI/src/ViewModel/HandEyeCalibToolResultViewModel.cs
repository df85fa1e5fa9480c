/*
 * Holds the main image of a hand-eye calibration result as a bindable property, together with the
 * tool it was created for.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class HandEyeCalibToolResultViewModel : ObservableObject
    {
        HandEyeCalibTool Tool;

        public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty<ImageSource>(value); }

        public HandEyeCalibToolResultViewModel(HandEyeCalibTool tool)
        {
            this.Tool = tool;
        }
    }
}
