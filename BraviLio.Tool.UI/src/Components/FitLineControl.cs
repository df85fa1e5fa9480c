/*
 * Shows a list of data points as draggable cross markers on a private canvas and, once a fitted
 * line is supplied, draws the segment of that line that GetIntersectLineRectangle returns for
 * ShowRegion. Stored coordinates are in data units, and drawn positions are scaled by XScale and
 * YScale. UpdateGeometry removes the line, rebuilds a marker for each entry of Points in order,
 * then re-adds the line if a result is set. Pressing a marker stores its index, mouse moves shift
 * that point and redraw, and releasing the left button ends the drag; each change is reported
 * through DataChanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using BraviLio.Tool.UI.Common;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class FitLineControl : DragControl
    {
        public FitLineControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            ShowInputPoints = true;
            ShowFittedLines = true;
        }

        /// <summary>
        /// Setting a new list clears any previous fit and redraws through PointsChanged; a list
        /// changed in place is redrawn only by a later UpdateGeometry call.
        /// </summary>
        internal void Init(List<Point2d> points)
        {
            Points = points;
        }

        public void AddPoint(Point2d p)
        {
            CrossLineSegment line = new CrossLineSegment();
            line.X = p.X * XScale;
            line.Y = p.Y * YScale;
            line.Stroke = DefaultColors.CrossLine;
            if (ShowInputPoints) line.StrokeThickness = 1;
            else line.StrokeThickness = 0;
            line.MouseEnter += CrossLine_MouseEnter;
            line.MouseLeave += CrossLine_MouseLeave;
            line.MouseLeftButtonDown += CrossLine_MouseLeftButtonDown;
            line.ToolTip = $"Point:({BraviLio.Common.WPF.Utility.Format(p.X, "0.####")},{BraviLio.Common.WPF.Utility.Format(p.Y, "0.####")})";
            _Canvas.Children.Add(line);
            CrossLineSegmentPoints.Add(line);
        }
        /// <summary>
        /// Negative or too-large indexes are ignored. Only the marker and its entry in
        /// CrossLineSegmentPoints are removed; Points stays as is, so the next redraw rebuilds a
        /// marker for every point.
        /// </summary>
        public void DeletePoint(int index)
        {
            if (index < 0 || CrossLineSegmentPoints.Count <= index)
            {
                return;
            }
            if (_Canvas.Children.Contains(CrossLineSegmentPoints[index]))
            { _Canvas.Children.Remove(CrossLineSegmentPoints[index]); }
            CrossLineSegmentPoints.RemoveAt(index);
        }
        /// <summary>
        /// Sets Result so that each later redraw draws this line until Points is replaced.
        /// </summary>
        public void UpdateResult(Line2d basaltLine)
        {
            Result = true;
            ResultBasaltLine = basaltLine;
            UpdateGeometry();
        }

        private void UpdateResult()
        {
            if (Result == false)
            {
                return;
            }

            // The line is cut to the ShowRegion rectangle so that only a bounded segment is drawn;
            // when fewer than two points come back, no line is added, and since Clear has already
            // removed it, none is shown.
            List<Point2d> regionLinePoints = BraviLio.Common.WPF.Utility.GetIntersectLineRectangle(ResultBasaltLine, ShowRegion);
            if (regionLinePoints.Count < 2)
            {
                return;
            }
            // Each end is shifted by half a data unit before scaling; for example, an end at (10,
            // 4) with XScale 2 and YScale 3 is drawn at (21, 13.5).
            ResultLine.X1 = (regionLinePoints[0].X + 0.5) * XScale;
            ResultLine.Y1 = (regionLinePoints[0].Y + 0.5) * YScale;
            ResultLine.X2 = (regionLinePoints[1].X + 0.5) * XScale;
            ResultLine.Y2 = (regionLinePoints[1].Y + 0.5) * YScale;
            ResultLine.Stroke = DefaultColors.ResultLine;
            if (ShowFittedLines) ResultLine.StrokeThickness = 1;
            else ResultLine.StrokeThickness = 0;
            ResultLine.ToolTip = $"resultLine:({BraviLio.Common.WPF.Utility.Format(ResultBasaltLine.Point.X, "0.####")},{BraviLio.Common.WPF.Utility.Format(ResultBasaltLine.Point.Y, "0.####")}) Angle:{BraviLio.Common.WPF.Utility.Format(ResultBasaltLine.Angle, "0.####")}";
            // This runs on every redraw against the same Line, so removing each handler before
            // adding it keeps exactly one subscription per handler.
            ResultLine.MouseEnter -= ResultLine_MouseEnter;
            ResultLine.MouseEnter += ResultLine_MouseEnter;
            ResultLine.MouseLeave -= ResultLine_MouseLeave;
            ResultLine.MouseLeave += ResultLine_MouseLeave;
            if (!_Canvas.Children.Contains(ResultLine))
            {
                _Canvas.Children.Add(ResultLine);
            }
        }

        private void ResultLine_MouseLeave(object sender, MouseEventArgs e)
        {
            Line temp = sender as Line;
            if (temp != null)
            {
                temp.StrokeThickness = 1;
            }
        }

        private void ResultLine_MouseEnter(object sender, MouseEventArgs e)
        {
            Line temp = sender as Line;
            if (temp != null)
            {
                temp.StrokeThickness = 2;
            }
        }

        /// <summary>
        /// Nothing is drawn while EnsureParentCanvas reports false. Clearing the line first and
        /// adding it after the markers keeps it drawn above them.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            { return; }

            Clear();

            UpdateCrossLineSegmentPoints();
            UpdateResult();

        }

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultLine))
            { _Canvas.Children.Remove(ResultLine); }
        }

        /// <summary>
        /// Moves the pressed point by the mouse travel converted to data units; for example, 6 px
        /// right at XScale 3 adds 2 to X. It then reports the new position under the "point" key
        /// with the index as ID.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsPointMouseDown)
            {
                if (Index < 0)
                {
                    return;
                }
                Point currentPoint = e.GetPosition(ParentCanvas);
                double deltaX = (currentPoint.X - CurrentPoint.X) / XScale;
                double deltaY = (currentPoint.Y - CurrentPoint.Y) / YScale;

                Point2d point = Points[Index];
                point.X += deltaX;
                point.Y += deltaY;
                Points[Index] = point;
                DataChanged?.Invoke("point", new FitLineToolSetInfo() { ID = Index, X = point.X, Y = point.Y });
                // The redraw replaces every marker object, so the drag is tracked through Index,
                // and the reference point is moved forward so the next event measures only its own
                // travel.
                UpdateGeometry();
                CurrentPoint = currentPoint;
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {

            IsPointMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Markers are created in the order of Points, which keeps a marker's index in
        /// CrossLineSegmentPoints equal to its point's index for the drag.
        /// </summary>
        private void UpdateCrossLineSegmentPoints()
        {
            ClearCrossLineSegmentPoints();
            foreach (Point2d point in Points)
            {
                AddPoint(point);
            }
        }
        /// <summary>
        /// A press on a marker starts the drag; IndexOf gives -1 for a marker not in the list, and
        /// OnMouseMove ignores that value.
        /// </summary>
        private void CrossLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CrossLineSegment segment = sender as CrossLineSegment;
            if (segment != null)
            {
                IsPointMouseDown = true;
                Index = CrossLineSegmentPoints.IndexOf(segment);
                DataChanged?.Invoke("Selected", Index);
            }
        }

        private void CrossLine_MouseLeave(object sender, MouseEventArgs e)
        {
            CrossLineSegment segment = sender as CrossLineSegment;

            if (segment != null)
            {
                segment.StrokeThickness = 1;
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hovering thickens the marker to 2 and shows the move cursor; leaving restores thickness
        /// 1 and the arrow.
        /// </summary>
        private void CrossLine_MouseEnter(object sender, MouseEventArgs e)
        {
            CrossLineSegment segment = sender as CrossLineSegment;

            if (segment != null)
            {
                segment.StrokeThickness = 2;
                Cursor = Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// 通过删除控件ClearCrossLineSegmentPoints CrossLinePoints中的元素
        /// </summary>
        private void ClearCrossLineSegmentPoints()
        {
            foreach (CrossLineSegment crossLineSegment in CrossLineSegmentPoints)
            {
                if (_Canvas.Children.Contains(crossLineSegment))
                { _Canvas.Children.Remove(crossLineSegment); }
            }
            CrossLineSegmentPoints.Clear();
        }

        public static readonly DependencyProperty ShowInputPointsProperty = DependencyProperty.Register(nameof(ShowInputPoints), typeof(bool), typeof(FitLineControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowInputPointsChanged)));
        public bool ShowInputPoints
        {
            get { return (bool)GetValue(ShowInputPointsProperty); }
            set { SetValue(ShowInputPointsProperty, value); }
        }

        private static void ShowInputPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FitLineControl control = d as FitLineControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowInputPoints", e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowFittedLinesProperty = DependencyProperty.Register(nameof(ShowFittedLines), typeof(bool), typeof(FitLineControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowFittedLinesChanged)));
        public bool ShowFittedLines
        {
            get { return (bool)GetValue(ShowFittedLinesProperty); }
            set { SetValue(ShowFittedLinesProperty, value); }
        }

        private static void ShowFittedLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FitLineControl control = d as FitLineControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowFittedLines", e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(nameof(Points), typeof(List<Point2d>), typeof(FitLineControl), new PropertyMetadata(new List<Point2d>(), new PropertyChangedCallback(PointsChanged)));
        public List<Point2d> Points
        {
            get { return (List<Point2d>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Result is reset before listeners hear of the new points, so a line fitted to the old
        /// points is not drawn over the new ones.
        /// </summary>
        private static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FitLineControl control = d as FitLineControl;
            if (control != null)
            {
                control.Result = false;
                control.DataChanged?.Invoke("Points", e.NewValue);
                control.UpdateGeometry();
            }

        }


        /// <summary>
        /// Receives a key and a value; the keys sent in this class are "point", "Selected",
        /// "ShowInputPoints", "ShowFittedLines" and "Points".
        /// </summary>
        public System.Action<string, object> DataChanged;
        private bool Result;
        private bool IsPointMouseDown;
        private int Index;

        private List<CrossLineSegment> CrossLineSegmentPoints = new List<CrossLineSegment>();
        private Canvas _Canvas;
        private Line2d ResultBasaltLine = new Line2d();
        private Line ResultLine = new Line();
    }
}
