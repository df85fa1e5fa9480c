/*
 * Shows two input lines and, once a result is supplied, their intersection marker and an arc for
 * the angle between them. UpdateResult stores the point, start angle, sweep angle and count, then
 * runs UpdateGeometry. UpdateGeometry removes the marker and clears the arc, redraws both line
 * controls, and re-adds the marker and arc only when the count is positive. Reset sets the count
 * to -1, which that positive check treats like zero. The inputs are plain child controls here, so
 * changing them raises no DataChanged.
 */
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using Point2d = BraviLio.Core.Point2d;
using BraviLio.Core;
using System;

namespace BraviLio.Tool.UI.Components
{
    public class IntersectLineLineControl : DragControl
    {
        #region DependencyProperty
        public static readonly DependencyProperty ShowIntersectPointProperty =
            DependencyProperty.Register("ShowIntersectPoint", typeof(bool), typeof(IntersectLineLineControl),
                new PropertyMetadata(false, ShowIntersectPointChanged));
        public bool ShowIntersectPoint { get { return (bool)GetValue(ShowIntersectPointProperty); } set { SetValue(ShowIntersectPointProperty, value); } }
        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IntersectLineLineControl ctrl)
            {
                ctrl.UpdateGeometry();
            }
        }
        #endregion
        private Canvas _Canvas;
        public Action<string, object> DataChanged;
        /// <summary>
        /// Intersection point in model units; it is multiplied by XScale and YScale only when the
        /// marker is placed.
        /// </summary>
        private double X;
        private double Y;
        /// <summary>
        /// Sweep angle in degrees, as shown by the radians value in the tooltip being Angle * PI /
        /// 180; StartAngle is passed to the arc unchanged.
        /// </summary>
        private double Angle;
        private double StartAngle;
        /// <summary>
        /// 0 before any result and -1 after Reset; only a positive value draws the marker and the
        /// arc.
        /// </summary>
        private int NumPoints;

        public LineControl LineA = new LineControl();
        public LineControl LineB = new LineControl();
        private CrossLineSegment ResultPoint = new CrossLineSegment();
        /// <summary>
        /// Cleared on every redraw by Clear and redrawn only when Angle is nonzero.
        /// </summary>
        public  ArcControl _arcControl = new ArcControl();
        public IntersectLineLineControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            ShowIntersectPoint = true;
            ResultPoint.MouseEnter += CrossLineSegment_MouseEnter;
            ResultPoint.MouseLeave += CrossLineSegment_MouseLeave;
        }
        /// <summary>
        /// Only configures the two child controls with distinct brushes; nothing is redrawn until
        /// UpdateGeometry runs.
        /// </summary>
        public void Init(Line2d lineA, Line2d lineB)
        {
            LineA.Init(lineA);
            LineA.LineBrush = DefaultColors.StartPoint;
            LineB.Init(lineB);
            LineB.LineBrush = DefaultColors.EndPoint;
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas()) return;
            Clear();
            LineA.UpdateGeometry();
            LineB.UpdateGeometry();

            if (NumPoints > 0)
            {
                UpdateResultPoint();
                UpdateResultArc();
            }
        }
        public void Clear()
        {
            if (_Canvas.Children.Contains(ResultPoint))
            {
                _Canvas.Children.Remove(ResultPoint);
            }
            _arcControl.Clear();
        }
        /// <summary>
        /// Does not redraw; with NumPoints at -1, later redraws show only the two lines.
        /// </summary>
        public void Reset()
        {
            Clear();
            NumPoints = -1;
        }
        /// <summary>
        /// The parameter order is start angle before sweep angle, and the order of the stored
        /// assignments does not matter because drawing happens only in the final UpdateGeometry.
        /// </summary>
        public void UpdateResult(double x, double y, double startAngle, double angle, int num)
        {
            X = x;
            Y = y;
            Angle = angle;
            NumPoints = num;
            StartAngle = startAngle;
            UpdateGeometry();
        }
        private void UpdateResultArc()
        {
            // A zero angle draws no arc, and the arc from a previous result has already been
            // cleared by Clear.
            if (Math.Abs(Angle) != 0)
            {
                var center = new Point2d(X, Y);
                // The arc is centred on the intersection with a fixed radius of 100, whatever the
                // lines are.
                double r = 100;
                // The localized format receives the angle and its radian value; for example, Angle
                // = 90 passes 90 and 1.5707963…, each formatted with "0.####".
                _arcControl.ToolTipContent = string.Format(LanguageManage.GetString("Common_ResultArc"), Utility.Format(Angle, "0.####"), Utility.Format(Angle * Math.PI / 180, "0.####"));
                _arcControl.SetArcData(new Circle2d(center, r), StartAngle, Angle);
                _arcControl.UpdateGeometry();
            }
        }
        private void UpdateResultPoint()
        {
            // Marker position uses the same scaling as the other controls; for example, X = 4 with
            // XScale = 3 gives 12.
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
            if (_Canvas.Children.Contains(ResultPoint))
            {
                _Canvas.Children.Remove(ResultPoint);
            }
            _Canvas.Children.Add(ResultPoint);
        }
        /// <summary>
        /// Hover feedback: entering sets the stroke to 2 and leaving sets it to 1, regardless of
        /// ShowIntersectPoint.
        /// </summary>
        private void CrossLineSegment_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 1;

            }
        }

        private void CrossLineSegment_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var circle = sender as CrossLineSegment;
            if (circle != null)
            {
                circle.StrokeThickness = 2;
            }
        }
    }
}
