/*
 * Window of the multi-camera calibration tool: the calibration settings, the camera set (the
 * tool's OutputCameraList), buttons to start a calibration, save the current frames (one frame of
 * each camera's channel into InputImages), compute and stop, the run message and the computed
 * extrinsic of camera 0 to the ground camera (CameraExtrinsicControl). On closing it
 * closes the cameras of the tool and keeps the tool in the temporary tools folder, where the
 * studio offers to restore it next time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BraviLio.Camera;
using BraviLio.Common.WPF;
using BraviLio.Core;
using BraviLio.Serialization;
using BraviLio.Tool.UI.ViewModel;

using static BraviLio.Tool.UI.View.PanelBuilder;

namespace BraviLio.Tool.UI.View
{
    public class MultiCamCalibWindow : Window
    {
        /// <summary>
        /// This is the tool whose settings, camera list and results the window edits and shows; it
        /// is also the object saved on close.
        /// </summary>
        private readonly MultiCamCalibTool _tool;
        private readonly MultiCamCalibToolViewModel _viewModel;
        private readonly TextBlock _message = new TextBlock();

        /// <summary>
        /// Without a tool, the window starts from a new MultiCamCalibTool.
        /// </summary>
        public MultiCamCalibWindow() : this(new MultiCamCalibTool())
        {
        }

        public MultiCamCalibWindow(MultiCamCalibTool tool)
        {
            _tool = tool;
            _viewModel = new MultiCamCalibToolViewModel(tool);
            // Update runs before DataContext is set, so the bindings created below read the view
            // model after it.
            _viewModel.Update();
            DataContext = _viewModel;

            var panel = new StackPanel { Margin = new Thickness(8) };
            // Each text box binds by property name against DataContext, the view model; nameof
            // keeps the path in step if a property is renamed.
            AddTextBox(panel, nameof(_viewModel.Dir));
            AddTextBox(panel, nameof(_viewModel.PatternSizeX));
            AddTextBox(panel, nameof(_viewModel.PatternSizeY));
            AddTextBox(panel, nameof(_viewModel.SquareSize));
            var checkboardType = new ComboBox { ItemsSource = _viewModel.CheckboardTypeList };
            // Only the board type combo box binds its selected index; the calibration and rotation
            // lists below simply start at their first entry.
            checkboardType.SetBinding(Selector.SelectedIndexProperty, new Binding(nameof(_viewModel.CheckboardType)));
            panel.Children.Add(checkboardType);
            panel.Children.Add(new ComboBox { ItemsSource = _viewModel.CalibTypeList, SelectedIndex = 0 });
            panel.Children.Add(new ComboBox { ItemsSource = _viewModel.RotationTypeList, SelectedIndex = 0 });
            // The camera set control gets the tool's own OutputCameraList, so cameras it adds or
            // deletes change the list that SaveFrame reads and the close handler walks.
            panel.Children.Add(new MultiCameraSetControl(_viewModel.SetViewModel, _tool.OutputCameraList));
            AddButton(panel, "Start", () => _tool.Start());
            AddButton(panel, "SaveFrame", SaveFrame);
            // 计算后显示相机 0 到地面相机的外参
            var groundExtrinsic = new CameraExtrinsicControl();
            // groundExtrinsic is created before this handler so the lambda can fill it; a null
            // MultiCameraExtrinsics passes null to SetData.
            AddButton(panel, "Compute", () =>
            {
                _message.Text = $"Compute: {_tool.Compute()}";
                groundExtrinsic.SetData(_tool.MultiCameraExtrinsics?.GroundExtrinsic);
            });
            AddButton(panel, "Stop", () => _tool.Stop());
            panel.Children.Add(_message);
            panel.Children.Add(groundExtrinsic);
            Content = new ScrollViewer { Content = panel };

            Tag = _tool.Identity;
            Closed += MultiCamCalibWindow_Closed;
        }

        /// <summary>
        /// 每台相机取一帧，按其通道放入 InputImages 后保存
        /// </summary>
        private async void SaveFrame()
        {
            // All cameras run at once, and the images are read only after every run has finished.
            await Task.WhenAll(_tool.OutputCameraList.Select(camera => camera.CameraTool.RunAsync()));
            // InputImages keeps the camera list order, one image per camera. With cameras [Depth,
            // Color] it becomes [depth image of camera 0, color image of camera 1]. Color, and any
            // channel not listed, takes the color image.
            _tool.InputImages = _tool.OutputCameraList.Select(camera => camera.Channel switch
            {
                En_DEVICE_COMPONENT.Depth => camera.CameraTool.OutputImageDepth,
                En_DEVICE_COMPONENT.IR_Left => camera.CameraTool.OutputImageIRLeft,
                En_DEVICE_COMPONENT.IR_Right => camera.CameraTool.OutputImageIRRight,
                _ => camera.CameraTool.OutputImageColor,
            }).ToList();
            try
            {
                _message.Text = $"SaveFrame: {_tool.SaveFrame()}";
            }
            catch (VisionException ex)
            {
                // A VisionException shows its message and status code in place of a result.
                _message.Text = $"SaveFrame: {ex.Msg} code: {ex.Status}";
            }
        }

        private void MultiCamCalibWindow_Closed(object sender, EventArgs e)
        {
            // A camera without a CameraTool is skipped.
            if (_tool.OutputCameraList != null)
            {
                foreach (var camera in _tool.OutputCameraList)
                    camera.CameraTool?.closeCamera();
            }

            // CreateDirectory does nothing when the folder already exists, so the save below
            // always has its folder.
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
