/*
 * Edit panel for a CreateCircleTool: the center and radius properties write straight into the
 * tool. Update pulls the tool's values, including its line thickness, color and dash pattern, into
 * a public OutputStyleViewModel. ShowOutCircle passes its name and new value to
 * PropertyChageAction on every change.
 */
using System.Windows;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateCircleToolViewModel : ObservableObjectAction ,IDataUpdate
    {
        private CreateCircleTool Tool;
        public OutputStyleViewModel _outputStyleViewModel;
        public CreateCircleToolViewModel(CreateCircleTool tool)
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            _outputStyleViewModel = new OutputStyleViewModel() ;
            Update();
            // Starting at true, this assignment also invokes PropertyChageAction with the initial
            // state, if a handler is already attached.
            ShowOutCircle = true;
        }

        public void Update()
        {
            this.CenterX = Tool.CenterPoint.X;
            this.CenterY = Tool.CenterPoint.Y;
            this.Radius = Tool.Radius;
            this._outputStyleViewModel.LineThickness = Tool.LineThickness;
            // Tool.LineBrush and Tool.LineStyle are strings: the color goes through ColorConverter
            // and the dash pattern through DoubleCollection.Parse. A string that cannot be parsed
            // throws here, and so out of the constructor.
            this._outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            this._outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            // The brush must be assigned first, because the index lookup reads it back from the
            // style view model.
            this._outputStyleViewModel.SetLineBrushIndex(this._outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }
        public bool ShowOutCircle { get => GetProperty(() => ShowOutCircle); set { SetProperty(value, () => ShowOutCircle); PropertyChageAction?.Invoke(nameof(ShowOutCircle), value); } }
        public double CenterX { get => GetProperty(() => CenterX); set { SetProperty(value, () => CenterX);Tool.CenterPoint.X = value; } }
        public double CenterY { get => GetProperty(() => CenterY); set { SetProperty(value, () => CenterY); Tool.CenterPoint.Y = value; } }
        public double Radius { get => GetProperty(() => Radius); set { SetProperty(value, () => Radius); Tool.Radius = value; } }
    }
}
