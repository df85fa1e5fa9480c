/*
 * Displays a line segment, a circle and up to two intersection markers. Init copies the segment
 * endpoints into a SegmentControl and passes the circle to InputCircle. UpdateResult sets
 * Segment.Result, stores both points with null becoming NaN, stores the count, and runs
 * UpdateGeometry. UpdateGeometry clears the markers, redraws the segment through
 * Segment.UpdateResult and the circle, and then re-adds markers. Markers are drawn only when
 * Segment.Result is true and the count is exactly 1 or 2. Toggling ShowIntersectPoint raises
 * DataChanged("ShowIntersectPoint") before redrawing.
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

namespace BraviLio.Tool.UI.Components
{
    public class IntersectSegmentCircleControl : DragControl
    {
        #region DependencyProperty
        public static readonly DependencyProperty ShowIntersectPointProperty =
            DependencyProperty.Register("ShowIntersectPoint", typeof(bool), typeof(IntersectSegmentCircleControl),
                new PropertyMetadata(false, ShowIntersectPointChanged));
        public bool ShowIntersectPoint { get { return (bool)GetValue(ShowIntersectPointProperty); } set { SetValue(ShowIntersectPointProperty, value); } }
        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectSegmentCircleControl ctrl)
            {
                ctrl.DataChanged?.Invoke("ShowIntersectPoint", e.NewValue);
                ctrl.UpdateGeometry();
            }
        }
        #endregion
        public Canvas _Canvas;
        public Action<string, object> DataChanged;
        /// <summary>
        /// Its Result flag is also the gate for drawing markers; UpdateResult sets it to true.
        /// </summary>
        public SegmentControl Segment;
        /// <summary>
        /// NaN marks an absent point, set by Reset or by a null argument to UpdateResult.
        /// </summary>
        private double X0;
        private double Y0;
        private double X1;
        private double Y1;
        private int NumPoints;

        public CircleControl InputCircle = new CircleControl();
        private CrossLineSegment ResultPoint0 = new CrossLineSegment();
        private CrossLineSegment ResultPoint1 = new CrossLineSegment();

        /// <summary>
        /// Segment is created before ShowIntersectPoint is set because the change callback runs
        /// UpdateGeometry, which uses Segment once a parent canvas exists. DataChanged is still
        /// null here, so no notification is sent.
        /// </summary>
        public IntersectSegmentCircleControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            Segment = new SegmentControl();
            ShowIntersectPoint = true;
            ResultPoint0.MouseEnter += ResultPoint_MouseEnter;
            ResultPoint0.MouseLeave += ResultPoint_MouseLeave;
            ResultPoint1.MouseEnter += ResultPoint_MouseEnter;
            ResultPoint1.MouseLeave += ResultPoint_MouseLeave;
        }
        /// <summary>
        /// Copies coordinates instead of keeping the LineSegment2d, and does not redraw.
        /// </summary>
        public void Init(LineSegment2d segment, Circle2d circle)
        {
            Segment.StartX = segment.StartPoint.X;
            Segment.StartY= segment.StartPoint.Y;
            Segment.EndX = segment.EndPoint.X;
            Segment.EndY = segment.EndPoint.Y;
            InputCircle.Init(circle);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas()) return;
            Clear();
            Segment.UpdateResult();
            InputCircle?.UpdateGeometry();
            UpdateResultEllipse();
        }
        public void Clear()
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
        /// Only the coordinates become NaN; NumPoints and Segment.Result keep their values, and
        /// nothing is redrawn.
        /// </summary>
        internal void Reset()
        {
            Clear();
            X0 = Y0 = X1 = Y1 = double.NaN;
        }
        /// <summary>
        /// For example, UpdateResult(p, null, 1) stores p's coordinates, sets the second point to
        /// NaN, and draws only ResultPoint0.
        /// </summary>
        public void UpdateResult(Point2d p0, Point2d p1, int num)
        {
            Segment.Result = true;
            if (p0 == null)
            {
                X0 = Y0 = double.NaN;
            }
            else
            {
                X0 = p0.X;
                Y0 = p0.Y;
            }
            if (p1 == null)
            {
                X1 = Y1 = double.NaN;
            }
            else
            {
                X1 = p1.X;
                Y1 = p1.Y;
            }
            NumPoints = num;
            UpdateGeometry();
        }

        private void UpdateResultEllipse()
        {
            // A count outside 1 and 2, such as -1 or 3, passes this guard but matches neither
            // branch below, so no marker is drawn.
            if (!Segment.Result||NumPoints==0)
            {
                return;
            }
            if (NumPoints == 1)
            {
                UpdateResultEllipse0();
            }
            if (NumPoints == 2)
            {
                UpdateResultEllipse0();
                UpdateResultEllipse1();
            }
        }

        private void UpdateResultEllipse0()
        {
            ResultPoint0.X = X0 * XScale;
            ResultPoint0.Y = Y0 * YScale;
            ResultPoint0.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint)
            {
                ResultPoint0.StrokeThickness = 1;
            }
            else
            {
                ResultPoint0.StrokeThickness = 0;
            }
            // A ToolTip object is used, rather than a string, so the tip can be placed at the
            // mouse.
            ResultPoint0.ToolTip = new ToolTip()
            {
                Placement = PlacementMode.Mouse,
                Content = "X0:" + Utility.Format(X0, "0.####") + " Y0:" + Utility.Format(Y0, "0.####")
            };
            if (_Canvas.Children.Contains(ResultPoint0))
            {
                _Canvas.Children.Remove(ResultPoint0);
            }
            _Canvas.Children.Add(ResultPoint0);
        }
        /// <summary>
        /// Reached only when NumPoints is 2, right after the first marker.
        /// </summary>
        private void UpdateResultEllipse1()
        {
            ResultPoint1.X = X1 * XScale;
            ResultPoint1.Y = Y1 * YScale;
            ResultPoint1.Stroke = DefaultColors.Result;
            if (ShowIntersectPoint)
            {
                ResultPoint1.StrokeThickness = 1;
            }
            else
            {
                ResultPoint1.StrokeThickness = 0;
            }
            ResultPoint1.ToolTip = new ToolTip()
            {
                Placement = PlacementMode.Mouse,
                Content = "X1:" + Utility.Format(X1, "0.####") + " Y1:" + Utility.Format(Y1, "0.####")
            };
            if (_Canvas.Children.Contains(ResultPoint1))
            {
                _Canvas.Children.Remove(ResultPoint1);
            }
            _Canvas.Children.Add(ResultPoint1);
        }


        /// <summary>
        /// Hover feedback shared by both markers: leaving sets the stroke to 1 and entering sets it
        /// to 2.
        /// </summary>
        private void ResultPoint_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 1;

            }
        }

        private void ResultPoint_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 2;
            }
        }
    }
}
