/*
 * Shows a point-to-point distance and angle over the input image. The overlay control reports
 * edits through DataChanged, which writes each new coordinate back into the tool's start or end
 * point. UpdateResultInfo pushes the tool's coordinates, angle and distance back into the overlay
 * and the info view model.
 */
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class DistancePointPointToolResultControl : ToolResultControl
    {
        private DistancePointPointTool Tool;
        private DistancePointPointToolResultViewModel _viewModel;
        private DistancePointPointToolResultInfoViewModel _infoViewModel = new DistancePointPointToolResultInfoViewModel();
        public DistancePointPointControl _distancePointPointControl = new DistancePointPointControl();

        public DistancePointPointToolResultControl(DistancePointPointTool tool) : base(tool)
        {
            Tool = tool;
            _viewModel = new DistancePointPointToolResultViewModel(tool);
            ShowImage(_viewModel, "MainImage", _distancePointPointControl);
            ShowInfo(_infoViewModel, "Distance", "Angle");
            _distancePointPointControl.DataChanged += DistancePointPointControl_DataChanged;
        }

        private void DistancePointPointControl_DataChanged(string name, object value)
        {
            // Only StartX, StartY, EndX and EndY are handled, and other names are ignored. The
            // value must be a boxed double, because the cast throws on any other type, such as a
            // boxed int.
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
            // There is no null check here, so StartPoint and EndPoint must exist before the first
            // update.
            _distancePointPointControl.Init(Tool.StartPoint.X, Tool.StartPoint.Y, Tool.EndPoint.X, Tool.EndPoint.Y);
            _distancePointPointControl.UpdateResult(Tool.Angle, Tool.Distance);
            _infoViewModel.Distance = Tool.Distance;
            _infoViewModel.Angle = Tool.Angle;
        }
    }
}
