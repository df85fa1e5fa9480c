/*
 * Backs the line–line result view with one bindable image. The constructor stores the tool
 * reference, but nothing in this class reads it.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using System.Windows.Media;

namespace BraviLio.Tool.UI.ViewModel
{
    public class IntersectLineLineToolResultViewModel : ObservableObject
    {
        IntersectLineLineTool Tool;
        public IntersectLineLineToolResultViewModel(IntersectLineLineTool tool)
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
