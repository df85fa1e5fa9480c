/*
 * Draws the result of averaging two line segments as a single overlay line on the image canvas,
 * and also holds the two input segments as separate controls. Init hands the input end points to
 * SegmentA and SegmentB and sets the stroke properties. The result line is drawn only after
 * UpdateResult has been given a segment. Every style property change reports its name and new
 * value through DataChanged and then rebuilds the geometry. UpdateGeometry removes and re-adds the
 * result line, then asks both input segments to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;

using BraviLio.Common.WPF;
using BraviLio;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class CreateSegmentAvgSegsControl : DragControl
    {
        #region DependencyProperty

        public static readonly DependencyProperty ShowOutputSegmentProperty = DependencyProperty.Register("ShowOutputSegment", typeof(bool), typeof(CreateSegmentAvgSegsControl), new PropertyMetadata(false, ShowOutputSegmentChanged));
        public bool ShowOutputSegment
        {
            get { return (bool)GetValue(ShowOutputSegmentProperty); }
            set { SetValue(ShowOutputSegmentProperty, value); }
        }

        /// <summary>
        /// Every property callback in this class works the same way: the listener hears the new
        /// value first, and then the overlay is redrawn. The default is false and the constructor
        /// sets it to true, so this callback runs once during construction, before anyone can have
        /// subscribed to DataChanged.
        /// </summary>
        private static void ShowOutputSegmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentAvgSegsControl control = d as CreateSegmentAvgSegsControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(ShowOutputSegment), e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// No default value is given, so the brush stays null until Init or a binding sets it, and
        /// the result line has no stroke until then.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CreateSegmentAvgSegsControl), new PropertyMetadata(LineBrushChanged));
        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }
        private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentAvgSegsControl control = d as CreateSegmentAvgSegsControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(LineBrush), e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(double), typeof(CreateSegmentAvgSegsControl), new PropertyMetadata(0.0, LineThicknessChanged));
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }
        private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentAvgSegsControl control = d as CreateSegmentAvgSegsControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(LineThickness), e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// No default value is given here either, so the dash pattern is null until Init supplies
        /// one.
        /// </summary>
        public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(DoubleCollection), typeof(CreateSegmentAvgSegsControl), new PropertyMetadata(LineStyleChanged));
        public DoubleCollection LineStyle
        {
            get { return (DoubleCollection)GetValue(LineStyleProperty); }
            set { SetValue(LineStyleProperty, value); }
        }
        private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentAvgSegsControl control = d as CreateSegmentAvgSegsControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(LineStyle), e.NewValue);
                control.UpdateGeometry();
            }
        }

        #endregion

        #region Variables and Properties

        private Canvas _Canvas;
        /// <summary>
        /// This is a public delegate field, not an event. It is called with the property name, such
        /// as "LineThickness", and the new value after each property change.
        /// </summary>
        public System.Action<string, object> DataChanged;

        #endregion

        #region Constructor/Destructor

        public CreateSegmentAvgSegsControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            ShowOutputSegment = true;
        }

        #endregion

        #region public functions

        /// <summary>
        /// Here these are only initialised and told to redraw. This class never adds them to its
        /// own canvas.
        /// </summary>
        public SegmentControl SegmentA = new SegmentControl();
        public SegmentControl SegmentB = new SegmentControl();

        /// <summary>
        /// Each setter below fires its change callback, so one call can redraw several times. The
        /// thickness arrives as an int and is widened to double.
        /// </summary>
        public void Init(LineSegment2d segmantA, LineSegment2d segmantB, int thickness, string brush, string dc)
        {
            SegmentA.Init(segmantA.StartPoint.X, segmantA.StartPoint.Y, segmantA.EndPoint.X, segmantA.EndPoint.Y);
            SegmentB.Init(segmantB.StartPoint.X, segmantB.StartPoint.Y, segmantB.EndPoint.X, segmantB.EndPoint.Y);

            LineThickness = thickness;

            // A null colour string falls back to red. Any other string must be something
            // ColorConverter can parse, or the conversion throws.
            if (brush != null)
                LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
            else
                LineBrush = Brushes.Red;

            // The dash string is parsed as a list of numbers. Null gives a single-entry collection
            // holding 0.
            if (dc != null)
            {
                LineStyle = DoubleCollection.Parse(dc);
            }
            else
            {
                DoubleCollection _lineStyle = new DoubleCollection();
                _lineStyle.Add(0);
                LineStyle = _lineStyle;
            }
        }

        /// <summary>
        /// Nothing is drawn until the parent canvas is available. The result line is then removed
        /// and re-added, and only after that do the two input segments redraw.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (false == EnsureParentCanvas())
                return;

            Clear();

            UpdateResult();

            SegmentA.UpdateGeometry();
            SegmentB.UpdateGeometry();
        }

        /// <summary>
        /// A single Line instance is reused for every redraw, so only its coordinates and style
        /// change.
        /// </summary>
        Line ResultSegment = new Line();

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultSegment))
            {
                _Canvas.Children.Remove(ResultSegment);
            }
        }

        LineSegment2d BasaltResultSegment = new LineSegment2d();
        /// <summary>
        /// This stays false until the first call to UpdateResult(LineSegment2d). Until then,
        /// redraws leave the result line off the canvas.
        /// </summary>
        bool IsResult = false;

        /// <summary>
        /// Stores the computed segment, allows drawing, and redraws at once, even if the parent
        /// canvas has not been checked.
        /// </summary>
        internal void UpdateResult(LineSegment2d basaltResultSegment)
        {
            BasaltResultSegment = basaltResultSegment;
            IsResult = true;
            UpdateResult();
        }

        private void UpdateResult()
        {
            if (IsResult == false)
                return;

            // Image coordinates are shifted by half a unit and then scaled to canvas units. For
            // example, StartPoint.X = 10 with XScale = 2 gives X1 = (10 + 0.5) × 2 = 21.
            ResultSegment.X1 = (BasaltResultSegment.StartPoint.X + 0.5) * XScale;
            ResultSegment.Y1 = (BasaltResultSegment.StartPoint.Y + 0.5) * YScale;
            ResultSegment.X2 = (BasaltResultSegment.EndPoint.X + 0.5) * XScale;
            ResultSegment.Y2 = (BasaltResultSegment.EndPoint.Y + 0.5) * YScale;
            ResultSegment.Stroke = LineBrush;
            ResultSegment.StrokeDashArray = LineStyle;
            // When hidden, the line stays on the canvas with zero thickness instead of being
            // removed.
            if (ShowOutputSegment == true)
                ResultSegment.StrokeThickness = LineThickness;
            else
                ResultSegment.StrokeThickness = 0.0;

            ResultSegment.ToolTip = $"ResultSegment:({BasaltResultSegment.StartPoint.X.Format("0.####")},{BasaltResultSegment.StartPoint.Y.Format("0.####")}) ({BasaltResultSegment.EndPoint.X.Format("0.####")},{BasaltResultSegment.EndPoint.Y.Format("0.####")})";

            // This guard lets the method run on its own without adding the same Line twice.
            if (!_Canvas.Children.Contains(ResultSegment))
            {
                _Canvas.Children.Add(ResultSegment);
            }
        }
        #endregion
    }
}
