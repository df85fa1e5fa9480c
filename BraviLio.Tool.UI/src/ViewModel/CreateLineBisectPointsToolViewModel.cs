/*
 * Edit panel for a CreateLineBisectPointsTool: the start and end coordinates write straight into
 * the tool's points. Update copies them back out, along with the line style strings. Three
 * visibility flags report every change through PropertyChageAction. Line thickness, color and dash
 * pattern are held in a public OutputStyleViewModel that Update fills from the tool.
 */
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateLineBisectPointsToolViewModel : ObservableObjectAction ,IDataUpdate
    {
        private CreateLineBisectPointsTool Tool;
        public OutputStyleViewModel _outputStyleViewModel;
        public CreateLineBisectPointsToolViewModel(CreateLineBisectPointsTool tool)
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            _outputStyleViewModel = new OutputStyleViewModel() ;
            Update();
            // The flags are set after Update and start true; each assignment invokes
            // PropertyChageAction with its name and value.
            ShowOutputLine = true;
            ShowStartPoint = true;
            ShowEndPoint = true;
        }

        public void Update()
        {
            this.StartX = Tool.StartPoint.X;
            this.StartY = Tool.StartPoint.Y;
            this.EndX = Tool.EndPoint.X;
            this.EndY = Tool.EndPoint.Y;
            this._outputStyleViewModel.LineThickness = Tool.LineThickness;
            // The color and dash strings from the tool are parsed with ColorConverter and
            // DoubleCollection.Parse; a string that cannot be parsed throws out of Update, and so
            // out of the constructor.
            this._outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            this._outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            // The index lookups come after the brush and style are set, since the brush index is
            // found from the brush just assigned.
            this._outputStyleViewModel.SetLineBrushIndex(this._outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }
        public double StartX { get => GetProperty(() => StartX); set { SetProperty(value, () => StartX);Tool.StartPoint.X = value; } }
        public double StartY { get => GetProperty(() => StartY); set { SetProperty(value, () => StartY); Tool.StartPoint.Y = value; } }
        public double EndX { get => GetProperty(() => EndX); set { SetProperty(value, () => EndX);Tool.EndPoint.X = value; } }
        public double EndY { get => GetProperty(() => EndY); set { SetProperty(value, () => EndY); Tool.EndPoint.Y = value; } }
        public bool ShowOutputLine { get => GetProperty(() => ShowOutputLine); set { SetProperty(value, () => ShowOutputLine); PropertyChageAction?.Invoke(nameof(ShowOutputLine), value); } }
        public bool ShowStartPoint { get => GetProperty(() => ShowStartPoint); set { SetProperty(value, () => ShowStartPoint); PropertyChageAction?.Invoke(nameof(ShowStartPoint), value); } }
        public bool ShowEndPoint { get => GetProperty(() => ShowEndPoint); set { SetProperty(value, () => ShowEndPoint); PropertyChageAction?.Invoke(nameof(ShowEndPoint), value); } }
    }
}
