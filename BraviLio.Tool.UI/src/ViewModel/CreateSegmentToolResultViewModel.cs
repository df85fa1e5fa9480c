/*
 * A result view model for a CreateSegmentTool. It keeps the tool passed in and exposes a bindable
 * MainImage that the constructor does not set.
 */
using System.Windows;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using static BraviLio.Common.WPF.TransformUtility;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateSegmentToolResultViewModel : ObservableObject
    {
        private CreateSegmentTool Tool = null!;

        public CreateSegmentToolResultViewModel(CreateSegmentTool tool)
        {
            Tool = tool;
        }

        public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
    }
}
