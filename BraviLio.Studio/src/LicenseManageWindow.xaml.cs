/*
 * Shows why a license is needed and this machine's fingerprint, lets the user copy the
 * fingerprint, and takes a pasted key. A key is written to the license file only after it passes
 * the check, and only then is Result set and the window closed.
 */
using BraviLio.Common.WPF.Core.Theme;
using System.Windows;

namespace BraviLio.Studio
{
    /// <summary>
    /// LicenseManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LicenseManageWindow : Window
    {
        private string Message;
        private string MachineFinger;
        /// <summary>
        /// Stays false unless a key passes the check and is saved, so callers can read it after the
        /// window closes.
        /// </summary>
        public bool Result;
        public LicenseManageWindow(string message)
        {
            InitializeComponent();
            this.Message = message;
            this.tips_Label.Content = string.Format(LanguageManage.GetString("License_Message"), message);
            MachineFinger = LicenseManage.CreateMachineFingerprint();
            this.MachineFinger_richTextBox.Text = MachineFinger;
        }

        private void Button_Click_Copy(object sender, RoutedEventArgs e)
        {
            if (MachineFinger != null)
            {
                Clipboard.SetText(MachineFinger);
                MessageBox.Show(LanguageManage.GetString("License_Copied"));
            }
        }

        private void Button_Click_Grant(object sender, RoutedEventArgs e)
        {
            string license = this.grant_richTextBox.Text;
            if (string.IsNullOrEmpty(license) || string.IsNullOrWhiteSpace(license))
            {
                MessageBox.Show(LanguageManage.GetString("License_LicenseIsNull"));
                return;
            }
            // A negative return rejects the key; the out text fills the localized failure message
            // and nothing is saved.
            if (LicenseManage.CheckLicense(license, out string result) < 0)
            {
                MessageBox.Show(string.Format(LanguageManage.GetString("License_Failed"), result));
                return;
            }
            LicenseManage.LicenseFileWrite(license);
            MessageBox.Show(LanguageManage.GetString("License_Success"));
            Result = true;
            Close();
        }
    }
}
