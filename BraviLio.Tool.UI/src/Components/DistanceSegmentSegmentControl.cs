/*
 * Draws the shortest-distance result between two line segments as an arrow from a point on segment
 * A to a point on segment B. Init copies each segment's endpoints into its SegmentControl.
 * UpdateResult marks both controls as holding a result, refreshes them and rebuilds the arrow
 * directly. UpdateGeometry only rebuilds the arrow, and it waits for a parent canvas with a size.
 * The arrow appears only when both result flags are set and the distance is non-zero.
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
    public class DistanceSegmentSegmentControl : DragControl
    {
        public Canvas _Canvas;
        public System.Action<string, object> DataChanged;

        public SegmentControl SegmentA;
        public SegmentControl SegmentB;
        private double SegmentAX = 0;
        private double SegmentAY = 0;
        private double SegmentBX = 0;
        private double SegmentBY = 0;
        private double Distance = 0;
        private Arrow ResultArrow = new Arrow();

        public DistanceSegmentSegmentControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            SegmentA = new SegmentControl();
            SegmentB = new SegmentControl();
            // The handlers are attached once, here, to the single reused arrow.
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;
            // The property defaults to false, so this assignment fires ShowArrowChanged. Its
            // redraw stops early because the parent canvas is unknown until Loaded.
            ShowArrow = true;
        }
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            // Removing the arrow first means a result that no longer qualifies leaves no old arrow
            // on screen.
            Clear();
            UpdateResultArrow();
        }

        /// <summary>
        /// This only stores coordinates on the child controls; nothing is drawn until a result
        /// arrives.
        /// </summary>
        public void Init(LineSegment2d segmentA, LineSegment2d segmentB)
        {
            SegmentA.StartX = segmentA.StartPoint.X;
            SegmentA.StartY = segmentA.StartPoint.Y;
            SegmentA.EndX = segmentA.EndPoint.X;
            SegmentA.EndY = segmentA.EndPoint.Y;

            SegmentB.StartX = segmentB.StartPoint.X;
            SegmentB.StartY = segmentB.StartPoint.Y;
            SegmentB.EndX = segmentB.EndPoint.X;
            SegmentB.EndY = segmentB.EndPoint.Y;
        }

        public void UpdateResult(double segmentAX, double segmentAY, double segmentBX, double segmentBY, double distance)
        {
            // Both flags must be true for UpdateResultArrow to draw.
            SegmentA.Result = true;
            SegmentB.Result = true;
            SegmentAX = segmentAX;
            SegmentAY = segmentAY;
            SegmentBX = segmentBX;
            SegmentBY = segmentBY;
            Distance = distance;
            SegmentA.UpdateResult();
            SegmentB.UpdateResult();
            // UpdateResultArrow is called directly, not through UpdateGeometry, so this path skips
            // the parent-canvas check. UpdateResultArrow removes any existing arrow itself before
            // adding it again.
            UpdateResultArrow();
        }

        public void Clear()
        {
            if (_Canvas.Children.Contains(ResultArrow))
            {
                _Canvas.Children.Remove(ResultArrow);
            }
        }

        private void UpdateResultArrow()
        {
            // Example: with both flags set but a distance of exactly 0, the method returns and
            // nothing is added.
            if (!SegmentA.Result || !SegmentB.Result || Distance == 0)
            {
                return;
            }
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            // Model to canvas: with SegmentAX 12 and XScale 1.5, the arrow starts at X 18.
            ResultArrow.X1 = SegmentAX * this.XScale;
            ResultArrow.Y1 = SegmentAY * this.YScale;
            ResultArrow.X2 = SegmentBX * this.XScale;
            ResultArrow.Y2 = SegmentBY * this.YScale;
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
            // Template arguments are the distance, the point on A, then the point on B, each
            // passed with the pattern 0.####.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Distance_TwoPoint"), Utility.Format(Distance, "0.####"), Utility.Format(SegmentAX, "0.####"), Utility.Format(SegmentAY, "0.####"), Utility.Format(SegmentBX, "0.####"), Utility.Format(SegmentBY, "0.####"));
            // WPF refuses to add an element that already has this canvas as its parent, hence the
            // removal.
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
                shape.StrokeThickness = 2;
            }
        }

        public static readonly DependencyProperty ShowArrowProperty =
          DependencyProperty.Register("ShowArrow", typeof(bool), typeof(DistanceSegmentSegmentControl), new PropertyMetadata(false, ShowArrowChanged));

        public bool ShowArrow
        {
            get { return (bool)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }

        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as DistanceSegmentSegmentControl;
            if (owner != null)
            {
                // Listeners receive the new value before the redraw.
                owner.DataChanged?.Invoke("ShowArrow", e.NewValue);
                owner.UpdateGeometry();
            }
        }
    }
}
