/*
 * Shows the angle between two lines. Two child LineControls draw the lines in the start and end
 * colours, and an ArcControl marks the angle at their intersection. Init hands the lines to the
 * line controls. UpdateResult stores the lines and the angle, then redraws. UpdateGeometry does
 * nothing until EnsureParentCanvas succeeds; it then clears the arc, redraws both lines, and draws
 * the arc only when a non-zero angle is present.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.App;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// 线线角度控件
    /// </summary>
    public class AngleLineLineControl : DragControl
    {
        private readonly Canvas _Canvas;

        public Action<string, object> DataChanged;

        #region 属性

        /// <summary>
        /// Defaults to false, but the constructor sets it to true. That fires the callback once,
        /// and the callback's UpdateGeometry returns early while there is no parent canvas.
        /// </summary>
        public static readonly DependencyProperty ShowIntersectPointProperty =
            DependencyProperty.Register("ShowIntersectPoint", typeof(bool), typeof(AngleLineLineControl),
                new PropertyMetadata(false, ShowIntersectPointChanged));

        /// <summary>
        /// 是否显示交点
        /// </summary>
        public bool ShowIntersectPoint
        {
            get => (bool)GetValue(ShowIntersectPointProperty);
            set => SetValue(ShowIntersectPointProperty, value);
        }

        private static void ShowIntersectPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AngleLineLineControl lineControl)
            {
                // Hidden keeps the arc's layout space, while only its visibility changes.
                if ((bool)e.NewValue)
                {
                    lineControl._arcControl.Visibility = Visibility.Visible;
                }
                else
                {
                    lineControl._arcControl.Visibility = Visibility.Hidden;
                }

                lineControl.UpdateGeometry();
            }
        }


        #endregion



        #region 图层数据
        /// <summary>
        /// 结果-角度
        /// </summary>
        public double Angle;

        /// <summary>
        /// Init gives this control the start-point colour and LineControlB the end-point colour.
        /// </summary>
        public LineControl LineControlA = new LineControl();

        public LineControl LineControlB = new LineControl();

        public ArcControl _arcControl = new ArcControl();

        #endregion

        public AngleLineLineControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            ShowIntersectPoint = true;
        }

        private Line2d LineA = new Line2d();
        private Line2d LineB = new Line2d();

        /// <summary>
        /// Hands the lines to both line controls and sets their colours; it does not redraw, so
        /// call UpdateGeometry or UpdateResult afterwards.
        /// </summary>
        public void Init(Line2d lineA, Line2d lineB)
        {
            this.LineA = lineA;
            this.LineB = lineB;
            LineControlA.Init(LineA);
            LineControlA.LineBrush = DefaultColors.StartPoint;
            LineControlB.Init(LineB);
            LineControlB.LineBrush = DefaultColors.EndPoint;
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }

            // Only the arc is cleared here, because each line control redraws itself in the next
            // two calls.
            Clear();

            LineControlA.UpdateGeometry();
            LineControlB.UpdateGeometry();

            UpdateResultArc();
        }

        public void Clear()
        {
            _arcControl.Clear();
        }

        /// <summary>
        /// NaN in Angle keeps UpdateResultArc from drawing until a new result arrives.
        /// </summary>
        public void Reset()
        {
            Clear();
            Angle = double.NaN;
        }

        /// <summary>
        /// The lines given here feed only the arc's intersection and sides; the line controls keep
        /// whatever Init gave them.
        /// </summary>
        public void UpdateResult(Line2d lineA, Line2d lineB, double angle)
        {
            this.LineA = lineA;
            this.LineB = lineB;
            this.Angle = angle;

            UpdateGeometry();
        }

        private void UpdateResultArc()
        {
            // NaN and zero angles both skip the arc, so the arc cleared in UpdateGeometry stays
            // cleared.
            if (!double.IsNaN(Angle) && Math.Abs(Angle) != 0)
            {
                (_, Point2d intersectPoint, _) = Measurement.IntersectionLineLine(LineA, LineB);

                // A fixed radius in the units the arc control receives, independent of the angle.
                float radius = 100;

                // The tooltip shows the angle in degrees and radians: 90 becomes 90 and 1.5708
                // under the format "0.####".
                _arcControl.ToolTipContent = String.Format(LanguageManage.GetString("Common_ResultArc"),
                    Utility.Format(Angle, "0.####"), Utility.Format(Angle * Math.PI / 180, "0.####"));

                _arcControl.SetArcData(new Circle2d(intersectPoint, radius), LineA, LineB, Angle);

                _arcControl.UpdateGeometry();
            }
        }
    }
}
