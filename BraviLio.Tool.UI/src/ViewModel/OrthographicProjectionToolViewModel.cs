/*
 * Binds the orthographic projection tool's scale, center and output image size to the view. Each
 * setter stores its value and writes it straight into the tool. Update copies all six settings
 * from the tool into the properties, and through those setters writes them back unchanged. The
 * constructor runs Update last, after Tool is assigned and the commands are created, because every
 * setter dereferences Tool.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class OrthographicProjectionToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private OrthographicProjectionTool Tool;

        public OrthographicProjectionToolViewModel(OrthographicProjectionTool tool)
        {
            this.Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }

        public void Update()
        {
            // The order of these assignments has no effect, since each property maps to one tool
            // member and no setter reads another property.
            ScaleX = this.Tool.ScaleX;
            ScaleY = this.Tool.ScaleY;
            CenterX = this.Tool.CenterX;
            CenterY = this.Tool.CenterY;
            OutputImageWidth = this.Tool.OutputImageWidth;
            OutputImageHeight = this.Tool.OutputImageHeight;
        }

        public double ScaleX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.ScaleX = value;
            }
        }

        public double ScaleY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.ScaleY = value;
            }
        }

        /// <summary>
        /// Holds whole pixels, unlike the double-valued scale and center. The value is passed to
        /// the tool with no range check here.
        /// </summary>
        public int OutputImageWidth
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
                this.Tool.OutputImageWidth = value;
            }
        }

        public int OutputImageHeight
        {
            get
            {
                return GetProperty<int>();
            }
            set
            {
                SetProperty(value);
                this.Tool.OutputImageHeight = value;
            }
        }

        public double CenterX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.CenterX = value;
            }
        }

        public double CenterY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty(value);
                this.Tool.CenterY = value;
            }
        }
    }
}
