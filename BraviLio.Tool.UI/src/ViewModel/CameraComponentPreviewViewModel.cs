/*
 * Drives one camera component's preview pane. CompID selects which image of the tool's current
 * frameData a snapshot saves; depth frames are first passed through ImageConvertor.adjustDepth.
 * GetDepth and GetDepthAll convert a mouse position on the displayed preview into depth-image
 * pixel coordinates and format the readings into the depth text properties. When frameData or its
 * depth image is missing, these methods return without changing anything.
 */
using System;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Camera;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using System.Windows.Media;
    using System.Windows;
    using BraviLio.App;

    public class CameraComponentPreviewViewModel : ObservableObject
    {
        /// <summary>
        /// Plain field without change notification, so a view bound to CompID is not told when it
        /// changes.
        /// </summary>
        private En_DEVICE_COMPONENT _compID;

        public CameraSourceTool _tool { get; set; }

        public CameraComponentPreviewViewModel(CameraSourceTool tool)
        {
            _tool = tool;
        }

        public En_DEVICE_COMPONENT CompID
        {
            get => _compID;
            set
            {
                _compID = value;
            }
        }

        public bool Enabled
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
            }
        }

        public ImageSource MainImage
        {
            get => GetProperty<ImageSource>();
            set
            {
                SetProperty(value);
            }
        }

        public string CompName
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
            }
        }

        public string Resolution
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
            }
        }

        public string CenterDepthStr
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
            }
        }

        public string MouseDepthStr
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// Static, so every preview shares one value.
        /// </summary>
        public static double FPS { get; set; }

        public double PreviewWidth
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
            }

        }

        public double PreviewHeight
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
            }

        }

        public double TopBarWidth
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
            }

        }

        /// <summary>
        /// A null image is skipped, so a snapshot with no frame for the selected component writes
        /// no file.
        /// </summary>
        private void SaveImage(VisionImage img, string filePath)
        {
            if (img == null)
            {
                return;
            }

            Pcvl_IO.WriteImage(img, filePath);
        }

        protected VisionImage RenderDepthImage(VisionImage img)
        {
            if (img == null)
            {
                return null;
            }
            return ImageConvertor.adjustDepth(img);
        }
        public void SaveSnapshot(string filePath)
        {
            // Only the depth, color and two IR components are handled; any other CompID saves
            // nothing.
            if (CompID == En_DEVICE_COMPONENT.Depth)
            {
                SaveImage(RenderDepthImage(_tool.frameData?.depthImg), filePath);
            }
            else if (CompID == En_DEVICE_COMPONENT.COLOR)
            {
                SaveImage(_tool.frameData?.colorImg, filePath);
            }
            else if (CompID == En_DEVICE_COMPONENT.IR_Left)
            {
                SaveImage(_tool.frameData?.irLeftImg, filePath);
            }
            else if (CompID == En_DEVICE_COMPONENT.IR_Right)
            {
                SaveImage(_tool.frameData?.irRightImg, filePath);
            }
        }



        public void GetDepthAll(double mouseX, double mouseY, double actW, double actH)
        {
            if (_tool.frameData == null || _tool.frameData.depthImg == null) return;

            // The mouse position is divided by the display scale (shown size divided by image
            // size). For example, a 1280-pixel-wide depth image shown 640 wide gives a scale of
            // 0.5, so mouseX 100 maps to pixel 200. Convert.ToInt32 rounds to the nearest integer,
            // with halves going to the even one.
            int getX = Convert.ToInt32(mouseX / (actW / _tool.frameData.depthImg.Width));
            int getY = Convert.ToInt32(mouseY / (actH / _tool.frameData.depthImg.Height));

            (var centerDepth,var mouseDepth)= ImageConvertor.GetDepthAll(_tool.frameData.depthImg, getX, getY);

            // ImageConvertor.GetDepthAll returns the centre reading and the reading at the mapped
            // point, and both are shown in millimetres.
            CenterDepthStr = $"Depth of Center : {centerDepth} mm";
            MouseDepthStr = $"Depth of( {getX},{getY} ) : {mouseDepth} mm";
        }
        public void GetDepth(double mouseX, double mouseY, double actW, double actH)
        {
            if (_tool.frameData == null || _tool.frameData.depthImg == null) return;

            int getX = Convert.ToInt32(mouseX/ (actW / _tool.frameData.depthImg.Width));
            int getY = Convert.ToInt32(mouseY / (actH / _tool.frameData.depthImg.Height));

            // A point that maps outside the depth image, such as -1 or a value equal to the width,
            // shows 0 mm instead of being read.
            if (getX < 0 || getY < 0 || getX >= _tool.frameData.depthImg.Width || getY >= _tool.frameData.depthImg.Height)
            {
                MouseDepthStr = $"Depth of( {getX},{getY} ) : 0 mm";
            }
            else
            {
                var depth = ImageConvertor.GetDepth(_tool.frameData.depthImg, getX, getY);
                MouseDepthStr = $"Depth of( {getX},{getY} ) : {depth} mm";
            }
        }

    }
}
