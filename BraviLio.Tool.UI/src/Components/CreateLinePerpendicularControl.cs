/*
 * Draws an editable perpendicular-line setup on its own canvas: a cross for an input point, a
 * reference line through an anchor at an angle, a round handle at that anchor for rotating, and a
 * result line supplied by the host. Every position, angle and style value is a dependency
 * property. Its change callback first reports the property name and new value through DataChanged
 * and then rebuilds the drawing with UpdateGeometry. Mouse drags in OnMouseMove write those same
 * properties, so user edits travel through the same callbacks. Any change to point or line
 * geometry clears the current result, which stays hidden until UpdateResult supplies a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using BraviLio.Core;
namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// Child shapes are held on the private _Canvas set as Content. Positions are kept in image
    /// units and multiplied by the inherited XScale and YScale to get screen units.
    /// </summary>
    public class CreateLinePerpendicularControl : DragControl
    {
        #region Member

        Canvas _Canvas;

        /// <summary>
        /// Cross marker for the input point. It is removed and re-added on every redraw, so it ends
        /// up above the reference line and its handle.
        /// </summary>
        CrossLineSegment InputPoint = new CrossLineSegment();
        System.Windows.Shapes.Line InputLine = new System.Windows.Shapes.Line();
        System.Windows.Shapes.Ellipse InputLineEllipse = new System.Windows.Shapes.Ellipse();
        /// <summary>
        /// Last line given to UpdateResult, in image coordinates. It is drawn only while IsResult
        /// is true.
        /// </summary>
        Line2d BasaltResultLine = new BraviLio.Core.Line2d();
        System.Windows.Shapes.Line ResultLine = new System.Windows.Shapes.Line();
        /// <summary>
        /// Screen position where the rotation handle was pressed. It is not updated while dragging;
        /// it is used only to skip rotation while the cursor still sits exactly on the press point.
        /// </summary>
        System.Windows.Point CurrentMovePoint;

        /// <summary>
        /// True only between a call to UpdateResult and the next change of PointX, PointY, LineX,
        /// LineY or LineAngle. Brush, thickness, style and visibility changes leave it set.
        /// </summary>
        bool IsResult = false;
        /// <summary>
        /// OnMouseMove tests these flags in order: line, then point, then rotation handle. So at
        /// most one edit acts per move. OnMouseLeftButtonUp clears all three.
        /// </summary>
        bool IsPointMouseDown = false;
        bool IsLinePointMouseDown = false;
        bool IsLineMouseDown = false;

        /// <summary>
        /// Receives the property name and its new value, before the redraw. It is invoked with the
        /// null-conditional operator, so changes made while no handler is attached go unreported.
        /// </summary>
        public Action<string, object> DataChanged;
       
        #endregion

        public CreateLinePerpendicularControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;

            // The registered defaults are false, so each assignment fires its change callback and
            // an UpdateGeometry. DataChanged is still null here, so nothing is reported.
            ShowOutputLine = true;
            ShowPoint = true;
            ShowLine = true;
            // Each shape gets hover handlers for cursor and thickness feedback. The three input
            // shapes also get press handlers that start a drag. The result line gets hover
            // handlers only, so it cannot be dragged.
            InputLine.MouseEnter += InputLine_MouseEnter;
            InputLine.MouseLeave += InputLine_MouseLeave;
            InputLine.MouseLeftButtonDown += InputLine_MouseLeftButtonDown;

            InputPoint.MouseEnter += InputPoint_MouseEnter;
            InputPoint.MouseLeave += InputPoint_MouseLeave;
            InputPoint.MouseLeftButtonDown += InputPoint_MouseLeftButtonDown;

            InputLineEllipse.MouseEnter += InputLineEllipse_MouseEnter;
            InputLineEllipse.MouseLeave += InputLineEllipse_MouseLeave;
            InputLineEllipse.MouseLeftButtonDown += InputLineEllipse_MouseLeftButtonDown;

            ResultLine.MouseEnter += ResultLine_MouseEnter;
            ResultLine.MouseLeave += ResultLine_MouseLeave;
        }

        /// <summary>
        /// Every assignment goes through a dependency property, so each one raises DataChanged and
        /// redraws separately. That is up to eight rounds for one call. The style arguments only
        /// take effect on the result line.
        /// </summary>
        public void Init(double pointx, double pointy, double linex, double liney, double lineangle, int thickness,
             string brush, string dc)
        {
            this.PointX = pointx;
            this.PointY = pointy;

            this.LineX = linex;
            this.LineY = liney;
            this.LineAngle = lineangle;

            this.LineThickness = thickness;

            // The brush string goes through ColorConverter. An unrecognised colour string throws
            // instead of falling back, and only null yields red.
            if (brush != null)
            {
                this.LineBrush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(brush));
            }
            else
            {
                this.LineBrush = System.Windows.Media.Brushes.Red;
            }

            // The dash text is parsed as whitespace- or comma-separated numbers, for example "4
            // 2". Null yields a one-element collection holding 0.
            if (dc != null)
            {
                this.LineStyle = DoubleCollection.Parse(dc);
            }
            else
            {
                System.Windows.Media.DoubleCollection doubles = new System.Windows.Media.DoubleCollection();
                doubles.Add(0);
                this.LineStyle = doubles;
            }
            
               

        }

        /// <summary>
        /// Stores the host's line and marks it current. It then draws it at once without rebuilding
        /// the input shapes.
        /// </summary>
        public void UpdateResult(BraviLio.Core.Line2d resultLine)
        {
            this.BasaltResultLine = resultLine;
            this.IsResult = true;
            UpdateResult();
        }

        /// <summary>
        /// Reused by UpdateGeometry after Clear has removed ResultLine. If this returns early, the
        /// result line stays off the canvas.
        /// </summary>
        private void UpdateResult()
        {
            if (!this.IsResult)
            {
                return;
            }

            // The result line is clipped to ShowRegion. The first two returned points become the
            // drawn segment's ends.
            List<Point2d> intersectionPoints = Utility.GetIntersectLineRectangle(this.BasaltResultLine, this.ShowRegion);

            // With fewer than two points the line misses the visible region. The shape is removed
            // from the canvas, so it is not shown.
            if (intersectionPoints.Count < 2)
            {
                Clear();
                return;
            }

            // Half a unit is added before scaling. For example, point (10, 20) at XScale = YScale
            // = 2 lands at (21, 41).
            ResultLine.X1 = (intersectionPoints[0].X + 0.5) * XScale;
            ResultLine.Y1 = (intersectionPoints[0].Y + 0.5) * YScale;
            ResultLine.X2 = (intersectionPoints[1].X + 0.5) * XScale;
            ResultLine.Y2 = (intersectionPoints[1].Y + 0.5) * YScale;

            ResultLine.Stroke = LineBrush;
            ResultLine.StrokeDashArray = LineStyle;
            

            // Hiding uses a zero stroke rather than removing the shape, so the tooltip text is
            // still rebuilt.
            if (ShowOutputLine)
            {
                ResultLine.StrokeThickness = LineThickness;
            }
            else
            {
                ResultLine.StrokeThickness = 0D;
            }

            ResultLine.ToolTip = $"resultLine:({Utility.Format(BasaltResultLine.Point.X, "0.####")} , {Utility.Format(BasaltResultLine.Point.Y, "0.####")} ) Angle: {Utility.Format(BasaltResultLine.Angle, "0.####")}";

            // Added only once, because Clear removed it earlier in the same UpdateGeometry pass.
            // It is therefore always the last child, on top.
            if (!_Canvas.Children.Contains(ResultLine))
            {
                _Canvas.Children.Add(ResultLine);
            }
        }

        private void ResultLine_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Shapes.Line)
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hover on the result line only changes the cursor; its thickness stays at LineThickness.
        /// </summary>
        private void ResultLine_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Shapes.Line)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Does nothing until EnsureParentCanvas succeeds. The order matters: Clear drops the
        /// result line, the input shapes are refreshed, and UpdateResult re-adds the result line
        /// last, only if a current result exists.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }

            Clear();

            UpdateInputPoint();
            
            UpdateInputLie();
            UpdateInputLineEllipse();

            UpdateResult();
        }

        /// <summary>
        /// Centres the line anchor in the parent canvas, converted to image units. For example,
        /// ActualWidth 800 at XScale 2 gives w = 400 and LineX = 200. Each assignment clears the
        /// result and redraws. It does nothing while the canvas has no size.
        /// </summary>
        public override void FitToImage()
        {
            if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                double w = (ParentCanvas.ActualWidth / XScale);
                double h = (ParentCanvas.ActualHeight / YScale);

                this.LineX = (w / 2);
                this.LineY = (h / 2);
            }
        }


        /// <summary>
        /// Only sets the flag. The drag itself is applied in OnMouseMove using the inherited
        /// CurrentPoint.
        /// </summary>
        private void InputPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is CrossLineSegment)
            {
                IsPointMouseDown = true;
            }
        }

        /// <summary>
        /// Leaving always restores thickness 1 and the arrow cursor.
        /// </summary>
        private void InputPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            CrossLineSegment line = sender as CrossLineSegment;
            if (line != null)
            {
                line.StrokeThickness = 1;
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hover thickens the cross to 2 and shows the move cursor.
        /// </summary>
        private void InputPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            CrossLineSegment line = sender as CrossLineSegment;
            if (line != null)
            {
                line.StrokeThickness = 2;
                this.Cursor = Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// The cross is placed at the point scaled without the half-unit offset used for the lines.
        /// </summary>
        private void UpdateInputPoint()
        {
            InputPoint.X = PointX * XScale;
            InputPoint.Y = PointY * YScale;

            InputPoint.Stroke = DefaultColors.CrossLine;
            if (ShowPoint)
            {
                InputPoint.StrokeThickness = 1;
            }
            else
            {
                InputPoint.StrokeThickness = 0;
            }

            InputPoint.ToolTip = $"Point:({Utility.Format(PointX, "0.####")} , {Utility.Format(PointY, "0.####")})";

            // Removing and re-adding moves the cross to the end of the child list. It is then
            // drawn above the reference line and handle added earlier.
            if (_Canvas.Children.Contains(InputPoint))
            {
                _Canvas.Children.Remove(InputPoint);
            }

            _Canvas.Children.Add(InputPoint);
        }

        /// <summary>
        /// Builds a line through (LineX, LineY) at LineAngle, clips it to ShowRegion, and draws the
        /// two clip points with the same half-unit offset as the result line. It uses a fixed
        /// DefaultColors stroke and thickness 1, not LineBrush or LineThickness.
        /// </summary>
        private void UpdateInputLie()
        {
            List<BraviLio.Core.Point2d> intersectionPoints = Utility.GetIntersectLineRectangle(
                new BraviLio.Core.Line2d(new Point2d(LineX, LineY), LineAngle), this.ShowRegion);

            // When the line misses the region, the line is taken off the canvas until it crosses
            // the region again.
            if (intersectionPoints.Count < 2)
            {
                _Canvas.Children.Remove(InputLine);
                return;
            }

            InputLine.X1 = (intersectionPoints[0].X + 0.5) * XScale;
            InputLine.Y1 = (intersectionPoints[0].Y + 0.5) * YScale;
            InputLine.X2 = (intersectionPoints[1].X + 0.5) * XScale;
            InputLine.Y2 = (intersectionPoints[1].Y + 0.5) * YScale;

            InputLine.Stroke = DefaultColors.ResultLine;
            if (ShowLine)
            {
                InputLine.StrokeThickness = 1;
            }
            else
            {
                InputLine.StrokeThickness = 0D;
            }

            InputLine.ToolTip = $"Line:({Utility.Format(LineX, "0.####")} , {Utility.Format(LineY, "0.####")} ) Angle: {Utility.Format(LineAngle, "0.####")}";

            if (!_Canvas.Children.Contains(InputLine))
            {
                _Canvas.Children.Add(InputLine);
            }
        }

        private void InputLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsLineMouseDown = true;
        }

        private void InputLine_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Shapes.Line line = sender as System.Windows.Shapes.Line;
            if (line != null)
            {
                line.StrokeThickness = 1;
                this.Cursor = Cursors.Arrow;
            }
        }

        private void InputLine_MouseEnter(object sender, MouseEventArgs e)
        {
            System.Windows.Shapes.Line line = sender as System.Windows.Shapes.Line;
            if (line != null)
            {
                line.StrokeThickness = 2;
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// The rotation handle is centred on the line anchor. ShowLine false shrinks it to zero
        /// size but keeps its position.
        /// </summary>
        private void UpdateInputLineEllipse()
        {
            if (ShowLine)
            {
                InputLineEllipse.Width = BraviLio.Util.ControlPointWidth;
                InputLineEllipse.Height = BraviLio.Util.ControlPointHeight;
            }
            else
            {
                InputLineEllipse.Width = 0D;
                InputLineEllipse.Height = 0D;
            }

            // The subtraction centres the handle. For example, LineX 50, XScale 2 and a width of
            // 10 give a left edge of 95.
            Canvas.SetLeft(InputLineEllipse, LineX * XScale - (BraviLio.Util.ControlPointWidth / 2));
            Canvas.SetTop(InputLineEllipse, LineY * YScale - (BraviLio.Util.ControlPointHeight / 2));

            InputLineEllipse.StrokeThickness = 1;
            InputLineEllipse.Stroke = DefaultColors.EllipseDefault;
            InputLineEllipse.Fill = DefaultColors.EllipseDefaultFill;

            if (!_Canvas.Children.Contains(InputLineEllipse))
            {
                _Canvas.Children.Add(InputLineEllipse);
            }
        }

        /// <summary>
        /// Records the press position so that a click without movement does not change the angle.
        /// </summary>
        private void InputLineEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsLinePointMouseDown = true;
            CurrentMovePoint = e.GetPosition(this.ParentCanvas);
        }
        private void InputLineEllipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Shapes.Ellipse)
            {
                this.Cursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Hovering the handle shows the rotating cursor from Utility.
        /// </summary>
        private void InputLineEllipse_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Shapes.Ellipse)
            {
                this.Cursor = Utility.RotatingCursor;
            }
        }

        /// <summary>
        /// Removes only the result line. The input shapes persist and are updated in place.
        /// </summary>
        internal void Clear()
        {
            if (_Canvas.Children.Contains(ResultLine))
            {
                _Canvas.Children.Remove(ResultLine);
            }
        }

        /// <summary>
        /// Drag deltas are screen pixels divided by the scale to give image units. For example, a
        /// 6-pixel move at XScale 2 adds 3 to LineX. Each += sets a dependency property, so one
        /// move raises separate DataChanged calls and redraws for X and Y.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsLineMouseDown)
            {
                System.Windows.Point currentPoint = e.GetPosition(this.ParentCanvas);

                double xChange = (currentPoint.X - CurrentPoint.X) / XScale;
                double yChange = (currentPoint.Y - CurrentPoint.Y) / YScale;

                LineX += xChange;
                LineY += yChange;

                // Advancing the reference point makes the next move add only the new delta, not
                // the total since the press.
                CurrentPoint = currentPoint;
            }
            else if (IsPointMouseDown)
            {
                System.Windows.Point currentPoint = e.GetPosition(this.ParentCanvas);

                double xChange = (currentPoint.X - CurrentPoint.X) / XScale;
                double yChange = (currentPoint.Y - CurrentPoint.Y) / YScale;

                PointX += xChange;
                PointY += yChange;

                CurrentPoint = currentPoint;
            }
            else if (IsLinePointMouseDown)
            {
                System.Windows.Point currentPoint = e.GetPosition(this.ParentCanvas);

                // Rotation is skipped only while the cursor is exactly on the press point. After
                // any movement away, every move recomputes the angle.
                if(CurrentMovePoint.Equals(currentPoint))
                {
                    return;
                }

                // The angle comes from the screen vector between the anchor's scaled position and
                // the cursor. Atan2 gives radians in (-π, π], converted to degrees. For example, a
                // cursor 10 right and 10 below the anchor gives 45. WPF's y axis points down, so
                // positive angles turn clockwise on screen.
                double zf = currentPoint.X - (LineX * XScale);
                double j = Math.Atan2(currentPoint.Y - (LineY * YScale), zf);

                // Converting to float rounds the degrees to single precision before they are
                // stored in the double property.
                LineAngle = Convert.ToSingle(j * 180 / Math.PI);
            }
        }

        /// <summary>
        /// Releasing the left button ends every drag mode at once, then the base handling runs.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsPointMouseDown = IsLineMouseDown = IsLinePointMouseDown = false;

            base.OnMouseLeftButtonUp(e);
        }

       
        /// <summary>
        /// Controls only the result line's stroke: false draws it with zero thickness.
        /// </summary>
        public bool ShowOutputLine
        {
            get { return (bool)GetValue(ShowOutputLineProperty); }
            set { SetValue(ShowOutputLineProperty, value); }
        }

        /// <summary>
        /// Redraws without clearing IsResult, so a current result stays visible after toggling.
        /// </summary>
        private static void ShowOutputLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("ShowOutputLine", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Controls both the reference line stroke and the rotation handle size.
        /// </summary>
        public bool ShowLine
        {
            get { return (bool)GetValue(ShowLineProperty); }
            set { SetValue(ShowLineProperty, value); }
        }
        private static void ShowLinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("ShowLine", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Controls the cross marker stroke.
        /// </summary>
        public bool ShowPoint
        {
            get { return (bool)GetValue(ShowPointProperty); }
            set { SetValue(ShowPointProperty, value); }
        }
        private static void ShowPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("ShowPoint", e.NewValue);
                control.UpdateGeometry();
            }
        }
        public double PointX
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }
        /// <summary>
        /// A changed point invalidates the result, so the result line disappears until the host
        /// calls UpdateResult again.
        /// </summary>
        private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("PointX", e.NewValue);
                control.IsResult = false;
                control.UpdateGeometry();
            }
        }
        public double PointY
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
        private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("PointY", e.NewValue);
                control.IsResult = false;
                control.UpdateGeometry();
            }
        }
        /// <summary>
        /// Written in degrees by the rotation drag in OnMouseMove.
        /// </summary>
        public double LineAngle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }
        /// <summary>
        /// A changed angle clears IsResult before the redraw, the same as the point and line
        /// position callbacks.
        /// </summary>
        private static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("LineAngle", e.NewValue);
                control.IsResult = false;
                control.UpdateGeometry();
            }
        }

        public double LineX
        {
            get { return (double)GetValue(LineXProperty); }
            set { SetValue(LineXProperty, value); }
        }
        private static void LineXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("LineX", e.NewValue);
                control.IsResult = false;
                control.UpdateGeometry();
            }
        }
        public double LineY
        {
            get { return (double)GetValue(LineYProperty); }
            set { SetValue(LineYProperty, value); }
        }
        private static void LineYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("LineY", e.NewValue);
                control.IsResult = false;
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Used only for the result line's stroke.
        /// </summary>
        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }
        /// <summary>
        /// Style changes redraw but keep the current result.
        /// </summary>
        private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("LineBrush", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Applied only while ShowOutputLine is true.
        /// </summary>
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }
        private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("LineThickness", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Dash pattern for the result line's StrokeDashArray.
        /// </summary>
        public DoubleCollection LineStyle
        {
            get { return (DoubleCollection)GetValue(LineStyleProperty); }
            set { SetValue(LineStyleProperty, value); }
        }
        private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CreateLinePerpendicularControl control)
            {
                control.DataChanged?.Invoke("LineStyle", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// All three visibility defaults are false. The constructor switches them to true.
        /// </summary>
        public readonly static DependencyProperty ShowOutputLineProperty = DependencyProperty.Register(nameof(ShowOutputLine), typeof(bool), typeof(CreateLinePerpendicularControl)
           , new PropertyMetadata(false, new PropertyChangedCallback(ShowOutputLineChanged)));

        public readonly static DependencyProperty ShowLineProperty = DependencyProperty.Register(nameof(ShowLine), typeof(bool), typeof(CreateLinePerpendicularControl)
           , new PropertyMetadata(false, new PropertyChangedCallback(ShowLinePropertyChanged)));

        public readonly static DependencyProperty ShowPointProperty = DependencyProperty.Register(nameof(ShowPoint), typeof(bool), typeof(CreateLinePerpendicularControl)
           , new PropertyMetadata(false, new PropertyChangedCallback(ShowPointPropertyChanged)));

        /// <summary>
        /// The position and angle properties all default to 0, so an uninitialised control anchors
        /// at the image origin with angle 0.
        /// </summary>
        public readonly static DependencyProperty XProperty = DependencyProperty.Register("PointX", typeof(double), typeof(CreateLinePerpendicularControl)
           , new PropertyMetadata(0d, new PropertyChangedCallback(XChanged)));

        public readonly static DependencyProperty YProperty = DependencyProperty.Register("PointY", typeof(double), typeof(CreateLinePerpendicularControl)
           , new PropertyMetadata(0d, new PropertyChangedCallback(YChanged)));

        public readonly static DependencyProperty AngleProperty = DependencyProperty.Register("LineAngle", typeof(double), typeof(CreateLinePerpendicularControl)
           , new PropertyMetadata(0d, AngleChanged));

        public readonly static DependencyProperty LineXProperty = DependencyProperty.Register("LineX", typeof(double), typeof(CreateLinePerpendicularControl)
            , new PropertyMetadata(0d, new PropertyChangedCallback(LineXChanged)));

        public readonly static DependencyProperty LineYProperty = DependencyProperty.Register("LineY", typeof(double), typeof(CreateLinePerpendicularControl)
            , new PropertyMetadata(0d, new PropertyChangedCallback(LineYChanged)));

        /// <summary>
        /// No default value is given, so LineBrush and LineStyle start as null until Init or the
        /// host sets them.
        /// </summary>
        public readonly static DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CreateLinePerpendicularControl)
            , new PropertyMetadata(new PropertyChangedCallback(LineBrushChanged)));

        public readonly static DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(double), typeof(CreateLinePerpendicularControl)
            , new PropertyMetadata(0d, new PropertyChangedCallback(LineThicknessChanged)));

        public readonly static DependencyProperty LineStyleProperty = DependencyProperty.Register("LineStyle", typeof(DoubleCollection), typeof(CreateLinePerpendicularControl)
            , new PropertyMetadata(new PropertyChangedCallback(LineStyleChanged)));
    }
}
