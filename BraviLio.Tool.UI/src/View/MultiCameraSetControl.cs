/*
 * The camera set of the multi-camera calibration and merge windows (MultiCameraSetViewModel): a
 * camera is added by serial number and channel, and the selected one is deleted. Each camera of
 * the set is a CameraChannelInfo with its opened CameraSourceTool in the tool's camera list
 * (MultiCamCalibTool.OutputCameraList, MultiCamMergeTool.InputCameraList); the cameras already
 * in that list are shown and opened again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Camera;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class MultiCameraSetControl : UserControl
    {
        /// <summary>
        /// 可选通道，顺序同 CameraSourceTool 的输出；SelectedChannelIndex 为其下标
        /// </summary>
        private static readonly En_DEVICE_COMPONENT[] Channels = { En_DEVICE_COMPONENT.Color, En_DEVICE_COMPONENT.Depth, En_DEVICE_COMPONENT.IR_Left, En_DEVICE_COMPONENT.IR_Right };
        /// <summary>
        /// These are display names in the same order as Channels: index 1 is "Depth" in both
        /// arrays, so one combo box index picks both a name and a channel.
        /// </summary>
        private static readonly string[] ChannelNames = { "Color", "Depth", "IR_Left", "IR_Right" };

        private readonly MultiCameraSetViewModel _viewModel;
        /// <summary>
        /// This is the tool's own camera list, not a copy. Add appends to it and SetChanged removes
        /// from it, so its indices must line up with the view model's SetInfoList, because deletes
        /// arrive by list index.
        /// </summary>
        private readonly List<CameraChannelInfo> _cameras;
        private readonly TextBlock _message = new TextBlock();

        public MultiCameraSetControl(MultiCameraSetViewModel viewModel, List<CameraChannelInfo> cameras)
        {
            _viewModel = viewModel;
            _cameras = cameras;
            _viewModel.PropertyChageAction = SetChanged;

            var serialNumber = new TextBox { Width = 160 };
            var channel = new ComboBox { ItemsSource = ChannelNames, SelectedIndex = 0 };
            var addButton = new Button { Content = "Add" };
            // The camera is built from the typed serial number and the channel at the combo box's
            // index.
            addButton.Click += (sender, e) => Add(new CameraChannelInfo(serialNumber.Text, Channels[channel.SelectedIndex]));
            var addBar = new StackPanel { Orientation = Orientation.Horizontal };
            addBar.Children.Add(serialNumber);
            addBar.Children.Add(channel);
            addBar.Children.Add(addButton);

            var view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = nameof(MultiCameraSetItemModel.CameraSN), DisplayMemberBinding = new Binding(nameof(MultiCameraSetItemModel.CameraSN)) });
            // The column shows the stored channel index through ChannelNameConverter; for example,
            // 2 becomes "IR_Left".
            view.Columns.Add(new GridViewColumn { Header = "Channel", DisplayMemberBinding = new Binding(nameof(MultiCameraSetItemModel.SelectedChannelIndex)) { Converter = new ChannelNameConverter() } });
            var list = new ListView { View = view, ItemsSource = _viewModel.SetInfoList, MinHeight = 60 };
            var deleteButton = new Button { Content = "Delete" };
            // Deletion goes through the view model; the tool's list changes only when the view
            // model reports a "Delete" to SetChanged.
            deleteButton.Click += (sender, e) => _viewModel.Delete(list.SelectedIndex);

            var panel = new StackPanel();
            panel.Children.Add(addBar);
            panel.Children.Add(list);
            panel.Children.Add(deleteButton);
            panel.Children.Add(_message);
            Content = panel;

            // Cameras already in the tool's list are reopened and listed in order. Unlike Add, a
            // camera stays listed even if opening fails, and the message shows only the last
            // camera's result.
            foreach (var camera in _cameras)
            {
                Open(camera);
                Show(camera);
            }
        }

        /// <summary>
        /// 打开后加入集合与工具的相机列表；打不开则不加入
        /// </summary>
        private void Add(CameraChannelInfo camera)
        {
            if (!Open(camera))
                return;
            // Show appends to SetInfoList and _cameras.Add appends to the tool's list, which keeps
            // both at the same index.
            Show(camera);
            _cameras.Add(camera);
        }

        private bool Open(CameraChannelInfo camera)
        {
            // An existing CameraTool is reused; a new CameraSourceTool is created only when none
            // is set.
            camera.CameraTool ??= new CameraSourceTool();
            int ret = camera.CameraTool.openCamera(camera.CameraSN);
            _message.Text = ret == 0 ? "" : $"Open camera {camera.CameraSN} failed: {ret}";
            return ret == 0;
        }

        private void Show(CameraChannelInfo camera)
        {
            // Array.IndexOf gives -1 for a channel not in Channels, which the converter shows as
            // an empty name.
            _viewModel.Add(camera.CameraSN, Array.IndexOf(Channels, camera.Channel));
            // The item just added by the view model is taken as the last one in SetInfoList, and
            // it gets this camera's tool.
            _viewModel.SetInfoList[_viewModel.SetInfoList.Count - 1].CameraTool = camera.CameraTool;
        }

        /// <summary>
        /// 集合删除一台相机前：关闭它并移出工具的相机列表
        /// </summary>
        private void SetChanged(string action, object value)
        {
            if (action == "Delete" && value is int index)
            {
                // The camera is closed before it is removed, so it is not left open; a missing
                // CameraTool is skipped.
                _cameras[index].CameraTool?.closeCamera();
                _cameras.RemoveAt(index);
            }
        }

        private class ChannelNameConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
                value is int index && index >= 0 && index < ChannelNames.Length ? ChannelNames[index] : "";

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
