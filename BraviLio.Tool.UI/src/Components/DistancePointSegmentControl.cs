/*
 * Draws a draggable point and, once a result is supplied, an arrow from that point to a position
 * on the inherited segment. X and Y hold the point in image units; each change reports through
 * DataChanged, clears Result and redraws. A caller passes the segment-side end and the distance to
 * UpdateResult, which sets Result and draws the arrow. UpdateGeometry first redraws the segment,
 * then removes the arrow, redraws the cross, and adds the arrow back only while Result is still
 * true, so any move of the point or segment drops a stale arrow.
 */
using System.Windows.Controls;
using EvrinexSegment=BraviLio.Core.LineSegment2d;
using System.Windows;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using System.Windows.Input;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 测量点到线段的距离
    /// </summary>
    public class DistancePointSegmentControl : SegmentControl
    {

        public DistancePointSegmentControl()
        {
            // Both values differ from the registered default false, so each assignment fires its
            // change callback.
            ShowPoint = true;
            ShowArrow = true;
        }



        #region Dependency Properties
        /// <summary>
        /// The two display flags only change stroke thickness; the cross and arrow stay on the
        /// canvas when hidden.
        /// </summary>
        public static readonly DependencyProperty ShowPointProperty = DependencyProperty.Register(
            nameof(ShowPoint), typeof(bool), typeof(DistancePointSegmentControl),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowPointChanged)));
        public static readonly DependencyProperty ShowArrowProperty = DependencyProperty.Register(
            nameof(ShowArrow), typeof(bool), typeof(DistancePointSegmentControl),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowArrowChanged)));

        public bool ShowPoint
        {
            get => (bool)GetValue(ShowPointProperty);
            set => SetValue(ShowPointProperty, value);
        }

        private static void ShowPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointSegmentControl obj)
            {
                // DataChanged receives the property name and new value, then the shapes are
                // redrawn with the new flag.
                obj.DataChanged?.Invoke(nameof(ShowPoint), e.NewValue);
                obj.UpdateGeometry();
            }
        }
        public bool ShowArrow
        {
            get => (bool)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }

        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointSegmentControl obj)
            {
                obj.DataChanged?.Invoke(nameof(ShowArrow), e.NewValue);
                obj.UpdateGeometry();
            }
        }

        public double X
        {
            get => (double)GetValue(XProperty);
            set => SetValue(XProperty, value);
        }
        public double Y
        {
            get => (double)GetValue(YProperty);
            set => SetValue(YProperty, value);
        }

        /// <summary>
        /// The point is stored in image units and converted to canvas units with XScale and YScale
        /// when drawn.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(
            nameof(X), typeof(double), typeof(DistancePointSegmentControl),
            new PropertyMetadata(0.0,new PropertyChangedCallback(XChanged)));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(
            nameof(Y), typeof(double), typeof(DistancePointSegmentControl),
            new PropertyMetadata(0.0, new PropertyChangedCallback(YChanged)));

        private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointSegmentControl obj)
            {
                obj.DataChanged?.Invoke(nameof(X), e.NewValue);
                // Result is cleared before the redraw, so UpdateGeometry removes the arrow and
                // UpdateResultArrow returns without adding it back until a new UpdateResult call.
                obj.Result = false;
                obj.UpdateGeometry();
            }
        }
        private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointSegmentControl obj)
            {
                obj.DataChanged?.Invoke(nameof(Y), e.NewValue);
                obj.Result = false;
                obj.UpdateGeometry();
            }
        }

        #endregion

        /// <summary>
        /// The point is set before the segment; each assignment that changes a value fires its own
        /// callback, so DataChanged and redraws can run up to six times.
        /// </summary>
        public void Init(double x, double y, EvrinexSegment LineSegment)
        {
            X = x;
            Y = y;
            Init(LineSegment.StartPoint.X, LineSegment.StartPoint.Y, LineSegment.EndPoint.X, LineSegment
                .EndPoint.Y);
        }

        #region Mouse operation
        /// <summary>
        /// Set by a press on the cross and cleared on left button up; OnMouseMove moves the point
        /// only while it is set.
        /// </summary>
        private bool IsPointMouseDown = false;

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The base handler runs first and moves the segment if one of its own parts is being
            // dragged.
            base.OnMouseMove(e);
            if (IsPointMouseDown)
            {
                Point mousePosition = e.GetPosition(ParentCanvas);
                // The canvas-space mouse delta is divided by the scale to get image units, e.g. a
                // 10 px move right with XScale 2 adds 5 to X.
                double xOff = (mousePosition.X - CurrentPoint.X) / XScale;
                double yOff = (mousePosition.Y - CurrentPoint.Y) / YScale;
                // Setting X and then Y fires XChanged and YChanged, so each mouse move can redraw
                // twice.
                X += xOff;
                Y += yOff;
                // Stored so the next move is measured from this position.
                CurrentPoint = mousePosition;
            }
        }
        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The base handler clears the segment drag flags; this clears the point drag.
            IsPointMouseDown = false;
        }
        #endregion
        /// <summary>
        /// 更新几何图形
        /// </summary>
        public override void UpdateGeometry()
        {
            // The base redraws the segment line and end circles when the parent canvas is
            // available.
            base.UpdateGeometry();
            if (!EnsureParentCanvas())
                return;
            // Removing the arrow first means it disappears whenever Result is false, since
            // UpdateResultArrow adds it back only when Result is true.
            ClearResultArrow();
            UpdatePoint();
            UpdateResultArrow();
        }
        private void ClearResultArrow()
        {
            if (_Canvas.Children.Contains(ResultArrow))
                _Canvas.Children.Remove(ResultArrow);
        }
        /// <summary>
        /// The segment-side end of the arrow and the distance shown in its tooltip, set only by
        /// UpdateResult(segmentX, segmentY, distance).
        /// </summary>
        private double SegmentX;
        private double SegmentY;
        private double Distance;
        /// <summary>
        /// 更新结果图形
        /// </summary>
        /// <param name="segmentX"></param>
        /// <param name="segmentY"></param>
        /// <param name="distance"></param>
        public void UpdateResult(double segmentX,double segmentY,double distance)
        {
            // Result must be set before drawing, or UpdateResultArrow returns early.
            Result=true;
            SegmentX=segmentX;
            SegmentY=segmentY;
            Distance=distance;
            // This calls the inherited parameterless UpdateResult, which redraws the segment line
            // and its two end circles before the arrow is added.
            UpdateResult();
            UpdateResultArrow();
        }

        /// <summary>
        /// Created once and reused; each redraw updates their properties and re-adds them to
        /// _Canvas.
        /// </summary>
        private Arrow ResultArrow = new Arrow();
        private CrossLineSegment Point = new CrossLineSegment();
        private void UpdateResultArrow()
        {
            if (!Result)
                return;
            // The arrow runs from the point (X, Y) to (SegmentX, SegmentY), both scaled to canvas
            // units.
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            ResultArrow.X1 = X * XScale;
            ResultArrow.Y1 = Y * YScale;
            ResultArrow.X2 = SegmentX * XScale;
            ResultArrow.Y2 = SegmentY * YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            if (ShowArrow)
                ResultArrow.StrokeThickness = 1;
            else
                ResultArrow.StrokeThickness = 0;
            // The localized format string receives the distance, then the segment-side X and Y, in
            // that order.
            string tips = string.Format(LanguageManage.GetString("Distance_OnePoint"),
                Utility.Format(Distance),
                Utility.Format(SegmentX),
                Utility.Format(SegmentY));
            ResultArrow.ToolTip = tips;
            // Detaching before attaching keeps one handler of each kind however often the arrow is
            // redrawn; removing a handler that is not attached does nothing.
            ResultArrow.MouseEnter -= ResultArrow_MouseEnter;
            ResultArrow.MouseLeave -= ResultArrow_MouseLeave;
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;

            // Removing and re-adding moves the arrow to the end of Children, so it draws above the
            // segment and the cross.
            if (_Canvas.Children.Contains(ResultArrow))
                _Canvas.Children.Remove(ResultArrow);
            _Canvas.Children.Add(ResultArrow);
        }

        private void ResultArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover feedback: leaving sets the stroke back to 1, entering thickens it to 2.
            if (sender is Arrow arrow)
                arrow.StrokeThickness = 1;
        }
        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
                arrow.StrokeThickness = 2;
        }
        private void UpdatePoint()
        {
            // The cross is centred on the point in canvas units; ShowPoint false gives it zero
            // stroke thickness.
            Point.X = X * XScale;
            Point.Y = Y * YScale;
            Point.Stroke = DefaultColors.CrossLine;
            if (ShowPoint)
                Point.StrokeThickness = 1d;
            else
                Point.StrokeThickness = 0d;

            //鼠标样式
            Point.MouseEnter -= Point_MouseEnter;
            // Same detach-then-attach pattern as the arrow, so repeated redraws do not stack
            // handlers.
            Point.MouseLeave -= Point_MouseLeave;
            Point.MouseLeftButtonDown -= StartPoint_MouseLeftButtonDown;
            Point.MouseEnter += Point_MouseEnter;
            Point.MouseLeave += Point_MouseLeave;
            Point.MouseLeftButtonDown += StartPoint_MouseLeftButtonDown;//跟随鼠标移动
            Point.ToolTip = $"Point:({Utility.Format(X)} , {Utility.Format(Y)})";
            // Re-adding places the cross above the segment; UpdateResultArrow runs afterwards, so
            // the arrow ends up above the cross.
            if (_Canvas.Children.Contains(Point))
                _Canvas.Children.Remove(Point);
            _Canvas.Children.Add(Point);
        }

        /// <summary>
        /// 按下鼠标
        /// </summary>
        /// <param name="e"></param>
        private void StartPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts the point drag that OnMouseMove carries out.
            if (sender is CrossLineSegment obj)
                IsPointMouseDown = true;
        }
        private void Point_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment obj)
            {
                // Hover feedback: thicker stroke and a move cursor while over the cross, thin
                // stroke and arrow cursor after leaving.
                obj.StrokeThickness = 1d;
                Cursor = Cursors.Arrow;
            }
        }

        private void Point_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment obj)
            {
                obj.StrokeThickness = 2d;
                Cursor = Cursors.ScrollAll;
            }
        }
    }
}
