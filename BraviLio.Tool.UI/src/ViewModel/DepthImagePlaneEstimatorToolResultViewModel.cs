/*
 * Holds the result image for the plane estimator tool; the constructor keeps the tool it is given,
 * and MainImage is a bindable ImageSource assigned from outside this class.
 */
using System.Windows.Media;

using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthImagePlaneEstimatorToolResultViewModel : ObservableObject
    {
        DepthImagePlaneEstimatorTool Tool;

        public DepthImagePlaneEstimatorToolResultViewModel(DepthImagePlaneEstimatorTool tool)
        {
            Tool = tool;
        }

        public ImageSource MainImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty<ImageSource>(value); }
        }
    }
}
