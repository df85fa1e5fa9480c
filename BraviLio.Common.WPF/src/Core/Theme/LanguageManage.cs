/*
 * Switches the interface language by merging the matching XAML string dictionary into the
 * application resources, and remembers the choice in Type.
 */
using System;
using System.Windows;

namespace BraviLio.Common.WPF.Core.Theme
{
    public class LanguageManage
    {
        /// <summary>
        /// {0} takes the dictionary file name inside this assembly's Resources/Language folder.
        /// </summary>
        static string Path = "pack://application:,,,/BraviLio.Common.WPF;component/Resources/Language/{0}";
        public static LanguageType Type {get;  set;}
        public static void LoadLanguage()
        {
            Type = LanguageType.CN;
            ChangeLanguage(LanguageType.CN);
        }
        public static void ChangeLanguage(LanguageType type= LanguageType.CN)
        {
            String resourceName = string.Empty;
            // Only CN and EN have a dictionary; any other value leaves the resources and Type
            // unchanged.
            if (type .Equals ( LanguageType.CN)) {
                resourceName = "zh-CN.xaml";
            }
            else if (type.Equals(LanguageType.EN)) {
                resourceName = "en-US.xaml";
            }

            if (!string.IsNullOrEmpty(resourceName)) {
                Uri uri = new Uri(String.Format(Path, resourceName), UriKind.Absolute);
                ResourceDictionary resourceDictionary = new ResourceDictionary();
                resourceDictionary.Source = uri;
                // Each call adds another dictionary; WPF lookups prefer the last merged one, so
                // the latest choice wins.
                if (resourceDictionary != null)
                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
                Type = type;
            }
        }

        public static string GetString(string key) {

            // FindResource throws if no dictionary holds the key.
            var data = Application.Current.FindResource(key);
            return data.ToString() ?? "[null]";
        }
    }
}
