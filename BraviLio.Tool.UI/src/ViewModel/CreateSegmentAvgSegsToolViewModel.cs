/*
 * Edits a CreateSegmentAvgSegsTool: the start and end points of two input segments, A and B, plus
 * the output line style. Update copies the eight coordinates and the style from the tool into
 * bindable properties and _outputStyleViewModel. Every coordinate setter writes straight back into
 * the matching tool field, so no separate apply step exists. The three Show flags, one for the
 * output segment and one for each input, only report changes through PropertyChageAction.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateSegmentAvgSegsToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CreateSegmentAvgSegsTool Tool = null!;
        public OutputStyleViewModel _outputStyleViewModel = null!;

        public CreateSegmentAvgSegsToolViewModel(CreateSegmentAvgSegsTool tool)
        {
            Tool = tool;

            // Create Commands
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // Initialize
            _outputStyleViewModel = new();
            // Update fills _outputStyleViewModel, so it must follow the line above that creates
            // it.
            Update();
            // All three segments start visible. Each assignment calls PropertyChageAction only if
            // a handler is already attached, so one attached later does not see these initial
            // values.
            ShowOutputSegment = true;
            ShowSegmentA = true;
            ShowSegmentB = true;
        }

        public void Update()
        {
            // Set value to ToolUI

            SegmentAStartX = Tool.SegmentA.StartPoint.X;
            SegmentAStartY = Tool.SegmentA.StartPoint.Y;

            SegmentAEndX = Tool.SegmentA.EndPoint.X;
            SegmentAEndY = Tool.SegmentA.EndPoint.Y;

            SegmentBStartX = Tool.SegmentB.StartPoint.X;
            SegmentBStartY = Tool.SegmentB.StartPoint.Y;

            SegmentBEndX = Tool.SegmentB.EndPoint.X;
            SegmentBEndY = Tool.SegmentB.EndPoint.Y;

            _outputStyleViewModel.LineThickness = Tool.LineThickness;
            // Tool.LineBrush is a color string parsed by ColorConverter; if the text cannot be
            // parsed, Update throws before the style is set.
            _outputStyleViewModel.LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Tool.LineBrush));
            // The style string becomes a number list, such as "4 2" giving 4.0 and 2.0; the
            // unparsed string is reused below for the style index.
            _outputStyleViewModel.LineStyle = DoubleCollection.Parse(Tool.LineStyle);
            // The index lookups run last: the brush lookup uses the brush object just built, and
            // the style lookup uses the raw string.
            _outputStyleViewModel.SetLineBrushIndex(_outputStyleViewModel.LineBrush);
            _outputStyleViewModel.SetLineStyleIndex(Tool.LineStyle);
        }
        /// <summary>
        /// Each coordinate edit changes the tool at once, one field per property.
        /// </summary>
        public double SegmentAStartX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentA.StartPoint.X = value; } }
        public double SegmentAStartY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentA.StartPoint.Y = value; } }
        public double SegmentAEndX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentA.EndPoint.X = value; } }
        public double SegmentAEndY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentA.EndPoint.Y = value; } }

        public double SegmentBStartX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentB.StartPoint.X = value; } }
        public double SegmentBStartY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentB.StartPoint.Y = value; } }
        public double SegmentBEndX { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentB.EndPoint.X = value; } }
        public double SegmentBEndY { get => GetProperty<double>(); set { SetProperty(value); this.Tool.SegmentB.EndPoint.Y = value; } }
        /// <summary>
        /// The Show flags report their name and new value to PropertyChageAction and leave the tool
        /// unchanged.
        /// </summary>
        public bool ShowSegmentB { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowSegmentB), value); } }
        public bool ShowSegmentA { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowSegmentA), value); } }
        public bool ShowOutputSegment { get => GetProperty<bool>(); set { SetProperty(value); PropertyChageAction?.Invoke(nameof(ShowOutputSegment), value); } }
    }
}
