/*
 * Draws a circular arc with a small open arrowhead at its end, on a private canvas that is the
 * control's content. SetArcData takes a circle, a start angle and a sweep in degrees, stores the
 * start, end and center points, and calls UpdateGeometry. UpdateGeometry turns those points into a
 * scaled ArcSegment, moves and turns the arrowhead, and re-adds both paths if Clear removed them.
 * Changing ShowArc re-runs UpdateGeometry, which strokes both paths at thickness 1 or hides them
 * at thickness 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.App;
using BraviLio.Common.WPF;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class ArcControl : DragControl
    {
        protected Canvas _canvas;
        private Path _arcPath = new Path();
        /// <summary>
        /// Two open strokes that meet at the local origin; UpdateGeometry moves them to the arc's
        /// end point through Margin and turns them with a RenderTransform.
        /// </summary>
        private Path _arrowPath;

        // 스타트, 끝, 중앙 점
        private Point _StartPoint;
        private Point _EndPoint;
        private Point _Center;

        // 반지름
        private double _Radius;
        // 사잇각
        private double _Angle;

        public Brush ArcColor { set => _arcPath.Stroke = value; }

        /// <summary>
        /// The only figure and segment in _arcPath's geometry; UpdateGeometry changes them in place
        /// rather than building new geometry.
        /// </summary>
        PathFigure _Figure = new PathFigure();
        ArcSegment _ArcSegment = new ArcSegment();
        public ArcControl()
        {
            if (_canvas == null)
                _canvas = new Canvas();

            #region Arrow
            _arrowPath = new Path
            {
                Stroke = DefaultColors.SearchResultLine,
                StrokeThickness = 1,
            };

            var arrowGeometry = new StreamGeometry();
            arrowGeometry.FillRule = FillRule.EvenOdd;
            _arrowPath.Data = arrowGeometry;
            using (StreamGeometryContext context = arrowGeometry.Open())
            {
                var tip = new Point(0, 0);
                context.BeginFigure(tip, true, true);
                // Both arms spread toward +x, so at rotation 0 the tip points toward -x.
                context.LineTo(new Point(6, -3), true, true);
                context.BeginFigure(tip, true, true);
                context.LineTo(new Point(6, 3), true, true);
            }
            arrowGeometry.Freeze();
            #endregion

            ArcColor = DefaultColors.SearchResultLine;

            _arcPath.StrokeThickness = 2;

            _Figure.Segments.Add(_ArcSegment);

            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(_Figure);

            _arcPath.Data = pathGeometry;

            _canvas.Children.Add(_arcPath);
            _canvas.Children.Add(_arrowPath);

            // settings
            this.Content = _canvas;
            // ShowArc defaults to false, so this assignment fires ShowArcChanged and runs
            // UpdateGeometry once.
            ShowArc = true;
        }

        /// <summary>
        /// Only detaches the two paths; the next UpdateGeometry puts them back.
        /// </summary>
        public void Clear()
        {
            if (_canvas.Children.Contains(_arcPath))
                _canvas.Children.Remove(_arcPath);

            if (_canvas.Children.Contains(_arrowPath))
                _canvas.Children.Remove(_arrowPath);
        }

        // 2개의 선 + angle 이 주어 졌다. 
        public void SetArcData(Circle2d circle, Line2d lineA, Line2d lineB, double angle)
        {
            // The start angle comes from lineA.Angle, and the sweep is passed on unchanged.
            SetArcData(circle, lineA.Angle, angle);
        }

        // 시작 각 및 그리는 각도가 주어 진다. 
        public void SetArcData(Circle2d circle, double startAngle, double angle)
        {
            _Center = new Point(circle.Center.X, circle.Center.Y);
            _Radius = circle.Radius;

            // Degrees to radians, then a point on the circle: center (10,10), radius 5 and
            // startAngle 90 give a start point of (10,15).
            var radian = startAngle * Math.PI / 180;
            var x = Math.Cos(radian) * _Radius + _Center.X;
            var y = Math.Sin(radian) * _Radius + _Center.Y;
            var startPoint = new Point2d(x, y);

            // 끝점
            radian = angle * Math.PI / 180;
            var endPoint = new Point2d(0, 0);
            // The end point is the start point turned by the sweep angle about the circle's
            // center.
            Measurement.RotatePoint(startPoint, radian, ref endPoint, new Point2d(circle.Center.X, circle.Center.Y));

            _StartPoint = new Point(startPoint.X, startPoint.Y);
            _EndPoint = new Point(endPoint.X, endPoint.Y);
            _Angle = angle;

            UpdateGeometry();
        }

        public override void UpdateGeometry()
        {
            // Nothing changes while EnsureParentCanvas fails or the end point has a NaN
            // coordinate, so the previous geometry stays in place.
            if (!EnsureParentCanvas() || _EndPoint.X.Equals(Double.NaN) || _EndPoint.Y.Equals(Double.NaN))
                return;
            // A start point, an end point and a radius fit two arcs, so this flag picks the longer
            // one for sweeps over 180 degrees.
            _ArcSegment.IsLargeArc = _Angle > 180;

            // 반경 크기를 지정 한다. (이 두개가 꼭 같아야 하는것은 아님)
            _ArcSegment.Size = new System.Windows.Size(_Radius * XScale, _Radius * YScale);

            // 진행방향 설정
            double directionValue = Vector.CrossProduct(new Vector(_StartPoint.X - _Center.X, _StartPoint.Y - _Center.Y), new Vector(_EndPoint.X - _Center.X, _EndPoint.Y - _Center.Y));
            // The cross product of the center-to-start and center-to-end vectors is positive when
            // the short way is clockwise in y-down screen coordinates. A large arc takes the long
            // way, so the sign is flipped. A zero product, as for a 0 or 180 degree sweep, keeps
            // the previous SweepDirection.
            if (_ArcSegment.IsLargeArc)
                directionValue = -directionValue;
            if (directionValue > 0)
                _ArcSegment.SweepDirection = SweepDirection.Clockwise;
            else if (directionValue < 0)
                _ArcSegment.SweepDirection = SweepDirection.Counterclockwise;

            // 도착지점
            _ArcSegment.Point = new Point(_EndPoint.X * XScale, _EndPoint.Y * YScale);

            // 출발지점
            _Figure.StartPoint = new Point(_StartPoint.X * XScale, _StartPoint.Y * YScale);

            // 사선줄 위치 조정
            _arrowPath.Margin = new System.Windows.Thickness(_ArcSegment.Point.X, _ArcSegment.Point.Y, 0, 0);

            // 사선줄 회전
            var angle = _Figure.StartPoint.Y - _ArcSegment.Point.Y;
            // The arrow's +x axis is turned toward the start point as seen from the end point,
            // which is along the chord.
            var base1 = _Figure.StartPoint.X - _ArcSegment.Point.X;
            var rotation = Math.Atan2(angle, base1) * 180 / Math.PI + 15; // 15 는 /로 보이게 하기 위환 임의로 한 값
            RotateTransform rotateTransform = new RotateTransform(rotation);
            _arrowPath.RenderTransform = rotateTransform;

            // Both thicknesses are set on every update, which overrides the 2 set in the
            // constructor.
            if (ShowArc)
            {
                _arrowPath.StrokeThickness = 1;
                _arcPath.StrokeThickness = 1;
            }  // 그냥 이 선이 보이지 않게 하는 조치 
            else
            {
                _arrowPath.StrokeThickness = 0;
                _arcPath.StrokeThickness = 0;
            }


            // The Contains checks restore paths that Clear removed without adding either path
            // twice.
            if (!_canvas.Children.Contains(_arcPath))
                _canvas.Children.Add(_arcPath);

            if (!_canvas.Children.Contains(_arrowPath))
                _canvas.Children.Add(_arrowPath);
        }
        public bool ShowArc
        {
            get { return (bool)GetValue(ShowArcProperty); }
            set { SetValue(ShowArcProperty, value); }
        }

        private static void ShowArcChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ArcControl drawingControl)
            {
                drawingControl.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowArcProperty =
            DependencyProperty.Register("ShowArc", typeof(bool), typeof(ArcControl),
                new PropertyMetadata(false, ShowArcChanged));
    }
}
