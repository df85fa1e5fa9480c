/*
 * Settings view of the camera source tool: a camera list with refresh and open/close, the camera
 * parameter panel, and one live preview per stream (depth, colour, left and right IR). Running
 * the view grabs one frame; continuous run (StartAutoFetch) grabs frames until StopAutoFetch.
 * Every grabbed frame is shown in the previews.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public class CameraSourceToolControl : BaseToolView
    {
        private readonly CameraSourceTool _tool;
        private readonly CameraSourceToolViewModel _viewModel;
        private readonly CameraParamsPanelControl _paramsPanel;
        /// <summary>
        /// Doubles as the "fetch running" flag: StartAutoFetch does nothing while it is set, and
        /// StopAutoFetch cancels it and sets it back to null.
        /// </summary>
        private CancellationTokenSource _fetchTokenSource;

        public CameraSourceToolControl(CameraSourceTool tool) : base(tool)
        {
            _tool = tool;
            _viewModel = new CameraSourceToolViewModel(tool);
            DataContext = _viewModel;

            // Each preview view model is tied to one device component through CompID.
            _viewModel.DepthModel = new CameraComponentPreviewViewModel(tool) { CompID = En_DEVICE_COMPONENT.COMPONENT_DEPTH };
            _viewModel.ColorModel = new CameraComponentPreviewViewModel(tool) { CompID = En_DEVICE_COMPONENT.COMPONENT_COLOR };
            _viewModel.IRLeftModel = new CameraComponentPreviewViewModel(tool) { CompID = En_DEVICE_COMPONENT.COMPONENT_IR_LEFT };
            _viewModel.IRRightModel = new CameraComponentPreviewViewModel(tool) { CompID = En_DEVICE_COMPONENT.COMPONENT_IR_RIGHT };
            _viewModel.RGB_Depth_Model = new CameraComponentPreviewViewModel(tool) { CompID = En_DEVICE_COMPONENT.Custom_RGB_Depth };

            // The previewers hold the same view models that UpdatePreviews writes MainImage into.
            DepthPreviewer = new CameraComponentPreviewControl { ViewModel = _viewModel.DepthModel };
            ColorPreviewer = new CameraComponentPreviewControl { ViewModel = _viewModel.ColorModel };
            IRLeftPreviewer = new CameraComponentPreviewControl { ViewModel = _viewModel.IRLeftModel };
            IRRightPreviewer = new CameraComponentPreviewControl { ViewModel = _viewModel.IRRightModel };

            _viewModel.ParamsViewModel = new CameraParamsPanelViewModel();
            // The panel receives the tool, the tool view model and this control alongside its own
            // view model.
            _paramsPanel = new CameraParamsPanelControl
            {
                CameraTool = tool,
                CameraViewModel = _viewModel,
                CameraControl = this,
                ViewModel = _viewModel.ParamsViewModel,
            };

            var cameraList = new ComboBox { Width = 200, DisplayMemberPath = nameof(CameraInfoModel.ID), ItemsSource = _viewModel.cameraInfoList };
            // SelectedIndex is bound to CameraSelectedIndex on the tool view model, and the list
            // shows each camera's ID.
            cameraList.SetBinding(Selector.SelectedIndexProperty, new Binding(nameof(_viewModel.CameraSelectedIndex)));
            var refreshButton = new Button { Content = "Refresh", Command = _viewModel.RefreshCamerasListCommand };
            var openButton = new Button { Content = "Open" };
            // The selection is read at click time; with nothing selected, OpenDevice returns at
            // once.
            openButton.Click += (sender, e) => OpenDevice(cameraList.SelectedItem as CameraInfoModel);
            var closeButton = new Button { Content = "Close" };
            // false means the view stays open, so the previews are refreshed after closing.
            closeButton.Click += (sender, e) => CloseDevice_Sync(false);

            var cameraBar = new StackPanel { Orientation = Orientation.Horizontal };
            cameraBar.Children.Add(cameraList);
            cameraBar.Children.Add(refreshButton);
            cameraBar.Children.Add(openButton);
            cameraBar.Children.Add(closeButton);

            var previews = new UniformGrid { Rows = 2, Columns = 2 };
            previews.Children.Add(DepthPreviewer);
            previews.Children.Add(ColorPreviewer);
            previews.Children.Add(IRLeftPreviewer);
            previews.Children.Add(IRRightPreviewer);

            var paramsScroll = new ScrollViewer { Content = _paramsPanel, Width = 320 };
            var root = new DockPanel();
            DockPanel.SetDock(cameraBar, Dock.Top);
            DockPanel.SetDock(paramsScroll, Dock.Left);
            root.Children.Add(cameraBar);
            root.Children.Add(paramsScroll);
            root.Children.Add(previews);
            Content = root;

            // Leaving the visual tree only stops the fetch loop; the camera is not closed here.
            Unloaded += (sender, e) => StopAutoFetch();
        }

        public CameraComponentPreviewControl DepthPreviewer { get; }

        public CameraComponentPreviewControl ColorPreviewer { get; }

        public CameraComponentPreviewControl IRLeftPreviewer { get; }

        public CameraComponentPreviewControl IRRightPreviewer { get; }

        /// <summary>
        /// 打开所选相机并按其组件生成参数面板
        /// </summary>
        private void OpenDevice(CameraInfoModel camera)
        {
            if (camera == null)
                return;

            // A return of 0 means success. CameraOpened is set before the check, so it reads false
            // after any failure, and the failure message includes the returned code.
            var ret = _tool.openCamera(camera.ID);
            _viewModel.CameraOpened = ret == 0;
            if (ret != 0)
            {
                SetRunMessage($"Open camera {camera.ID} failed: {ret}", RunResult.Failure);
                return;
            }

            _viewModel.updateCameraBaseInfo(camera.Data, true);
            var paramsModel = _viewModel.ParamsViewModel;
            // Each stream's parameter section is shown according to the tool's configuration
            // before the panel rebuilds its parameter controls.
            paramsModel.DepthVisible = _tool.ConfigureInfo.DepthEnable;
            paramsModel.ColorVisible = _tool.ConfigureInfo.ColorEnable;
            paramsModel.IRLeftVisible = _tool.ConfigureInfo.IRLeftEnable;
            paramsModel.IRRightVisible = _tool.ConfigureInfo.IRRightEnable;
            _paramsPanel.RefreshComponentsFeatures();
        }

        /// <summary>
        /// async void: callers regain control at the first await and cannot wait for the frame; the
        /// previews update after RunAsync completes.
        /// </summary>
        public override async void RunAsync()
        {
            await _tool.RunAsync();
            UpdatePreviews();
        }

        /// <summary>
        /// Continuous run maps to the fetch loop, and Stop maps to cancelling it.
        /// </summary>
        public override void ContinueRun()
        {
            StartAutoFetch();
        }

        public override void Stop()
        {
            StopAutoFetch();
        }

        /// <summary>
        /// 连续取图，直到 StopAutoFetch
        /// </summary>
        public async void StartAutoFetch()
        {
            if (_fetchTokenSource != null)
                return;

            _fetchTokenSource = new CancellationTokenSource();
            // The token is kept in a local, so this loop still sees its own cancellation after
            // StopAutoFetch clears the field.
            var token = _fetchTokenSource.Token;
            _viewModel.AutoCapturing = true;
            // Cancellation is checked only between frames, so a grab in progress finishes and its
            // frame is shown before the loop ends. Task.Yield lets the UI process input, such as a
            // Stop click, between frames.
            while (!token.IsCancellationRequested)
            {
                await _tool.RunAsync();
                UpdatePreviews();
                await Task.Yield();
            }
            _viewModel.AutoCapturing = false;
        }

        public void StopAutoFetch()
        {
            // With no loop running, this does nothing.
            _fetchTokenSource?.Cancel();
            _fetchTokenSource = null;
        }

        /// <summary>
        /// 停止取图并关闭相机；closing 为真表示界面正在关闭
        /// </summary>
        public void CloseDevice_Sync(bool closing)
        {
            // The loop is stopped before the camera is closed, so it starts no new grab
            // afterwards.
            StopAutoFetch();
            _tool.closeCamera();
            _viewModel.CameraOpened = false;
            // When the view is closing, the previews are left as they are.
            if (!closing)
                UpdatePreviews();
        }

        private void UpdatePreviews()
        {
            // A null output image sets a null MainImage for that stream, so each preview is
            // updated independently.
            _viewModel.DepthModel.MainImage = _tool.OutputImageDepth?.ToBitmapSource();
            _viewModel.ColorModel.MainImage = _tool.OutputImageColor?.ToBitmapSource();
            _viewModel.IRLeftModel.MainImage = _tool.OutputImageIRLeft?.ToBitmapSource();
            _viewModel.IRRightModel.MainImage = _tool.OutputImageIRRight?.ToBitmapSource();
        }
    }
}
