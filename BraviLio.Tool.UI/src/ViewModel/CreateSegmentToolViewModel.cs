/*
 * Edits a CreateSegmentTool's start point, end point and output line style. Update loads the four
 * coordinates and the style from the tool, and each coordinate setter writes back into StartPoint
 * or EndPoint at once. ShowOutputSegment only informs listeners through PropertyChageAction.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateSegmentToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CreateSegmentTool Tool = null!;
        public OutputStyleViewModel _outputStyleViewModel = null!;

        public CreateSegmentToolViewModel(CreateSegmentTool tool)
        {
            Tool = tool;

            // Create Commands
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // Initialize
            _outputStyleViewModel = new();
            // Update depends on _outputStyleViewModel existing, so it runs after that object is
            // created.
            Update();
            // The output segment starts visible; PropertyChageAction is called with true only if a
            // handler is already attached.
            ShowOutputSegment = true;
        }

        public void Update()
        {
            // Set value to ToolUI
            StartX = Tool.StartPoint.X;
            StartY = Tool.StartPoint.Y;
            EndX = Tool.EndPoint.X;
            EndY = Tool.EndPoint.Y;

            _outputStyleViewModel.LineThickness = Tool.LineThickness;
            // The brush is parsed from the tool's color string, and text that ColorConverter
            // cannot parse makes Update throw.
            _outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            _outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            _outputStyleViewModel.SetLineBrushIndex(_outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }

        /// <summary>
        /// Edits go straight into the tool's points, so the tool reflects the view without an apply
        /// step.
        /// </summary>
        public double StartX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.StartPoint.X = value; } }
        public double StartY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.StartPoint.Y = value; } }
        public double EndX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.EndPoint.X = value; } }
        public double EndY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.EndPoint.Y = value; } }
        public bool ShowOutputSegment { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowOutputSegment), value); } }
    }
}
