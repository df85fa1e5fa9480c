/*
 * Shows two circles through two child CircleControl instances and marks up to two intersection
 * points supplied from outside. The circles are dependency properties whose changes notify
 * DataChanged and trigger a redraw. UpdateResult with a count and two points stores them and
 * redraws; UpdateGeometry removes both markers, refreshes the two circle controls and re-adds only
 * as many markers as the count allows. The two marker objects are created once and reused, and
 * their positions are scaled from data units by XScale and YScale.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class IntersectCircleCircleControl : DragControl
    {
        /// <summary>
        /// Hover handlers are attached once here because the two markers live as long as the
        /// control; the points start as empty Point2d values, and ShowIntersectPoint is switched
        /// from its default of false to true.
        /// </summary>
        public IntersectCircleCircleControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            ResultPoint0.MouseEnter += CrossLineSegment_MouseEnter;
            ResultPoint0.MouseLeave += CrossLineSegment_MouseLeave;
            ResultPoint1.MouseEnter += CrossLineSegment_MouseEnter;
            ResultPoint1.MouseLeave += CrossLineSegment_MouseLeave;

            Point0 = new Point2d();
            Point1 = new Point2d();

            ShowIntersectPoint = true;
        }

        /// <summary>
        /// Setting CircleA and CircleB raises their change callbacks, so a redraw runs for each
        /// before the child controls receive the circles and their start and end colors.
        /// </summary>
        public void Init(Circle2d circleA, Circle2d circleB)
        {
            CircleA = circleA;
            CircleB = circleB;
            CircleControlA.Init(CircleA);
            CircleControlA.CircleBrush = DefaultColors.StartPoint;
            CircleControlB.Init(CircleB);
            CircleControlB.CircleBrush = DefaultColors.EndPoint;
        }


        private void CrossLineSegment_MouseLeave(object sender, MouseEventArgs e)
        {
            CrossLineSegment segment = sender as CrossLineSegment;

            if (segment != null)
            {
                segment.StrokeThickness = 1;
            }
        }

        private void CrossLineSegment_MouseEnter(object sender, MouseEventArgs e)
        {
            CrossLineSegment segment = sender as CrossLineSegment;

            if (segment != null)
            {
                segment.StrokeThickness = 2;
            }
        }

        public CircleControl CircleControlA = new CircleControl();
        public CircleControl CircleControlB = new CircleControl();

        public CrossLineSegment ResultPoint0 = new CrossLineSegment();
        public CrossLineSegment ResultPoint1 = new CrossLineSegment();

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            { return; }

            Clear();

            // The child circle controls redraw themselves; this control's canvas holds only the
            // intersection markers.
            CircleControlA.UpdateGeometry();
            CircleControlB.UpdateGeometry();
            UpdateResult();
        }

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultPoint0))
            { _Canvas.Children.Remove(ResultPoint0); }

            if (_Canvas.Children.Contains(ResultPoint1))
            { _Canvas.Children.Remove(ResultPoint1); }
        }

        public void Reset()
        {
            Point0 = new Point2d();
            Point1 = new Point2d();
            // A zero count keeps both markers off the canvas on later redraws.
            NumPoints = 0;
            Clear();
        }

        private Point2d Point0;
        private Point2d Point1;
        private int NumPoints;

        /// <summary>
        /// Null points are replaced with empty Point2d values so drawing never reads through null;
        /// with numPoints 1 only point0 is drawn, and with 2 or more both are drawn.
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

        private void UpdateResultPoint0()
        {
            // The marker is placed at the scaled position, so point (3, 7) with both scales at 2
            // lands at (6, 14), while the tooltip shows data units.
            ResultPoint0.X = Point0.X * XScale;
            ResultPoint0.Y = Point0.Y * YScale;
            ResultPoint0.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint) ResultPoint0.StrokeThickness = 1;
            else ResultPoint0.StrokeThickness = 0;
            ResultPoint0.ToolTip = $"X0:{BraviLio.Common.WPF.Utility.Format(Point0.X, "0.####")} Y0:{BraviLio.Common.WPF.Utility.Format(Point0.Y, "0.####")}";
            // WPF rejects adding an element that is already a child, so any existing copy is
            // removed before the marker is added again at the end of the children.
            if (_Canvas.Children.Contains(ResultPoint0))
            {
                _Canvas.Children.Remove(ResultPoint0);
            }
            _Canvas.Children.Add(ResultPoint0);
        }
        private void UpdateResultPoint1()
        {
            ResultPoint1.X = Point1.X * XScale;
            ResultPoint1.Y = Point1.Y * YScale;
            ResultPoint1.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint) ResultPoint1.StrokeThickness = 1;
            else ResultPoint1.StrokeThickness = 0;
            ResultPoint1.ToolTip = $"X1:{BraviLio.Common.WPF.Utility.Format(Point1.X, "0.####")} Y1:{BraviLio.Common.WPF.Utility.Format(Point1.Y, "0.####")}";
            if (_Canvas.Children.Contains(ResultPoint1))
            {
                _Canvas.Children.Remove(ResultPoint1);
            }
            _Canvas.Children.Add(ResultPoint1);
        }

        public static readonly DependencyProperty ShowIntersectPointProperty = DependencyProperty.Register(nameof(ShowIntersectPoint), typeof(bool), typeof(IntersectCircleCircleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowIntersectPointChanged)));
        public bool ShowIntersectPoint
        {
            get { return (bool)GetValue(ShowIntersectPointProperty); }
            set { SetValue(ShowIntersectPointProperty, value); }
        }

        /// <summary>
        /// Only redraws; unlike the circle properties, it sends no DataChanged notification.
        /// </summary>
        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntersectCircleCircleControl control = d as IntersectCircleCircleControl;
            if (control != null)
            {
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty CircleAProperty = DependencyProperty.Register(nameof(CircleA), typeof(Circle2d), typeof(IntersectCircleCircleControl), new PropertyMetadata(new Circle2d(), new PropertyChangedCallback(CircleAChanged)));
        public Circle2d CircleA
        {
            get { return (Circle2d)GetValue(CircleAProperty); }
            set { SetValue(CircleAProperty, value); }
        }

        /// <summary>
        /// Reports the new circle under the "CircleA" key and redraws; CircleBChanged does the same
        /// with "CircleB".
        /// </summary>
        private static void CircleAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntersectCircleCircleControl control = d as IntersectCircleCircleControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("CircleA", e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty CircleBProperty = DependencyProperty.Register(nameof(CircleB), typeof(Circle2d), typeof(IntersectCircleCircleControl), new PropertyMetadata(new Circle2d(), new PropertyChangedCallback(CircleBChanged)));
        public Circle2d CircleB
        {
            get { return (Circle2d)GetValue(CircleBProperty); }
            set { SetValue(CircleBProperty, value); }
        }

        private static void CircleBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntersectCircleCircleControl control = d as IntersectCircleCircleControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("CircleB", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Receives a key and a value; the keys sent in this class are "CircleA" and "CircleB".
        /// </summary>
        public System.Action<string, object> DataChanged;

        private Canvas _Canvas;
    }
}
