/*
 * Pairs a camera source with the setup helper tool and drives both from one start/stop button.
 * Starting creates a fresh cancellation source and loops: it grabs a frame, passes the depth
 * output to the setup helper, runs it, then waits 30 ms. The embedded SetupHelperToolControl shows
 * each result through the tool's RunCompleted event. Stopping, a camera error or closing the
 * window cancels the loop, and closing also closes the camera.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Tool.UI.Common;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// SetupHelperWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetupHelperWindow : Window
    {
        private SetupHelperTool _setupHelperTool;
        private CameraSourceTool _cameraSourceTool;

        public Task ToolTask;
        /// <summary>
        /// Replaced on every start and cancelled by stopRun and by Close, so only the most recent
        /// loop is stopped.
        /// </summary>
        CancellationTokenSource TokenSource;

        bool IsRunning;
        public SetupHelperWindow()
        {
            InitializeComponent();

            _setupHelperTool = new SetupHelperTool();
            _cameraSourceTool = new CameraSourceTool();

            // The control subscribes to the tool's RunCompleted event, which is how each loop
            // iteration's result reaches the screen.
            GridSetupHelper.Children.Add(new SetupHelperToolControl(_setupHelperTool));

            Closed += SetupHelperWindow_Closed;
        }

        private void SetupHelperWindow_Closed(object sender, EventArgs e)
        {
            Closed -= SetupHelperWindow_Closed;

            TokenSource?.Cancel();      
            _cameraSourceTool.closeCamera();
        }

        private void BtnCameraSetting_Click(object sender, RoutedEventArgs e)
        {
            Window propertyWindow = new Window();
            propertyWindow.Width = ToolWindowSize.WindowWidth;
            propertyWindow.Height = ToolWindowSize.WindowHeight;
            propertyWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The settings dialog edits the same camera instance the loop uses, and it is modal
            // and owned by this window.
            propertyWindow.Content = new CameraSourceToolControl((CameraSourceTool)_cameraSourceTool);
            propertyWindow.Title = LanguageManage.GetString(_cameraSourceTool.GetType().Name + "_Name");
            propertyWindow.Tag = _cameraSourceTool.Identity;

            propertyWindow.Owner = this;

            _ = propertyWindow.ShowDialog();
        }

        private async void BtnRun_Click(object sender, RoutedEventArgs e)
        {
            if (!IsRunning)
            {
                // The flag is set before awaiting, so a click while the loop runs takes the stop
                // branch.
                IsRunning = true;

                BtnRun.Content = LanguageManage.GetString("SetupHelperTool_Stop");

                await startRun();
            }
            else
            {
                stopRun();

                BtnRun.Content = LanguageManage.GetString("SetupHelperTool_Start");

                IsRunning = false;
            }
        }

        private async Task startRun()
        {
            TokenSource = new CancellationTokenSource();
            CancellationToken token = TokenSource.Token;

            // The token is checked only between iterations; cancellation during a frame grab
            // depends on the camera tool honouring the token it is given.
            while (!token.IsCancellationRequested)
            {
                await _cameraSourceTool.RunAsync(token);

                // A camera error ends the loop and resets both the flag and the button label, just
                // as a manual stop does.
                if(_cameraSourceTool.RunStatus.Result == Core.RunResult.Error)
                {
                    IsRunning = false;
                    stopRun();
                    BtnRun.Content = LanguageManage.GetString("SetupHelperTool_Start");
                    return;
                }

                // The helper runs only when the camera produced a depth frame; otherwise the loop
                // simply waits and tries again.
                if (_cameraSourceTool.OutputImageDepth != null)
                {
                    _setupHelperTool.InputImage = _cameraSourceTool.OutputImageDepth;
                    await _setupHelperTool.RunAsync();
                }
                await Task.Delay(30);
            }
        }

        private bool stopRun()
        {
            TokenSource?.Cancel();
            return true;
        }
    }
}
