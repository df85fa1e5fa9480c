/*
 * Shows a line, a circle and an arrow marking a distance between them; the distance and its two
 * end points come from outside through UpdateResult. Init stores the line and circle in dependency
 * properties and passes them to a LineControl child and a CircleControl child. Each property
 * change reports to DataChanged and redraws. UpdateGeometry refreshes both children and draws the
 * arrow only while the stored distance is greater than zero. Reset removes the arrow and zeroes
 * the distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.Components
{
    public class DistanceLineCircleControl : DragControl
    {

        public static readonly DependencyProperty ShowArrowProperty =
            DependencyProperty.Register("ShowArrow", typeof(bool), typeof(DistanceLineCircleControl),
            new PropertyMetadata(false, ShowArrowChanged));
        /// <summary>
        /// Changing this raises DataChanged and redraws, but the new circle is not passed to the
        /// CircleControl child; only Init hands it over, and the same holds for Line.
        /// </summary>
        public static readonly DependencyProperty CircleProperty =
          DependencyProperty.Register("Circle", typeof(Circle2d), typeof(DistanceLineCircleControl), new PropertyMetadata(new Circle2d(), CircleChanged));

        public static readonly DependencyProperty LineProperty =
         DependencyProperty.Register("Line", typeof(Line2d), typeof(DistanceLineCircleControl), new PropertyMetadata(new Line2d(), LineChanged));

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
            var con = d as DistanceLineCircleControl;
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
            var con = d as DistanceLineCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(Circle), e.NewValue);
                con.UpdateGeometry();
            }
        }

        public Line2d Line
        {
            get
            {
                return (Line2d)GetValue(LineProperty);
            }
            set
            {
                SetValue(LineProperty, value);
            }
        }

        private static void LineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as DistanceLineCircleControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(Line), e.NewValue);
                con.UpdateGeometry();
            }
        }

        #endregion 设置属性的值

        /// <summary>
        /// Null until assigned; called with the property name and new value before each redraw.
        /// </summary>
        public Action<string, object> DataChanged;

        private Canvas _Canvas;
        /// <summary>
        /// Must be above zero for the arrow to be drawn; zero, negative and NaN values all leave it
        /// off.
        /// </summary>
        double Distance = 0;
        /// <summary>
        /// Arrow end points in model units: the arrow runs from LinePoint to CirclePoint.
        /// </summary>
        Point2d LinePoint = new Point2d();
        Point2d CirclePoint = new Point2d();
        /// <summary>
        /// Public so the host can reach the children; InputLine gets its line only in Init.
        /// </summary>
        public LineControl InputLine = new LineControl();
        public CircleControl CircleControl = new CircleControl();
        private Arrow ResultArrow = new Arrow();

        public DistanceLineCircleControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;


            ResultArrow.MouseEnter += new MouseEventHandler(this.ResultArrow_MouseEnter);
            ResultArrow.MouseLeave += new MouseEventHandler(this.ResultArrow_MouseLeave);

            // ShowArrow changes from its false default to true, so its callback already runs a
            // redraw attempt.
            this.ShowArrow = true;
        }

        public void Init(Line2d line, Circle2d circle)
        {

            // Each setter raises DataChanged and redraws before the children get their values;
            // only the circle is given a color here, the start-point color.
            Line = line;
            Circle = circle;
            CircleControl.Init(Circle);
            CircleControl.CircleBrush = DefaultColors.StartPoint;
            InputLine.Init(line);
        }

        public override void UpdateGeometry()
        {
            // With no parent canvas nothing is redrawn and any arrow already shown stays as it
            // was.
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();
            CircleControl.UpdateGeometry();
            InputLine.UpdateGeometry();
            // Example: UpdateResult(2.5, ...) draws the arrow, while UpdateResult(0, ...) leaves
            // it removed by the Clear above.
            if (Distance > 0)
            {
                UpdateResult();
            }
        }

        /// <summary>
        /// Stores the result and redraws at once, so callers need no separate UpdateGeometry call.
        /// </summary>
        internal void UpdateResult(double distance, Point2d linePoint, Point2d circlePoint)
        {

            Distance = distance;
            CirclePoint = circlePoint;
            LinePoint = linePoint;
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
        /// Removes the arrow now and zeroes Distance so later redraws do not restore it.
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
            // Model to canvas: a line point at (10, 4) with scales 2 and 3 is drawn at (20, 12).
            ResultArrow.X1 = LinePoint.X * XScale;
            ResultArrow.Y1 = LinePoint.Y * YScale;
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
            // The localized pattern gets the distance, then the line point's X and Y, then the
            // circle point's X and Y.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Distance_TwoPoint"), Utility.Format(Distance, "0.####"), Utility.Format(LinePoint.X, "0.####"), Utility.Format(LinePoint.Y, "0.####"), Utility.Format(CirclePoint.X, "0.####"), Utility.Format(CirclePoint.Y, "0.####"));
            // Prevents a second Add of the same arrow, which WPF rejects.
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
    }
}
