/*
 * Data context of the version (About) window: the studio assembly's version and the licence state
 * that LicenseManage.GetLicenseInfo reads (null until a licence line was read, status 0 = licensed).
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Studio.ViewModel
{
    public class VersionWindowViewModel : ObservableObject
    {
        public string Version { get; } = typeof(VersionWindowViewModel).Assembly.GetName().Version?.ToString();

        public string License { get; }

        public VersionWindowViewModel()
        {
            var info = LicenseManage.GetLicenseInfo();
            License = info?.status == 0 ? LanguageManage.GetString("License_Success") : string.Format(LanguageManage.GetString("License_Message"), info?.status);
        }
    }
}
