/*
 * Shows a point as a cross marker, a circle, and an arrow marking a distance between them, with
 * the distance and end points supplied from outside through UpdateResult. Init stores the point
 * and circle in dependency properties and hands them to a CrossLineControl child and a
 * CircleControl child. Property changes report to DataChanged and redraw. UpdateGeometry refreshes
 * both children and draws the arrow only while the stored distance is above zero. UpdateResult
 * stores the absolute distance, so a signed result still produces an arrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.Components
{
    public class DistancePointCircleControl : DragControl
    {

        public static readonly DependencyProperty ShowArrowProperty =
          DependencyProperty.Register("ShowArrow", typeof(bool), typeof(DistancePointCircleControl),
          new PropertyMetadata(false, ShowArrowChanged));
        public static readonly DependencyProperty CircleProperty =
         DependencyProperty.Register("Circle", typeof(Circle2d), typeof(DistancePointCircleControl), new PropertyMetadata(new Circle2d(), CircleChanged));

        /// <summary>
        /// Changing this raises DataChanged and redraws, but the new point is not passed to
        /// PointControl; only Init copies the point's X and Y into it.
        /// </summary>
        public static readonly DependencyProperty PointProperty =
            DependencyProperty.Register("Point", typeof(Point2d), typeof(DistancePointCircleControl), new PropertyMetadata(new Point2d(), PointChanged));


        #region 设置属性的值


        public bool ShowArrow
        {
            get
            {
                return (bool)GetValue(ShowArrowProperty);
            }
            set
            {
                SetValue(ShowArrowProperty, value);
            }
        }

        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as DistancePointCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(ShowArrow), e.NewValue);
                con.UpdateGeometry();
            }
        }
        public Circle2d Circle
        {
            get
            {
                return (Circle2d)GetValue(CircleProperty);
            }
            set
            {
                SetValue(CircleProperty, value);
            }
        }

        private static void CircleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as DistancePointCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(Circle), e.NewValue);
                con.UpdateGeometry();
            }
        }

        public Point2d Point
        {
            get
            {
                return (Point2d)GetValue(PointProperty);
            }
            set
            {
                SetValue(PointProperty, value);
            }
        }

        private static void PointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as DistancePointCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(Point), e.NewValue);
                con.UpdateGeometry();
            }
        }
        #endregion 设置属性的值

        /// <summary>
        /// Null until assigned; gets the property name and new value before each redraw.
        /// </summary>
        public Action<string, object> DataChanged;


        private Canvas _Canvas;
        double Distance = 0;
        /// <summary>
        /// The arrow starts at ResPoint and ends at CirclePoint, both in model units.
        /// </summary>
        Point2d ResPoint = new Point2d();
        Point2d CirclePoint = new Point2d();
        /// <summary>
        /// Public so the host can reach the children; dragging the cross changes PointControl's own
        /// X and Y, not this control's Point.
        /// </summary>
        public CrossLineControl PointControl = new CrossLineControl();
        public CircleControl CircleControl = new CircleControl();

        private Arrow ResultArrow = new Arrow();

        public DistancePointCircleControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;


            ResultArrow.MouseEnter += new MouseEventHandler(this.ResultArrow_MouseEnter);
            ResultArrow.MouseLeave += new MouseEventHandler(this.ResultArrow_MouseLeave);

            // ShowArrow changes from false to true here, so its callback already attempts a first
            // redraw.
            this.ShowArrow = true;
        }

        public void Init(Point2d point, Circle2d circle)
        {

            Point = point;
            Circle = circle;
            CircleControl.Init(Circle);
            CircleControl.CircleBrush = DefaultColors.StartPoint;
            // The cross marker gets the point's coordinates as two numbers and from then on keeps
            // its own X and Y.
            PointControl.Init(point.X, point.Y);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();
            CircleControl.UpdateGeometry();
            PointControl.UpdateGeometry();
            // Example: UpdateResult(-3.5, ...) stores 3.5 and the arrow is drawn; only a distance
            // of exactly 0 leaves it off.
            if (Distance > 0)
            {
                UpdateResult();
            }
        }

        internal void UpdateResult(double distance, Point2d resPoint, Point2d circlePoint)
        {

            // Math.Abs drops the sign: -3.5 becomes 3.5, and the tooltip then shows 3.5.
            Distance = Math.Abs(distance);
            CirclePoint = circlePoint;
            ResPoint = resPoint;




            UpdateGeometry();
        }

        private void UpdateResult()
        {



            UpdateResultArrow();
        }

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Remove(ResultArrow);
            }
        }
        /// <summary>
        /// Removes the arrow and zeroes Distance so later redraws leave it off.
        /// </summary>
        internal void Reset()
        {
            Clear();
            Distance = 0;
        }

        private void UpdateResultArrow()
        {

            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            // Model to canvas coordinates: ResPoint (5, 8) with both scales 2 is drawn at (10,
            // 16).
            ResultArrow.X1 = ResPoint.X * XScale;
            ResultArrow.Y1 = ResPoint.Y * YScale;
            ResultArrow.X2 = CirclePoint.X * XScale;
            ResultArrow.Y2 = CirclePoint.Y * YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            // With ShowArrow false the arrow stays in the canvas but is drawn with zero thickness.
            if (ShowArrow)
            {
                ResultArrow.StrokeThickness = 1;
            }
            else
            {
                ResultArrow.StrokeThickness = 0;
            }

            // The localized pattern gets three values: the distance and the circle point's X and
            // Y; ResPoint does not appear in it.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Distance_OnePoint"), Utility.Format(Distance, "0.####"), Utility.Format(CirclePoint.X, "0.####"), Utility.Format(CirclePoint.Y, "0.####"));
            // Prevents adding the same arrow twice, which WPF rejects.
            if (!_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Add(ResultArrow);
            }

        }

        /// <summary>
        /// Hover feedback: thickness 2 over the arrow, and ResultArrow_MouseLeave sets 1 again.
        /// </summary>
        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            Arrow arrow = sender as Arrow;
            if (arrow != null)
            {
                arrow.StrokeThickness = 2;

            }
        }
        private void ResultArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            Arrow arrow = sender as Arrow;
            if (arrow != null)
            {
                arrow.StrokeThickness = 1;

            }
        }
    }
}
