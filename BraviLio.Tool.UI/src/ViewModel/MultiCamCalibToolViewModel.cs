/*
 * A settings form for a multi-camera calibration tool that exposes localized choice lists and the
 * tool's board geometry and output folder. The constructor only sets up a nested camera-set model
 * and the commands. Update has to be called to copy Dir, PatternSize and SquareSize from the tool.
 * The setters write edits straight back to the tool, except for CheckboardType, which stays in
 * this model only. SavedCalibImagesNum counts the PNG images already saved under the tool's
 * folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 相機到校正 view model
    /// </summary>
    public class MultiCamCalibToolViewModel  : ObservableObjectAction, IDataUpdate
    {
        MultiCamCalibTool Tool;
        /// <summary>
        /// Created in the constructor and enabled there, so it is non-null after construction even
        /// though the type allows null.
        /// </summary>
        public MultiCameraSetViewModel? SetViewModel;

        /// <summary>
        /// Localized names built once per instance, in the order the view's index selection
        /// expects: eye-in-hand first, then eye-to-hand.
        /// </summary>
        public readonly List<string> CalibTypeList = new List<string>()
            {
                LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_kEyeInHand)),
                LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_kEyeToHand)),
            };
        /// <summary>
        /// It currently offers a single board option, so index 0 is the only valid choice.
        /// </summary>
        public readonly List<string> CheckboardTypeList = new List<string>()
            {
                LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_Charuco)),
      
            };
        /// <summary>
        /// The order is Euler ZYX, Euler ZYZ, RPY, then Rodrigues.
        /// </summary>
        public readonly List<string> RotationTypeList = new List<string>()
            {
               LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_kRotEulerZYX)),
                LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_kRotEulerZYZ)),
                LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_kRotRPY)),
                LanguageManage.GetString(nameof(Properties.Resources.HandEyeCalibTool_kRotRodrigues)),
            };
        public MultiCamCalibToolViewModel(MultiCamCalibTool tool)
        {
            this.Tool = tool;
            this.SetViewModel = new MultiCameraSetViewModel();
            SetViewModel.Enabled = true;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
        }

        public void Update()
        {            
            // Each assignment writes the same value back to the tool through its setter.
            // PatternSize is rebuilt from its own current parts, so its value does not change.
            this.Dir = Tool.Dir;
            this.PatternSizeX = Tool.PatternSize.X;
            this.PatternSizeY = Tool.PatternSize.Y;
            this.SquareSize = Tool.SquareSize;
        }

        /// <summary>
        /// calib的存放路徑
        /// </summary>
        public string Dir
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                Tool.Dir = value;
            }
        }
        /// <summary>
        /// 校正板類型
        /// </summary>
        public int CheckboardType
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
            }
        }
        /// <summary>
        /// 校正板X維度的角點數量
        /// </summary>
        public int PatternSizeX
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // Vec2i is rebuilt with the tool's current Y, so changing X cannot lose Y. For
                // example, (9,6) with X set to 11 becomes (11,6).
                Tool.PatternSize = new Vec2i(value, Tool.PatternSize.Y);
            }
        }
        /// <summary>
        /// 校正板Y維度的角點數量
        /// </summary>
        public int PatternSizeY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // Keeps the tool's current X and replaces only Y.
                Tool.PatternSize = new Vec2i(Tool.PatternSize.X, value);
            }
        }
        /// <summary>
        /// 每個方格的邊長
        /// </summary>
        public double SquareSize
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.SquareSize = value;
            }
        }



        /// <summary>
        /// 保存校正影像的數量
        /// </summary>
        /// <returns></returns>
        public int SavedCalibImagesNum()
        {
            // A relative Dir is resolved under the application base directory, and the images are
            // expected in an "images" subfolder. If Dir is an absolute path, Path.Combine ignores
            // the base directory.
            string saveDir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, Tool.Dir, "images");
            if (System.IO.Directory.Exists(saveDir))
            {
                // Counts only .png files directly in that folder, not in subfolders.
                var files = System.IO.Directory.EnumerateFiles(saveDir, "*.png");
                if (files != null)
                {
                    return files.Count();
                }

            }
            // A missing folder yields 0, the same result as an empty folder.
            return 0;
        }
    }








    

    public class CameraInfo
    {
        string? SN;
        int Channel;
    }
}
