/*
 * Hosts a script editor tied to an IScrpitTool, so the user can edit, build and read the
 * diagnostics of its code, and shows an immediate panel that is either auto-hidden or pinned. The
 * constructor builds the view model from the tool, binds the lists and sends the view model's
 * ButtonClickCommand to one handler that picks the action by its string parameter. The editor text
 * is taken from the tool once the control has loaded. It is written back to Tool.Code before each
 * build and on UpdateCode. MainToolBoxAutoHideFlag is shared state that decides the grid row,
 * alignment and splitter the immediate panel uses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// Interaction logic for CSharpScriptControl.xaml
    /// </summary>
    public partial class CSharpScriptControl : UserControl
    {
        /// <summary>
        /// main grid row 顯示控制
        /// </summary>
        bool MainToolBoxAutoHideFlag = true;

        /// <summary>
        /// Created from Tool in the constructor and also used as the DataContext, so the bindings
        /// and the build result list share this one instance.
        /// </summary>
        CSharpScriptViewModel _viewModel;

        /// <summary>
        /// The tool whose Code, DebugMode, build and removal this control drives; it is set once in
        /// the constructor.
        /// </summary>
        IScrpitTool Tool;

        public CSharpScriptControl(IScrpitTool tool)
        {
            InitializeComponent();
            this.Tool = tool;
            _viewModel = new CSharpScriptViewModel(this.Tool);

            DataContext = _viewModel;
            RunType_Combobox.ItemsSource = _viewModel.RunTypeList;
            Immediate_ListView.ItemsSource = _viewModel.BuildResultList;
            // When ButtonClickCommand runs under this control it reaches ButtonClickHandler, which
            // reads the command parameter to choose the action.
            CommandBindings.Add(new CommandBinding(_viewModel.ButtonClickCommand, ButtonClickHandler));

            // Setting up the editor waits until the control is loaded and its named parts are
            // ready.
            this.Loaded += CSharpScriptControl_Loaded;
        }

        private void CSharpScriptControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Text is set through OnLoadedAction, not directly. Code already stored on the tool
            // takes priority, and generated code is used only when Tool.Code is null or empty.
            roslynPadControl.OnLoadedAction = () =>
            {
                if (!string.IsNullOrEmpty(Tool.Code))
                    roslynPadControl.Text = Tool.Code;
                else
                    roslynPadControl.Text = Tool.GenerateScriptCode();
            };
        }

        private void ButtonClickHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // If the parameter is not a string, name is null; nothing matches it, so no action
            // runs. Unknown strings are ignored the same way.
            var name = e.Parameter as string;
            switch (name)
            {
                case "Immediate":   //即時視窗顯示切換
                    ImmediateClick();
                    break;
                case "AddOrDelete":
                    AddAssembly();
                    break;
                case "DeleteFromTool":
                    DeleteFromTool();
                    break;
                case "BulidOrDebug":
                    Bulid();
                    break;
            }
        }

        /// <summary>
        /// 刪除Tool
        /// </summary>
        private void DeleteFromTool()
        {
            // Only Yes goes ahead. No, Cancel and closing the box all leave the code and the
            // window as they are.
            if (MessageBox.Show(LanguageManage.GetString("CSharpScript_DeleteFromTool_Message"),
                LanguageManage.GetString("CSharpScript_DeleteFromTool_Title"),
                 MessageBoxButton.YesNoCancel).Equals(MessageBoxResult.Yes))
            {
                this.Tool.RemoveCode();
                this.roslynPadControl.Text = "";
                // The code is removed and the editor cleared before the hosting window closes.
                Window.GetWindow(this).Close();
            }
        }

        /// <summary>
        /// 刪除C#Script Visibile
        /// </summary>
        public void SetDeleteVisibile(Visibility value = Visibility.Collapsed)
        {
            // Calling it without an argument uses Collapsed, which hides the delete option.
            _viewModel.IsDeleteVisibile = value;
        }

        /// <summary>
        ///  使用Assemany
        /// </summary>
        public void AddAssembly()
        {
            var assemablySet = new CSharpScriptAssemablySetControl(Tool);
            var window = new Window()
            {
                Width = 800,
                Height = 400,
                Title = LanguageManage.GetString("CSharpScript_AddOrDelete"),
                Content = assemablySet,
                Owner = Window.GetWindow(this),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            // The dialog is modal, so this method returns only after the assembly window closes.
            window.ShowDialog();
        }

        /// <summary>
        ///  bulid script.
        /// </summary>
        private void Bulid()
        {
            // RunTypeIndex 1 selects debug mode; any other index, including 0, builds without
            // debug.
            Tool.DebugMode = _viewModel.RunTypeIndex == 1 ? true : false;
            // The current editor text is pushed to the tool before building, so the build uses
            // what is on screen; a null text becomes an empty string.
            Tool.Code = roslynPadControl.Text ?? "";
            List<ScriptDiagnostic> resutList;
            Tool.BulidScript(out resutList);

            SetBuildResult(resutList);
        }

        /// <summary>
        /// 代碼刷新
        /// </summary>
        public void UpdateCode()
        {
            Tool.Code = roslynPadControl.Text ?? "";
        }

        /// <summary>
        /// bulid script result.
        /// </summary>
        private void SetBuildResult(List<ScriptDiagnostic> resutList)
        {
            _viewModel.BuildResultList.Clear();
            int warnNums = 0, errorNums = 0;
            // A null result is reported as a clean build with 0 errors and 0 warnings.
            if (resutList == null)
            {
                _viewModel.BuildResultList.Add(new BuildResult { Message = $"Compile complete - {errorNums} Errors, {warnNums} Warnings " });
                return;
            }
            foreach (var item in resutList)
            {
                var tempStr = "";
                // Only warnings and errors are counted and listed; any other severity is skipped
                // by the continue.
                if (Equals(ScriptDiagnosticSeverity.Warning, item.severity))
                {
                    warnNums++;
                    tempStr = "Warning - " + item.message;
                }
                else if (Equals(ScriptDiagnosticSeverity.Error, item.severity))
                {
                    errorNums++;
                    tempStr = "Error - " + item.message;
                }
                else
                    continue;
                _viewModel.BuildResultList.Add(new BuildResult { Location = item.location, Message = tempStr });
            }

            // The summary is inserted at index 0 after the loop, because the counts are known only
            // then. For example, 2 errors and 1 warning give "Compile complete - 2 Errors, 1
            // Warnings" above three entries.
            _viewModel.BuildResultList.Insert(0, new BuildResult { Message = $"Compile complete - {errorNums} Errors, {warnNums} Warnings " });
        }

        /// <summary>
        /// mainGrid row MouseDown time.
        /// </summary>
        private void MainGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the main grid hides the panel only in auto-hide mode; a pinned panel
            // stays visible.
            if (MainToolBoxAutoHideFlag)
            {
                ImmediateWindow.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 調整ImmediateWindow 高度
        /// </summary>
        private void MainGridSplitter_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // While the left button drags the splitter, the panel row takes the rest of the
                // column. For example, 600 minus a tab row of 450 gives 150.
                ImmediateWindowMainRow.Height = new GridLength(this.MainColumn.ActualHeight - MainTabControlRow.ActualHeight);
            }
        }

        /// <summary>
        /// 即時視窗顯示切換
        /// </summary>
        private void ImmediateClick()
        {
            // In pinned mode the toolbox row is sized to the panel's current height, the auto-hide
            // splitter is collapsed, and the panel is shown and focused.
            if (!MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(this.ImmediateWindow.ActualHeight);
                ImmediateGridSplitterRow.Height = new GridLength(0, GridUnitType.Pixel);
                ImmediateWindow.Visibility = Visibility.Visible;
                ImmediateWindow.Focus();
            }
            else
            {
                // In auto-hide mode the panel's visibility is toggled, and showing it restores the
                // 3-pixel splitter.
                if (ImmediateWindow.Visibility == Visibility.Visible)
                {
                    ImmediateWindow.Visibility = Visibility.Hidden;
                }
                else
                {
                    ImmediateWindow.Visibility = Visibility.Visible;
                    ImmediateGridSplitterRow.Height = new GridLength(3, GridUnitType.Pixel);
                    ImmediateWindow.Focus();
                }
            }
        }

        /// <summary>
        /// 即時視窗關閉
        /// </summary>
        private void Immediate_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Close always hides the panel. When it is pinned, it also returns to the auto-hide
            // layout: row 1, bottom aligned, main splitter collapsed.
            ImmediateWindow.Visibility = Visibility.Hidden;
            if (!MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(0, GridUnitType.Pixel);
                ImmediateGridSplitterRow.Height = new GridLength(3, GridUnitType.Pixel);
                MainGridSplitterRow.Height = new GridLength(0, GridUnitType.Pixel);
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Bottom;
                Grid.SetRow(ImmediateWindow, 1);
                MainToolBoxAutoHideFlag = true;
            }
        }

        /// <summary>
        /// 即時視窗固定
        /// </summary>
        private void Immediate_AutoHide_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pinning moves the panel to row 3 and reserves its current height in MainToolBoxRow.
            // It also collapses the auto-hide splitter and shows the main splitter.
            if (MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(this.ImmediateWindow.ActualHeight);
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Top;
                MainToolBoxAutoHideFlag = false;
                ImmediateGridSplitterRow.Height = new GridLength(0, GridUnitType.Pixel);
                MainGridSplitterRow.Height = new GridLength(3, GridUnitType.Pixel);
                Grid.SetRow(ImmediateWindow, 3);
            }
            else
            {
                // Unpinning repeats the close path: the panel is hidden, moved back to row 1 and
                // aligned to the bottom, and the splitters are swapped back.
                MainToolBoxRow.Height = new GridLength(0, GridUnitType.Pixel);
                MainToolBoxAutoHideFlag = true;
                ImmediateWindow.Visibility = Visibility.Hidden;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Bottom;
                ImmediateGridSplitterRow.Height = new GridLength(3, GridUnitType.Pixel);
                MainGridSplitterRow.Height = new GridLength(0, GridUnitType.Pixel);
                Grid.SetRow(ImmediateWindow, 1);
            }
        }
    }
}
