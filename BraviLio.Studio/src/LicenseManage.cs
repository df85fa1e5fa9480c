/*
 * Keeps the license as the first line of a file named license under Utility.Path, checks it
 * through Pcvl_IO and caches the text in a static field. isLicense must run first: it creates the
 * folder, loads the text and returns a code with a message. Only after it has run does
 * GetLicenseInfo return data.
 */
using BraviLio.App;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Internal;
using System;
using System.IO;
using System.Linq;

namespace BraviLio.Studio
{
    public class LicenseManage
    {
        private static readonly string LicenseFileName = "license";
        static string Path { get; } = Common.WPF.Utility.Path + @"\" + LicenseFileName;
        /// <summary>
        /// Set only by isLicense; stays null until a license line has been read.
        /// </summary>
        static string? LicenseStr;
        static void CheckDirectory()
        {
            if (!Directory.Exists(Utility.Path))
            {
                Directory.CreateDirectory(Utility.Path);
            }
        }
        /// <summary>
        /// Returns (-1, message) when the file is missing or its first line is empty or whitespace;
        /// otherwise the code and message from CheckLicense.
        /// </summary>
        public static (int, string?) isLicense()
        {
            int result = 0;
            string msg = string.Empty;
            try
            {
                CheckDirectory();

                if (!isLicenseFileExist())
                {
                    Log.LogShow(LanguageManage.GetString("License_LicenseFileNotFond"), LogLevel.Error, true, false);
                    return (-1, LanguageManage.GetString("License_LicenseFileNotFond"));
                }

                LicenseStr = LicenseFileRead();
                if (LicenseStr == null || string.IsNullOrWhiteSpace(LicenseStr))
                {
                    Log.LogShow(LanguageManage.GetString("License_Licensenull"), LogLevel.Error, true, false);
                    return (-1, LanguageManage.GetString("License_Licensenull"));
                }

                result = CheckLicense(LicenseStr, out msg);
            }
            catch (Exception ex)
            {
                Log.LogShow(ex.ToString(), LogLevel.Error, true, false);
                result = -1;
            }
            // When an exception was logged, -1 and the empty message are returned: the check fails.
            return (result, msg);
        }
        public static int CheckLicense(string license, out string msg)
        {
            // msg is set first because a ref argument must be definitely assigned before the call.
            msg = string.Empty;
            return Pcvl_IO.CheckLicense(license, ref msg);
        }
        public static string? CreateMachineFingerprint()
        {
            return Pcvl_IO.GetMachineFingerprint();
        }
        public static LicenseInfo? GetLicenseInfo()
        {
            // Returns null until isLicense has cached a line.
            if (LicenseStr != null)
            {
                return Pcvl_IO.GetlicenseInfo(LicenseStr);
            }
            return null;
        }
        static bool isLicenseFileExist()
        {
            return File.Exists(Path);
        }
        static string? LicenseFileRead()
        {
            // Only the first line is read; an empty file yields null.
            return File.ReadLines(Path).FirstOrDefault();
        }
        public static void LicenseFileWrite(string license)
        {
            // Replaces the whole file; the folder must already exist, which CheckDirectory ensures
            // when isLicense runs.
            File.WriteAllText(Path, license);
        }


    }
}
