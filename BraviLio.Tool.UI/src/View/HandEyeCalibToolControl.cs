/*
 * Settings view of the hand-eye calibration tool: the calibration settings and the robot pose of
 * the current frame on the left, the saved frames and the result on the right. "CameraSetting"
 * opens the settings of the tool's camera, "Start" starts a new calibration, "SaveFrame" grabs a
 * frame from that camera and stores its colour image with the pose; running the view computes
 * the calibration from the saved frames.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

using static BraviLio.Tool.UI.View.PanelBuilder;

namespace BraviLio.Tool.UI.View
{
    public class HandEyeCalibToolControl : BaseToolView
    {
        private readonly HandEyeCalibTool _tool;
        private readonly HandEyeCalibToolViewModel _viewModel;
        /// <summary>
        /// The right-hand panel holds the saved frames and the result, and it is refreshed with
        /// ReNew after a run and after each button action.
        /// </summary>
        private readonly HandEyeCalibToolResultInfoControl _resultInfoControl;

        public HandEyeCalibToolControl(HandEyeCalibTool tool) : base(tool)
        {
            _tool = tool;
            _viewModel = new HandEyeCalibToolViewModel(tool);
            // AddComboBox below binds by property name, and those bindings resolve against this
            // DataContext.
            DataContext = _viewModel;

            // A fixed width keeps the settings column steady, and the ScrollViewer below makes it
            // scrollable when the list is taller than the window.
            var settings = new StackPanel { Width = 260 };
            AddTextBox(settings, nameof(_viewModel.Dir));
            AddTextBox(settings, nameof(_viewModel.PatternSizeX));
            AddTextBox(settings, nameof(_viewModel.PatternSizeY));
            AddTextBox(settings, nameof(_viewModel.SquareSize));
            AddComboBox(settings, nameof(_viewModel.CalibType), _viewModel.CalibTypeList);
            AddComboBox(settings, nameof(_viewModel.CheckboardType), _viewModel.CheckboardTypeList);
            AddComboBox(settings, nameof(_viewModel.RotationType), _viewModel.RotationTypeList);
            AddTextBox(settings, nameof(_viewModel.TransX));
            AddTextBox(settings, nameof(_viewModel.TransY));
            AddTextBox(settings, nameof(_viewModel.TransZ));
            AddTextBox(settings, nameof(_viewModel.RotX));
            AddTextBox(settings, nameof(_viewModel.RotY));
            AddTextBox(settings, nameof(_viewModel.RotZ));
            AddTextBox(settings, nameof(_viewModel.ThreshRmsT));
            AddTextBox(settings, nameof(_viewModel.ThreshRmsR));
            // Each button's caption is also its command parameter, and ButtonClickCommandHandler
            // switches on these same strings, so renaming one here needs the same change there.
            AddButton(settings, "CameraSetting");
            AddButton(settings, "Start");
            AddButton(settings, "SaveFrame");

            _resultInfoControl = new HandEyeCalibToolResultInfoControl(tool);

            var root = new DockPanel();
            var settingsScroll = new ScrollViewer { Content = settings };
            // The settings are docked left and the result control is added last, so the DockPanel
            // gives the result control the remaining space because LastChildFill is true by
            // default.
            DockPanel.SetDock(settingsScroll, Dock.Left);
            root.Children.Add(settingsScroll);
            root.Children.Add(_resultInfoControl);
            Content = root;

            // Every button raises the view model's ButtonClickCommand, and this binding routes it
            // to ButtonClickCommandHandler.
            CommandBindings.Add(new CommandBinding(_viewModel.ButtonClickCommand, ButtonClickCommandHandler));
        }

        /// <summary>
        /// 承载本界面的窗口
        /// </summary>
        public Window ParentWindow { get; set; }

        /// <summary>
        /// Because this is async void, callers cannot await it, and the run message and result
        /// panel update only after the tool's run completes.
        /// </summary>
        public override async void RunAsync()
        {
            await _tool.RunAsync();
            SetRunMessage(_tool.RunStatus.Message, _tool.RunStatus.Result);
            _resultInfoControl.ReNew();
        }

        private async void ButtonClickCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter other than the three captions falls through and does nothing.
            switch (e.Parameter as string)
            {
                case "CameraSetting":
                    // CameraSourceToolControl in the tool settings window
                    ToolSettings.ShowWindow(_tool.CameraSourceTool, null, ParentWindow);
                    break;
                case "Start":
                    // Even when Start fails, the result panel is cleared and renewed, so old
                    // frames disappear either way.
                    if (!_tool.Start())
                        SetRunMessage("Start failed", RunResult.Failure);
                    _resultInfoControl.Clear();
                    _resultInfoControl.ReNew();
                    break;
                case "SaveFrame":
                    // A fresh frame is grabbed for each save, and if the camera run does not
                    // succeed its message is shown and nothing is stored.
                    await _tool.CameraSourceTool.RunAsync();
                    if (_tool.CameraSourceTool.RunStatus.Result != RunResult.Success)
                    {
                        SetRunMessage(_tool.CameraSourceTool.RunStatus.Message, RunResult.Failure);
                        break;
                    }
                    _tool.InputImage = _tool.CameraSourceTool.OutputImageColor;
                    try
                    {
                        var (groupIndex, savedImage) = _tool.SaveFrame();
                        // A negative group index marks a failed save. Otherwise the index and
                        // image are passed to AddImg, and the cast throws InvalidCastException if
                        // the result control's DataContext is of another type.
                        if (groupIndex < 0)
                            SetRunMessage("Save frame failed", RunResult.Failure);
                        else
                            ((HandEyeCalibToolResultInfoViewModel)_resultInfoControl.DataContext).AddImg(groupIndex, savedImage);
                    }
                    catch (VisionException ex)
                    {
                        // Only VisionException is caught here, and its message and status code are
                        // shown; other exceptions are not handled in this method.
                        SetRunMessage($"Save frame failed: {ex.Msg} code: {ex.Status}", RunResult.Failure);
                    }
                    // This runs after a save, whether it succeeded or failed, but a camera failure
                    // breaks out earlier and skips it.
                    _resultInfoControl.ReNew();
                    break;
            }
        }

        /// <summary>
        /// The caption is the raw property name. The bound property holds an index into items, so 0
        /// selects the first entry, for example of CalibTypeList.
        /// </summary>
        private static void AddComboBox(Panel panel, string path, System.Collections.IEnumerable items)
        {
            panel.Children.Add(new TextBlock { Text = path });
            var comboBox = new ComboBox { ItemsSource = items };
            comboBox.SetBinding(Selector.SelectedIndexProperty, new Binding(path));
            panel.Children.Add(comboBox);
        }

        /// <summary>
        /// All buttons share one command and differ only in the parameter, which is also the
        /// visible caption. The top margin of 4 spaces the buttons apart.
        /// </summary>
        private void AddButton(Panel panel, string parameter)
        {
            panel.Children.Add(new Button { Content = parameter, Margin = new Thickness(0, 4, 0, 0), Command = _viewModel.ButtonClickCommand, CommandParameter = parameter });
        }
    }
}
