/*
 * Maps a control type name to its Material Design icon by exact, case-sensitive match. Any other
 * name, including null, gets ExportVariant, the same icon as ResultControl.
 */
using MaterialDesignThemes.Wpf;

namespace BraviLio.Common.WPF.Resources
{
    public static class IconHelper
    {
        /// <summary>
        /// For example, "Label" gives LabelOutline, while "label" falls to the default.
        /// </summary>
        public static PackIconKind GetIconKind(string name)
        {
            switch (name)
            {
                case "TextBox": return PackIconKind.CursorTextOutline;
                case "Button": return PackIconKind.Button;
                case "Label": return PackIconKind.LabelOutline;
                case "ResultControl": return PackIconKind.ExportVariant;
                case "ImageDisplayControl": return PackIconKind.Image;
                case "ShowToolWindowButton": return PackIconKind.ViewDashboardVariant;
                case "PointCloudDisplayControl": return PackIconKind.Cloud;
                default: return PackIconKind.ExportVariant;
            }
        }
    }
}
