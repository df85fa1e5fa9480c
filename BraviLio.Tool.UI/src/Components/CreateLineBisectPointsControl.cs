/*
 * Draws two draggable cross markers, one for a start point and one for an end point, and a result
 * line that the host supplies. Coordinates are held in image units in dependency properties. They
 * are multiplied by XScale and YScale when drawn, and dragging divides mouse deltas by the same
 * factors. Every property change reports its name and new value through DataChanged, then rebuilds
 * the drawing through UpdateGeometry. Moving either point marks the stored result as stale, so the
 * result line disappears until the host calls UpdateResult again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using WpfPoint = System.Windows.Point;

namespace BraviLio.Tool.UI.Components
{
    public class CreateLineBisectPointsControl : DragControl
    {
        #region MemberVariables

        private Canvas _Canvas;

        /// <summary>
        /// Called with the property name and the new value after every dependency property change,
        /// before the redraw. While it is null, changes are not reported.
        /// </summary>
        public Action<string, object> DataChanged;

        /// <summary>
        /// Cross markers for the two draggable points, created once and put back on the canvas on
        /// every redraw.
        /// </summary>
        private CrossLineSegment StartPoint = new CrossLineSegment();
        private CrossLineSegment EndPoint = new CrossLineSegment();
        /// <summary>
        /// Last line passed to UpdateResult, in image coordinates, and drawn only while IsResult is
        /// true.
        /// </summary>
        private BraviLio.Core.Line2d BasaltResultLine = new BraviLio.Core.Line2d();
        private Line ResultLine = new Line();
        /// <summary>
        /// True from UpdateResult until StartX, StartY, EndX or EndY changes; while it is false,
        /// the result line stays off the canvas.
        /// </summary>
        private bool IsResult;
        /// <summary>
        /// Drag flags are set by the markers' mouse-down handlers and cleared on left button up; if
        /// both were set, OnMouseMove moves only the start point.
        /// </summary>
        private bool IsStartPointDown;
        private bool IsEndPointDown;

        #endregion MemberVariables

        #region Constructor

        public CreateLineBisectPointsControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;

            // The metadata defaults are false, so these assignments fire the change callbacks.
            // DataChanged is still null here, and UpdateGeometry stops early whenever
            // EnsureParentCanvas reports false.
            ShowOutputLine = true;
            ShowStartPoint = true;
            ShowEndPoint = true;

            StartPoint.MouseEnter += StartPoint_MouseEnter;
            StartPoint.MouseLeave += StartPoint_MouseLeave;
            StartPoint.MouseLeftButtonDown += StartPoint_MouseLeftButtonDown;

            // The end marker shares the start marker's hover handlers, which act on whichever
            // marker sent the event; only the mouse-down handler differs.
            EndPoint.MouseEnter += StartPoint_MouseEnter;
            EndPoint.MouseLeave += StartPoint_MouseLeave;
            EndPoint.MouseLeftButtonDown += EndPoint_MouseLeftButtonDown;
        }

        /// <summary>
        /// Each assignment goes through a dependency property, so each one fires its callback,
        /// reports through DataChanged if a handler is set, and redraws; assigning the coordinates
        /// also clears IsResult.
        /// </summary>
        public void Init(double startX, double startY, double endX, double endY, int thickness, string brush, string dc)
        {
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
            LineThickness = thickness;
            if (brush != null)
            {
                // The string must be one that ColorConverter can parse, such as a named or hex
                // colour; other input throws here.
                LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
            }
            else
            {
                LineBrush = Brushes.Red;
            }
            if (dc != null)
            {
                // dc is parsed as numbers separated by spaces or commas; for example, "4 2" gives
                // dashes four stroke thicknesses long with gaps of two.
                LineStyle = DoubleCollection.Parse(dc);
            }
            else
            {
                LineStyle = new DoubleCollection() { 0 };
            }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Stores the tool's line and marks it current, then draws it straight away. It stays drawn
        /// until a coordinate change clears IsResult.
        /// </summary>
        public void UpdateResult(BraviLio.Core.Line2d resultLine)
        {
            this.BasaltResultLine = resultLine;
            this.IsResult = true;
            UpdateResult();
        }

        private void UpdateResult()
        {
            if (!this.IsResult)
            {
                return;
            }

            // The unbounded line is clipped to ShowRegion. When it misses the region, fewer than
            // two points come back and nothing is added, and because UpdateGeometry has already
            // removed the line, none is shown.
            List<BraviLio.Core.Point2d> points = Utility.GetIntersectLineRectangle(BasaltResultLine, this.ShowRegion);
            if (points.Count < 2)
            {
                Clear();
                return;
            }

            // Each end is shifted by half a unit before scaling; with XScale and YScale both 2, an
            // intersection at (10, 20) is drawn at (21, 41).
            ResultLine.X1 = (points[0].X + 0.5) * this.XScale;
            ResultLine.Y1 = (points[0].Y + 0.5) * this.YScale;
            ResultLine.X2 = (points[1].X + 0.5) * this.XScale;
            ResultLine.Y2 = (points[1].Y + 0.5) * this.YScale;
            ResultLine.Stroke = LineBrush;
            ResultLine.StrokeDashArray = LineStyle;

            // Hiding uses zero thickness, so the line stays on the canvas with its tooltip but has
            // no visible stroke.
            if (ShowOutputLine)
            {
                ResultLine.StrokeThickness = LineThickness;
            }
            else
            {
                ResultLine.StrokeThickness = 0;
            }

            ResultLine.ToolTip = $"resultLine:({Utility.Format(BasaltResultLine.Point.X, "0.####")},{Utility.Format(BasaltResultLine.Point.Y, "0.####")}) Angle:{Utility.Format(BasaltResultLine.Angle, "0.####")}";
            ResultLine.MouseEnter -= ResultLine_MouseEnter;
            ResultLine.MouseLeave -= ResultLine_MouseLeave;
            ResultLine.MouseEnter += ResultLine_MouseEnter;
            ResultLine.MouseLeave += ResultLine_MouseLeave;
            // During a redraw this add comes after Clear and after both markers are re-added, so
            // the result line is drawn above both markers.
            if (!this._Canvas.Children.Contains(ResultLine))
            {
                this._Canvas.Children.Add(ResultLine);
            }
        }

        private void ResultLine_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Line line)
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void ResultLine_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Line line)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Full redraw: takes the result line off the canvas, repositions both markers, then adds
        /// the result line back only if IsResult is still true. Nothing changes until
        /// EnsureParentCanvas returns true.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!this.EnsureParentCanvas())
                return;

            Clear();

            UpdateStartPoint();
            UpdateEndPoint();
            UpdateResult();
        }

        private void UpdateEndPoint()
        {
            // Image coordinate times scale gives the canvas position; EndX 50 with XScale 0.5 puts
            // the marker at 25.
            this.EndPoint.X = this.EndX * this.XScale;
            this.EndPoint.Y = this.EndY * this.YScale;
            this.EndPoint.Stroke = DefaultColors.EndPoint;

            if (ShowEndPoint)
            {
                this.EndPoint.StrokeThickness = 1;
            }
            else
            {
                this.EndPoint.StrokeThickness = 0;
            }

            EndPoint.ToolTip = $"EndPoint:({Utility.Format(EndX, "0.####")},{Utility.Format(EndY, "0.####")})";

            // Removing and re-adding moves the marker to the end of Children, so it is drawn above
            // the start marker and anything added before it.
            if (this._Canvas.Children.Contains(EndPoint))
            {
                this._Canvas.Children.Remove(EndPoint);
            }
            this._Canvas.Children.Add(EndPoint);
        }

        /// <summary>
        /// Applies the mouse motion since CurrentPoint to the grabbed point, converted back to
        /// image units; with XScale 2, a move from 100 to 110 adds 5 to StartX. CurrentPoint then
        /// moves to the new position, so each event adds only its own motion.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsStartPointDown)
            {
                WpfPoint pt = e.GetPosition(ParentCanvas);

                double dLeft = (pt.X - CurrentPoint.X) / this.XScale;
                double dTop = (pt.Y - CurrentPoint.Y) / this.YScale;

                // Each assignment fires its own callback, so one move that changes both axes
                // reports twice and redraws twice; a zero delta leaves the value unchanged and
                // fires nothing.
                this.StartX += dLeft;
                this.StartY += dTop;
                CurrentPoint = pt;
            }
            else if (IsEndPointDown)
            {
                WpfPoint pt = e.GetPosition(ParentCanvas);

                double dLeft = (pt.X - CurrentPoint.X) / this.XScale;
                double dTop = (pt.Y - CurrentPoint.Y) / this.YScale;

                this.EndX += dLeft;
                this.EndY += dTop;
                CurrentPoint = pt;
            }
        }

        /// <summary>
        /// Releasing the button ends either drag; both flags are cleared before the base class
        /// handles the event.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsEndPointDown = IsStartPointDown = false;
            base.OnMouseLeftButtonUp(e);
        }

        private void EndPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is CrossLineSegment)
            {
                IsEndPointDown = true;
            }
        }

        private void UpdateStartPoint()
        {
            this.StartPoint.X = this.StartX * this.XScale;
            this.StartPoint.Y = this.StartY * this.YScale;
            this.StartPoint.Stroke = DefaultColors.StartPoint;

            if (ShowStartPoint)
            {
                this.StartPoint.StrokeThickness = 1;
            }
            else
            {
                this.StartPoint.StrokeThickness = 0;
            }

            StartPoint.ToolTip = $"StartPoint:({Utility.Format(StartX, "0.####")},{Utility.Format(StartY, "0.####")})";

            // As with the end marker, removing and re-adding puts this marker last among the
            // children at this point in the redraw, which the end marker then follows.
            if (this._Canvas.Children.Contains(StartPoint))
            {
                this._Canvas.Children.Remove(StartPoint);
            }
            this._Canvas.Children.Add(StartPoint);
        }

        private void StartPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is CrossLineSegment)
            {
                IsStartPointDown = true;
            }
        }

        private void StartPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment point)
            {
                point.StrokeThickness = 1;
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hover feedback thickens the marker to 2 and shows the move cursor; leaving sets the
        /// thickness back to 1 and restores the arrow cursor.
        /// </summary>
        private void StartPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment point)
            {
                point.StrokeThickness = 2;
                this.Cursor = Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// Removes only the result line; the markers stay and are re-added by their own update
        /// methods.
        /// </summary>
        internal void Clear()
        {
            if (this._Canvas.Children.Contains(ResultLine))
                this._Canvas.Children.Remove(ResultLine);
        }

        #endregion Methods

        #region Dependency Property

        /// <summary>
        /// Each setting is a dependency property, so it can be bound; each callback reports the
        /// change to DataChanged first and then redraws.
        /// </summary>
        public static readonly DependencyProperty ShowOutputLineProperty =
            DependencyProperty.Register("ShowOutputLine", typeof(bool), typeof(CreateLineBisectPointsControl), new PropertyMetadata(false, ShowOutputLineChanged));

        public bool ShowOutputLine
        {
            get { return (bool)GetValue(ShowOutputLineProperty); }
            set { SetValue(ShowOutputLineProperty, value); }
        }

        private static void ShowOutputLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("ShowOutputLine", e.NewValue);
                n.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowStartPointProperty =
            DependencyProperty.Register("ShowStartPoint", typeof(bool), typeof(CreateLineBisectPointsControl), new PropertyMetadata(false, ShowStartPointChanged));

        public bool ShowStartPoint
        {
            get { return (bool)GetValue(ShowStartPointProperty); }
            set { SetValue(ShowStartPointProperty, value); }
        }

        private static void ShowStartPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("ShowStartPoint", e.NewValue);
                n.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowEndPointProperty =
            DependencyProperty.Register("ShowEndPoint", typeof(bool), typeof(CreateLineBisectPointsControl), new PropertyMetadata(false, ShowEndPointChanged));

        public bool ShowEndPoint
        {
            get { return (bool)GetValue(ShowEndPointProperty); }
            set { SetValue(ShowEndPointProperty, value); }
        }

        private static void ShowEndPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("ShowEndPoint", e.NewValue);
                n.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty StartXProperty =
            DependencyProperty.Register("StartX", typeof(double), typeof(CreateLineBisectPointsControl), new PropertyMetadata(0.0, StartXChanged));

        public double StartX
        {
            get { return (double)GetValue(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        /// <summary>
        /// Coordinate callbacks also clear IsResult before redrawing, so a result computed for the
        /// old points is never shown with the new ones.
        /// </summary>
        private static void StartXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("StartX", e.NewValue);
                n.IsResult = false;
                n.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty StartYProperty =
            DependencyProperty.Register("StartY", typeof(double), typeof(CreateLineBisectPointsControl), new PropertyMetadata(0.0, StartYChanged));

        public double StartY
        {
            get { return (double)GetValue(StartYProperty); }
            set { SetValue(StartYProperty, value); }
        }

        private static void StartYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("StartY", e.NewValue);
                n.IsResult = false;
                n.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty EndXProperty =
            DependencyProperty.Register("EndX", typeof(double), typeof(CreateLineBisectPointsControl), new PropertyMetadata(0.0, EndXChanged));

        public double EndX
        {
            get { return (double)GetValue(EndXProperty); }
            set { SetValue(EndXProperty, value); }
        }

        private static void EndXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("EndX", e.NewValue);
                n.IsResult = false;
                n.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty EndYProperty =
            DependencyProperty.Register("EndY", typeof(double), typeof(CreateLineBisectPointsControl), new PropertyMetadata(0.0, EndYChanged));

        public double EndY
        {
            get { return (double)GetValue(EndYProperty); }
            set { SetValue(EndYProperty, value); }
        }

        private static void EndYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("EndY", e.NewValue);
                n.IsResult = false;
                n.UpdateGeometry();
            }
        }

        /// <summary>
        /// No default value is given, so LineBrush is null until Init or the host sets it.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CreateLineBisectPointsControl), new PropertyMetadata(LineBrushChanged));

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("LineBrush", e.NewValue);
                n.UpdateGeometry();
            }
        }

        /// <summary>
        /// Init passes an int thickness, which is stored here as a double and used as the result
        /// line's StrokeThickness.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register("LineThickness", typeof(double), typeof(CreateLineBisectPointsControl), new PropertyMetadata(0.0, LineThicknessChanged));

        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("LineThickness", e.NewValue);
                n.UpdateGeometry();
            }
        }

        /// <summary>
        /// Also null by default until set; it is applied as the result line's StrokeDashArray.
        /// </summary>
        public static readonly DependencyProperty LineStyleProperty =
            DependencyProperty.Register("LineStyle", typeof(DoubleCollection), typeof(CreateLineBisectPointsControl), new PropertyMetadata(LineStyleChanged));

        public DoubleCollection LineStyle
        {
            get { return (DoubleCollection)GetValue(LineStyleProperty); }
            set { SetValue(LineStyleProperty, value); }
        }

        private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = d as CreateLineBisectPointsControl;
            if (n != null)
            {
                n.DataChanged?.Invoke("LineStyle", e.NewValue);
                n.UpdateGeometry();
            }
        }

        #endregion Dependency Property
    }
}
