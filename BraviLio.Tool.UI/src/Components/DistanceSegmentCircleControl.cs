/*
 * Draws the shortest-distance result between a line segment and a circle as one arrow on the
 * control's own canvas. A SegmentControl and a CircleControl hold the two inputs. Init copies the
 * inputs into those child controls, UpdateResult stores the two closest points and the distance
 * and then redraws, and UpdateGeometry refreshes both children before rebuilding the arrow.
 * Nothing is drawn until the control has loaded and found a parent canvas with a size, so earlier
 * calls only store data. Reset zeroes the distance, which keeps the arrow off the canvas on later
 * redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Common.WPF;
using BraviLio.Core;
using System.Windows.Input;


namespace BraviLio.Tool.UI.Components
{
    public class DistanceSegmentCircleControl : DragControl
    {
        public Canvas _Canvas;
        public System.Action<string, object> DataChanged;
        public CircleControl Circle;
        public SegmentControl Segment;
        private double SegmentX = 0;
        private double SegmentY = 0;
        private double CircleX = 0;
        private double CircleY = 0;
        private double Distance = 0;
        /// <summary>
        /// A single arrow instance is reused on every redraw. It is removed and re-added rather
        /// than recreated, so its hover handlers stay attached.
        /// </summary>
        private Arrow ResultArrow = new Arrow();

        public DistanceSegmentCircleControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            Segment = new SegmentControl();
            Circle = new CircleControl();
            // The property defaults to false, so this assignment fires ShowArrowChanged. That
            // redraw returns early because the parent canvas is only looked up on Loaded.
            ShowArrow = true;
        }

        public void Init(LineSegment2d segment, Circle2d circle)
        {
            Segment.StartX = segment.StartPoint.X;
            Segment.StartY = segment.StartPoint.Y;
            Segment.EndX = segment.EndPoint.X;
            Segment.EndY = segment.EndPoint.Y;
            // Detaching before attaching means that calling Init more than once still leaves one
            // subscription per event.
            ResultArrow.MouseEnter -= ResultArrow_MouseEnter;
            ResultArrow.MouseLeave -= ResultArrow_MouseLeave;
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;
            Circle.Init(circle);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }

            Clear();
            Segment.UpdateResult();
            Circle.UpdateGeometry();
            UpdateResultArrow();
        }

        /// <summary>
        /// The points are model coordinates; they are scaled by XScale and YScale only when the
        /// arrow is drawn.
        /// </summary>
        public void UpdateResult(double segmentX, double segmentY, double circleX, double circleY, double distance)
        {
            Segment.Result = true;
            SegmentX = segmentX;
            SegmentY = segmentY;
            CircleX = circleX;
            CircleY = circleY;
            Distance = distance;

            UpdateGeometry();
        }

        public void Clear()
        {
            if (_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Remove(ResultArrow);
            }
        }

        internal void Reset()
        {
            Clear();
            Distance = 0;
        }

        private void UpdateResultArrow()
        {
            // With no computed result, or a distance of exactly 0, no arrow is added.
            if (!Segment.Result || Distance == 0)
            {
                return;
            }
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            // Model to canvas: with SegmentX 40 and XScale 0.5, the arrow starts at X 20.
            ResultArrow.X1 = SegmentX * this.XScale;
            ResultArrow.Y1 = SegmentY * this.YScale;
            ResultArrow.X2 = CircleX * this.XScale;
            ResultArrow.Y2 = CircleY * this.YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            if (ShowArrow)
            {
                ResultArrow.StrokeThickness = 1;
            }
            else
            {
                // Zero thickness hides the arrow while it stays a child of the canvas.
                ResultArrow.StrokeThickness = 0;
            }
            // The localized template receives the distance first, then the segment point, then the
            // circle point, each passed with the pattern 0.####.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Distance_TwoPoint"), Utility.Format(Distance, "0.####"), Utility.Format(SegmentX, "0.####"), Utility.Format(SegmentY, "0.####"), Utility.Format(CircleX, "0.####"), Utility.Format(CircleY, "0.####"));
            // WPF rejects adding an element that is already a child of this canvas, so any
            // existing copy is removed first.
            if (_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Remove(ResultArrow);
            }
            _Canvas.Children.Add(ResultArrow);
        }

        private void ResultArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            var shape = sender as Shape;
            if (shape != null)
            {
                shape.StrokeThickness = 1;
            }
        }

        private void ResultArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            var shape = sender as Shape;
            if (shape != null)
            {
                // Hovering widens the stroke to 2; leaving sets it back to 1.
                shape.StrokeThickness = 2;
            }
        }

        public static readonly DependencyProperty ShowArrowProperty =
          DependencyProperty.Register("ShowArrow", typeof(bool), typeof(DistanceSegmentCircleControl), new PropertyMetadata(false, ShowArrowChanged));

        public bool ShowArrow
        {
            get { return (bool)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }

        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as DistanceSegmentCircleControl;
            if (owner != null)
            {
                // Listeners receive the new value before the redraw.
                owner.DataChanged?.Invoke("ShowArrow", e.NewValue);
                owner.UpdateGeometry();
            }
        }
    }
}
