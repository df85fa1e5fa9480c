/*
 * Edits a CreateLinePerpendicularTool's input point, input line and output line style. Update
 * copies the tool's values into the bindable properties and into _outputStyleViewModel. Each
 * coordinate setter writes straight back into the tool, so the values Update assigns are stored in
 * the tool again. The three Show flags do not touch the tool; they only tell listeners through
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
    public class CreateLinePerpendicularToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CreateLinePerpendicularTool Tool = null!;
        public OutputStyleViewModel _outputStyleViewModel = null!;

        public CreateLinePerpendicularToolViewModel(CreateLinePerpendicularTool tool)
        {
            Tool = tool;

            // Create Commands
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // Initialize
            _outputStyleViewModel = new();
            // Update writes into _outputStyleViewModel, so it must run after that object is
            // created on the line above.
            Update();
            // The flags are set after Update so all three display flags start on; each assignment
            // also fires PropertyChageAction if a handler is already attached.
            ShowOutputLine = true;
            ShowLine = true;
            ShowPoint = true;
        }

        public void Update()
        {      // Set value to ToolUI
            PointX = Tool.Point.X;
            PointY = Tool.Point.Y;

            LineX = Tool.Line.Point.X;
            LineY = Tool.Line.Point.Y;
            LineAngle = Tool.Line.Angle;

            _outputStyleViewModel.LineThickness = Tool.LineThickness;
            // Tool.LineBrush holds a color string that ColorConverter parses here; a string it
            // cannot parse throws from Update.
            _outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            // The style string is parsed as a number list, so "2 2" gives two entries of 2.0; the
            // raw string is passed again below to choose the style index.
            _outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            // The index lookups run after the brush and style are assigned, so they match what is
            // now shown.
            _outputStyleViewModel.SetLineBrushIndex(_outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }

        public bool ShowOutputLine { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowOutputLine), value); } }
        public bool ShowLine { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowLine), value); } }
        public bool ShowPoint { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowPoint), value); } }

        /// <summary>
        /// Edits take effect on the tool immediately; there is no separate apply step.
        /// </summary>
        public double PointX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Point.X = value; } }
        public double PointY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Point.Y = value; } }

        public double LineX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Line.Point.X = value; } }
        public double LineY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Line.Point.Y = value; } }
        public double LineAngle { get => GetProperty<double>(); set { SetProperty(value); this.Tool.Line.Angle = value; } }
    }
}
