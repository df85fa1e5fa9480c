/*
 * Mirrors a save tool's file path for binding. Update pulls the path from the tool, and the setter
 * pushes any edit straight back into it.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using System.Windows.Input;
using BraviLio;


namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudSaveToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private PointCloudSaveTool _tool;

        /// <summary>
        /// Each assignment, including the one Update makes, also writes the value to
        /// _tool.FilePath.
        /// </summary>
        public string FilePath { get => GetProperty<string>(); set { SetProperty(value);  _tool.FilePath = value; } }

        public PointCloudSaveToolViewModel(PointCloudSaveTool tool)
        {
            _tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }
        public void Update()
        {
            FilePath = _tool.FilePath;
        }
    }
}
