/*
 * Wraps a PM2dTool and supplies the images for its training and result views. The constructor
 * converts the tool's stored training image and its current input image to bitmaps. Later,
 * SetTrainImage promotes the current input image to the training image, both on screen and in the
 * tool. Each step does nothing when its source image is null, so the earlier bitmap stays in
 * place.
 */
using System.Windows;
using System.Collections.ObjectModel;
using BraviLio.Core;
using VM = BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core;
using HelixToolkit.SharpDX.Core.Shaders;
using Stopwatch = System.Diagnostics.Stopwatch;
using BraviLio.Common.WPF.Core.Implementation;
using System.Windows.Media;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PMAlignToolResultViewModel : ObservableObject
    {
        private PM2dTool Tool;

        /// <summary>
        /// 图像集合
        /// </summary>
        public ObservableCollection<ImageInfo> ImageList = new ObservableCollection<ImageInfo>();

        /// <summary>
        /// 是否显示基准图像
        /// </summary>
        public bool IsTrainImage;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="tool"></param>
        public PMAlignToolResultViewModel(PM2dTool tool)
        {
            Tool = tool;
            // The training image is loaded before the input image; both read only from the tool,
            // so either one can stay null if the tool holds no such image.
            InitTrainImage();
            SetInPutImage();
        }

        /// <summary>
        /// 主图像
        /// </summary>
        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 基准AlignImage
        /// </summary>
        public ImageSource TrainImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

        /// <summary>
        /// InputImage
        /// </summary>
        public ImageSource InputImage
        {
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 加载Train_Image
        /// </summary>
        public void InitTrainImage()
        {
            if (Tool.FullTrainingImage != null)
            {
                TrainImage = Tool.FullTrainingImage.ToWriteableBitmap();
            }
        }

        /// <summary>
        /// 设置训练界面图像
        /// </summary>
        public void SetTrainImage()
        {
            // With no input image nothing changes here, including IsTrainImage and the tool's
            // FullTrainingImage.
            if (Tool.InputImage != null)
            {
                TrainImage = Tool.InputImage.ToWriteableBitmap();
                IsTrainImage = true;
                // MainImage receives the bitmap that was just converted, which is why TrainImage
                // has to be assigned first.
                MainImage = TrainImage;
                Tool.FullTrainingImage = Tool.InputImage;
            }
        }

        /// <summary>
        /// 加载InPut_Image
        /// </summary>
        public void SetInPutImage()
        {
            if (Tool.InputImage != null)
            {
                InputImage = Tool.InputImage.ToWriteableBitmap();
            }
        }
    }
}
