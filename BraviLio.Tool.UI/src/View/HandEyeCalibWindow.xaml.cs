/*
 * Hosts the hand-eye calibration editor in a window of its own, built around either a new tool or
 * one passed in. When the window closes it closes the tool's camera, if one is attached, and
 * serializes the whole tool to a fixed temporary file under Utility.TempToolsPath so its state can
 * be loaded again later.
 */
using System;
using System.IO;
using System.Windows;
using BraviLio.Common.WPF;
using BraviLio.Serialization;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// HandEyeCalibWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandEyeCalibWindow : Window
    {
        private HandEyeCalibTool _tool;

        private HandEyeCalibToolControl _ctrl;

        private CameraSourceToolControl _cameraSourceCtrl;

        public HandEyeCalibWindow()
        {
            InitializeComponent();
            // Without a supplied tool the window starts from a fresh one, whose state is still
            // saved on close.
            _tool = new HandEyeCalibTool();
            _ctrl = new HandEyeCalibToolControl(_tool);
            _ctrl.ParentWindow = this;
            this.Content = _ctrl;

            this.Closed += HandEyeCalibWindow_Closed;

        }

        public HandEyeCalibWindow(HandEyeCalibTool tool)
        {
            InitializeComponent();
            _tool = tool;
            _ctrl = new HandEyeCalibToolControl(_tool);
            this.Content = _ctrl;
            _ctrl.ParentWindow = this;
            this.Closed += HandEyeCalibWindow_Closed;
        }

        private void HandEyeCalibWindow_Closed(object sender, EventArgs e)
        {
            // A tool without a camera source skips the camera shutdown.
            if (_tool.CameraSourceTool != null)
            {
                _tool.CameraSourceTool.closeCamera();
            }

            string tempCalibFilePath = System.IO.Path.Combine(Utility.TempToolsPath, Utility.TempToolsName_HandEyeCalib);
            // The save happens after the camera is closed, so the serialized tool reflects the
            // closed camera state.
            BasaltSerializer.SaveObjectToFile(_tool, tempCalibFilePath);

            // Detaches the handler after its single run.
            this.Closed -= HandEyeCalibWindow_Closed;
        }
    }
}
