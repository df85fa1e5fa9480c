/*
 * Displays a line segment, an infinite line given by a point and an angle, and a single
 * intersection marker. Init copies the segment endpoints into Segment and the line's point and
 * angle into InputLine's properties. UpdateResult sets Segment.Result, stores the point and count,
 * and runs UpdateGeometry. UpdateGeometry clears the marker, redraws the segment and line, and
 * re-adds the marker. The marker appears whenever Segment.Result is true and the count is nonzero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using Point = System.Windows.Point;
using Point2d = BraviLio.Core.Point2d;
using Circle2d = BraviLio.Core.Circle2d;
using BraviLio.Core;
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components
{
    public class IntersectSegmentLineControl : DragControl
    {
        #region DependencyProperty
        public static readonly DependencyProperty ShowIntersectPointProperty =
            DependencyProperty.Register("ShowIntersectPoint", typeof(bool), typeof(IntersectSegmentLineControl),
                new PropertyMetadata(false, ShowIntersectPointChanged));
        public bool ShowIntersectPoint { get { return (bool)GetValue(ShowIntersectPointProperty); } set { SetValue(ShowIntersectPointProperty, value); } }
        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectSegmentLineControl ctrl)
            {
                ctrl.DataChanged?.Invoke("ShowIntersectPoint", e.NewValue);
                ctrl.UpdateGeometry();
            }
        }
        #endregion
        public Canvas _Canvas;
        public Action<string, object> DataChanged;
        public SegmentControl Segment;
        public LineControl InputLine;
        private double X;
        private double Y;
        /// <summary>
        /// Any nonzero value, negative included, draws the marker once Segment.Result is true.
        /// </summary>
        private int NumPoints;
        private CrossLineSegment ResultPoint = new CrossLineSegment();
        public IntersectSegmentLineControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            Segment =new SegmentControl();
            InputLine = new LineControl();
            // Segment and InputLine are created before this because the change callback may reach
            // UpdateGeometry, which uses both.
            ShowIntersectPoint = true;
            ResultPoint.MouseEnter += ResultPoint_MouseEnter;
            ResultPoint.MouseLeave += ResultPoint_MouseLeave;
        }
        /// <summary>
        /// Assigns values only; nothing is redrawn until UpdateGeometry runs.
        /// </summary>
        public void Init(LineSegment2d segment, Line2d line)
        {
            Segment.StartX = segment.StartPoint.X;
            Segment.StartY = segment.StartPoint.Y;
            Segment.EndX = segment.EndPoint.X;
            Segment.EndY = segment.EndPoint.Y;
            // The line is described by one point and its angle rather than two endpoints.
            InputLine.X = line.Point.X;
            InputLine.Y = line.Point.Y;
            InputLine.Angle = line.Angle;
        }
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas()) return;
            Clear();
            Segment.UpdateResult();
            InputLine.UpdateLine();
            UpdateResultEllipse();
        }
        /// <summary>
        /// The coordinates are stored as given, with no null or NaN handling; for example,
        /// UpdateResult(5, 7, 1) places the marker at (5 * XScale, 7 * YScale).
        /// </summary>
        public void UpdateResult(double x, double y, int numPointS)
        {
            Segment.Result = true;
            X = x;
            Y = y;
            NumPoints = numPointS;
            UpdateGeometry();
        }

        public void Clear()
        {
            if (_Canvas.Children.Contains(ResultPoint))
            {
                _Canvas.Children.Remove(ResultPoint);
            }
        }

        private void UpdateResultEllipse()
        {
            // Without a result flag, or with a count of 0, the marker stays removed by the
            // preceding Clear.
            if (!Segment.Result || NumPoints == 0)
            {
                return;
            }
            ResultPoint.X = X * XScale;
            ResultPoint.Y = Y * YScale;
            ResultPoint.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint)
            {
                ResultPoint.StrokeThickness = 1;
            }
            else
            {
                ResultPoint.StrokeThickness = 0;
            }
            ResultPoint.ToolTip = "X:" + Utility.Format(X, "0.####") + " Y:" + Utility.Format(Y, "0.####");
            // Removing before adding keeps the single marker in the canvas exactly once.
            if (_Canvas.Children.Contains(ResultPoint))
            {
                _Canvas.Children.Remove(ResultPoint);
            }
            _Canvas.Children.Add(ResultPoint);
        }

        private void ResultPoint_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 2;
            }
        }

        /// <summary>
        /// Leaving sets the stroke to 1 even when ShowIntersectPoint had set it to 0.
        /// </summary>
        private void ResultPoint_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 1;
            }
        }

        private void Ellipse_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender is Ellipse)
            {
                Cursor = Utility.RotatingCursor;
            }
        }
    }
}
