/*
 * Lets a user edit the crop tool's parameters: Invert, three Euler angles, translation and box
 * size. Update pulls them from the tool's CropBox, passing the angles through ToDeg. Each setter
 * stores the value and pushes it back into the tool, passing the angles through ToRad, so the view
 * and the tool hold the angles in different forms. The parameterless constructor leaves the tool
 * null; Update and every tool-writing setter check for that, so the values then stay local to this
 * view model.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudCropToolViewModel : BraviLio.Common.WPF.Core.ObservableObjectAction, BraviLio.Common.WPF.Core.IDataUpdate
    {
        PointCloudCropTool _tool;

        /// <summary>
        /// Creates the three routed commands and then pulls the tool's current values.
        /// </summary>
        public PointCloudCropToolViewModel(PointCloudCropTool tool) : base()
        {
            this._tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }

        /// <summary>
        /// Leaves _tool null and creates no commands.
        /// </summary>
        public PointCloudCropToolViewModel() : base()
        {

        }

        public void Update()
        {
            // With no tool there is nothing to read, so the stored values keep whatever they held
            // before.
            if (_tool == null) { return; }
            // Each assignment below runs a setter that writes back into the tool, so this is a
            // round trip. For the angles it passes through ToDeg and then ToRad.
            Invert = _tool.Invert;
            EulerX = BraviLio.Common.WPF.Utility.ToDeg(_tool.CropBox.Pose.Euler.X);
            EulerY = BraviLio.Common.WPF.Utility.ToDeg(_tool.CropBox.Pose.Euler.Y);
            EulerZ = BraviLio.Common.WPF.Utility.ToDeg(_tool.CropBox.Pose.Euler.Z);
            TranslationX = _tool.CropBox.Pose.Translation.X;
            TranslationY = _tool.CropBox.Pose.Translation.Y;
            TranslationZ = _tool.CropBox.Pose.Translation.Z;
            SizeWidth = _tool.CropBox.Size.Width;
            SizeHeight = _tool.CropBox.Size.Height;
            SizeDepth = _tool.CropBox.Size.Depth;
        }

        public System.Windows.Visibility NormalBoundingBoxExpanderVisibility
        {
            get
            {
                return GetProperty<System.Windows.Visibility>();
            }
            set
            {
                SetProperty<System.Windows.Visibility>(value);
            }
        }
        public System.Windows.Visibility OrienterBoundingBoxExpanderVisibility
        {
            get
            {
                return GetProperty<System.Windows.Visibility>();
            }
            set
            {
                SetProperty<System.Windows.Visibility>(value);
            }
        }

        /// <summary>
        /// Copied into the tool's Invert flag as soon as it is set, when a tool exists.
        /// </summary>
        public bool Invert
        {
            get
            {
                return GetProperty<bool>();
            }
            set
            {
                SetProperty<bool>(value);
                if (_tool != null)
                {
                    _tool.Invert = value;
                }
            }
        }
        /// <summary>
        /// The value is kept here as entered and passed through ToRad before it reaches the pose,
        /// while Update reads it back through ToDeg.
        /// </summary>
        public double EulerX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Pose.Euler.X = BraviLio.Common.WPF.Utility.ToRad(value);
                }
            }
        }

        public double EulerY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Pose.Euler.Y = BraviLio.Common.WPF.Utility.ToRad(value);
                }
            }
        }

        public double EulerZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Pose.Euler.Z = BraviLio.Common.WPF.Utility.ToRad(value);
                }
            }
        }

        /// <summary>
        /// Translation is written to the pose unchanged, with no conversion as the angles have.
        /// </summary>
        public double TranslationX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Pose.Translation.X = value;
                }
            }
        }

        public double TranslationY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Pose.Translation.Y = value;
                }
            }
        }
        public double TranslationZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Pose.Translation.Z = value;
                }
            }
        }

        /// <summary>
        /// Written unchanged into CropBox.Size. The setter updates only the tool; the result view's
        /// box changes when its UpdateBox rebuilds the transform from these values.
        /// </summary>
        public double SizeWidth
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Size.Width = value;
                }
            }
        }
        public double SizeHeight
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Size.Height = value;
                }
            }
        }
        public double SizeDepth
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
                if (_tool != null)
                {
                    _tool.CropBox.Size.Depth = value;
                }
            }
        }


    }
}
