/*
 * An interactive control for an angle between two points. It has draggable cross markers for the
 * start and end points and an arrow from start to end, which is shown only after a result angle is
 * supplied. Coordinates are held in dependency properties in data units and multiplied by XScale
 * and YScale to place shapes on the canvas. Every property change reports its name and value
 * through DataChanged and redraws. A coordinate change also drops the current result, so the arrow
 * disappears until UpdateResult(angle) is called again. Dragging runs from a marker's mouse-down
 * flag, through OnMouseMove, which adds the scaled mouse delta to the coordinates, to
 * OnMouseLeftButtonUp, which clears the flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 点点角度控件
    /// </summary>
    public class AnglePointPointControl : DragControl
    {
        /// <summary>
        /// Set as Content in the constructor; the markers and the arrow are its children.
        /// </summary>
        private readonly Canvas _Canvas;

        /// <summary>
        /// Invoked with the property name and new value whenever any of the seven dependency
        /// properties changes, including changes from Init and from dragging.
        /// </summary>
        public Action<string, object> DataChanged;

        #region 属性
        /// <summary>
        /// Defaults to false; the constructor sets it to true, which fires the callback before any
        /// parent canvas or DataChanged handler exists.
        /// </summary>
        public static readonly DependencyProperty ShowStartPointProperty =
            DependencyProperty.Register("ShowStartPoint", typeof(bool), typeof(AnglePointPointControl),
                new PropertyMetadata(false, ShowStartPointChanged));

        /// <summary>
        /// 是否显示起始点
        /// </summary>
        public bool ShowStartPoint
        {
            get => (bool)GetValue(ShowStartPointProperty);
            set => SetValue(ShowStartPointProperty, value);
        }

        private static void ShowStartPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                // Reports the change before redrawing, so a handler sees the new value before the
                // geometry updates.
                lineControl.DataChanged?.Invoke("ShowStartPoint", e.NewValue);
                lineControl.UpdateGeometry();
            }
        }



        public static readonly DependencyProperty ShowEndPointProperty =
            DependencyProperty.Register("ShowEndPoint", typeof(bool), typeof(AnglePointPointControl),
                new PropertyMetadata(false, ShowEndPointChanged));

        /// <summary>
        /// 是否显示结束点
        /// </summary>
        public bool ShowEndPoint
        {
            get => (bool)GetValue(ShowEndPointProperty);
            set => SetValue(ShowEndPointProperty, value);
        }

        private static void ShowEndPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                lineControl.DataChanged?.Invoke("ShowEndPoint", e.NewValue);
                lineControl.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowArrowProperty =
                    DependencyProperty.Register("ShowArrow", typeof(bool), typeof(AnglePointPointControl),
                        new PropertyMetadata(false, ShowArrowChanged));

        /// <summary>
        /// 是否显示箭头
        /// </summary>
        public bool ShowArrow
        {
            get => (bool)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }

        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                lineControl.DataChanged?.Invoke("ShowArrow", e.NewValue);
                lineControl.UpdateGeometry();
            }
        }

        /// <summary>
        /// Start point X in data units; the canvas position is StartX * XScale.
        /// </summary>
        public static readonly DependencyProperty StartXProperty =
            DependencyProperty.Register("StartX", typeof(double), typeof(AnglePointPointControl),
                new PropertyMetadata(0.0, StartXChanged));

        /// <summary>
        /// 起始点X
        /// </summary>
        public double StartX
        {
            get => (double)GetValue(StartXProperty);
            set => SetValue(StartXProperty, value);
        }

        private static void StartXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                lineControl.DataChanged?.Invoke("StartX", e.NewValue);
                // Clearing IsResult makes the next UpdateGeometry leave the arrow off, so an angle
                // is never shown against points that have moved since it was computed.
                lineControl.IsResult = false;
                lineControl.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty StartYProperty =
                    DependencyProperty.Register("StartY", typeof(double), typeof(AnglePointPointControl),
                        new PropertyMetadata(0.0, StartYChanged));

        /// <summary>
        /// 起始点Y
        /// </summary>
        public double StartY
        {
            get => (double)GetValue(StartYProperty);
            set => SetValue(StartYProperty, value);
        }

        private static void StartYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                lineControl.DataChanged?.Invoke("StartY", e.NewValue);
                lineControl.IsResult = false;
                lineControl.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty EndXProperty =
            DependencyProperty.Register("EndX", typeof(double), typeof(AnglePointPointControl),
                new PropertyMetadata(0.0, EndXChanged));

        /// <summary>
        /// 结束点X
        /// </summary>
        public double EndX
        {
            get => (double)GetValue(EndXProperty);
            set => SetValue(EndXProperty, value);
        }

        private static void EndXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                lineControl.DataChanged?.Invoke("EndX", e.NewValue);
                lineControl.IsResult = false;
                lineControl.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty EndYProperty =
            DependencyProperty.Register("EndY", typeof(double), typeof(AnglePointPointControl),
                new PropertyMetadata(0.0, EndYChanged));

        /// <summary>
        /// 结束点Y
        /// </summary>
        public double EndY
        {
            get => (double)GetValue(EndYProperty);
            set => SetValue(EndYProperty, value);
        }

        private static void EndYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AnglePointPointControl lineControl)
            {
                lineControl.DataChanged?.Invoke("EndY", e.NewValue);
                lineControl.IsResult = false;
                lineControl.UpdateGeometry();
            }
        }

        #endregion


        #region 图层数据

        /// <summary>
        /// True only from UpdateResult(angle) until the next coordinate change.
        /// </summary>
        private bool IsResult;

        /// <summary>
        /// Treated as degrees: the tooltip multiplies it by PI/180 to show radians.
        /// </summary>
        private double ResultAngle;

        /// <summary>
        /// Set by a mouse-down on the matching marker and cleared together on left-button up; while
        /// one is set, OnMouseMove drags that point.
        /// </summary>
        private bool IsStartPointMouseDown;
        private bool IsEndPointMouseDown;

        private Arrow ResultArrow = new Arrow();

        private CrossLineSegment StartPoint = new CrossLineSegment();

        private CrossLineSegment EndPoint = new CrossLineSegment();

        #endregion

        /// <summary>
        /// Setting the three Show flags to true fires their callbacks while no parent canvas is
        /// attached. Both markers share the hover handlers, but each has its own mouse-down handler
        /// that picks which point is dragged.
        /// </summary>
        public AnglePointPointControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            ShowStartPoint = true;
            ShowEndPoint = true;
            ShowArrow = true;
            StartPoint.MouseEnter += Point_MouseEnter;
            StartPoint.MouseLeave += Point_MouseLeave;
            StartPoint.MouseLeftButtonDown += StartPoint_MouseLeftButtonDown;
            EndPoint.MouseEnter += Point_MouseEnter;
            EndPoint.MouseLeave += Point_MouseLeave;
            EndPoint.MouseLeftButtonDown += EndPoint_MouseLeftButtonDown;
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;

        }

        /// <summary>
        /// Each assignment fires its own callback, so DataChanged is raised four times, the
        /// geometry is redrawn four times, and any shown result is cleared.
        /// </summary>
        public void Init(double startX, double startY, double endX, double endY)
        {
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
        }



        /// <summary>
        /// Converts canvas movement to data units by dividing by the scale. For example, with
        /// XScale 2, a move from x=100 to x=110 adds 5 to StartX. CurrentPoint is advanced after
        /// each step, so each event adds only the movement since the previous one.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsStartPointMouseDown)
            {
                Point currentPoint = e.GetPosition(ParentCanvas);

                var dx = (currentPoint.X - CurrentPoint.X) / XScale;
                var dy = (currentPoint.Y - CurrentPoint.Y) / YScale;

                // Each += fires its changed callback separately, giving two DataChanged calls and
                // two redraws per mouse move.
                StartX += dx;
                StartY += dy;
                CurrentPoint = currentPoint;
            }
            else if (IsEndPointMouseDown)
            {
                Point currentPoint = e.GetPosition(ParentCanvas);

                var dx = (currentPoint.X - CurrentPoint.X) / XScale;
                var dy = (currentPoint.Y - CurrentPoint.Y) / YScale;

                EndX += dx;
                EndY += dy;
                CurrentPoint = currentPoint;
            }
        }

        /// <summary>
        /// Clears both flags, so releasing anywhere over the control ends a drag of either point.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsStartPointMouseDown = IsEndPointMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Returns early without a parent canvas. Otherwise it removes the arrow, re-adds both
        /// markers, and then restores the arrow only if IsResult is still true.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }

            Clear();

            UpdateStartPoint();
            UpdateEndPoint();
            UpdateResult();
        }

        /// <summary>
        /// Removes only the arrow; the marker update methods remove and re-add their own markers.
        /// </summary>
        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Remove(ResultArrow);
            }
        }

        /// <summary>
        /// Stores the angle and draws the arrow from the current coordinates without a full redraw.
        /// </summary>
        internal void UpdateResult(double angle)
        {
            ResultAngle = angle;
            IsResult = true;
            UpdateResult();
        }

        private void UpdateResult()
        {
            if (!IsResult)
            {
                return;
            }

            UpdateResultArrow();
        }

        #region 图形绘制部分

        /// <summary>
        /// Hiding uses a zero stroke thickness, so the marker stays on the canvas. Removing and
        /// re-adding it keeps a single copy and places it after the earlier children.
        /// </summary>
        private void UpdateEndPoint()
        {
            EndPoint.X = EndX * XScale;
            EndPoint.Y = EndY * YScale;
            EndPoint.Stroke = DefaultColors.EndPoint;
            if (ShowEndPoint)
            {
                EndPoint.StrokeThickness = 1;
            }
            else
            {
                EndPoint.StrokeThickness = 0;
            }
            // The tooltip shows data-unit coordinates, not scaled canvas positions.
            EndPoint.ToolTip = $"EndPoint:({Utility.Format(EndX, "0.####")},{Utility.Format(EndY, "0.####")})";
            if (_Canvas.Children.Contains(EndPoint))
            {
                _Canvas.Children.Remove(EndPoint);
            }
            _Canvas.Children.Add(EndPoint);
        }

        private void EndPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsEndPointMouseDown = true;
        }

        private void UpdateStartPoint()
        {
            StartPoint.X = StartX * XScale;
            StartPoint.Y = StartY * YScale;
            StartPoint.Stroke = DefaultColors.StartPoint;
            if (ShowStartPoint)
            {
                StartPoint.StrokeThickness = 1;
            }
            else
            {
                StartPoint.StrokeThickness = 0;
            }
            StartPoint.ToolTip = $"StartPoint:({Utility.Format(StartX, "0.####")},{Utility.Format(StartY, "0.####")})";
            if (_Canvas.Children.Contains(StartPoint))
            {
                _Canvas.Children.Remove(StartPoint);
            }
            _Canvas.Children.Add(StartPoint);
        }

        /// <summary>
        /// The sender check only confirms a marker raised the event; the flag set is fixed by which
        /// marker this handler is attached to.
        /// </summary>
        private void StartPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is CrossLineSegment crossLine)
            {
                IsStartPointMouseDown = true;
            }
        }

        /// <summary>
        /// Leaving a marker resets its thickness to 1 and the cursor to Arrow; entering sets
        /// thickness 2 and the ScrollAll cursor.
        /// </summary>
        private void Point_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment crossLine)
            {
                crossLine.StrokeThickness = 1;
                Cursor = Cursors.Arrow;
            }

        }

        private void Point_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is CrossLineSegment crossLine)
            {
                crossLine.StrokeThickness = 2;
                Cursor = Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// Draws the arrow from the scaled start point to the scaled end point with a 5 by 5 head.
        /// ShowArrow false gives it zero stroke.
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
            if (ShowArrow)
            {
                ResultArrow.StrokeThickness = 1;
            }
            else
            {
                ResultArrow.StrokeThickness = 0;
            }

            // Same degrees-and-radians text as the line-line arc: an angle of 45 shows 45 and
            // 0.7854.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Common_ResultArc"),
                Utility.Format(ResultAngle, "0.####"), Utility.Format(ResultAngle * Math.PI / 180, "0.####"));

            // Added only if absent: after a full redraw, Clear has removed the arrow, but a direct
            // UpdateResult(angle) call finds it still present.
            if (!_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Add(ResultArrow);
            }
        }

        private void ResultArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
            {
                arrow.StrokeThickness = 1;
            }
        }

        /// <summary>
        /// Thickens the arrow on hover; leaving resets it to 1.
        /// </summary>
        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
            {
                arrow.StrokeThickness = 2;
            }
        }
        #endregion
    }
}
