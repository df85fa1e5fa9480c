/*
 * Edit panel for a CreateLineParallelTool, which holds a point and a reference line given by a
 * point and an angle. Point edits go straight to the tool, while line edits replace the whole
 * Tool.Line. Update copies everything back out, along with the style strings. Visibility flags
 * report changes through PropertyChageAction, and the line style lives in a public
 * OutputStyleViewModel.
 */
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core  ;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateLineParallelToolViewModel : ObservableObjectAction ,IDataUpdate
    {
        private CreateLineParallelTool Tool;
        public OutputStyleViewModel _outputStyleViewModel;
        public CreateLineParallelToolViewModel(CreateLineParallelTool tool)
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            _outputStyleViewModel = new OutputStyleViewModel() ;
            Update();
            // The flags start true after Update, and each assignment invokes PropertyChageAction
            // with its name and value.
            ShowOutputLine = true;
            ShowLine = true;
            ShowPoint = true;
        }

        public void Update()
        {
            this.PointX = Tool.Point.X;
            this.PointY = Tool.Point.Y;
            this.LineX = Tool.Line.Point.X;
            this.LineY = Tool.Line.Point.Y;
            this.LineAngle = Tool.Line.Angle;
            this._outputStyleViewModel.LineThickness = Tool.LineThickness;
            // The color and dash strings are parsed here; one that cannot be parsed throws out of
            // Update and the constructor.
            this._outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            this._outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            this._outputStyleViewModel.SetLineBrushIndex(this._outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }
        public bool ShowOutputLine { get => GetProperty(() => ShowOutputLine); set { SetProperty(value, () => ShowOutputLine); PropertyChageAction?.Invoke(nameof(ShowOutputLine), value); } }
        public bool ShowLine { get => GetProperty(() => ShowLine); set { SetProperty(value, () => ShowLine); PropertyChageAction?.Invoke(nameof(ShowLine), value); } }
        public bool ShowPoint { get => GetProperty(() => ShowPoint); set { SetProperty(value, () => ShowPoint); PropertyChageAction?.Invoke(nameof(ShowPoint), value); } }
        public double PointX { get => GetProperty(() => PointX); set { SetProperty(value, () => PointX); Tool.Point.X = value; } }
        public double PointY { get => GetProperty(() => PointY); set { SetProperty(value, () => PointY); Tool.Point.Y = value; } }
        /// <summary>
        /// The line is read into a local, changed in one member and assigned back. That way the
        /// edit reaches the tool through Tool.Line's setter, whether the getter returns a shared
        /// object or a copy.
        /// </summary>
        public double LineX { get => GetProperty(() => LineX); set { SetProperty(value, () => LineX); Line2d lineModel = Tool.Line; lineModel.Point.X = value; Tool.Line = lineModel; } }
        public double LineY { get => GetProperty(() => LineY); set { SetProperty(value, () => LineY); Line2d lineModel = Tool.Line; lineModel.Point.Y = value; Tool.Line = lineModel; } }
        /// <summary>
        /// The angle is stored as given, with no degree or radian conversion in this class.
        /// </summary>
        public double LineAngle { get => GetProperty(() => LineAngle); set { SetProperty(value, () => LineAngle);  Line2d lineModel = Tool.Line; lineModel.Angle = value; Tool.Line = lineModel; } }
    }
}
