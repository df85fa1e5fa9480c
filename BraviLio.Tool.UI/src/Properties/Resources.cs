/*
 * Supplies UI strings for the hand-eye calibration choices. Each property passes its own name as
 * the key to LanguageManage.GetString on every read, so nothing is cached here and renaming a
 * property also changes the key it looks up.
 */
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.Properties
{
    /// <summary>
    /// 界面文字：属性名即语言字典中的键，值取自当前语言
    /// </summary>
    internal static class Resources
    {
        internal static string HandEyeCalibTool_kEyeInHand => LanguageManage.GetString(nameof(HandEyeCalibTool_kEyeInHand));
        internal static string HandEyeCalibTool_kEyeToHand => LanguageManage.GetString(nameof(HandEyeCalibTool_kEyeToHand));
        internal static string HandEyeCalibTool_Charuco => LanguageManage.GetString(nameof(HandEyeCalibTool_Charuco));
        internal static string HandEyeCalibTool_kRotEulerZYX => LanguageManage.GetString(nameof(HandEyeCalibTool_kRotEulerZYX));
        internal static string HandEyeCalibTool_kRotEulerZYZ => LanguageManage.GetString(nameof(HandEyeCalibTool_kRotEulerZYZ));
        internal static string HandEyeCalibTool_kRotRPY => LanguageManage.GetString(nameof(HandEyeCalibTool_kRotRPY));
        internal static string HandEyeCalibTool_kRotRodrigues => LanguageManage.GetString(nameof(HandEyeCalibTool_kRotRodrigues));
    }
}
