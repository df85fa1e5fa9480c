/*
 * A settings view model for a CSharpScriptTool. It holds the tool reference and two TreeItem
 * collections for output and input pins, both empty after construction.
 */
using System.Collections.ObjectModel;
using System.Windows;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CSharpScriptToolViewModel : ObservableObject
    {
        /// <summary>
        /// These are public fields, so bindings see item changes but not reassignment of the field.
        /// </summary>
        public ObservableCollection<TreeItem> OutPutPins = new ObservableCollection<TreeItem>();
        public ObservableCollection<TreeItem> InPutPins = new ObservableCollection<TreeItem>();

        private CSharpScriptTool cSharpScriptTool;

        public CSharpScriptToolViewModel(CSharpScriptTool tool)
        {
            cSharpScriptTool = tool;
        }
    }
}
