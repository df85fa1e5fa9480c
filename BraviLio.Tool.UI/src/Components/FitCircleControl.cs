/*
 * Shows a list of data points as draggable cross markers on a private canvas and, once a fitted
 * circle is supplied, draws that circle over them. Stored coordinates are in data units, and every
 * drawn position is the value times XScale or YScale. UpdateGeometry is the one redraw path: it
 * removes the circle, rebuilds a marker for each entry of Points in order, then re-adds the circle
 * if a result is set. Pressing a marker records its index, mouse moves shift that point and
 * redraw, and releasing the left button ends the drag; each change is reported through DataChanged
 * under a string key.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using BraviLio.Tool.UI.Common;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class FitCircleControl : DragControl
    {
        /// <summary>
        /// Both flags are registered with a default of false, so setting them to true here runs
        /// their change callbacks during construction, before any DataChanged listener can be
        /// attached.
        /// </summary>
        public FitCircleControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;

            ShowInputPoints = true;
            ShowFittedCircle = true;
        }

        /// <summary>
        /// Assigning a list raises PointsChanged, which drops any previous fit and redraws. WPF
        /// raises no change for the same list instance, so points edited in place show only after a
        /// later UpdateGeometry.
        /// </summary>
        internal void Init(List<Point2d> points)
        {
            Points = points;
        }

        /// <summary>
        /// Markers are added in the order of Points, so a marker's position in
        /// CrossLineSegmentPoints is the index of its point; the drag code relies on this to map a
        /// pressed marker back to its point.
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

        /// <summary>
        /// Shifts the pressed point by the mouse travel since the previous event, divided by the
        /// scales to get data units. Example: with XScale 2 and YScale 4, a move of 10 px right and
        /// 8 px down adds 5 to X and 2 to Y.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {

            if (IsPointMouseDown)
            {
                // Index is -1 when IndexOf did not find the pressed marker in the list.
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
                // The redraw replaces every marker, including the one under the mouse, which is
                // why the drag follows the stored Index and not the marker object.
                UpdateGeometry();
                // Moving the reference point forward makes the next event measure only its own
                // travel.
                CurrentPoint = currentPoint;
            }
        }

        /// <summary>
        /// Places one cross marker at the point's scaled position and registers it on the canvas
        /// and in CrossLineSegmentPoints. With ShowInputPoints off it is still added, with zero
        /// thickness, so indexes stay aligned with Points.
        /// </summary>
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

        private void CrossLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CrossLineSegment segment = sender as CrossLineSegment;
            if (segment != null)
            {
                // The drag starts only on a hit on a marker; its index is reported under the
                // "Selected" key and read by OnMouseMove on each move.
                IsPointMouseDown = true;
                Index = CrossLineSegmentPoints.IndexOf(segment);
                DataChanged?.Invoke("Selected", Index);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // A left button release anywhere on the control ends the point drag.
            IsPointMouseDown = false;

            base.OnMouseLeftButtonUp(e);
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
        /// Out-of-range indexes are ignored. Only the marker and its list entry are removed; Points
        /// is left as is, so the next UpdateGeometry builds a marker for each of its entries again.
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
        /// Sets Result so the redraw includes the circle; the flag stays set until Points is
        /// assigned again.
        /// </summary>
        public void UpdateResult(Circle2d basaltCircle)
        {
            Result = true;
            ResultBasaltCircle = basaltCircle;
            UpdateGeometry();
        }

        /// <summary>
        /// Nothing is drawn while EnsureParentCanvas reports false. Removing the circle first and
        /// re-adding it after the markers places it later among the canvas children, so it is drawn
        /// above them.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            { return; }

            Clear();

            UpdateCrossLineSegmentPoints();
            UpdateResult();
        }

        private bool Result;
        private bool IsPointMouseDown;
        private int Index;
        /// <summary>
        /// Receives a key and a value; the keys sent in this class are "point", "Selected",
        /// "ShowInputPoints", "ShowFittedCircle" and "Points".
        /// </summary>
        public System.Action<string, object> DataChanged;

        private List<CrossLineSegment> CrossLineSegmentPoints = new List<CrossLineSegment>();
        private Circle2d ResultBasaltCircle = new Circle2d();

        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultPath))
            { _Canvas.Children.Remove(ResultPath); }
        }

        public void Reset()
        {
            Clear();
            ResultBasaltCircle = new Circle2d();
        }

        private Canvas _Canvas;
        private Path ResultPath = new Path();

        private void UpdateResult()
        {
            if (Result == false)
            {
                return;
            }
            var geometry = new EllipseGeometry();
            geometry.Center = new Point(ResultBasaltCircle.Center.X * XScale, ResultBasaltCircle.Center.Y * YScale);
            // Both radii use XScale, so the circle stays round when YScale differs. For example,
            // radius 3 with XScale 2 and YScale 5 draws a 6 px circle, while the center uses each
            // axis's own scale.
            geometry.RadiusX = geometry.RadiusY = ResultBasaltCircle.Radius * XScale;
            ResultPath.Data = geometry;
            ResultPath.Stroke = DefaultColors.ResultEllipseSuccess;
            if (ShowFittedCircle) ResultPath.StrokeThickness = 1;
            else ResultPath.StrokeThickness = 0;
            ResultPath.ToolTip = $"ResultCircle:({BraviLio.Common.WPF.Utility.Format(ResultBasaltCircle.Center.X, "0.####")},{BraviLio.Common.WPF.Utility.Format(ResultBasaltCircle.Center.Y, "0.####")}),Radius:{BraviLio.Common.WPF.Utility.Format(ResultBasaltCircle.Radius, "0.####")}";
            // This runs on every redraw against the same Path, so removing each handler before
            // adding it keeps exactly one subscription per handler.
            ResultPath.MouseEnter -= ResultPath_MouseEnter;
            ResultPath.MouseLeave -= ResultPath_MouseLeave;
            ResultPath.MouseEnter += ResultPath_MouseEnter;
            ResultPath.MouseLeave += ResultPath_MouseLeave;
            if (!_Canvas.Children.Contains(ResultPath))
            {
                _Canvas.Children.Add(ResultPath);
            }
        }

        private void ResultPath_MouseLeave(object sender, MouseEventArgs e)
        {
            Path temp = sender as Path;
            if (temp != null)
            {
                temp.StrokeThickness = 1;
            }
        }

        private void ResultPath_MouseEnter(object sender, MouseEventArgs e)
        {
            Path temp = sender as Path;
            if (temp != null)
            {
                temp.StrokeThickness = 2;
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


        public static readonly DependencyProperty ShowInputPointsProperty = DependencyProperty.Register(nameof(ShowInputPoints), typeof(bool), typeof(FitCircleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowInputPointsChanged)));
        public bool ShowInputPoints
        {
            get { return (bool)GetValue(ShowInputPointsProperty); }
            set { SetValue(ShowInputPointsProperty, value); }
        }

        private static void ShowInputPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FitCircleControl control = d as FitCircleControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowInputPoints", e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowFittedCircleProperty = DependencyProperty.Register(nameof(ShowFittedCircle), typeof(bool), typeof(FitCircleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowFittedCircleChanged)));
        public bool ShowFittedCircle
        {
            get { return (bool)GetValue(ShowFittedCircleProperty); }
            set { SetValue(ShowFittedCircleProperty, value); }
        }

        private static void ShowFittedCircleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FitCircleControl control = d as FitCircleControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowFittedCircle", e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(nameof(Points), typeof(List<Point2d>), typeof(FitCircleControl), new PropertyMetadata(new List<Point2d>(), new PropertyChangedCallback(PointsChanged)));
        public List<Point2d> Points
        {
            get { return (List<Point2d>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        /// <summary>
        /// Replacing Points clears Result, so a circle fitted to the old points is not drawn over
        /// the new ones until UpdateResult supplies a new fit.
        /// </summary>
        private static void PointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FitCircleControl control = d as FitCircleControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("Points", e.NewValue);
                control.Result = false;
                control.UpdateGeometry();
            }

        }
    }
}
