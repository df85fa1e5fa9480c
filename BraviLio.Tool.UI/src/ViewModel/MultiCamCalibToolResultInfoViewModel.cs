/*
 * Keeps the list of saved multi-camera calibration groups shown in the UI. AddCalibImage appends
 * one group built from live images, naming each item by a three-digit group number and a camera ID
 * under the tool's images folder. UpdateSavedImgs rebuilds the whole list from the PNG files in
 * that folder. deleteCalib is wired to every row's button: it deletes the row's files and
 * renumbers the rows. Index is the 1-based display position and is kept equal to list position +
 * 1. GroupIndex is the number that appears in file names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Event;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MultiCamCalibToolResultInfoViewModel : ObservableObject
    {

        /// <summary>
        /// Supplies Dir, the folder under the application base directory that holds the images
        /// folder.
        /// </summary>
        MultiCamCalibTool _tool;

        public RoutedCommand DeleteSavedImgCommand
        {
            get { return GetProperty<RoutedCommand>(nameof(DeleteSavedImgCommand))!; }
            set { SetProperty(value, nameof(DeleteSavedImgCommand)); }
        }

        public double ErrorCoef
        {
            get { return GetProperty<double>(nameof(ErrorCoef))!; }
            set { SetProperty(value, nameof(ErrorCoef)); }
        }

        public MultiCamCalibToolResultInfoViewModel(MultiCamCalibTool tool)
        {
            _tool = tool;

            DeleteSavedImgCommand = new RoutedCommand();
            SavedImgList = new ObservableCollection<SavedFrameListViewItemModel>();
         
        }


        /// <summary>
        /// One thumbnail in a group. ImgUrl is the file path that deleteCalib deletes, ImgName is
        /// the label, and ImgSource is the preview.
        /// </summary>
        public class ImgItem : ObservableObject
        {

            public ImageSource ImgSource { get; set; }
            public string ImgUrl { get; set; } = "";
            public string ImgName { get; set; } = "";
            public  ImgItem(string url, string name,VisionImage img)
            {
                this.ImgUrl = url;
                this.ImgName = name;
                // The preview is the input image shrunk to 20% on each axis before conversion; for
                // example, 1000x800 becomes 200x160.
                VisionImage visionImage = App.ImageConvertor.ReScaleImage(img, 0.2f, 0.2f);
                this.ImgSource = visionImage.ToBitmapSource();
            }
            public ImgItem(string url, string name)
            {
                this.ImgUrl = url;
                this.ImgName = name;
                // The thumbnail is decoded from the saved file rather than from a live image.
                System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
                using (System.IO.FileStream stream = new System.IO.FileStream(ImgUrl, System.IO.FileMode.Open))
                {
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    bitmap.BeginInit();
                    // IgnoreImageCache makes WPF decode the file again instead of reusing a cached
                    // image, so a file rewritten under the same name shows its new content.
                    bitmap.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache;
                    // OnLoad decodes everything during EndInit, so the bitmap stays usable after
                    // the using block closes the stream, and the file is not held open when
                    // deleteCalib later deletes it.
                    bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    // Decoded straight to 200 pixels wide; the height follows the aspect ratio.
                    bitmap.DecodePixelWidth=200;          
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                }
                this.ImgSource = bitmap;
            }
        }
        /// <summary>
        /// One row of the list: a calibration group and its per-camera thumbnails.
        /// </summary>
        public class SavedFrameListViewItemModel : ObservableObject
        {
            /// <summary>
            /// 流水號 , 顯示用
            /// </summary>
            public int Index
            {
                get { return GetProperty<int>()!; }
                set { SetProperty(value); }
            }

            /// <summary>
            /// 真組號碼
            /// </summary>
            public int GroupIndex
            {
                get;
                set;
            }

            /// <summary>
            /// 該次校正是否有效
            /// </summary>
            public bool IsValid
            {
                get;
                set;
            }

            public ICommand? ButtonCommand { get; set; }

            public ObservableCollection<ImgItem> ImgsList { get; set; }= new ObservableCollection<ImgItem>();

        }



        public ObservableCollection<SavedFrameListViewItemModel> SavedImgList = new ObservableCollection<SavedFrameListViewItemModel>();

        private void deleteCalib(object param)
        {

            // param is the row's displayed Index, which is 1-based, so it is shifted to a list
            // position; for example, "3" removes SavedImgList[2].
            int imgIndex = int.Parse(param.ToString()??"") - 1;
            Console.WriteLine($"deleteCalib() index = {imgIndex}");

            // An out-of-range index removes nothing, but the rows below are still renumbered.
            if (imgIndex >= 0 && imgIndex < SavedImgList.Count)
            {
                for (int i = 0; i < SavedImgList[imgIndex].ImgsList.Count; ++i)
                {
                    // Files are deleted before the row is removed, so the folder and the list
                    // still agree for a later UpdateSavedImgs.
                    System.IO.File.Delete(SavedImgList[imgIndex].ImgsList[i].ImgUrl);
                }

                SavedImgList.RemoveAt(imgIndex);
            }

            // Renumbering makes Index equal position + 1 again after a removal. GroupIndex and the
            // file names stay unchanged.
            for (int i = 0; i < SavedImgList.Count; ++i)
            {
                SavedImgList[i].Index = i + 1;
            }

        }

        /// <summary>
        /// 添加影像到畫面, 影像為正常影像 (BGR or Mono 8 bits)
        /// </summary>
        /// <param name="index"> 組號</param>
        /// <param name="imgs">正常影像 (BGR or Mono 8 bits) </param>
        public void AddCalibImage(int index, List<VisionImage> imgs)
        {
            // Index is the next display position, while GroupIndex keeps the caller's number,
            // which also names the files.
            SavedFrameListViewItemModel vm = new SavedFrameListViewItemModel();

            //暫時用索引
            vm.Index = SavedImgList.Count + 1;
            //使用外部給的組號
            vm.GroupIndex = index;
            //自訂義刪除的Command
            vm.ButtonCommand = new DelegateCommand(new Action<object>(deleteCalib));

            //影像路徑
            string saveImgDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _tool.Dir, "images");


            // Images that are null, empty or without a camera ID are skipped, so a group may hold
            // fewer items than imgs.
            for (int i = 0; i < imgs.Count; i++)
            {
                if (imgs[i] is null) continue;
                if (imgs[i].Empty()) continue;
                string? cameraID = imgs[i].GetCameraID();
                if (cameraID is null) continue;

                // The path is the images folder, then the group as three digits, a dash and the
                // camera ID, then .png; for example, group 7 with camera ID A1 gives
                // ...\images\007-A1.png and the label 007-A1.
                StringBuilder sb = new StringBuilder(saveImgDir);
                sb.Append("\\");
                sb.Append(index.ToString("D3"));
                sb.Append("-").Append(cameraID).Append(".png");
                string name = sb.ToString();
               
       
                // The builder is reused for the label, which is the file name without folder or
                // extension.
                sb.Clear();
                sb.Append(index.ToString("D3")).Append("-").Append(cameraID);
  
                ImgItem img = new ImgItem(name, sb.ToString(), imgs[i]);
                vm.ImgsList.Add(img);
            }

        
            SavedImgList.Add(vm);
        }

        /// <summary>
        /// 更新已校正的影像集合
        /// </summary>
        public void UpdateSavedImgs()
        {
            //校正影像路徑
            string imgDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _tool.Dir, "images");
            Console.WriteLine("UpdateSavedImgs() = "+ imgDir);


            // A missing folder leaves the list unchanged, and so does a folder with no PNG files.
            if (System.IO.Directory.Exists(imgDir))
            {
                string[] imgPaths = System.IO.Directory.EnumerateFiles(imgDir, "*.png").ToArray();

                var numFiles = imgPaths.Count();
                if (numFiles <= 0) return;

                //排序 / 001-CCH ~ 200-CCH
                Array.Sort(imgPaths);

                // After sorting, the zero-padded group number at the start of each name keeps a
                // group's files together. The group size is the position of the first file whose
                // prefix differs from the first file's three-character prefix; if none differs,
                // all files form one group. For example, 001-A, 001-B, 002-A, 002-B gives a size
                // of 2.
                int t_numElems = numFiles;
                string prefix = System.IO.Path.GetFileNameWithoutExtension(imgPaths[0]).Substring(0, 3);
                for (int i = 1; i < numFiles; i++)
                {
                    var tmpPath = imgPaths[i];
                    var tmpFilename = System.IO.Path.GetFileNameWithoutExtension(tmpPath);

                    // Every name from the second file on must contain a dash, because strs[1] is
                    // read.
                    var strs = tmpFilename.Split('-');
                    var str1 = strs[0];

                    var str2 = strs[1];
                    if (prefix != str1)
                    {
                        t_numElems = i;
                        break;
                    }
                }
                // The files must split into equal groups. For example, 5 files with a group size
                // of 2 return here, and the list stays as it was because Clear has not run yet.
                if (numFiles % t_numElems != 0)
                {
                    return;
                }

                SavedImgList.Clear();

                // Group i takes sorted files i*size through i*size+size-1.
                var numGroups = numFiles  / t_numElems;
                for (int i = 0; i < numGroups; i++)
                {

                    SavedFrameListViewItemModel vm = new SavedFrameListViewItemModel();
                    vm.Index = i + 1;
                    vm.ButtonCommand = new DelegateCommand(new Action<object>(deleteCalib));

                    for (int j = 0; j < t_numElems; ++j)
                    {
                        var path = imgPaths[i * t_numElems + j];

                        var imgFilename = System.IO.Path.GetFileNameWithoutExtension(path);
                        var strs = imgFilename.Split('-');
                        var str1 = strs[0];
                        var str2 = strs[1];

                        // GroupIndex is parsed from the name prefix, which must be numeric. All
                        // files in a group share it, so the repeated assignment gives the same
                        // value.
                        vm.GroupIndex = int.Parse(str1);

                        ImgItem item = new ImgItem(path, imgFilename);
                        vm.ImgsList.Add(item);
                        
                    }
                    this.SavedImgList.Add(vm);
     

                }

            }
        }



        public int GetImgListIndex(string imgName)
        {
            return -1;
        }
    }
}
