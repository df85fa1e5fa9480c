/*
 * Exposes a setup helper tool's width and height coefficients to WPF bindings and writes each
 * change straight back into the tool. The depth render image, the two depth values, the image list
 * and the two routed commands live only in the view model.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Core.Base;

namespace BraviLio.Tool.UI.ViewModel
{
    public class SetupHelperToolViewModel:BaseToolItemPage
    {
        public SetupHelperToolViewModel(SetupHelperTool tool)
        {
            // The tool is stored before the coefficients are assigned, because their setters write
            // into it, so this copy also writes the same values back.
            _Tool = tool;

            WCoef = _Tool.WCoef;
            HCoef = _Tool.HCoef;
            
            // A new pair of commands is created for each instance, and no handlers are attached in
            // this class.
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();

        }
        private SetupHelperTool _Tool;
        public ObservableCollection<ImageInfo> ImageList = new ObservableCollection<ImageInfo>();
        public ImageSource DepthRenderImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

        public double WCoef
        {
            get => GetProperty<double>();
            set
            {
                _Tool.WCoef = value;
                SetProperty(value);
            }
        }
        public double HCoef
        {
            get => GetProperty<double>();
            set
            {
                _Tool.HCoef = value;
                SetProperty(value);
            }
        }
        public int CenterPlaneDepth
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }
        public int CenterDepth
        {
            get => GetProperty<int>();
            set => SetProperty(value);
        }


        public RoutedCommand AddCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }
        public RoutedCommand SubCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }

        
    }

}
