/*
 * Holds the list of saved frame images for the multi-camera merge tool and removes entries either
 * by name or by position. Removal by name first searches the list for the entry's index, then
 * passes that index to the index overload. That overload takes the entry off the list, waits one
 * second and then deletes the image file from disk.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using System.Threading.Tasks;
using IOPath = System.IO.Path;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MultiCamMergeToolResultInfoViewModel : ObservableObject
    {
        private MultiCamMergeTool _tool;

        public RoutedCommand DeleteSavedImgCommand
        {
            get
            {
                return GetProperty<RoutedCommand>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public ObservableCollection<SavedFrameListViewItemModel> SavedImgList = new ObservableCollection<SavedFrameListViewItemModel>();

        public MultiCamMergeToolResultInfoViewModel(MultiCamMergeTool tool)
        {
            _tool = tool;
            DeleteSavedImgCommand = new RoutedCommand();
            SavedImgList = new ObservableCollection<SavedFrameListViewItemModel>();
        }

        public void UpdateSavedImgs() 
        {
        }

        /// <summary>
        /// Scans from the front and returns the first entry whose ImgName equals imgName by ordinal
        /// comparison, so duplicate names resolve to the earliest one. Returns -1 when nothing
        /// matches or the list is empty.
        /// </summary>
        public int GetImgListIndex(string imgName)
        {
            int ret = -1;
            for (int i = 0, cnt = SavedImgList.Count; i < cnt; ++i)
            {
                if (SavedImgList[i].ImgName == imgName)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        public void DeleteImg(string imgName)
        {
            int idx = GetImgListIndex(imgName);
            if (idx >= 0) DeleteImg(idx);
        }

        /// <summary>
        /// The entry leaves the list before the file is touched. The await hands control back to
        /// the caller, so the file is deleted after the caller has moved on. An index at or past
        /// Count throws from the collection indexer.
        /// </summary>
        public async void DeleteImg(int index)
        {
            if (index >= 0)
            {
                string filePath = SavedImgList[index].ImgUrl;
                SavedImgList.RemoveAt(index);
                await Task.Delay(1000);
                // An IOException from the delete is dropped, so the file can stay on disk while
                // its entry is already gone from the list.
                try
                {
                    System.IO.File.Delete(filePath);
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        public class SavedFrameListViewItemModel
        {
            public int Index { get; set; }
            public bool IsValid { get; set; }
            public string ImgUrl { get; set; } = "";
            public string ImgName { get; set; } = "";

            public string Pose { get; set; } = "";
        }
    }
}
