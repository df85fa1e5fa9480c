/*
 * Binds the multi-camera merge tool's settings to the view. Each property stores its value and
 * then writes it straight into the tool, while Update pulls every setting from the tool back into
 * the properties. Because the setters write through, Update also writes the same values back into
 * the tool, so it can only run once Tool is assigned. Paired tool values such as image size and
 * translation are split into separate X and Y properties. Each of these setters rebuilds the pair
 * from the new value and the other half still held in the tool.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MultiCamMergeToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private MultiCamMergeTool Tool;
        public MultiCameraSetViewModel SetViewModel;

        /// <summary>
        /// SelectedIndex is set before Update and is never forwarded to the tool, so it remains a
        /// choice made only in the view.
        /// </summary>
        public MultiCamMergeToolViewModel(MultiCamMergeTool tool)
        {
            this.Tool = tool;
            SetViewModel = new MultiCameraSetViewModel();
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            SelectedIndex = 0;
            Update();
        }

        public void Update()
        {
            NewCamId = this.Tool.NewCamId;
            // Only the width is read, and the PixelLength setter then writes it to both halves. A
            // tool holding (0.5, 0.6) therefore ends up with (0.5, 0.5) after Update.
            PixelLength = this.Tool.PixelLength.Width;
            ImageSizeW = this.Tool.ImageSize.Width;
            ImageSizeH = this.Tool.ImageSize.Height;
            RotationDegree = this.Tool.RotationDegree;
            TransX = this.Tool.Translation.Width;
            TransY = this.Tool.Translation.Height;
            RotationDegree = this.Tool.RotationDegree;
            BlurKernelSize = this.Tool.BlurKernelSize;
            IncludeColor = this.Tool.IncludeColor;
            CalibFilePath = this.Tool.CalibFileFullPath;
        }

        public string NewCamId
        {
            get
            {
                return GetProperty<string>();
            }
            set
            {
                SetProperty(value);
                this.Tool.NewCamId = value;
            }
        }

        public double PixelLength
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.PixelLength = new Size2d(value, value);
            }
        }

        public double ImageSizeW
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                // Keeps the tool's current height: with a size of 640 x 480, setting 800 here
                // stores 800 x 480.
                this.Tool.ImageSize = new Size2d(value, this.Tool.ImageSize.Height);
            }
        }

        public double ImageSizeH
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.ImageSize = new Size2d(this.Tool.ImageSize.Width, value);
            }
        }


        public double RotationDegree
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.RotationDegree = value;
            }
        }


        public double TransX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                // Uses the same pairing as the image size: the other half of the translation is
                // taken from the tool, not from TransY.
                this.Tool.Translation = new Size2d(value, this.Tool.Translation.Height);
            }
        }

        public double TransY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.Translation = new Size2d(this.Tool.Translation.Width, value);
            }
        }

        public int BlurKernelSize
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
                this.Tool.BlurKernelSize = value;
            }
        }

        public string CalibFilePath
        {
            get
            {
                return GetProperty<string>();
            }
            set
            {
                SetProperty(value);
                this.Tool.CalibFileFullPath = value;
            }
        }

        public bool IncludeColor
        {
            get
            {
                return GetProperty<bool>();
            }
            set
            {
                // Unlike the other setters, this one updates the tool before storing its own
                // value.
                this.Tool.IncludeColor = value;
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
