/*
 * Displays the angle from a start point to an end point over the input image. Edits in the overlay
 * write coordinates back into the tool through DataChanged, and UpdateResultInfo pushes the tool's
 * points and angle back into the overlay and the info panel.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class AnglePointPointToolResultControl : ToolResultControl
    {
        private AnglePointPointTool Tool;
        private AnglePointPointToolResultViewModel _viewModel;
        private AnglePointPointToolResultInfoViewModel _infoViewModel = new AnglePointPointToolResultInfoViewModel();
        public AnglePointPointControl _anglePointPointControl = new AnglePointPointControl();

        public AnglePointPointToolResultControl(AnglePointPointTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new AnglePointPointToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _anglePointPointControl);
            ShowInfo(_infoViewModel, "Angle");
            _anglePointPointControl.DataChanged += AnglePointPointControl_DataChanged;
        }

        private void AnglePointPointControl_DataChanged(string name, object value)
        {
            // The value is unboxed as double, so the overlay must send doubles. Any other name is
            // ignored, and each change edits one coordinate in place.
            if (name == "StartX") Tool.StartPoint.X = (double)value;
            else if (name == "StartY") Tool.StartPoint.Y = (double)value;
            else if (name == "EndX") Tool.EndPoint.X = (double)value;
            else if (name == "EndY") Tool.EndPoint.Y = (double)value;
        }

        public override void UpdateResultImage()
        {
            _viewModel.MainImage = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // The overlay is reset from the tool's current points before the angle is drawn on it.
            _anglePointPointControl.Init(Tool.StartPoint.X, Tool.StartPoint.Y, Tool.EndPoint.X, Tool.EndPoint.Y);
            _anglePointPointControl.UpdateResult(Tool.Angle);
            _infoViewModel.Angle = Tool.Angle;
        }
    }
}
