/*
 * The one place that knows which settings control a tool opens in, and the window it opens in:
 * the tool's own control where there is one, the script editor for a script tool and for a tool
 * block's own script. The window is built as SetupHelperWindow.BtnCameraSetting_Click builds the
 * camera's.
 */
using System.Windows;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public static class ToolSettings
    {
        /// <summary>
        /// The settings control of the tool, or null when it has none; item is the tool's row
        /// (MathExpressionToolControl edits its pins there).
        /// </summary>
        public static FrameworkElement CreateControl(ITool tool, TreeItem item)
        {
            switch (tool)
            {
                case ImageConvertTool imageConvertTool: return new ImageConvertToolControl(imageConvertTool);
                case MathExpressionTool mathExpressionTool: return new MathExpressionToolControl(mathExpressionTool, item);
                case CalibCheckerboardTool calibCheckerboardTool: return new CalibCheckerboardToolControl(calibCheckerboardTool);
                case SetupHelperTool setupHelperTool: return new SetupHelperToolControl(setupHelperTool);
                case CameraSourceTool cameraSourceTool: return new CameraSourceToolControl(cameraSourceTool);
                case IScrpitTool scriptTool:
                    var script = new CSharpScriptControl(scriptTool);
                    script.SetDeleteVisibile(scriptTool.SupportRemoveCode ? Visibility.Visible : Visibility.Collapsed);
                    return script;
                default: return null;
            }
        }

        /// <summary>
        /// Shows the tool's settings control in a modal window; false when the tool has none.
        /// </summary>
        public static bool ShowWindow(ITool tool, TreeItem item, Window owner)
        {
            var control = CreateControl(tool, item);
            if (control == null)
                return false;

            Window propertyWindow = new Window();
            propertyWindow.Width = ToolWindowSize.WindowWidth;
            propertyWindow.Height = ToolWindowSize.WindowHeight;
            propertyWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            propertyWindow.Content = control;
            // The toolbox names the block ToolBlockTool.
            propertyWindow.Title = LanguageManage.GetString((tool is ToolBlock ? "ToolBlockTool" : tool.GetType().Name) + "_Name");
            propertyWindow.Tag = tool.Identity;

            propertyWindow.Owner = owner;

            // The editor hands its text to the script only on Build; closing keeps the edits too.
            if (control is CSharpScriptControl script)
                propertyWindow.Closing += (sender, e) => script.UpdateCode();

            _ = propertyWindow.ShowDialog();
            return true;
        }
    }
}
