/*
 * Hosts a camera source tool's control in its own window, built around either a new tool or one
 * passed in. Both constructors set the same content, localized title and Identity tag, and both
 * hook Closed. The Closed handler closes the device, saves the tool to a fixed temporary file and
 * then unhooks itself.
 */
using System;
using System.IO;
using System.Windows;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.View
{
    public partial class CameraSourceStandaloneWindow : Window
    {
        private CameraSourceTool _tool;
        private CameraSourceToolControl _ctrl;
        string camerasourcetoolFullPath;

        public CameraSourceStandaloneWindow()
        {
            InitializeComponent();

            _tool = new CameraSourceTool(null);
            _ctrl = new CameraSourceToolControl(_tool);
            this.Content = _ctrl;
            // The title is the localized string keyed by the tool's runtime type name plus
            // "_Name", e.g. "CameraSourceTool_Name".
            this.Title = LanguageManage.GetString(_tool.GetType().Name + "_Name");
            this.Tag = _tool.Identity;

            this.Closed += CameraSourceStandaloneWindow_Closed;
        }
        public CameraSourceStandaloneWindow(CameraSourceTool tool)
        {
            InitializeComponent();

            _tool = tool;
            _ctrl = new CameraSourceToolControl(_tool);
            this.Content = _ctrl;
            this.Title = LanguageManage.GetString(_tool.GetType().Name  + "_Name"   );
            this.Tag = _tool.Identity;

            this.Closed += CameraSourceStandaloneWindow_Closed;
        }

        private void CameraSourceStandaloneWindow_Closed(object sender, EventArgs e)
        {

            Console.WriteLine("CameraSourceStandaloneWindow_Closed");


            // Runs before the save, so the tool is serialized after its device has been shut down.
            _ctrl.CloseDevice_Sync(true);

            // The path is built the same way on every close, so each close writes to the same
            // file.
            string camerasourcetoolFullPath = Path.Combine(Utility.TempToolsPath, Utility.TempToolsName_CameraSource);
            BraviLio.Serialization.BasaltSerializer.SaveObjectToFile(_tool, camerasourcetoolFullPath);

            this.Closed -= CameraSourceStandaloneWindow_Closed;
        }
    }
}
