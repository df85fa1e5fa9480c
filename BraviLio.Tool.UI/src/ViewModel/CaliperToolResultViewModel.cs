/*
 * Keeps a CaliperTool reference for a result view and exposes one change-notifying image,
 * MainImage, which callers assign. The stored tool is not read anywhere in this class.
 */
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CaliperToolResultViewModel : ObservableObject
    {
        private CaliperTool Tool;

        public CaliperToolResultViewModel(CaliperTool tool)
        {
            Tool = tool;
        }

        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set
            {
                SetProperty(value);
            }
        }

    }

}
