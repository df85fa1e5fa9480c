/*
 * Backs the circle–circle result view with one bindable image. The constructor stores the tool
 * reference, but nothing in this class reads it.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using System.Windows.Media;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectCircleCircleToolResultViewModel : ObservableObject
    {
        IntersectCircleCircleTool Tool;
        public IntersectCircleCircleToolResultViewModel(IntersectCircleCircleTool tool)
        {
            Tool = tool;
        }
        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }
    }
}
