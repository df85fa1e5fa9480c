/*
 * Window of the multi-camera calibration tool: the calibration settings, buttons to start a
 * calibration, save the current frames, compute and stop, and the run message. On closing it
 * closes the cameras of the tool and keeps the tool in the temporary tools folder, where the
 * studio offers to restore it next time.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BraviLio.Common.WPF;
using BraviLio.Serialization;
using BraviLio.Tool.UI.ViewModel;

using static BraviLio.Tool.UI.View.PanelBuilder;

namespace BraviLio.Tool.UI.View
{
    public class MultiCamCalibWindow : Window
    {
        private readonly MultiCamCalibTool _tool;
        private readonly MultiCamCalibToolViewModel _viewModel;
        private readonly TextBlock _message = new TextBlock();

        public MultiCamCalibWindow() : this(new MultiCamCalibTool())
        {
        }

        public MultiCamCalibWindow(MultiCamCalibTool tool)
        {
            _tool = tool;
            _viewModel = new MultiCamCalibToolViewModel(tool);
            _viewModel.Update();
            DataContext = _viewModel;

            var panel = new StackPanel { Margin = new Thickness(8) };
            AddTextBox(panel, nameof(_viewModel.Dir));
            AddTextBox(panel, nameof(_viewModel.PatternSizeX));
            AddTextBox(panel, nameof(_viewModel.PatternSizeY));
            AddTextBox(panel, nameof(_viewModel.SquareSize));
            var checkboardType = new ComboBox { ItemsSource = _viewModel.CheckboardTypeList };
            checkboardType.SetBinding(Selector.SelectedIndexProperty, new Binding(nameof(_viewModel.CheckboardType)));
            panel.Children.Add(checkboardType);
            AddButton(panel, "Start", () => _tool.Start());
            AddButton(panel, "SaveFrame", () => _message.Text = $"SaveFrame: {_tool.SaveFrame()}");
            AddButton(panel, "Compute", () => _message.Text = $"Compute: {_tool.Compute()}");
            AddButton(panel, "Stop", () => _tool.Stop());
            panel.Children.Add(_message);
            Content = new ScrollViewer { Content = panel };

            Tag = _tool.Identity;
            Closed += MultiCamCalibWindow_Closed;
        }

        private void MultiCamCalibWindow_Closed(object sender, EventArgs e)
        {
            if (_tool.OutputCameraList != null)
            {
                foreach (var camera in _tool.OutputCameraList)
                    camera.CameraTool?.closeCamera();
            }

            Directory.CreateDirectory(Utility.TempToolsPath);
            BasaltSerializer.SaveObjectToFile(_tool, Path.Combine(Utility.TempToolsPath, Utility.TempToolsName_MultiCamCalib));

            Closed -= MultiCamCalibWindow_Closed;
        }

        private static void AddButton(Panel panel, string content, Action action)
        {
            var button = new Button { Content = content, Margin = new Thickness(0, 4, 0, 0) };
            button.Click += (sender, e) => action();
            panel.Children.Add(button);
        }
    }
}
