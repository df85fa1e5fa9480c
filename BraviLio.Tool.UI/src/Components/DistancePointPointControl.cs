/*
 * Draws a point-to-point distance measurement: two draggable cross markers at the start and end
 * positions and, once a result is supplied, an arrow between them whose tooltip shows distance and
 * angle. Positions are stored as dependency properties in image units and multiplied by XScale and
 * YScale when drawn, while a drag divides the mouse's pixel movement by the same scales. Every
 * property change reports its name and new value through DataChanged and then redraws through
 * UpdateGeometry. A coordinate change also drops the stored result, so the arrow stays hidden
 * until UpdateResult(angle, distance) is called again. A drag begins with left-button-down on a
 * marker, moves it in OnMouseMove and ends with left-button-up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 测量点到点的距离
    /// </summary>
    public class DistancePointPointControl : DragControl
    {
        /// <summary>
        /// 父Canvas
        /// </summary>
        private Canvas _Canvas = new Canvas();

        /// <summary>
        /// 关键数据变化时回调
        /// </summary>
        public Action<string, object> DataChanged;

        /// <summary>
        /// The registered defaults are false, so setting each flag to true runs its change callback
        /// and UpdateGeometry once. DataChanged is still null at this point, so none of these
        /// changes is reported.
        /// </summary>
        public DistancePointPointControl()
        {
            Content = _Canvas;
            ShowStartPoint = true;
            ShowEndPoint = true;
            ShowArrow = true;
        }

        public bool ShowStartPoint
        {
            get => (bool)GetValue(ShowStartPointProperty);
            set => SetValue(ShowStartPointProperty, value);
        }
        public bool ShowEndPoint
        {
            get => (bool)GetValue(ShowEndPointProperty);
            set => SetValue(ShowEndPointProperty, value);
        }
        public bool ShowArrow
        {
            get => (bool)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }
        public double StartX
        {
            get => (double)GetValue(StartXProperty);
            set => SetValue(StartXProperty, value);
        }
        public double StartY
        {
            get => (double)GetValue(StartYProperty);
            set => SetValue(StartYProperty, value);
        }
        public double EndX
        {
            get => (double)GetValue(EndXProperty);
            set => SetValue(EndXProperty, value);
        }
        public double EndY
        {
            get => (double)GetValue(EndYProperty);
            set => SetValue(EndYProperty, value);
        }
        #region Dependency Properties
        /// <summary>
        /// The visibility flags default to false in metadata, but the constructor turns all three
        /// on.
        /// </summary>
        public static readonly DependencyProperty ShowStartPointProperty = DependencyProperty.Register(
            nameof(ShowStartPoint), typeof(bool), typeof(DistancePointPointControl),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowStartPointChanged)));
        public static readonly DependencyProperty ShowEndPointProperty = DependencyProperty.Register(
            nameof(ShowEndPoint), typeof(bool), typeof(DistancePointPointControl),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowEndPointChanged)));
        public static readonly DependencyProperty ShowArrowProperty = DependencyProperty.Register(
            nameof(ShowArrow), typeof(bool), typeof(DistancePointPointControl),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowArrowChanged)));

        /// <summary>
        /// Coordinates are in image units, default to 0, and are scaled only when drawn.
        /// </summary>
        public static readonly DependencyProperty StartXProperty = DependencyProperty.Register(
            nameof(StartX), typeof(double), typeof(DistancePointPointControl),
            new PropertyMetadata(0.0, new PropertyChangedCallback(StartXChanged)));
        public static readonly DependencyProperty StartYProperty = DependencyProperty.Register(
            nameof(StartY), typeof(double), typeof(DistancePointPointControl),
            new PropertyMetadata(0.0, new PropertyChangedCallback(StartYChanged)));
        public static readonly DependencyProperty EndXProperty = DependencyProperty.Register(
            nameof(EndX), typeof(double), typeof(DistancePointPointControl),
            new PropertyMetadata(0.0, new PropertyChangedCallback(EndXChanged)));
        public static readonly DependencyProperty EndYProperty = DependencyProperty.Register(
            nameof(EndY), typeof(double), typeof(DistancePointPointControl),
            new PropertyMetadata(0.0, new PropertyChangedCallback(EndYChanged)));

        /// <summary>
        /// Visibility callbacks report and redraw but leave IsResult alone, so toggling a flag
        /// keeps an existing arrow.
        /// </summary>
        private static void ShowStartPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(ShowStartPoint), e.NewValue);
                obj.UpdateGeometry();
            }
        }
        private static void ShowEndPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(ShowEndPoint), e.NewValue);
                obj.UpdateGeometry();
            }
        }
        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(ShowArrow), e.NewValue);
                obj.UpdateGeometry();
            }
        }

        /// <summary>
        /// Coordinate callbacks clear IsResult because the stored distance and angle no longer
        /// match the points, and the redraw that follows removes the arrow. WPF runs these
        /// callbacks only when the value actually changes, so assigning the current value reports
        /// nothing.
        /// </summary>
        private static void StartXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(StartX), e.NewValue);
                obj.IsResult = false;
                obj.UpdateGeometry();
            }
        }
        private static void StartYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(StartY), e.NewValue);
                obj.IsResult = false;
                obj.UpdateGeometry();
            }
        }
        private static void EndXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(EndX), e.NewValue);
                obj.IsResult = false;
                obj.UpdateGeometry();
            }
        }
        private static void EndYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointPointControl obj)
            {
                obj.DataChanged?.Invoke(nameof(EndY), e.NewValue);
                obj.IsResult = false;
                obj.UpdateGeometry();
            }
        }
        #endregion

        #region Mouse operation
        /// <summary>
        /// 初始化测量起点与终点
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        public void Init(double startX, double startY, double endX, double endY)
        {
            // Each assignment fires its own callback, so Init reports and redraws up to four
            // times, once per coordinate that differs from its current value.
            this.StartX = startX;
            this.StartY = startY;
            this.EndX = endX;
            EndY = endY;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // When both flags are set, the start point wins and the end point is not moved.
            if (IsStartPointMouseDown)
            {
                Point mousePosition = e.GetPosition(ParentCanvas);
                // The pixel delta since the last move is divided by the scale to give image units,
                // e.g. CurrentPoint (100,40), mouse (110,46), XScale 2, YScale 0.5 gives xOff 5
                // and yOff 12.
                double xOff = (mousePosition.X - CurrentPoint.X)/XScale;
                double yOff = (mousePosition.Y - CurrentPoint.Y) / YScale;
                // X and Y are set separately, so one mouse move causes two callbacks, two
                // DataChanged reports and two redraws.
                StartX += xOff;
                StartY += yOff;
                // Storing the mouse position makes the next move measure its delta from here and
                // not from where the drag began.
                CurrentPoint = mousePosition;
            }
            else if (IsEndPointMouseDown)
            {
                Point mousePosition = e.GetPosition(ParentCanvas);
                double xOff = (mousePosition.X - CurrentPoint.X) / XScale;
                double yOff = (mousePosition.Y - CurrentPoint.Y) / YScale;
                EndX += xOff;
                EndY += yOff;
                CurrentPoint = mousePosition;
            }
        }
        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Both drag flags are cleared before base handling, so later moves change nothing
            // until a marker is pressed again.
            IsStartPointMouseDown = IsEndPointMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// 按下鼠标
        /// </summary>
        /// <param name="e"></param>
        private void StartPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing only arms the drag; the marker moves in OnMouseMove.
            if (sender is CrossLineSegment obj)
                IsStartPointMouseDown = true;
        }

        /// <summary>
        /// 按下鼠标
        /// </summary>
        /// <param name="e"></param>
        private void EndPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsEndPointMouseDown = true;
        }

        #endregion
        /// <summary>
        /// Drag state read by OnMouseMove and set by the marker handlers.
        /// </summary>
        private bool IsStartPointMouseDown = false;
        private bool IsEndPointMouseDown = false;
        /// <summary>
        /// Draws nothing until EnsureParentCanvas succeeds. The arrow is removed first, the markers
        /// are re-added, and the arrow comes back only if a result is held, so it also lands above
        /// both markers.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
                return;
            Clear();
            UpdateStartPoint();
            UpdateEndPoint();
            UpdateResult();
        }
        internal void Clear()
        {
            // Only the arrow is removed here; the markers are removed and re-added by their own
            // update methods.
            if (_Canvas.Children.Contains(ResultArrow))
                _Canvas.Children.Remove(ResultArrow);
        }
        /// <summary>
        /// True only from UpdateResult(angle, distance) until the next coordinate change.
        /// </summary>
        private bool IsResult = false;
        private double ResultAngle;
        private double ResultDistance;

        /// <summary>
        /// Stores a computed distance and angle and draws the arrow at once; a later coordinate
        /// change hides it again.
        /// </summary>
        internal void UpdateResult(double angle, double distance)
        {
            ResultAngle = angle;
            ResultDistance = distance;
            IsResult = true;
            UpdateResult();
        }
        private void UpdateResult()
        {
            if (!IsResult)
                return;
            UpdateResultArrow();
        }

        /// <summary>
        /// The three shapes are created once and reused; each redraw repositions and restyles them
        /// without creating new ones.
        /// </summary>
        private Arrow ResultArrow = new Arrow();
        private CrossLineSegment StartPoint = new CrossLineSegment();
        private CrossLineSegment EndPoint = new CrossLineSegment();

        /// <summary>
        /// 更新结束点
        /// </summary>
        private void UpdateEndPoint()
        {
            // The image position is multiplied by the scale to give a canvas position, e.g. EndX
            // 40 with XScale 0.5 puts the marker at X 20.
            EndPoint.X = EndX * XScale;
            EndPoint.Y = EndY * YScale;
            EndPoint.Stroke = DefaultColors.EndPoint;
            // A hidden marker gets zero stroke width but stays in the canvas with its handlers
            // attached.
            if (ShowEndPoint)
                EndPoint.StrokeThickness = 1d;
            else
                EndPoint.StrokeThickness = 0d;

            //鼠标样式
            EndPoint.MouseEnter -= Point_MouseEnter;
            EndPoint.MouseLeave -= Point_MouseLeave;
            EndPoint.MouseLeftButtonDown -= EndPoint_MouseLeftButtonDown;
            // Removing the handlers before adding them keeps exactly one subscription of each,
            // however often this method runs.
            EndPoint.MouseEnter += Point_MouseEnter;
            EndPoint.MouseLeave += Point_MouseLeave;
            EndPoint.MouseLeftButtonDown += EndPoint_MouseLeftButtonDown;//跟随鼠标移动
            EndPoint.ToolTip = $"EndPoint:({Utility.Format(EndX)},{Utility.Format(EndY)})";
            // Removing and re-adding moves the marker to the end of Children, which draws it above
            // earlier children.
            if (_Canvas.Children.Contains(EndPoint))
                _Canvas.Children.Remove(EndPoint);
            _Canvas.Children.Add(EndPoint);
        }
        /// <summary>
        /// 更新起点
        /// </summary>
        private void UpdateStartPoint()
        {
            // Uses the same image-to-canvas scaling as the end marker.
            StartPoint.X = StartX * XScale;
            StartPoint.Y = StartY * YScale;
            StartPoint.Stroke = DefaultColors.StartPoint;
            if (ShowStartPoint)
                StartPoint.StrokeThickness = 1d;
            else
                StartPoint.StrokeThickness = 0d;

            //鼠标样式
            StartPoint.MouseEnter -= Point_MouseEnter;
            StartPoint.MouseLeave -= Point_MouseLeave;
            StartPoint.MouseLeftButtonDown -= StartPoint_MouseLeftButtonDown;
            StartPoint.MouseEnter += Point_MouseEnter;
            StartPoint.MouseLeave += Point_MouseLeave;
            // Only this handler arms the start drag; the end marker arms the end drag through its
            // own handler.
            StartPoint.MouseLeftButtonDown += StartPoint_MouseLeftButtonDown;//跟随鼠标移动
            StartPoint.ToolTip = $"StartPoint:({Utility.Format(StartX)},{Utility.Format(StartY)})";

            // UpdateGeometry adds the start marker before the end marker, so the end marker is
            // drawn on top where they overlap.
            if (_Canvas.Children.Contains(StartPoint))
                _Canvas.Children.Remove(StartPoint);
            _Canvas.Children.Add(StartPoint);
        }

        /// <summary>
        /// Hover end: marker stroke back to 1 and normal arrow cursor.
        /// </summary>
        private void Point_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment obj)
            {
                obj.StrokeThickness = 1d;
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hover feedback: a thicker marker stroke and the move cursor show that it can be dragged.
        /// </summary>
        private void Point_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment obj)
            {
                obj.StrokeThickness = 2d;
                Cursor = Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// The arrow runs from the scaled start point to the scaled end point with a 5 by 5 head.
        /// </summary>
        private void UpdateResultArrow()
        {
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            ResultArrow.X1 = StartX * XScale;
            ResultArrow.Y1 = StartY * YScale;
            ResultArrow.X2 = EndX * XScale;
            ResultArrow.Y2 = EndY * YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            // ShowArrow only sets the stroke width; the arrow stays in the canvas while a result
            // is held.
            if (ShowArrow)
                ResultArrow.StrokeThickness = 1d;
            else
                ResultArrow.StrokeThickness = 0d;
            // The localized template receives the distance as its first argument and the angle as
            // its second, each passed through Utility.Format.
            string tips = string.Format(LanguageManage.GetString("Distance_Angle"),
                Utility.Format(ResultDistance),
                Utility.Format(ResultAngle));
            ResultArrow.ToolTip = tips;
            ResultArrow.MouseEnter -= ResultArrow_MouseEnter;
            ResultArrow.MouseLeave -= ResultArrow_MouseLeave;
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;
            // UpdateResult(angle, distance) can call this while the arrow is already in the
            // canvas, so it is added only when missing.
            if (!_Canvas.Children.Contains(ResultArrow))
                _Canvas.Children.Add(ResultArrow);
        }
        /// <summary>
        /// Hover end: arrow stroke back to 1.
        /// </summary>
        private void ResultArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
                arrow.StrokeThickness = 1;
        }
        /// <summary>
        /// Hover feedback: the arrow's stroke thickens to 2.
        /// </summary>
        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
                arrow.StrokeThickness = 2;
        }
    }
}
