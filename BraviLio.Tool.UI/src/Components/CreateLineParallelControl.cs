/*
 * Hosts an overlay canvas that draws an input point as a cross, an input line clipped to
 * ShowRegion with a round rotation handle at its anchor, and a result line supplied from outside.
 * Every dependency property callback reports the property name and new value through DataChanged,
 * then redraws through UpdateGeometry. UpdateGeometry removes the result line and rebuilds the
 * shapes from image coordinates multiplied by XScale and YScale. Moving the point, the line or its
 * angle, by code or by mouse, clears IsResult, so the old result line stays off the canvas until
 * UpdateResult(Line2d) supplies a new one. Mouse presses on a shape set one of three flags,
 * OnMouseMove turns later movement into property changes, and releasing the left button clears the
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using System.Windows.Input;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// Keeps all geometry in image coordinates in its dependency properties and converts to canvas
    /// pixels only when drawing, so a change of XScale or YScale needs only another UpdateGeometry
    /// call.
    /// </summary>
    public class CreateLineParallelControl : DragControl
    {
        #region[属性]
        /// <summary>
        /// Set as Content in the constructor; every shape of this control is added to and removed
        /// from this canvas only.
        /// </summary>
        private Canvas _Canvas = null;//控件的父容器，可以是DisplayControl的Canvas，或者UserControl的canvas

        /// <summary>
        /// Called with the property name as registered and the boxed new value; the
        /// null-conditional calls let every callback run with no subscriber attached.
        /// </summary>
        public Action<string, Object> DataChanged; //数据改变 往界面传递

        /// <summary>
        /// Default false, so the constructor setting it to true counts as a change and runs the
        /// callback once.
        /// </summary>
        public static readonly DependencyProperty ShowOutputLineProperty =
        DependencyProperty.Register("ShowOutputLine", typeof(bool), typeof(CreateLineParallelControl)
           , new PropertyMetadata(false, ShowOutputLineChanged));//控制显示
        public bool ShowOutputLine
        {
            get => (bool)GetValue(ShowOutputLineProperty);
            set => SetValue(ShowOutputLineProperty, value);
        }

        /// <summary>
        /// Changing only visibility keeps IsResult, so an existing result line is drawn again with
        /// the new thickness instead of being dropped.
        /// </summary>
        private static void ShowOutputLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowOutputLine", e.NewValue);

                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty ShowLineProperty =
        DependencyProperty.Register("ShowLine", typeof(bool), typeof(CreateLineParallelControl)
               , new PropertyMetadata(false, ShowLinePropertyChanged));
        public bool ShowLine
        {
            get => (bool)GetValue(ShowLineProperty);
            set => SetValue(ShowLineProperty, value);
        }

        private static void ShowLinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowLine", e.NewValue);

                control.UpdateGeometry();
            }
        }
        public static readonly DependencyProperty ShowPointProperty =
        DependencyProperty.Register("ShowPoint", typeof(bool), typeof(CreateLineParallelControl)
               , new PropertyMetadata(false, ShowPointPropertyChanged));
        public bool ShowPoint
        {
            get => (bool)GetValue(ShowPointProperty);
            set => SetValue(ShowPointProperty, value);
        }

        private static void ShowPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("ShowPoint", e.NewValue);

                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// The point and line positions are image coordinates; they are multiplied by XScale and
        /// YScale only when shapes are placed.
        /// </summary>
        public static readonly DependencyProperty XProperty =
        DependencyProperty.Register("PointX", typeof(double), typeof(CreateLineParallelControl)
            , new PropertyMetadata(0.0, new PropertyChangedCallback(XChanged)));//输入点X
        public double PointX
        {
            get => (double)GetValue(XProperty);
            set => SetValue(XProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually differs, so assigning the same PointX again
        /// reports nothing and does not redraw.
        /// </summary>
        private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("PointX", e.NewValue);

                // Must come before UpdateGeometry: Clear removes the result line, and with
                // IsResult false UpdateResult returns early, so a result computed for the old
                // input never stays on screen.
                control.IsResult = false;

                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty YProperty =
        DependencyProperty.Register("PointY", typeof(double), typeof(CreateLineParallelControl)
            , new PropertyMetadata(0.0, new PropertyChangedCallback(YChanged)));//输入点Y
        public double PointY
        {
            get => (double)GetValue(YProperty);
            set => SetValue(YProperty, value);
        }

        private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("PointY", e.NewValue);
                control.IsResult = false;

                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty AngleProperty =
        DependencyProperty.Register("LineAngle", typeof(double), typeof(CreateLineParallelControl)
           , new PropertyMetadata(0.0, new PropertyChangedCallback(AngleChanged)));//输入线角度
        public double LineAngle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        /// <summary>
        /// Fires for every mouse move while the handle is dragged, so the host gets a stream of
        /// LineAngle reports during a rotation.
        /// </summary>
        private static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("LineAngle", e.NewValue);
                control.IsResult = false;

                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty LineXProperty =
        DependencyProperty.Register("LineX", typeof(double), typeof(CreateLineParallelControl)
            , new PropertyMetadata(0.0, new PropertyChangedCallback(LineXChanged)));//输入线X
        public double LineX
        {
            get => (double)GetValue(LineXProperty);
            set => SetValue(LineXProperty, value);
        }

        private static void LineXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("LineX", e.NewValue);
                control.IsResult = false;

                control.UpdateGeometry();
            }
        }
        public static readonly DependencyProperty LineYProperty =
        DependencyProperty.Register("LineY", typeof(double), typeof(CreateLineParallelControl)
          , new PropertyMetadata(0.0, new PropertyChangedCallback(LineYChanged)));//输入线Y
        public double LineY
        {
            get => (double)GetValue(LineYProperty);
            set => SetValue(LineYProperty, value);
        }

        private static void LineYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("LineY", e.NewValue);
                control.IsResult = false;

                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Registered with no default value, so LineBrush stays null until Init or the host sets
        /// it, and the result line's stroke is null until then.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty =
        DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CreateLineParallelControl)
           , new PropertyMetadata(LineBrushChanged));//线画笔
        public Brush LineBrush
        {
            get => (Brush)GetValue(LineBrushProperty);
            set => SetValue(LineBrushProperty, value);
        }

        private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("LineBrush", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Applied only to the result line; the input line and input point use fixed thicknesses of
        /// 1, and 2 while hovered.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty =
        DependencyProperty.Register("LineThickness", typeof(double), typeof(CreateLineParallelControl)
            , new PropertyMetadata(0.0, LineThicknessChanged));//线厚度
        public double LineThickness
        {
            get => (double)GetValue(LineThicknessProperty);
            set => SetValue(LineThicknessProperty, value);
        }

        private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("LineThickness", e.NewValue);
                control.UpdateGeometry();
            }
        }

        /// <summary>
        /// Passed straight to StrokeDashArray of the result line, so the same collection instance
        /// is shared with that shape.
        /// </summary>
        public static readonly DependencyProperty LineStyleProperty =
        DependencyProperty.Register("LineStyle", typeof(DoubleCollection), typeof(CreateLineParallelControl)
           , new PropertyMetadata(LineStyleChanged));//线类型
        public DoubleCollection LineStyle
        {
            get => (DoubleCollection)GetValue(LineStyleProperty);
            set => SetValue(LineStyleProperty, value);
        }

        private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CreateLineParallelControl control = d as CreateLineParallelControl;
            if (control != null)
            {
                control.DataChanged?.Invoke("LineStyle", e.NewValue);
                control.UpdateGeometry();
            }
        }
        #endregion
        #region[构造函数 初始化]
        /// <summary>
        /// 构造函数
        /// </summary>
        public CreateLineParallelControl()
        {
            // The canvas must exist before the Show flags below are set, because their callbacks
            // reach UpdateGeometry, which works on _Canvas.
            _Canvas = new Canvas();

            this.Content = _Canvas;//描述一个子元素的UI

            // Each of these three assignments runs its callback and UpdateGeometry; DataChanged
            // can have no subscriber yet at this point.
            ShowOutputLine = true;
            ShowPoint = true;
            ShowLine = true;
        }
        /// <summary>
        /// 初始化 输入点、输出线
        /// </summary>
        public void Init(double pointx, double pointy, double linex, double liney, double lineangle, int thickness, string brush, string dc)
        {
            // Each assignment that changes a value fires its own callback, so Init reports up to
            // eight changes and redraws that many times; the brush and style are still the
            // previous ones during the earlier redraws.
            PointX = pointx;
            PointY = pointy;
            LineX = linex;
            LineY = liney;
            LineAngle = lineangle;
            // The int thickness is widened to double for the dependency property.
            LineThickness = thickness;

            // The string goes through ColorConverter, so named colours and #-hex forms are
            // accepted; a string it cannot parse throws here, after the position, angle and
            // thickness have already been applied.
            if (brush != null)
            {
                LineBrush = new SolidColorBrush(
                   (Color)System.Windows.Media.ColorConverter.ConvertFromString(brush)
                 );
            }
            else
            {
                LineBrush = Brushes.Red;
            }

            // DoubleCollection.Parse reads numbers separated by spaces or commas, such as "4 2".
            if (dc != null)
            {
                LineStyle = DoubleCollection.Parse(dc);
            }
            else
            {
                // With no style given, a collection holding a single 0 is used in place of null.
                DoubleCollection dcc = new DoubleCollection();
                dcc.Add(0);
                LineStyle = dcc;
            }
        }
        #endregion[构造函数 初始化]

        #region[更新件]
        /// <summary>
        /// True only between an UpdateResult(Line2d) call and the next change of point, line or
        /// angle; the private UpdateResult draws nothing while it is false.
        /// </summary>
        bool IsResult = false;
        /// <summary>
        /// Each shape is a single instance reused on every redraw; its properties are overwritten
        /// rather than a new shape being created.
        /// </summary>
        CrossLineSegment InputPoint = new CrossLineSegment();//输入点
        Line InputLine = new Line();//输入线
        Ellipse InputLineEllipse = new Ellipse();//输入线椭圆


        /// <summary>
        /// Holds the last result handed in by the host; kept after IsResult is cleared but not
        /// drawn again until a new result arrives.
        /// </summary>
        Line2d BasaltResultLine = new Line2d();//输出
        Line ResultLine = new Line();//输出线
        /// <summary>
        /// 更新结果
        /// </summary>
        /// <param name="resultLine"></param>
        public void UpdateResult(Line2d resultLine)
        {
            // Assigning the line without touching any dependency property means no callback fires,
            // so IsResult is not cleared again before drawing.
            BasaltResultLine = resultLine;
            IsResult = true;
            UpdateResult();
        }
        private void UpdateResult()//更新结果
        {
            // The public UpdateGeometry calls this on every redraw, so this guard is what keeps a
            // stale result hidden after the input changes.
            if (!IsResult)
            {
                return;
            }
            // The infinite result line is clipped to ShowRegion; only the first two intersection
            // points are used as the segment ends.
            List<Point2d> points = Utility.GetIntersectLineRectangle(BasaltResultLine, ShowRegion);

            // When the line misses ShowRegion nothing is drawn, and since UpdateGeometry has
            // already called Clear the result line stays off the canvas.
            if (points.Count < 2)
                return;

            // Half a unit is added before scaling, so image X 10 with XScale 2 lands at canvas X
            // 21 rather than 20; the input line uses the same shift.
            ResultLine.X1 = (points[0].X + 0.5) * XScale;
            ResultLine.Y1 = (points[0].Y + 0.5) * YScale;

            ResultLine.X2 = (points[1].X + 0.5) * XScale;
            ResultLine.Y2 = (points[1].Y + 0.5) * YScale;

            ResultLine.Stroke = LineBrush;

            ResultLine.StrokeDashArray = LineStyle;

            // Hiding is done with thickness 0, so the shape stays in the canvas and keeps its
            // tooltip and handlers.
            if (ShowOutputLine)
            {
                ResultLine.StrokeThickness = LineThickness;
            }
            else
            {
                ResultLine.StrokeThickness = 0;
            }

            ResultLine.ToolTip = $"resultLine:({Utility.Format(BasaltResultLine.Point.X, "0.####")},{Utility.Format(BasaltResultLine.Point.Y, "0.####")}) Angle:{Utility.Format(BasaltResultLine.Angle, "0.####")}";

            ResultLine.MouseEnter -= ResultLine_MouseEnter;
            ResultLine.MouseLeave -= ResultLine_MouseLeave;
            ResultLine.MouseEnter += ResultLine_MouseEnter;
            ResultLine.MouseLeave += ResultLine_MouseLeave;
            // The Contains check keeps the line from being added twice when UpdateResult(Line2d)
            // is called without an UpdateGeometry in between.
            if (!_Canvas.Children.Contains(ResultLine))
                _Canvas.Children.Add(ResultLine);
        }

        private void ResultLine_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Line)
                Cursor = Cursors.Arrow;
        }

        private void ResultLine_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Line)
                Cursor = Cursors.Hand;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void UpdateGeometry()
        {
            // Nothing is drawn until EnsureParentCanvas returns true, so property changes made
            // before that only update the stored values.
            if (!EnsureParentCanvas())
                return;

            // Only the result line is removed; the input shapes stay in the canvas and are updated
            // in place.
            Clear();

            // The order sets the stacking: InputPoint is removed and re-added, and ResultLine is
            // added last after Clear, so after the first redraw both sit above the input line and
            // its handle.
            UpdateInputPoint();//更新输入点
            UpdateInputLie();//更新输入线
            UpdateInputLineEllipse();
            UpdateResult();
        }
        /// <summary>
        /// 界面改变时 更新
        /// </summary>
        public override void FitToImage()
        {
            if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                // Dividing the canvas size by the scale gives the image size in image units; for
                // example, ActualWidth 800 with XScale 0.5 gives 1600, so LineX becomes 800.
                double imageWidth = ParentCanvas.ActualWidth / XScale;
                double imageHeight = ParentCanvas.ActualHeight / YScale;

                // Only the line is centred; PointX and PointY keep their values. Each assignment
                // that changes a value clears IsResult and redraws.
                LineX = imageWidth / 2;
                LineY = imageHeight / 2;
            }
        }
        /// <summary>
        /// 记录输入点按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the flag is set here; the drag in OnMouseMove measures movement from
            // CurrentPoint.
            if (sender is CrossLineSegment)
            {
                IsPointMouseDown = true;
            }
        }
        private void InputPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            var pa = sender as CrossLineSegment;
            if (pa != null)
            {
                pa.StrokeThickness = 1;
                Cursor = Cursors.Arrow;
            }
        }
        private void InputPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            var pa = sender as CrossLineSegment;
            if (pa != null)
            {
                pa.StrokeThickness = 2;
                Cursor = Cursors.ScrollAll;
            }
        }
        /// <summary>
        /// 输入点
        /// </summary>
        private void UpdateInputPoint()
        {
            // The cross is placed at the image point times the scale, with no half-unit shift
            // unlike the two lines.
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
            InputPoint.MouseEnter -= InputPoint_MouseEnter;
            InputPoint.MouseLeave -= InputPoint_MouseLeave;
            InputPoint.MouseLeftButtonDown -= InputPoint_MouseLeftButtonDown;
            InputPoint.MouseEnter += InputPoint_MouseEnter;
            InputPoint.MouseLeave += InputPoint_MouseLeave;
            InputPoint.MouseLeftButtonDown += InputPoint_MouseLeftButtonDown;

            InputPoint.ToolTip = $"Point:({Utility.Format(PointX, "0.####")} , {Utility.Format(PointY, "0.####")})";

            // Removing and adding again moves the cross to the end of Children, so it draws above
            // the input line and the rotation handle.
            if (_Canvas.Children.Contains(InputPoint))
            {

                _Canvas.Children.Remove(InputPoint);
            }

            _Canvas.Children.Add(InputPoint);
        }
        /// <summary>
        /// 输入线
        /// </summary>
        private void UpdateInputLie()//输入线
        {
            // The input line is described by its anchor (LineX, LineY) and LineAngle and clipped
            // to ShowRegion, in the same way as the result line.
            List<Point2d> points = Utility.GetIntersectLineRectangle(new Line2d(new Point2d(LineX, LineY), LineAngle), ShowRegion);

            // With fewer than two intersections the method returns before assigning coordinates,
            // so the input line keeps the position it had from the last successful redraw.
            if (points.Count < 2)
                return;

            InputLine.X1 = (points[0].X + 0.5) * XScale;
            InputLine.Y1 = (points[0].Y + 0.5) * YScale;

            InputLine.X2 = (points[1].X + 0.5) * XScale;
            InputLine.Y2 = (points[1].Y + 0.5) * YScale;

            InputLine.Stroke = DefaultColors.ResultLine;

            if (ShowLine)
            {
                InputLine.StrokeThickness = 1;
            }
            else
            {
                InputLine.StrokeThickness = 0;
            }
            InputLine.ToolTip = $"Line:({Utility.Format(LineX, "0.####")},{Utility.Format(LineY, "0.####")}) Angle:{Utility.Format(LineAngle, "0.####")}";



            InputLine.MouseEnter -= InputLine_MouseEnter;
            InputLine.MouseLeave -= InputLine_MouseLeave;
            InputLine.MouseLeftButtonDown -= InputLine_MouseLeftButtonDown;
            InputLine.MouseEnter += InputLine_MouseEnter;
            InputLine.MouseLeave += InputLine_MouseLeave;
            InputLine.MouseLeftButtonDown += InputLine_MouseLeftButtonDown;

            if (!_Canvas.Children.Contains(InputLine))
            {
                _Canvas.Children.Add(InputLine);
            }
        }

        /// <summary>
        /// A press anywhere on the input line starts a translation drag; OnMouseMove then moves
        /// LineX and LineY, not the angle.
        /// </summary>
        private void InputLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsLineMouseDown = true;
        }

        private void InputLine_MouseLeave(object sender, MouseEventArgs e)
        {
            var pa = sender as Line;
            if (pa != null)
            {
                pa.StrokeThickness = 1;
                Cursor = Cursors.Arrow;
            }
        }

        private void InputLine_MouseEnter(object sender, MouseEventArgs e)
        {
            var pa = sender as Line;
            if (pa != null)
            {
                pa.StrokeThickness = 2;
                Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// 输入线中点
        /// </summary>
        private void UpdateInputLineEllipse()//输入线中点
        {
            // The handle is 10 image units across, so it grows and shrinks with the scale;
            // ShowLine false collapses it to zero size, which also leaves nothing to grab.
            if (ShowLine)
            {
                InputLineEllipse.Width = 10 * XScale;
                InputLineEllipse.Height = 10 * YScale;
            }
            else
            {
                InputLineEllipse.Width = 0;
                InputLineEllipse.Height = 0;
            }
            // The left and top margin put the ellipse's centre on the anchor: LineX 100 with
            // XScale 2 gives a left margin of 190 and a width of 20, so the centre is at 200,
            // which is 100 times 2.
            InputLineEllipse.Margin = new Thickness((LineX - 5) * XScale, (LineY - 5) * YScale, 0, 0);
            InputLineEllipse.StrokeThickness = 1;
            InputLineEllipse.Stroke = DefaultColors.EllipseDefault;
            InputLineEllipse.Fill = DefaultColors.EllipseDefaultFill;

            InputLineEllipse.MouseEnter -= InputLineEllipse_MouseEnter;
            InputLineEllipse.MouseLeave -= InputLineEllipse_MouseLeave;
            InputLineEllipse.MouseLeftButtonDown -= InputLineEllipse_MouseLeftButtonDown;
            InputLineEllipse.MouseEnter += InputLineEllipse_MouseEnter;
            InputLineEllipse.MouseLeave += InputLineEllipse_MouseLeave;
            InputLineEllipse.MouseLeftButtonDown += InputLineEllipse_MouseLeftButtonDown;
            if (!_Canvas.Children.Contains(InputLineEllipse))
            {
                _Canvas.Children.Add(InputLineEllipse);
            }
        }

        private void InputLineEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsLinePointMouseDown = true;
            // The press position is stored so that OnMouseMove can skip a move event that reports
            // the same point, and a plain click does not change the angle.
            CurrentMovePoint = e.GetPosition(ParentCanvas);
        }

        private void InputLineEllipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Ellipse)
                Cursor = Cursors.Arrow;
        }

        private void InputLineEllipse_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Ellipse)
                Cursor = Utility.RotatingCursor;
        }

        /// <summary>
        /// 清空线
        /// </summary>
        internal void Clear()
        {
            // Called at the start of every UpdateGeometry; UpdateResult adds the line back only
            // while IsResult is true.
            if (_Canvas.Children.Contains(ResultLine))
            {
                _Canvas.Children.Remove(ResultLine);
            }
        }
        #endregion
        #region[鼠标事件]
        /// <summary>
        /// Canvas position of the press on the rotation handle, in ParentCanvas coordinates.
        /// </summary>
        Point CurrentMovePoint;
        /// <summary>
        /// At most one of these three flags is acted on per move; OnMouseLeftButtonUp clears all of
        /// them.
        /// </summary>
        bool IsPointMouseDown;
        bool IsLinePointMouseDown;
        bool IsLineMouseDown;
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Checks run in a fixed order: line translation first, then point translation, then
            // rotation; a later flag is ignored while an earlier one is set.
            if (IsLineMouseDown)
            {
                var mousePoint = e.GetPosition(ParentCanvas);
                // Canvas movement is divided by the scale to get image units: a 6-pixel move with
                // XScale 2 adds 3 to LineX. CurrentPoint is then set to the mouse position so each
                // event adds only the movement since the last one.
                var deltaX = (mousePoint.X - CurrentPoint.X) / XScale;
                var deltaY = (mousePoint.Y - CurrentPoint.Y) / YScale;
                LineX += deltaX;
                LineY += deltaY;

                CurrentPoint = mousePoint;
            }
            else if (IsPointMouseDown)
            {
                var mousePoint = e.GetPosition(ParentCanvas);
                var deltaX = (mousePoint.X - CurrentPoint.X) / XScale;
                var deltaY = (mousePoint.Y - CurrentPoint.Y) / YScale;
                PointX += deltaX;
                PointY += deltaY;

                CurrentPoint = mousePoint;
            }
            else if (IsLinePointMouseDown)
            {
                var mousePoint = e.GetPosition(ParentCanvas);
                // A move event at exactly the press position is ignored, so pressing the handle
                // without moving leaves LineAngle unchanged.
                if (CurrentMovePoint.Equals(mousePoint))
                {
                    return;
                }
                // The vector runs from the anchor in canvas pixels to the mouse, so with unequal
                // XScale and YScale the angle is measured on screen, not in image units.
                var x = mousePoint.X - LineX * XScale;
                var y = mousePoint.Y - LineY * YScale;
                var sita = Math.Atan2(y, x);
                // Atan2 gives radians from -π to π, converted to degrees; WPF's Y axis points
                // down, so a mouse 50 pixels right of and 50 pixels below the anchor gives 45. The
                // value is narrowed to float precision before being stored.
                LineAngle = Convert.ToSingle(sita * 180 / Math.PI);

            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // All three flags are cleared together, so a release anywhere over this control ends
            // whichever drag was active.
            IsPointMouseDown = IsLineMouseDown = IsLinePointMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }
        #endregion
    }
}
