/*
 * Window of the multi-camera merge tool: the merge settings, the camera set (the tool's
 * InputCameraList, whose cameras the tool runs), the calibration file (a saved multi-camera
 * calibration tool, read when no extrinsics are linked), a button that runs the tool, the run
 * message and the merged depth image (ImageConvertor.adjustDepth, as the camera depth preview
 * renders depth). On closing it closes the cameras of the tool and keeps the tool in the
 * temporary tools folder, where the studio offers to restore it next time.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.App;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Serialization;
using BraviLio.Tool.UI.ViewModel;

using static BraviLio.Tool.UI.View.PanelBuilder;

namespace BraviLio.Tool.UI.View
{
    public class MultiCamMergeWindow : Window
    {
        private readonly MultiCamMergeTool _tool;
        private readonly MultiCamMergeToolViewModel _viewModel;
        private readonly TextBlock _message = new TextBlock();
        private readonly Image _depthImage = new Image { Height = 300 };

        public MultiCamMergeWindow() : this(new MultiCamMergeTool())
        {
        }

        public MultiCamMergeWindow(MultiCamMergeTool tool)
        {
            _tool = tool;
            _viewModel = new MultiCamMergeToolViewModel(tool);
            DataContext = _viewModel;

            var panel = new StackPanel { Margin = new Thickness(8) };
            AddTextBox(panel, nameof(_viewModel.NewCamId));
            AddTextBox(panel, nameof(_viewModel.PixelLength));
            AddTextBox(panel, nameof(_viewModel.ImageSizeW));
            AddTextBox(panel, nameof(_viewModel.ImageSizeH));
            AddTextBox(panel, nameof(_viewModel.RotationDegree));
            AddTextBox(panel, nameof(_viewModel.TransX));
            AddTextBox(panel, nameof(_viewModel.TransY));
            AddTextBox(panel, nameof(_viewModel.BlurKernelSize));
            AddTextBox(panel, nameof(_viewModel.CalibFilePath));
            var includeColor = new CheckBox { Content = nameof(_viewModel.IncludeColor) };
            includeColor.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(_viewModel.IncludeColor)));
            panel.Children.Add(includeColor);
            panel.Children.Add(new MultiCameraSetControl(_viewModel.SetViewModel, _tool.InputCameraList));
            var runButton = new Button { Content = "Run", Margin = new Thickness(0, 4, 0, 0) };
            runButton.Click += async (sender, e) =>
            {
                await _tool.RunAsync();
                _message.Text = $"{_tool.RunStatus.Result} {_tool.RunStatus.Message}";
                _depthImage.Source = _tool.OutputDepthImage == null ? null : ImageConvertor.adjustDepth(_tool.OutputDepthImage).ToBitmapSource();
            };
            panel.Children.Add(runButton);
            panel.Children.Add(_message);
            panel.Children.Add(_depthImage);
            Content = new ScrollViewer { Content = panel };

            Tag = _tool.Identity;
            Closed += MultiCamMergeWindow_Closed;
        }

        private void MultiCamMergeWindow_Closed(object sender, EventArgs e)
        {
            if (_tool.InputCameraList != null)
            {
                foreach (var camera in _tool.InputCameraList)
                    camera.CameraTool?.closeCamera();
            }

            Directory.CreateDirectory(Utility.TempToolsPath);
            BasaltSerializer.SaveObjectToFile(_tool, Path.Combine(Utility.TempToolsPath, Utility.TempToolsName_MultiCamMerge));

            Closed -= MultiCamMergeWindow_Closed;
        }
    }
}
