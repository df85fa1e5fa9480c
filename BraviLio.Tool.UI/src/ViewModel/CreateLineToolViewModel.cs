/*
 * Edits a CreateLineTool's point, angle and output line style. Update loads the tool's values into
 * the bindable X, Y and Angle and into _outputStyleViewModel. Every coordinate setter pushes its
 * value back into the tool at once. ShowOutputLine only informs listeners through
 * PropertyChageAction.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CreateLineTool Tool = null!;
        public OutputStyleViewModel _outputStyleViewModel = null!;

        public CreateLineToolViewModel(CreateLineTool tool)
        {
            Tool = tool;

            // Create Commands
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // Initialize
            _outputStyleViewModel = new();
            // Update must come after _outputStyleViewModel is created, because it fills that
            // object.
            Update();
            // The output line starts visible; if a PropertyChageAction handler is already set, it
            // is called with true.
            ShowOutputLine = true;
        }

        public void Update()
        {
            // Set value to ToolUI
            X = Tool.Point.X;
            Y = Tool.Point.Y;
            Angle = Tool.Angle;

            _outputStyleViewModel.LineThickness = Tool.LineThickness;
            // The brush comes from parsing the tool's color string; a string ColorConverter cannot
            // read makes Update throw.
            _outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            _outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            _outputStyleViewModel.SetLineBrushIndex(_outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }

        public bool ShowOutputLine { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowOutputLine), value); } }
        /// <summary>
        /// X and Y write into Tool.Point and Angle writes into Tool.Angle, so the tool changes as
        /// soon as the view edits a value.
        /// </summary>
        public double X { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Point.X = value; } }
        public double Y { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Point.Y = value; } }
        public double Angle { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Angle = value; } }
    }
}
