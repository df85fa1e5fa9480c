/*
 * An input line segment on the image canvas: a line between (StartX, StartY) and (EndX, EndY) in
 * image units with a circle on each end. Dragging the line moves the whole segment, dragging a
 * circle moves that end. Each change is reported through DataChanged and redraws the segment.
 * Result tells whether the tool that uses the segment has a result to draw with it; moving the
 * segment clears it. The distance and intersection controls draw their results on top of it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// The line and both circles are created once and added to _Canvas on the first draw; the line
    /// is added before the circles, so the circles draw on top of it.
    /// </summary>
    public class SegmentControl : DragControl
    {
        #region DependencyProperty

        /// <summary>
        /// All four coordinates share PointChanged, which reports the change, clears Result and
        /// then redraws.
        /// </summary>
        public static readonly DependencyProperty StartXProperty = DependencyProperty.Register("StartX", typeof(double), typeof(SegmentControl), new PropertyMetadata(0.0, PointChanged));
        public static readonly DependencyProperty StartYProperty = DependencyProperty.Register("StartY", typeof(double), typeof(SegmentControl), new PropertyMetadata(0.0, PointChanged));
        public static readonly DependencyProperty EndXProperty = DependencyProperty.Register("EndX", typeof(double), typeof(SegmentControl), new PropertyMetadata(0.0, PointChanged));
        public static readonly DependencyProperty EndYProperty = DependencyProperty.Register("EndY", typeof(double), typeof(SegmentControl), new PropertyMetadata(0.0, PointChanged));

        public double StartX
        {
            get { return (double)GetValue(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        public double StartY
        {
            get { return (double)GetValue(StartYProperty); }
            set { SetValue(StartYProperty, value); }
        }

        public double EndX
        {
            get { return (double)GetValue(EndXProperty); }
            set { SetValue(EndXProperty, value); }
        }

        public double EndY
        {
            get { return (double)GetValue(EndYProperty); }
            set { SetValue(EndYProperty, value); }
        }

        private static void PointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SegmentControl control)
            {
                control.DataChanged?.Invoke(e.Property.Name, e.NewValue);
                // Result is cleared before UpdateGeometry, so an override such as
                // DistancePointSegmentControl's, reached through the virtual call, sees no result
                // and drops its arrow.
                control.Result = false;
                control.UpdateGeometry();
            }
        }

        #endregion

        /// <summary>
        /// 属性名与新值
        /// </summary>
        public Action<string, object> DataChanged;

        /// <summary>
        /// 是否有结果可画
        /// </summary>
        public bool Result;

        /// <summary>
        /// The control's own content; the segment shapes and any shapes added by subclasses are
        /// placed here.
        /// </summary>
        protected Canvas _Canvas;

        private Line SegmentLine = new Line();
        private Ellipse StartEllipse = new Ellipse();
        private Ellipse EndEllipse = new Ellipse();

        /// <summary>
        /// Set by a press on the line or on an end circle, and all cleared on left button up.
        /// </summary>
        private bool IsLineMouseDown;
        private bool IsStartPointMouseDown;
        private bool IsEndPointMouseDown;

        public SegmentControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;

            SegmentLine.MouseEnter += Shape_MouseEnter;
            SegmentLine.MouseLeave += Shape_MouseLeave;
            SegmentLine.MouseLeftButtonDown += (sender, e) => IsLineMouseDown = true;
            StartEllipse.MouseEnter += Shape_MouseEnter;
            StartEllipse.MouseLeave += Shape_MouseLeave;
            StartEllipse.MouseLeftButtonDown += (sender, e) => IsStartPointMouseDown = true;
            EndEllipse.MouseEnter += Shape_MouseEnter;
            EndEllipse.MouseLeave += Shape_MouseLeave;
            EndEllipse.MouseLeftButtonDown += (sender, e) => IsEndPointMouseDown = true;
        }

        /// <summary>
        /// Each assignment that changes a value fires PointChanged, so DataChanged and a redraw can
        /// run up to four times.
        /// </summary>
        public void Init(double startX, double startY, double endX, double endY)
        {
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Returns unless the line or one of its ends was pressed.
            if (!IsLineMouseDown && !IsStartPointMouseDown && !IsEndPointMouseDown)
                return;

            var point = e.GetPosition(ParentCanvas);
            // The canvas-space delta is converted to image units, e.g. a 6 px move with YScale 3
            // adds 2 to the Y values.
            var disX = (point.X - CurrentPoint.X) / XScale;
            var disY = (point.Y - CurrentPoint.Y) / YScale;
            // A line drag moves both ends by the same delta; an end-circle drag moves only that
            // end.
            if (IsLineMouseDown || IsStartPointMouseDown)
            {
                StartX += disX;
                StartY += disY;
            }
            if (IsLineMouseDown || IsEndPointMouseDown)
            {
                EndX += disX;
                EndY += disY;
            }
            // Stored so the next move is measured from this position.
            CurrentPoint = point;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsLineMouseDown = IsStartPointMouseDown = IsEndPointMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }

        public override void UpdateGeometry()
        {
            // Nothing is drawn until the parent canvas is available; UpdateResult then does the
            // drawing.
            if (!EnsureParentCanvas())
                return;

            UpdateResult();
        }

        public override void FitToImage()
        {
            if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                var sizeX = ParentCanvas.ActualWidth / XScale;
                var sizeY = ParentCanvas.ActualHeight / YScale;
                // Places a horizontal segment across the middle, from a quarter to three quarters
                // of the width. For example, an 800 by 600 canvas at scale 1 gives (200, 300) to
                // (600, 300).
                Init(sizeX / 4, sizeY / 2, sizeX * 3 / 4, sizeY / 2);
            }
        }

        /// <summary>
        /// 按当前坐标与比例重画线段和两个端点
        /// </summary>
        public void UpdateResult()
        {
            // Image coordinates are scaled to canvas units; this public method is also called
            // directly by DistancePointSegmentControl.UpdateResult.
            SegmentLine.X1 = StartX * XScale;
            SegmentLine.Y1 = StartY * YScale;
            SegmentLine.X2 = EndX * XScale;
            SegmentLine.Y2 = EndY * YScale;
            SegmentLine.Stroke = DefaultColors.DefaultLine;
            SegmentLine.StrokeThickness = 1;
            SegmentLine.ToolTip = $"Segment:({Utility.Format(StartX)},{Utility.Format(StartY)}) ({Utility.Format(EndX)},{Utility.Format(EndY)})";
            Place(SegmentLine);

            UpdateEllipse(StartEllipse, StartX, StartY, DefaultColors.StartPoint);
            UpdateEllipse(EndEllipse, EndX, EndY, DefaultColors.EndPoint);
        }

        private void UpdateEllipse(Ellipse ellipse, double x, double y, Brush fill)
        {
            ellipse.Width = Util.ControlPointWidth;
            ellipse.Height = Util.ControlPointHeight;
            ellipse.Fill = fill;
            // Half the circle size is subtracted so the circle is centred on the end point.
            Canvas.SetLeft(ellipse, x * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(ellipse, y * YScale - Util.ControlPointHeight / 2);
            ellipse.ToolTip = $"({Utility.Format(x)},{Utility.Format(y)})";
            Place(ellipse);
        }

        /// <summary>
        /// Adds an element only once; later redraws just update its properties.
        /// </summary>
        private void Place(UIElement element)
        {
            if (!_Canvas.Children.Contains(element))
                _Canvas.Children.Add(element);
        }

        private void Shape_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Shape shape)
            {
                // Hover feedback for the line and both circles: thicker stroke and a move cursor
                // while over them, thin stroke and arrow cursor after leaving.
                shape.StrokeThickness = 2;
                Cursor = Cursors.ScrollAll;
            }
        }

        private void Shape_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Shape shape)
            {
                shape.StrokeThickness = 1;
                Cursor = Cursors.Arrow;
            }
        }
    }
}
