/*
 * Shows the selected tool's result through BraviLio.Tool.UI's ResultControl, which picks the tool's result
 * view from DefaultResultControlFactory, and flips its DataUpdated after each run so the view
 * redraws.
 */
using BraviLio.Tool;
using BraviLio.Tool.UI;

namespace BraviLio.Studio.View
{
    public partial class ToolBlockControl
    {
        private ResultControl _resultControl;

        partial void ShowResult(ITool tool)
        {
            if (_resultControl == null)
            {
                _resultControl = new ResultControl();
            }
            if (!ResultGrid.Children.Contains(_resultControl))
            {
                ResultGrid.Children.Add(_resultControl);
            }
            _resultControl.Tool = tool;
        }

        partial void UpdateResult()
        {
            if (_resultControl != null)
            {
                _resultControl.DataUpdated = !_resultControl.DataUpdated;
            }
        }
    }
}
