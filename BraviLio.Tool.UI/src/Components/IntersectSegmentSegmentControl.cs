/*
 * Displays two line segments and a single intersection marker. Init copies both segments'
 * endpoints into SegmentA and SegmentB. UpdateResult sets both Result flags, stores the point with
 * null becoming NaN, stores the count, and runs UpdateGeometry. UpdateGeometry clears the marker,
 * re-adds it when the count is nonzero, and then redraws both segments. The marker is drawn only
 * when both Result flags are true and the count is nonzero. Toggling ShowIntersectPoint raises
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
    public class IntersectSegmentSegmentControl : DragControl
    {
        #region DependencyProperty
        public static readonly DependencyProperty ShowIntersectPointProperty =
            DependencyProperty.Register("ShowIntersectPoint", typeof(bool), typeof(IntersectSegmentSegmentControl),
                new PropertyMetadata(false, ShowIntersectPointChanged));
        public bool ShowIntersectPoint { get { return (bool)GetValue(ShowIntersectPointProperty); } set { SetValue(ShowIntersectPointProperty, value); } }
        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectSegmentSegmentControl ctrl)
            {
                ctrl.DataChanged?.Invoke("ShowIntersectPoint", e.NewValue);
                ctrl.UpdateGeometry();
            }
        }
        #endregion
        public Canvas _Canvas;
        public Action<string, object> DataChanged;
        public SegmentControl SegmentA;
        public SegmentControl SegmentB;
        /// <summary>
        /// Intersection coordinates in model units, or NaN when UpdateResult received a null point.
        /// </summary>
        private double X;
        private double Y;
        private int NumPoints;
        private CrossLineSegment ResultPoint = new CrossLineSegment();
        /// <summary>
        /// Both segments exist before ShowIntersectPoint is set, because its change callback runs
        /// UpdateGeometry, which touches both once a parent canvas exists.
        /// </summary>
        public IntersectSegmentSegmentControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            SegmentA = new SegmentControl();
            SegmentB = new SegmentControl();
            ShowIntersectPoint = true;
            ResultPoint.MouseEnter += ResultPoint_MouseEnter;
            ResultPoint.MouseLeave += ResultPoint_MouseLeave;
        }

        /// <summary>
        /// Leaving sets the stroke to 1 and entering sets it to 2, without consulting
        /// ShowIntersectPoint.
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

        /// <summary>
        /// Only copies coordinates into the two child controls; no redraw happens here.
        /// </summary>
        public void Init(LineSegment2d segmentA, LineSegment2d segmentB)
        {
            SegmentA.StartX = segmentA.StartPoint.X;
            SegmentA.StartY = segmentA.StartPoint.Y;
            SegmentA.EndX = segmentA.EndPoint.X;
            SegmentA.EndY = segmentA.EndPoint.Y;

            SegmentB.StartX = segmentB.StartPoint.X;
            SegmentB.StartY = segmentB.StartPoint.Y;
            SegmentB.EndX = segmentB.EndPoint.X;
            SegmentB.EndY = segmentB.EndPoint.Y;
        }
        /// <summary>
        /// Unlike the other intersect controls, the marker is rebuilt before the input segments
        /// redraw.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas()) return;
            Clear();
            UpdateResultEllipse();
            SegmentA.UpdateGeometry();
            SegmentB.UpdateGeometry();
        }
        public void Clear()
        {
            if (_Canvas.Children.Contains(ResultPoint))
            {
                _Canvas.Children.Remove(ResultPoint);
            }
        }
        /// <summary>
        /// Both segments must be flagged for the marker to appear. For example, UpdateResult(null,
        /// 0) stores NaN and draws no marker, while UpdateResult(p, 1) draws it at p scaled by
        /// XScale and YScale.
        /// </summary>
        public void UpdateResult(Point2d p, int num)
        {
            SegmentA.Result = true;
            SegmentB.Result = true;
            if (p == null)
            {
                X = Y  = double.NaN;
            }
            else
            {
                X = p.X;
                Y = p.Y;
            }
            NumPoints = num;
            UpdateGeometry();
        }

        private void UpdateResultEllipse()
        {
            // A zero count returns here, leaving the marker removed by Clear.
            if (!SegmentA.Result || !SegmentB.Result || NumPoints == 0)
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
            // Removing before adding keeps the marker in the canvas exactly once.
            if (_Canvas.Children.Contains(ResultPoint))
            {
                _Canvas.Children.Remove(ResultPoint);
            }
            _Canvas.Children.Add(ResultPoint);
        }
    }
}
