/*
 * Exposes the images and the chosen index for the multi-camera merge tool's result view: a main
 * image, a merged image and SelectedIndex, each kept in the base class's property store.
 * ImgTypeList gives two localized labels in a fixed order, preview first and merge second.
 */
using System.Collections.Generic;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using IOPath = System.IO.Path;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MultiCamMergeToolResultViewModel : ObservableObject
    {
        private MultiCamMergeTool Tool;

        /// <summary>
        /// Built once per instance at construction, so the labels follow the language that is
        /// active at that moment.
        /// </summary>
        public readonly List<string> ImgTypeList = new List<string>() { LanguageManage.GetString("MultiCamMergeTool_Img_Preview"), LanguageManage.GetString("MultiCamMergeTool_Img_Merge") };

        public MultiCamMergeToolResultViewModel(MultiCamMergeTool tool)
        {
            this.Tool = tool;
        }

        public ImageSource MainImage
        {
            get
            {
                return GetProperty<ImageSource>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public ImageSource MergeImage
        {
            get
            {
                return GetProperty<ImageSource>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
            }
        }
    }
}
