/*
 * Holds bindable display data for the parallel-line tool. The info view model carries X, Y and
 * Angle numbers and has no tool link. The result view model keeps the CreateLineParallelTool it
 * was built for and exposes a MainImage, which nothing in this file assigns.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateLineParallelToolResultInfoViewModel : ObservableObject
    {
        public double X { get => GetProperty(() => X); set => SetProperty(value, () => X); }
        public double Y { get => GetProperty(() => Y); set => SetProperty(value, () => Y); }
        public double Angle { get => GetProperty(() => Angle); set => SetProperty(value, () => Angle); }
        public CreateLineParallelToolResultInfoViewModel()
        {
        }
    }

    public class CreateLineParallelToolResultViewModel : ObservableObject
    {
        private CreateLineParallelTool Tool;
        public ImageSource MainImage { get => GetProperty(() => MainImage); set => SetProperty(value, () => MainImage); }
        public CreateLineParallelToolResultViewModel(CreateLineParallelTool tool)
        {
            this.Tool = tool;
        }
    }
}
