/*
 * Shows two circles and an arrow marking a distance between them; the distance and its two end
 * points are supplied from outside through UpdateResult and are not computed here. Init stores
 * both circles in dependency properties and passes them to two CircleControl children, colored
 * with the start and end colors. Every property change reports to DataChanged and redraws.
 * UpdateGeometry refreshes both circle controls and draws the arrow only while the stored distance
 * is not zero. Reset zeroes the distance and removes the arrow until a new result arrives.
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
    public class DistanceCircleCircleControl : DragControl
    {
        public static readonly DependencyProperty ShowArrowProperty =
          DependencyProperty.Register("ShowArrow", typeof(bool), typeof(DistanceCircleCircleControl),
          new PropertyMetadata(false, ShowArrowChanged));
        /// <summary>
        /// Changing this raises DataChanged and redraws, but the new circle is not passed to
        /// CircleControlA; only Init hands it to the child.
        /// </summary>
        public static readonly DependencyProperty CircleAProperty =
            DependencyProperty.Register("CircleA", typeof(Circle2d), typeof(DistanceCircleCircleControl), new PropertyMetadata(new Circle2d(), CircleAChanged));

        public static readonly DependencyProperty CircleBProperty =
         DependencyProperty.Register("CircleB", typeof(Circle2d), typeof(DistanceCircleCircleControl), new PropertyMetadata(new Circle2d(), CircleBChanged));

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
            var con = d as DistanceCircleCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(ShowArrow), e.NewValue);
                con.UpdateGeometry();
            }
        }
        /// <summary>
        /// 圆A
        /// </summary>
        public Circle2d CircleA
        {
            get
            {
                return (Circle2d)GetValue(CircleAProperty);
            }
            set
            {
                SetValue(CircleAProperty, value);
            }
        }

        private static void CircleAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as DistanceCircleCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(CircleA), e.NewValue);
                con.UpdateGeometry();
            }
        }
        /// <summary>
        /// 圆B
        /// </summary>
        public Circle2d CircleB
        {
            get
            {
                return (Circle2d)GetValue(CircleBProperty);
            }
            set
            {
                SetValue(CircleBProperty, value);
            }
        }

        private static void CircleBChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as DistanceCircleCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(CircleB), e.NewValue);
                con.UpdateGeometry();
            }
        }
        #endregion 设置属性的值

        /// <summary>
        /// Null until assigned; receives the property name and new value, for example ("ShowArrow",
        /// false).
        /// </summary>
        public Action<string, object> DataChanged;

        private Canvas _Canvas;
        /// <summary>
        /// Public so the host can reach the child controls; each gets its circle and color only in
        /// Init.
        /// </summary>
        public CircleControl CircleControlA = new CircleControl();
        public CircleControl CircleControlB = new CircleControl();


        private Arrow ResultArrow = new Arrow();
        /// <summary>
        /// Zero means no result to show; UpdateResult sets it and Reset clears it.
        /// </summary>
        double Distance = 0;
        /// <summary>
        /// End points of the result arrow in model units, scaled only when drawn.
        /// </summary>
        Point2d CircleAPoint = new Point2d();
        Point2d CircleBPoint = new Point2d();
        public DistanceCircleCircleControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;

            ResultArrow.MouseEnter += new MouseEventHandler(this.ResultArrow_MouseEnter);
            ResultArrow.MouseLeave += new MouseEventHandler(this.ResultArrow_MouseLeave);
            // ShowArrow moves from its false default to true here, so its callback already runs a
            // first redraw attempt.
            this.ShowArrow = true;
        }


        public void Init(Circle2d circleA, Circle2d circleB)
        {
            // Each setter raises DataChanged and redraws before the child controls below receive
            // their circles.
            CircleA = circleA;
            CircleB = circleB;
            CircleControlA.Init(CircleA);
            CircleControlA.CircleBrush = DefaultColors.StartPoint;
            CircleControlB.Init(CircleB);
            CircleControlB.CircleBrush = DefaultColors.EndPoint;
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();
            CircleControlA.UpdateGeometry();
            CircleControlB.UpdateGeometry();
            // Only an exact 0 skips the arrow, and a negative distance still draws it; since Clear
            // ran just before, a zero distance leaves no arrow on the canvas.
            if (Distance != 0)
            {
                UpdateResult();
            }
        }

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Remove(ResultArrow);
            }
        }

        /// <summary>
        /// Zeroing Distance keeps later redraws from putting the arrow back.
        /// </summary>
        internal void Reset()
        {
            Distance = 0;
            Clear();
        }

        /// <summary>
        /// Stores the result and redraws at once; the arrow runs from circleAPoint to circleBPoint.
        /// </summary>
        internal void UpdateResult(double distance, Point2d circleAPoint, Point2d circleBPoint)
        {
            Distance = distance;
            CircleAPoint = circleAPoint;
            CircleBPoint = circleBPoint;
            UpdateGeometry();
        }
        private void UpdateResult()
        {
            UpdateResultArrow();
        }




        private void UpdateResultArrow()
        {
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            // Model coordinates times scale: a point at (10, 4) with scales 2 and 3 is drawn at
            // (20, 12).
            ResultArrow.X1 = CircleAPoint.X * XScale;
            ResultArrow.Y1 = CircleAPoint.Y * YScale;
            ResultArrow.X2 = CircleBPoint.X * XScale;
            ResultArrow.Y2 = CircleBPoint.Y * YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            // With ShowArrow false the arrow keeps its place in the canvas but is drawn with zero
            // thickness.
            if (ShowArrow)
            {
                ResultArrow.StrokeThickness = 1;
            }
            else
            {
                ResultArrow.StrokeThickness = 0;
            }

            // The localized pattern receives five values in order: the distance, then X and Y of
            // the A point, then X and Y of the B point.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Distance_TwoPoint"), Utility.Format(Distance, "0.####"), Utility.Format(CircleAPoint.X, "0.####"), Utility.Format(CircleAPoint.Y, "0.####"), Utility.Format(CircleBPoint.X, "0.####"), Utility.Format(CircleBPoint.Y, "0.####"));
            // Guards against adding the arrow a second time, which WPF rejects.
            if (!_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Add(ResultArrow);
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

        /// <summary>
        /// Hover feedback: thickness 2 while the mouse is over the arrow, and
        /// ResultArrow_MouseLeave sets 1 again.
        /// </summary>
        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            Arrow arrow = sender as Arrow;
            if (arrow != null)
            {
                arrow.StrokeThickness = 2;

            }
        }
    }
}
