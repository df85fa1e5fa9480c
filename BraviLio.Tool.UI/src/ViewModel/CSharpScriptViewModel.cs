/*
 * The view model behind a script editor. It holds the IScrpitTool being edited, a BuildResult
 * list, a two-entry run type list and a delete-button visibility. RunTypeIndex links the view to
 * the tool: the constructor reads DebugMode into it, and every later set writes DebugMode back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CSharpScriptViewModel : ObservableObject
    {
        private IScrpitTool Tool = null!;

        public ObservableCollection<BuildResult>? BuildResultList;

        /// <summary>
        /// The order matters here. Index 0 is the release entry and index 1 the debug entry,
        /// matching how RunTypeIndex maps to DebugMode.
        /// </summary>
        public List<string> RunTypeList = new()
        {
            LanguageManage.GetString("CSharpScript_Release"),
            LanguageManage.GetString("CSharpScript_Debug")
        };

        public CSharpScriptViewModel(IScrpitTool tool)
        {
            Tool = tool;
            // Assigning this runs the setter, which writes the same DebugMode value straight back
            // to the tool.
            RunTypeIndex = Tool.DebugMode ? 1 : 0;

            ButtonClickCommand = new RoutedCommand();
            BuildResultList = new ObservableCollection<BuildResult>();
            IsDeleteVisibile = Visibility.Visible;
        }
        public Visibility IsDeleteVisibile { get => GetProperty<Visibility>(); set => SetProperty(value); }

        public int RunTypeIndex
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // Only 0 turns debug mode off; any other index, such as 1 or -1, sets DebugMode to
                // true.
                if (value == 0)
                {
                    Tool.DebugMode = false;
                }
                else
                {
                    Tool.DebugMode = true;
                }
            }
        }

        public RoutedCommand ButtonClickCommand { get => GetProperty<RoutedCommand>(); set => SetProperty(value); }
    }

    /// <summary>
    /// One row of build output: a location and a message, either of which may be null.
    /// </summary>
    public class BuildResult
    {
        public string? Location { get; set; }
        public string? Message { get; set; }
    }
}
