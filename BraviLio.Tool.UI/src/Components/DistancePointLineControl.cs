/*
 * Draws a point-to-line distance result: a line, a cross-marked point and an arrow running from a
 * start point to a result point, with the distance in the arrow's tooltip. Init sets the start
 * point and passes the line and point to the two child controls. UpdateResult stores the distance
 * and both points, then calls UpdateGeometry. UpdateGeometry removes the arrow, refreshes both
 * child controls and redraws the arrow only when the distance is positive. Reset removes the arrow
 * and stores -1 so later redraws skip it. Changing ShowArrow raises DataChanged and redraws.
 */
using System;
using System.Windows.Controls;
using EvrinexPoint2d = BraviLio.Core.Point2d;
using EvrinexLine2d = BraviLio.Core.Line2d;
using EvrinexLineSegment2d = BraviLio.Core.LineSegment2d;
using System.Windows;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using System.Windows.Input;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 测距线与点
    /// </summary>
    public class DistancePointLineControl: DragControl
    {
        /// <summary>
        /// 父Canvas
        /// </summary>
        private Canvas _Canvas = new Canvas();

        /// <summary>
        /// 关键数据变化时回调
        /// </summary>
        public Action<string, object> DataChanged;

        public DistancePointLineControl()
        {
            // The canvas is the control's content and hosts the result arrow.
            Content = _Canvas;
            // Changing ShowArrow from its default of false calls ShowArrowChanged, so
            // UpdateGeometry already runs during construction, while DataChanged still has no
            // subscribers.
            ShowArrow = true;
            // Hovering widens the arrow's stroke from 1 to 2, and leaving sets it back to 1.
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;
        }

        /// <summary>
        /// 测距线
        /// </summary>
        public LineControl _LineControl = new LineControl();
        /// <summary>
        /// 测距点
        /// </summary>
        public CrossLineControl _pointControl = new CrossLineControl();

        /// <summary>
        /// 初始化测距线与点
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        public void Init(EvrinexLine2d line,EvrinexPoint2d point)
        {
            StartPoint = point;
            _LineControl.Init(line);
            _pointControl.Init(point.X, point.Y);
        }

        public override void UpdateGeometry()
        {
            // Nothing is drawn or cleared when EnsureParentCanvas returns false.
            if (!EnsureParentCanvas())
                return;
            // The arrow is removed first, so a distance of zero or less leaves no stale arrow
            // behind.
            Clear();
            _LineControl.UpdateGeometry();
            _pointControl.UpdateGeometry();
            // Distance starts at 0 and Reset sets it to -1, so the arrow appears only after
            // UpdateResult passes a positive distance. A point lying on the line, with distance 0,
            // shows no arrow.
            if (Distance>0)
            {
                UpdateResultArrow();
            }
        }

        /// <summary>
        /// 清除绘制
        /// </summary>
        public void Clear()
        {
            if (_Canvas.Children.Contains(ResultArrow))
                _Canvas.Children.Remove(ResultArrow);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            Clear();
            Distance = -1d;
        }

        private double Distance;
        /// <summary>
        /// 更新距离
        /// </summary>
        /// <param name="distance"></param>
        public void UpdateResult(EvrinexPoint2d startPoint,EvrinexPoint2d resultPoint,double distance)
        {
            // All three fields are set before UpdateGeometry, which reads them through
            // UpdateResultArrow.
            Distance = distance;
            StartPoint = startPoint;
            ResultPoint = resultPoint;
            UpdateGeometry();
        }
        private Arrow ResultArrow = new Arrow();
        private EvrinexPoint2d StartPoint = new EvrinexPoint2d();
        private EvrinexPoint2d ResultPoint = new EvrinexPoint2d();
        /// <summary>
        /// 更新结果箭头
        /// </summary>
        private void UpdateResultArrow()
        {
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            // Point coordinates are multiplied by XScale and YScale to get canvas positions.
            ResultArrow.X1 = StartPoint.X * XScale;
            ResultArrow.Y1 = StartPoint.Y * YScale;
            ResultArrow.X2 = ResultPoint.X * XScale;
            ResultArrow.Y2 = ResultPoint.Y * YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            // A thickness of 0 hides the arrow but keeps it in the canvas.
            if (ShowArrow)
                ResultArrow.StrokeThickness = 1;
            else
                ResultArrow.StrokeThickness = 0;
            // The localized template receives the formatted distance, then the result point's X
            // and Y.
            string tips = string.Format(LanguageManage.GetString("Distance_OnePoint"),
                Utility.Format(Distance),
                Utility.Format(ResultPoint.X),
                Utility.Format(ResultPoint.Y));
            ResultArrow.ToolTip= tips;
            // The check avoids adding the arrow twice, because WPF throws when an element that
            // already has a parent is added again.
            if (!_Canvas.Children.Contains(ResultArrow))
                _Canvas.Children.Add(ResultArrow);
        }

        private void ResultArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
                arrow.StrokeThickness = 1;
        }
        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Arrow arrow)
                arrow.StrokeThickness = 2;
        }

        #region Dependency Properties
        public static readonly DependencyProperty ShowArrowProperty = DependencyProperty.Register(
            nameof(ShowArrow), typeof(bool), typeof(DistancePointLineControl),
            new PropertyMetadata(false, new PropertyChangedCallback(ShowArrowChanged)));
        public bool ShowArrow
        {
            get => (bool)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }
        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DistancePointLineControl obj)
            {
                // Subscribers get the property name and new value before the control redraws.
                obj.DataChanged?.Invoke(nameof(ShowArrow), e.NewValue);
                obj.UpdateGeometry();
            }
        }

        #endregion
    }
}
