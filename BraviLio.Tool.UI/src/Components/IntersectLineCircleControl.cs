/*
 * Draws an input line, an input circle and up to two intersection markers onto a canvas that
 * serves as the control's content. Callers hand in the shapes with Init, then push the computed
 * intersections through UpdateResult(numPoints, point0, point1). That call stores the count and
 * the points and then runs UpdateGeometry. UpdateGeometry removes the old markers, redraws the
 * child circle and line controls, and re-adds one marker per point up to two. Changing Line or
 * Circle raises DataChanged with the property name and redraws, while toggling ShowIntersectPoint
 * only redraws. Marker positions are the stored model coordinates multiplied by the base class's
 * XScale and YScale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BraviLio.Common.WPF;
using Point = System.Windows.Point;
using System.Windows.Shapes;
using BraviLio.Core;
namespace BraviLio.Tool.UI.Components
{
    public class IntersectLineCircleControl : DragControl
    {
        #region DependencyProperty
        /// <summary>
        /// The registered default is false, but the constructor sets it to true, so every instance
        /// starts with visible markers.
        /// </summary>
        public static readonly DependencyProperty ShowIntersectPointProperty =
            DependencyProperty.Register("ShowIntersectPoint", typeof(bool), typeof(IntersectLineCircleControl),
                new PropertyMetadata(false, ShowIntersectPointChanged));
        #endregion
        private Canvas _Canvas;
        /// <summary>
        /// Called with "Line" or "Circle" and the new value whenever those properties change; a
        /// null delegate means nobody is notified.
        /// </summary>
        public Action<string, object> DataChanged;
        public bool ShowIntersectPoint { get { return (bool)GetValue(ShowIntersectPointProperty); } set { SetValue(ShowIntersectPointProperty, value); } }
        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectLineCircleControl ctrl)
            {
                ctrl.UpdateGeometry();
            }
        }

        /// <summary>
        /// The default Line2d is one object given by the metadata as the default for every instance
        /// that never sets Line; the same holds for the Circle default.
        /// </summary>
        public static readonly DependencyProperty LineProperty =
            DependencyProperty.Register("Line", typeof(Line2d), typeof(IntersectLineCircleControl),
                new PropertyMetadata(new Line2d(), LineChanged));
        public Line2d Line { get { return (Line2d)GetValue(LineProperty); } set { SetValue(LineProperty, value); } }
        private static void LineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectLineCircleControl ctrl)
            {
                // Listeners are notified even when UpdateGeometry below returns early because
                // there is no parent canvas yet.
                ctrl.DataChanged?.Invoke("Line", e.NewValue);
                ctrl.UpdateGeometry();
            }
        }
        public static readonly DependencyProperty CircleProperty =
            DependencyProperty.Register("Circle", typeof(Circle2d), typeof(IntersectLineCircleControl),
                new PropertyMetadata(new Circle2d(), CircleChanged));
        public Circle2d Circle { get { return (Circle2d)GetValue(CircleProperty); } set { SetValue(CircleProperty, value); } }
        private static void CircleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectLineCircleControl ctrl)
            {
                ctrl.DataChanged?.Invoke("Circle", e.NewValue);
                ctrl.UpdateGeometry();
            }
        }

        /// <summary>
        /// Child controls hold their own copies of the inputs; Init is what feeds them from Line
        /// and Circle.
        /// </summary>
        public LineControl InputLine = new LineControl();
        public CircleControl CircleControl = new CircleControl();
        public CrossLineSegment ResultPoint0 = new CrossLineSegment();
        public CrossLineSegment ResultPoint1 = new CrossLineSegment();
        /// <summary>
        /// Drives how many markers UpdateResult draws: 0 draws none, 1 draws only ResultPoint0, and
        /// 2 or more draws both.
        /// </summary>
        private int NumPoints;
        /// <summary>
        /// Kept non-null by Reset and UpdateResult, so the marker methods can read X and Y without
        /// checks.
        /// </summary>
        private Point2d Point0 = new Point2d();
        private Point2d Point1 = new Point2d();
        public IntersectLineCircleControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            ResultPoint0.MouseEnter += CrossLineSegment_MouseEnter;
            ResultPoint0.MouseLeave += CrossLineSegment_MouseLeave;
            ResultPoint1.MouseEnter += CrossLineSegment_MouseEnter;
            ResultPoint1.MouseLeave += CrossLineSegment_MouseLeave;
            // Because this differs from the false default, the change callback runs UpdateGeometry
            // during construction, which is a no-op until EnsureParentCanvas succeeds.
            ShowIntersectPoint = true;
        }
        /// <summary>
        /// Setting Line and Circle raises DataChanged and UpdateGeometry before the child controls
        /// are initialized. The children then read the properties just set, so their Init calls
        /// must come after these assignments.
        /// </summary>
        public void Init(Line2d line, Circle2d circle)
        {
            Line = line;
            Circle = circle;
            this.CircleControl.Init(Circle);
            this.CircleControl.CircleBrush = DefaultColors.StartPoint;
            InputLine.Init(Line);
        }

        /// <summary>
        /// Shared by both markers: hovering raises the stroke to 2, and leaving sets it to 1
        /// without consulting ShowIntersectPoint.
        /// </summary>
        private void CrossLineSegment_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 1;

            }
        }

        private void CrossLineSegment_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 2;
            }
        }

        /// <summary>
        /// Markers are removed before redrawing, so a marker from an earlier result does not remain
        /// when NumPoints drops, for example from 2 to 1.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas()) return;
            Clear();
            this.CircleControl.UpdateGeometry();
            InputLine.UpdateGeometry();
            UpdateResult();
        }

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultPoint0))
            {
                _Canvas.Children.Remove(ResultPoint0);
            }
            if (_Canvas.Children.Contains(ResultPoint1))
            {
                _Canvas.Children.Remove(ResultPoint1);
            }
        }

        /// <summary>
        /// Clears the stored result and removes the markers but does not call UpdateGeometry; the
        /// next redraw draws no markers because NumPoints is 0.
        /// </summary>
        internal void Reset()
        {
            Clear();
            NumPoints = 0;
            Point0 = new Point2d();
            Point1 = new Point2d();
        }

        /// <summary>
        /// A null point is replaced by a default Point2d. For example, UpdateResult(1, p, null)
        /// stores p and a default second point, and only ResultPoint0 is drawn.
        /// </summary>
        internal void UpdateResult(int numPoints, Point2d point0, Point2d point1)
        {
            NumPoints = numPoints;
            Point0 = point0 ?? new Point2d();
            Point1 = point1 ?? new Point2d();
            UpdateGeometry();
        }

        private void UpdateResult()
        {
            if (NumPoints > 0)
            {
                UpdateResultPoint0();
            }
            if (NumPoints > 1)
            {
                UpdateResultPoint1();
            }
        }

        /// <summary>
        /// Canvas position is the model coordinate times the scale; for example, Point0.X = 12.5
        /// with XScale = 2 places the marker at X = 25. A thickness of 0 hides the stroke but keeps
        /// the element and its tooltip on the canvas.
        /// </summary>
        private void UpdateResultPoint0()
        {
            ResultPoint0.X = Point0.X * XScale;
            ResultPoint0.Y = Point0.Y * YScale;
            ResultPoint0.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint)
            {
                ResultPoint0.StrokeThickness = 1;
            }
            else
            {
                ResultPoint0.StrokeThickness = 0;
            }
            ResultPoint0.ToolTip = "X0:" + Utility.Format(Point0.X, "0.####") + " Y0:" + Utility.Format(Point0.Y, "0.####");
            // Removing before adding keeps the marker in the canvas exactly once, even if it is
            // called without a preceding Clear.
            if (_Canvas.Children.Contains(ResultPoint0))
            {
                _Canvas.Children.Remove(ResultPoint0);
            }
            _Canvas.Children.Add(ResultPoint0);
        }

        /// <summary>
        /// Same steps as UpdateResultPoint0, applied to the second point and reached only when
        /// NumPoints is at least 2.
        /// </summary>
        private void UpdateResultPoint1()
        {
            ResultPoint1.X = Point1.X * XScale;
            ResultPoint1.Y = Point1.Y * YScale;
            ResultPoint1.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint)
            {
                ResultPoint1.StrokeThickness = 1;
            }
            else
            {
                ResultPoint1.StrokeThickness = 0;
            }
            ResultPoint1.ToolTip = "X1:" + Utility.Format(Point1.X, "0.####") + " Y1:" + Utility.Format(Point1.Y, "0.####");
            if (_Canvas.Children.Contains(ResultPoint1))
            {
                _Canvas.Children.Remove(ResultPoint1);
            }
            _Canvas.Children.Add(ResultPoint1);
        }
    }
}
