/*
 * Draws the shortest-distance result between an infinite line and a line segment as an arrow. The
 * arrow runs from the segment point to the line point, on a canvas that is the control's content.
 * Init hands the inputs to a LineControl and a SegmentControl, and UpdateResult stores the closest
 * points and the distance and then redraws. UpdateGeometry refreshes both inputs before rebuilding
 * the arrow. Drawing waits until the control has loaded and its parent canvas has a size. Reset
 * zeroes the distance, so later redraws leave the arrow out.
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
    public class DistanceSegmentLineControl : DragControl
    {
        public Canvas _Canvas;
        public System.Action<string, object> DataChanged;
        public LineControl InputLine = new LineControl();
        public SegmentControl InputSegment = new SegmentControl();
        private Arrow ResultArrow = new Arrow();
        private double LineX = 0;
        private double LineY = 0;
        private double SegmentX = 0;
        private double SegmentY = 0;
        private double Distance = 0;

        public DistanceSegmentLineControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            // The handlers are attached once here, because the arrow instance lives as long as the
            // control.
            ResultArrow.MouseEnter += ResultArrow_MouseEnter;
            ResultArrow.MouseLeave += ResultArrow_MouseLeave;
            // The property defaults to false, so this assignment fires ShowArrowChanged. Its
            // redraw returns early because Loaded has not yet found the parent canvas.
            ShowArrow = true;
        }

        public void Init(Line2d line,LineSegment2d segment)
        {
            InputLine.Init(line);
            // The segment is passed as its four endpoint coordinates rather than as the
            // LineSegment2d itself.
            InputSegment.Init(segment.StartPoint.X, segment.StartPoint.Y, segment.EndPoint.X, segment.EndPoint.Y);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            InputSegment.UpdateGeometry();
            InputLine.UpdateGeometry();
            // Clearing before UpdateResultArrow means that a zero distance leaves no stale arrow
            // behind.
            Clear();
            UpdateResultArrow();
        }

        /// <summary>
        /// No result flag is set here, so whether the arrow appears depends on the distance alone.
        /// </summary>
        public void UpdateResult(double lineX, double lineY, double segmentX, double segmentY, double distance)
        {
            LineX = lineX;
            LineY = lineY;
            SegmentX = segmentX;
            SegmentY = segmentY;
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
            // A distance of exactly 0, which is the initial value and the value after Reset, means
            // no arrow is drawn.
            if (Distance == 0)
            {
                return;
            }
            ResultArrow.HeadWidth = 5;
            ResultArrow.HeadHeight = 5;
            ResultArrow.X1 = SegmentX * this.XScale;
            ResultArrow.Y1 = SegmentY * this.YScale;
            // The arrow points from the segment toward the line: with LineY 30 and YScale 2, the
            // head sits at Y 60.
            ResultArrow.X2 = LineX * this.XScale;
            ResultArrow.Y2 = LineY * this.YScale;
            ResultArrow.Stroke = DefaultColors.Arrow;
            if (ShowArrow)
            {
                ResultArrow.StrokeThickness = 1;
            }
            else
            {
                // Zero thickness hides the arrow while keeping it in the canvas.
                ResultArrow.StrokeThickness = 0;
            }
            // Template arguments are the distance, the segment point, then the line point, each
            // passed with the pattern 0.####.
            ResultArrow.ToolTip = string.Format(LanguageManage.GetString("Distance_TwoPoint"), Utility.Format(Distance, "0.####"), Utility.Format(SegmentX, "0.####"), Utility.Format(SegmentY, "0.####"), Utility.Format(LineX, "0.####"), Utility.Format(LineY, "0.####"));
            // WPF rejects adding an element that is already a child of the canvas, so it is
            // removed first.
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
          DependencyProperty.Register("ShowArrow", typeof(bool), typeof(DistanceSegmentLineControl), new PropertyMetadata(false, ShowArrowChanged));

        public bool ShowArrow
        {
            get { return (bool)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }

        private static void ShowArrowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as DistanceSegmentLineControl;
            if (owner != null)
            {
                // Redraws so the new stroke thickness takes effect.
                owner.UpdateGeometry();
            }
        }
    }
}
