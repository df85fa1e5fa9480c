/*
 * Displays the angle between two 2D lines over the tool's input image: an overlay control draws
 * both lines and an arc, the lines can be edited on the image, and an info panel shows Angle.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class AngleLineLineToolResultControl : ToolResultControl
    {
        private AngleLineLineTool Tool;
        private AngleLineLineToolResultViewModel _viewModel;
        private AngleLineLineToolResultInfoViewModel _infoViewModel = new AngleLineLineToolResultInfoViewModel();
        public AngleLineLineControl _angleLineLineControl = new AngleLineLineControl();

        public AngleLineLineToolResultControl(AngleLineLineTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new AngleLineLineToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _angleLineLineControl, _angleLineLineControl.LineControlA, _angleLineLineControl.LineControlB, _angleLineLineControl._arcControl);
            ShowInfo(_infoViewModel, "Angle");
            // A lambda is passed, so each call reads whichever LineA the tool holds at that moment
            // rather than the line present during construction.
            EditLine(_angleLineLineControl.LineControlA, () => Tool.LineA);
            EditLine(_angleLineLineControl.LineControlB, () => Tool.LineB);
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Until both lines exist, the overlay and the angle keep their previous state.
            if (Tool.LineA == null || Tool.LineB == null) return;
            _angleLineLineControl.Init(Tool.LineA, Tool.LineB);
            _angleLineLineControl.UpdateResult(Tool.LineA, Tool.LineB, Tool.Angle);
            _infoViewModel.Angle = Tool.Angle;
        }
    }
}
