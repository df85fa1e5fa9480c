/*
 * Shows a line segment on the image canvas that the user can move as a whole or reshape by
 * dragging either end point. Its end coordinates are held in image units as dependency properties.
 * Every change reports through DataChanged and redraws the line and two end-point circles at the
 * current scale. Pressing the left button on a shape sets one drag flag. Mouse moves then turn the
 * pointer movement into image units and add it to the chosen coordinates. Releasing the button
 * clears all flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;

using BraviLio.Common.WPF;
using BraviLio;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class CreateSegmentControl : DragControl
    {
        #region DependencyProperty

        /// <summary>
        /// The default is false and the constructor sets it to true, so this callback runs once
        /// during construction. Hiding keeps the shapes on the canvas but gives them zero size or
        /// thickness.
        /// </summary>
        public static readonly DependencyProperty ShowOutputSegmentProperty = DependencyProperty.Register("ShowOutputSegment", typeof(bool), typeof(CreateSegmentControl), new PropertyMetadata(false, ShowOutputSegmentChanged));
        public bool ShowOutputSegment
        {
            get { return (bool)GetValue(ShowOutputSegmentProperty); }
            set { SetValue(ShowOutputSegmentProperty, value); }
        }

        private static void ShowOutputSegmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(ShowOutputSegment), e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// The four end coordinates are in image units, not canvas units. Changing any one of them
        /// notifies DataChanged and triggers a full redraw. So a whole-line drag, which changes all
        /// four, redraws four times per mouse move.
        /// </summary>
        public static readonly DependencyProperty StartXProperty = DependencyProperty.Register("StartX", typeof(double), typeof(CreateSegmentControl), new PropertyMetadata(0.0, StartXChanged));
        public double StartX
        {
            get { return (double)GetValue(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        private static void StartXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(StartX), e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty StartYProperty = DependencyProperty.Register("StartY", typeof(double), typeof(CreateSegmentControl), new PropertyMetadata(0.0, StartYChanged));
        public double StartY
        {
            get { return (double)GetValue(StartYProperty); }
            set { SetValue(StartYProperty, value); }
        }

        private static void StartYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(StartY), e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty EndXProperty = DependencyProperty.Register("EndX", typeof(double), typeof(CreateSegmentControl), new PropertyMetadata(0.0, EndXChanged));
        public double EndX
        {
            get { return (double)GetValue(EndXProperty); }
            set { SetValue(EndXProperty, value); }
        }

        private static void EndXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(EndX), e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty EndYProperty = DependencyProperty.Register("EndY", typeof(double), typeof(CreateSegmentControl), new PropertyMetadata(0.0, EndYChanged));
        public double EndY
        {
            get { return (double)GetValue(EndYProperty); }
            set { SetValue(EndYProperty, value); }
        }
        private static void EndYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(EndY), e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// No default value is given, so the line has no stroke until Init or a binding supplies a
        /// brush.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CreateSegmentControl), new PropertyMetadata(LineBrushChanged));
        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }
        private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(LineBrush), e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(double), typeof(CreateSegmentControl), new PropertyMetadata(0.0, LineThicknessChanged));
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }
        private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
            if (control != null)
            {
                control.DataChanged?.Invoke(nameof(LineThickness), e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(DoubleCollection), typeof(CreateSegmentControl), new PropertyMetadata(LineStyleChanged));
        public DoubleCollection LineStyle
        {
            get { return (DoubleCollection)GetValue(LineStyleProperty); }
            set { SetValue(LineStyleProperty, value); }
        }
        private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateSegmentControl control = d as CreateSegmentControl;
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
        /// This is a public delegate field, not an event. It receives the property name and new
        /// value after each property change.
        /// </summary>
        public System.Action<string, object> DataChanged;

        #endregion

        #region Member Variable
        /// <summary>
        /// These three shapes are created once and reused. They are removed and re-added on every
        /// redraw, so the handlers attached in the constructor stay valid.
        /// </summary>
        private Line ResultLine = new Line();
        private Ellipse StartEllipse = new Ellipse();
        private Ellipse EndEllipse = new Ellipse();
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Setting ShowOutputSegment here fires its callback while DataChanged is still null. Both
        /// circles share the enter and leave handlers.
        /// </summary>
        public CreateSegmentControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            ShowOutputSegment = true;

            StartEllipse.MouseEnter += Ellipse_MouseEnter;
            StartEllipse.MouseLeave += Ellipse_MouseLeave;
            StartEllipse.MouseLeftButtonDown += StartEllipse_MouseLeftButtonDown;

            EndEllipse.MouseEnter += Ellipse_MouseEnter;
            EndEllipse.MouseLeave += Ellipse_MouseLeave;
            EndEllipse.MouseLeftButtonDown += EndEllipse_MouseLeftButtonDown;

            ResultLine.MouseEnter += ResultLine_MouseEnter;
            ResultLine.MouseLeave += ResultLine_MouseLeave;
            ResultLine.MouseLeftButtonDown += ResultLine_MouseLeftButtonDown;
        }

        #endregion
        #region public functions

        /// <summary>
        /// Each assignment fires its change callback, so Init may redraw up to seven times. A null
        /// brush falls back to red, and a null dash string gives a single 0 entry. An unparseable
        /// colour string throws from ColorConverter.
        /// </summary>
        public void Init(double startX, double startY, double endX, double endY, int thickness, string brush, string dc)
        {
            this.StartX = startX;
            this.StartY = startY;
            this.EndX = endX;
            this.EndY = endY;

            LineThickness = thickness;

            if (brush != null)
                LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
            else
                LineBrush = Brushes.Red;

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
        /// At most one of these flags acts at a time. OnMouseMove checks them in the order line,
        /// start point, end point.
        /// </summary>
        bool IsLineMouseDown = false;
        bool IsStartPointMouseDown = false;
        bool IsEndPointMouseDown = false;
        /// <summary>
        /// Only the end points chosen by the active flag move. With no flag set, mouse moves change
        /// nothing.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsLineMouseDown == true)
            {
                var Point = e.GetPosition(ParentCanvas);
                // The pointer movement is measured in canvas pixels and divided by the scale to
                // get image units. For example, a 10 px move right with XScale = 2 adds 5 to the
                // chosen X values.
                var disX = (Point.X - CurrentPoint.X) / XScale;
                var disY = (Point.Y - CurrentPoint.Y) / YScale;
                StartX += disX;
                StartY += disY;
                EndX += disX;
                EndY += disY;
                // Moving CurrentPoint forward makes each move add only the change since the last
                // event. Without this, the offset would build up and the segment would run away
                // from the pointer. The mouse-down handlers here never set CurrentPoint, so the
                // first move is measured from whatever value it already holds.
                CurrentPoint = Point;
            }
            else if (IsStartPointMouseDown == true)
            {
                var Point = e.GetPosition(ParentCanvas);
                var disX = (Point.X - CurrentPoint.X) / XScale;
                var disY = (Point.Y - CurrentPoint.Y) / YScale;
                StartX += disX;
                StartY += disY;
                CurrentPoint = Point;
            }
            else if (IsEndPointMouseDown == true)
            {
                var Point = e.GetPosition(ParentCanvas);
                var disX = (Point.X - CurrentPoint.X) / XScale;
                var disY = (Point.Y - CurrentPoint.Y) / YScale;
                EndX += disX;
                EndY += disY;
                CurrentPoint = Point;
            }
        }

        /// <summary>
        /// The release is only seen when it reaches this control. All three flags are cleared
        /// together, so a new drag cannot carry over an earlier mode.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsStartPointMouseDown = IsEndPointMouseDown = IsLineMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Nothing happens until the parent canvas is available. After that, all three shapes are
        /// rebuilt from the current properties and scale.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (false == EnsureParentCanvas())
                return;

            Clear();

            UpdateResult();
        }

        /// <summary>
        /// This is skipped when the canvas is missing or has no size yet, which would otherwise put
        /// every point at zero. The segment is placed as a horizontal line across the middle half
        /// of the view.
        /// </summary>
        public override void FitToImage()
        {
            if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                // This converts the canvas size into image units. For example, an 800 × 600 canvas
                // with both scales at 2 gives 400 × 300, so the points become (100,150) and
                // (300,150).
                var sizeX = ParentCanvas.ActualWidth / XScale;
                var sizeY = ParentCanvas.ActualHeight / YScale;
                StartX = sizeX / 4;
                StartY = sizeY / 2;
                EndX = sizeX * 3 / 4;
                EndY = sizeY / 2;
            }
        }

        /// <summary>
        /// Each removal is guarded, so it is harmless when a shape was never added.
        /// </summary>
        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultLine))
            {
                _Canvas.Children.Remove(ResultLine);
            }

            if (_Canvas.Children.Contains(StartEllipse))
            {
                _Canvas.Children.Remove(StartEllipse);
            }
            if (_Canvas.Children.Contains(EndEllipse))
            {
                _Canvas.Children.Remove(EndEllipse);
            }
        }

        /// <summary>
        /// Each assignment fires its own callback and redraw. The final call redraws again without
        /// checking the parent canvas.
        /// </summary>
        internal void UpdateResult(LineSegment2d resultSegment)
        {
            StartX = resultSegment.StartPoint.X;
            StartY = resultSegment.StartPoint.Y;
            EndX = resultSegment.EndPoint.X;
            EndY = resultSegment.EndPoint.Y;

            UpdateResult();
        }

        /// <summary>
        /// The line is added before the circles, so the circles sit above it. They stay grabbable
        /// where they overlap the line.
        /// </summary>
        private void UpdateResult()
        {
            UpdateResultLine();
            UpdateStartEllipse();
            UpdateEndEllipse();
        }

        private void UpdateEndEllipse()
        {
            // The radius grows with the line width. For example, a thickness of 2 gives a radius
            // of 5 and a 10 × 10 circle.
            var rad = 3.0 + LineThickness;
            // When hidden or when thickness is zero, the circle shrinks to no size, so there is
            // nothing to see or grab.
            if (ShowOutputSegment == true && LineThickness > 0)
            {
                EndEllipse.Width = 2.0 * rad;
                EndEllipse.Height = 2.0 * rad;
            }
            else
            {
                EndEllipse.Width = 0.0;
                EndEllipse.Height = 0.0;
            }

            // Subtracting the radius centres the circle on the scaled end point. For example, EndX
            // = 50 with XScale = 2 and a radius of 5 gives Left = 95.
            Canvas.SetLeft(EndEllipse, (EndX * XScale) - rad);
            Canvas.SetTop(EndEllipse, (EndY * YScale) - rad);
            EndEllipse.Fill = (Brush)DefaultColors.EndPoint;
            if (!_Canvas.Children.Contains(EndEllipse))
            {
                _Canvas.Children.Add(EndEllipse);
            }

        }

        /// <summary>
        /// This only sets the mode. Movement is applied in OnMouseMove, and the flag is cleared on
        /// button release.
        /// </summary>
        private void EndEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsEndPointMouseDown = true;
        }

        private void UpdateStartEllipse()
        {
            var rad = 3.0 + LineThickness;
            if (ShowOutputSegment == true && LineThickness > 0)
            {
                StartEllipse.Width = 2.0 * rad;
                StartEllipse.Height = 2.0 * rad;
            }
            else
            {
                StartEllipse.Width = 0.0;
                StartEllipse.Height = 0.0;
            }

            Canvas.SetLeft(StartEllipse, (StartX * XScale) - rad);
            Canvas.SetTop(StartEllipse, (StartY * YScale) - rad);
            StartEllipse.Fill = (Brush)DefaultColors.StartPoint;
            if (!_Canvas.Children.Contains(StartEllipse))
            {
                _Canvas.Children.Add(StartEllipse);
            }

        }

        private void StartEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsStartPointMouseDown = true;
        }

        /// <summary>
        /// Both circles share this handler and the enter handler below. Entering a circle shows the
        /// move cursor, and leaving it restores the arrow.
        /// </summary>
        private void Ellipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Ellipse)
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void Ellipse_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Ellipse)
            {
                this.Cursor = Cursors.SizeAll;
            }
        }

        /// <summary>
        /// Coordinates are scaled with no offset, so the line ends match the circle centres and the
        /// drag maths.
        /// </summary>
        private void UpdateResultLine()
        {
            ResultLine.X1 = StartX * XScale;
            ResultLine.Y1 = StartY * YScale;
            ResultLine.X2 = EndX * XScale;
            ResultLine.Y2 = EndY * YScale;
            ResultLine.Stroke = LineBrush;
            ResultLine.StrokeDashArray = LineStyle;
            // When hidden, the line keeps its place on the canvas with zero thickness.
            if (ShowOutputSegment == true)
                ResultLine.StrokeThickness = LineThickness;
            else
                ResultLine.StrokeThickness = 0.0;

            ResultLine.ToolTip = $"resultSegment:({StartX.Format("0.####")},{StartY.Format("0.####")}) ({EndX.Format("0.####")},{EndY.Format("0.####")})";

            if (!_Canvas.Children.Contains(ResultLine))
            {
                _Canvas.Children.Add(ResultLine);
            }
        }

        /// <summary>
        /// Grabbing the line body moves both end points together in OnMouseMove.
        /// </summary>
        private void ResultLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsLineMouseDown = true;
        }

        private void ResultLine_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Line)
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// The hand cursor marks the line body, as distinct from the move cursor shown over the
        /// end-point circles.
        /// </summary>
        private void ResultLine_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Line)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        #endregion

    }
}
