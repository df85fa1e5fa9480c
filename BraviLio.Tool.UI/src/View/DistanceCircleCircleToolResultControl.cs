/*
 * Shows a circle-to-circle distance over the input image, with both circles editable through the
 * overlay control. ShowImage gets no view model, so UpdateResultImage sets MainImage.Source
 * directly. UpdateResultInfo first reloads both circles into the overlay and then draws the
 * distance and its two closest points.
 */
using BraviLio.Tool.UI.Components;

namespace BraviLio.Tool.UI.View
{
    public class DistanceCircleCircleToolResultControl : ToolResultControl
    {
        private DistanceCircleCircleTool Tool;
        public DistanceCircleCircleControl _distanceCircleCircleControl = new DistanceCircleCircleControl();

        public DistanceCircleCircleToolResultControl(DistanceCircleCircleTool tool) : base(tool)
        {
            Tool = tool;
            ShowImage(null, null, _distanceCircleCircleControl, _distanceCircleCircleControl.CircleControlA, _distanceCircleCircleControl.CircleControlB);
            EditCircle(_distanceCircleCircleControl.CircleControlA, () => Tool.CircleA);
            EditCircle(_distanceCircleCircleControl.CircleControlB, () => Tool.CircleB);
        }

        public override void UpdateResultImage()
        {
            MainImage.Source = EditorImage(Tool.InputImage);
        }

        public override void UpdateResultInfo()
        {
            // Init and UpdateResult both need the two circles, so nothing is drawn until the tool
            // has both.
            if (Tool.CircleA == null || Tool.CircleB == null) return;
            _distanceCircleCircleControl.Init(Tool.CircleA, Tool.CircleB);
            _distanceCircleCircleControl.UpdateResult(Tool.Distance, Tool.PointOnCircleA, Tool.PointOnCircleB);
        }
    }
}
