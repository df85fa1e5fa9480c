/*
 * Draws a pair of perpendicular arrows from an origin (X, Y), one XWidth long along the horizontal
 * and one XHeight long along the vertical, with three round handles and two marker shapes, all
 * rotated together by Rotation degrees about the origin. All parts live on the inner canvas, and
 * their pixel positions are the model values multiplied by XScale and YScale. Pressing an arrow or
 * a handle sets one flag, OnMouseMove turns later mouse motion into a change of position, length
 * or angle, and releasing the left button clears the flags. Each of these dependency properties
 * raises DataChanged with its name and new value, then calls UpdateGeometry, which removes every
 * part and re-adds them when ShowLine is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using BraviLio;
using BraviLio.Common.WPF;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class OrthLineControl : DragControl
    {
        /// <summary>
        /// Marker placed 10 pixels past the tip of the horizontal arrow; its four points are set in
        /// UpdateXPoint.
        /// </summary>
        private DrawX XPoint = new DrawX();

        /// <summary>
        /// Marker placed below the tip of the vertical arrow; its four points are set in
        /// UpdateYPoint.
        /// </summary>
        private DrawY YPoint = new DrawY();

        /// <summary>
        /// Both arrows share the same press and hover handlers, so dragging either one moves the
        /// whole control.
        /// </summary>
        private Arrow HorizontalArrow = new Arrow();
        private Ellipse HorizontalEllipse = new Ellipse();
        /// <summary>
        /// Rotation handle, centred on the midpoint of the horizontal arrow.
        /// </summary>
        private Ellipse RotateEllipse = new Ellipse();
        private Arrow VerticalArrow = new Arrow();
        private Ellipse VerticalEllipse = new Ellipse();

        /// <summary>
        /// Mouse position recorded when the rotation handle is pressed; the rotate branch of
        /// OnMouseMove does nothing while the mouse is still at exactly this point.
        /// </summary>
        private Point CurrentMovePoint;
        /// <summary>
        /// Drag mode flags. OnMouseMove checks them in the order line, horizontal, vertical, rotate
        /// and acts on the first one set; all four are cleared on left button up.
        /// </summary>
        private bool IsHorizontalEllipseMouseDown;
        private bool IsRotateEllipseMouseDown;
        private bool IsVerticalEllipseDown;
        private bool IsLineMouseDown;

        /// <summary>
        /// Optional callback, called with "ShowLine", "X", "Y", "XWidth", "XHeight" or "Rotation"
        /// and the new value whenever that property changes.
        /// </summary>
        public Action<string, object> DataChanged;

        /// <summary>
        /// Canvas set as this control's Content; every arrow, handle and marker is a child of it,
        /// positioned in pixels.
        /// </summary>
        public Canvas _Canvas;
        /// <summary>
        /// The vertical handle reuses the horizontal handle's hover handlers, so both show the
        /// SizeAll cursor. ShowLine is set last because its default is false, so this assignment
        /// fires the change callback and makes the first UpdateGeometry call.
        /// </summary>
        public OrthLineControl()
        {
            _Canvas = new Canvas();
            this.Content = _Canvas;
            this.VerticalEllipse.MouseEnter += HorizontalEllipse_MouseEnter;
            this.VerticalEllipse.MouseLeave += HorizontalEllipse_MouseLeave;
            this.VerticalEllipse.MouseLeftButtonDown += VerticalEllipse_MouseLeftButtonDown;

            this.HorizontalEllipse.MouseEnter += HorizontalEllipse_MouseEnter;
            this.HorizontalEllipse.MouseLeave += HorizontalEllipse_MouseLeave;
            this.HorizontalEllipse.MouseLeftButtonDown += HorizontalEllipse_MouseLeftButtonDown;

            this.RotateEllipse.MouseEnter += RotateEllipse_MouseEnter;
            this.RotateEllipse.MouseLeave += RotateEllipse_MouseLeave;
            this.RotateEllipse.MouseLeftButtonDown += RotateEllipse_MouseLeftButtonDown;

            this.HorizontalArrow.MouseEnter += HorizontalArrow_MouseEnter;
            this.HorizontalArrow.MouseLeave += HorizontalArrow_MouseLeave;
            this.HorizontalArrow.MouseLeftButtonDown += HorizontalArrow_MouseLeftButtonDown;

            this.VerticalArrow.MouseEnter += HorizontalArrow_MouseEnter;
            this.VerticalArrow.MouseLeave += HorizontalArrow_MouseLeave;
            this.VerticalArrow.MouseLeftButtonDown += HorizontalArrow_MouseLeftButtonDown;

            this.ShowLine = true;
        }

        /// <summary>
        /// Each assignment fires its own change callback, so one call can raise DataChanged and
        /// rebuild the geometry up to five times, once per property whose value actually differs.
        /// </summary>
        public void Init(double x, double y, double width, double height, double rotation)
        {
            X = x;
            Y = y;
            XWidth = width;
            XHeight = height;
            Rotation = rotation;
        }
        /// <summary>
        /// Mouse deltas are measured in parent canvas pixels and divided by the scale to get model
        /// units; CurrentPoint is moved to the new position after each step so the next delta is
        /// incremental.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsLineMouseDown)
            {
                // Example: with XScale 2, a 10 pixel move to the right adds 5 to X. Setting X and
                // then Y rebuilds the geometry twice per move.
                Point newPoint = e.GetPosition(this.ParentCanvas);
                double deltaX = (newPoint.X - CurrentPoint.X) / XScale;
                double deltaY = (newPoint.Y - CurrentPoint.Y) / YScale;
                X += deltaX;
                Y += deltaY;
                CurrentPoint = newPoint;
            }
            else if (IsHorizontalEllipseMouseDown)
            {
                Point newPoint = e.GetPosition(this.ParentCanvas);
                double deltaX = (newPoint.X - CurrentPoint.X) / XScale;
                // Uses only the horizontal screen delta, whatever Rotation is; nothing keeps
                // XWidth positive, so dragging left past the origin makes it negative.
                XWidth += deltaX;
                CurrentPoint = newPoint;
            }
            else if (IsVerticalEllipseDown)
            {
                Point newPoint = e.GetPosition(this.ParentCanvas);
                double deltaY = (newPoint.Y - CurrentPoint.Y) / this.YScale;
                // Uses only the vertical screen delta; XHeight can go negative in the same way.
                XHeight += deltaY;
                CurrentPoint = newPoint;
            }
            else if (IsRotateEllipseMouseDown)
            {
                Point mousePoint = e.GetPosition(this.ParentCanvas);
                // Skips the update while the mouse is still at the point where the rotation handle
                // was pressed.
                if (CurrentMovePoint.Equals(mousePoint))
                {
                    return;
                }
                // Angle of the vector from the origin, in pixels, to the mouse, converted from
                // radians to degrees in the range -180 to 180. Example: origin at pixel (100, 100)
                // and mouse at (100, 150) gives atan2(50, 0) = π/2, so Rotation becomes 90;
                // because screen y grows downward, positive angles turn clockwise.
                double tempX = mousePoint.X - X * XScale;
                double tempRotate = Math.Atan2(mousePoint.Y - Y * YScale, tempX);
                Rotation = Convert.ToSingle(tempRotate * 180 / Math.PI);
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // All flags are cleared together, so whichever drag was active ends and later moves
            // change nothing until a new press.
            IsHorizontalEllipseMouseDown = IsVerticalEllipseDown = IsLineMouseDown = IsRotateEllipseMouseDown = false;
            base.OnMouseLeftButtonUp(e);
        }
        /// <summary>
        /// Clear runs first so that, when ShowLine is false, the control is left empty rather than
        /// showing stale parts.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();
            if (ShowLine)
            {
                UpdateResult();
            }
        }

        /// <summary>
        /// Each Update method removes its part and adds it again at the end of the children, so
        /// this order sets the drawing order: arrows first, then handles, with the two markers on
        /// top.
        /// </summary>
        public void UpdateResult()
        {
            UpdateArrow();
            UpdateRotateEllipse();
            UpdateHorizontalEllipse();
            UpdateVerticalEllipse();
            UpdateXPoint();
            UpdateYPoint();
        }


        /// <summary>
        /// Places the handle centred horizontally on the vertical arrow's tip (X, X+XHeight) and
        /// just below it. The RotateTransform centre is in the ellipse's own coordinates, so it is
        /// offset back to the origin: with X 50, Y 40, XHeight 30, scale 1 and a 10 by 10 handle,
        /// the ellipse sits at (45, 75) and its centre (5, -35) lands on canvas point (50, 40).
        /// </summary>
        private void UpdateVerticalEllipse()
        {
            double leftValue = X;
            double topValue = Y + XHeight;

            Canvas.SetLeft(VerticalEllipse, leftValue * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(VerticalEllipse, topValue * YScale + Util.ControlPointHeight / 2);
            VerticalEllipse.Width = Util.ControlPointWidth;
            VerticalEllipse.Height = Util.ControlPointHeight;
            VerticalEllipse.Fill = DefaultColors.EllipseDefaultFill;

            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = (X - leftValue) * XScale + Util.ControlPointWidth / 2;
            rt.CenterY = (Y - topValue) * YScale - Util.ControlPointHeight / 2;
            VerticalEllipse.RenderTransform = rt;

            if (_Canvas.Children.Contains(VerticalEllipse))
            {
                _Canvas.Children.Remove(VerticalEllipse);
            }
            _Canvas.Children.Add(VerticalEllipse);

        }
        /// <summary>
        /// Starts a height drag; the flag stays set until left button up.
        /// </summary>
        private void VerticalEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            this.IsVerticalEllipseDown = true;
        }

        /// <summary>
        /// Places the handle just right of the horizontal arrow's tip and centred vertically on it.
        /// The rotation centre works out to (-XWidth·XScale - width/2, height/2) in the ellipse's
        /// own coordinates, which is the origin (X, Y) on the canvas, so the handle turns with the
        /// arrows.
        /// </summary>
        private void UpdateHorizontalEllipse()
        {
            double leftValue = X + XWidth;
            double topValue = Y;

            Canvas.SetLeft(HorizontalEllipse, leftValue * XScale + Util.ControlPointWidth / 2);
            Canvas.SetTop(HorizontalEllipse, topValue * YScale - Util.ControlPointHeight / 2);
            HorizontalEllipse.Width = Util.ControlPointWidth;
            HorizontalEllipse.Height = Util.ControlPointHeight;
            HorizontalEllipse.Fill = DefaultColors.EllipseDefaultFill;


            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = (X - leftValue) * XScale - Util.ControlPointWidth / 2;
            rt.CenterY = (Y - topValue) * YScale + Util.ControlPointHeight / 2;
            HorizontalEllipse.RenderTransform = rt;

            if (_Canvas.Children.Contains(HorizontalEllipse))
            {
                _Canvas.Children.Remove(HorizontalEllipse);
            }
            _Canvas.Children.Add(HorizontalEllipse);
        }
        /// <summary>
        /// Starts a width drag; the flag stays set until left button up.
        /// </summary>
        private void HorizontalEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            this.IsHorizontalEllipseMouseDown = true;
        }

        /// <summary>
        /// Shared by both resize handles.
        /// </summary>
        private void HorizontalEllipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Shared by both resize handles.
        /// </summary>
        private void HorizontalEllipse_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            this.Cursor = Cursors.SizeAll;
        }
        /// <summary>
        /// Centres the handle on the midpoint of the horizontal arrow; its rotation centre,
        /// (-XWidth/2·XScale + width/2, height/2) in local coordinates, is again the origin on the
        /// canvas.
        /// </summary>
        private void UpdateRotateEllipse()
        {
            double leftValue = X + XWidth / 2.0;
            double topValue = Y;

            Canvas.SetLeft(RotateEllipse, leftValue * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(RotateEllipse, topValue * YScale - Util.ControlPointHeight / 2);
            RotateEllipse.Width = Util.ControlPointWidth;
            RotateEllipse.Height = Util.ControlPointHeight;
            RotateEllipse.Fill = DefaultColors.EllipseDefaultFill;

            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = (X - leftValue) * XScale + Util.ControlPointWidth / 2;
            rt.CenterY = (Y - topValue) * YScale + Util.ControlPointHeight / 2;
            RotateEllipse.RenderTransform = rt;

            if (_Canvas.Children.Contains(RotateEllipse))
            {
                _Canvas.Children.Remove(RotateEllipse);
            }
            _Canvas.Children.Add(RotateEllipse);
        }
        /// <summary>
        /// Records the press point as well, so that OnMouseMove can ignore moves that have not left
        /// it.
        /// </summary>
        private void RotateEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            IsRotateEllipseMouseDown = true;
            CurrentMovePoint = e.GetPosition(this.ParentCanvas);
        }

        private void RotateEllipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            this.Cursor = Cursors.Arrow;
        }

        private void RotateEllipse_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is not Ellipse)
            {
                return;
            }
            // Custom cursor from Utility for the rotation handle.
            this.Cursor = Utility.RotatingCursor;
        }


        /// <summary>
        /// Both arrows start at the origin, and the horizontal one is updated first, so the
        /// vertical one is drawn above it.
        /// </summary>
        private void UpdateArrow()
        {
            UpdateHorizontalArrow();
            UpdateVerticalArrow();
        }
        /// <summary>
        /// No Canvas.Left or Canvas.Top is set on the arrow, so its endpoints and its rotation
        /// centre are in canvas pixels; the centre is the origin, so the arrow pivots about its
        /// start point. Head size and stroke are fixed in pixels and do not scale.
        /// </summary>
        private void UpdateHorizontalArrow()
        {
            this.HorizontalArrow.HeadWidth = 3;
            this.HorizontalArrow.HeadHeight = 3;
            this.HorizontalArrow.X1 = X * XScale;
            this.HorizontalArrow.Y1 = Y * YScale;
            this.HorizontalArrow.X2 = (X + XWidth) * XScale;
            this.HorizontalArrow.Y2 = Y * YScale;
            HorizontalArrow.Stroke = DefaultColors.Arrow;
            HorizontalArrow.StrokeThickness = 1;

            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = X * XScale;
            rt.CenterY = Y * YScale;
            HorizontalArrow.RenderTransform = rt;

            if (_Canvas.Children.Contains(HorizontalArrow))
            {
                _Canvas.Children.Remove(HorizontalArrow);
            }
            _Canvas.Children.Add(HorizontalArrow);
        }

        /// <summary>
        /// Starts a move of the whole control; wired to both arrows.
        /// </summary>
        private void HorizontalArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Arrow)
            {
                return;
            }
            this.IsLineMouseDown = true;
        }
        /// <summary>
        /// Shared by both arrows.
        /// </summary>
        private void HorizontalArrow_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is not Arrow)
            {
                return;
            }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Shared by both arrows.
        /// </summary>
        private void HorizontalArrow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is not Arrow)
            {
                return;
            }
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Runs from the origin down to (X, Y + XHeight) before rotation, at right angles to the
        /// horizontal arrow; it rotates about the same origin.
        /// </summary>
        private void UpdateVerticalArrow()
        {
            this.VerticalArrow.HeadWidth = 3;
            this.VerticalArrow.HeadHeight = 3;
            this.VerticalArrow.X1 = X * XScale;
            this.VerticalArrow.Y1 = Y * YScale;
            this.VerticalArrow.X2 = X * XScale;
            this.VerticalArrow.Y2 = (Y + XHeight) * YScale;
            VerticalArrow.Stroke = DefaultColors.Arrow;
            VerticalArrow.StrokeThickness = 1;

            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = X * XScale;
            rt.CenterY = Y * YScale;
            VerticalArrow.RenderTransform = rt;

            if (_Canvas.Children.Contains(VerticalArrow))
            {
                _Canvas.Children.Remove(VerticalArrow);
            }
            _Canvas.Children.Add(VerticalArrow);
        }

        /// <summary>
        /// Centres the origin on the parent canvas in model units. Example: ActualWidth 800 with
        /// XScale 2 gives a width of 400 and X = 200. Does nothing when there is no parent canvas
        /// or it has no laid-out size yet; XWidth, XHeight and Rotation are left unchanged.
        /// </summary>
        public override void FitToImage()
        {
            if (ParentCanvas != null)
            {
                if (ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
                {
                    double width = (double)(ParentCanvas.ActualWidth / XScale);
                    double height = (double)(ParentCanvas.ActualHeight / YScale);
                    this.X = width / 2;
                    this.Y = height / 2;
                }
            }
        }

        /// <summary>
        /// Removes each of the seven parts only if it is present, so calling it on an empty canvas
        /// is harmless.
        /// </summary>
        internal void Clear()
        {
            if (_Canvas.Children.Contains(RotateEllipse))
            {
                _Canvas.Children.Remove(RotateEllipse);
            }
            if (_Canvas.Children.Contains(HorizontalArrow))
            {
                _Canvas.Children.Remove(HorizontalArrow);
            }
            if (_Canvas.Children.Contains(HorizontalEllipse))
            {
                _Canvas.Children.Remove(HorizontalEllipse);
            }
            if (_Canvas.Children.Contains(VerticalArrow))
            {
                _Canvas.Children.Remove(VerticalArrow);
            }
            if (_Canvas.Children.Contains(VerticalEllipse))
            {
                _Canvas.Children.Remove(VerticalEllipse);
            }
            if (_Canvas.Children.Contains(XPoint))
            {
                _Canvas.Children.Remove(XPoint);
            }
            if (_Canvas.Children.Contains(YPoint))
            {
                _Canvas.Children.Remove(YPoint);
            }
        }
        /// <summary>
        /// The four points are the corners of a 6 by 6 pixel square centred 10 pixels right of the
        /// horizontal arrow's tip, with (X1, Y1)-(X2, Y2) and (X3, Y3)-(X4, Y4) as opposite
        /// corners. The offsets are in pixels and are not scaled, so the marker keeps its size at
        /// any zoom; it rotates about the origin with the arrows.
        /// </summary>
        private void UpdateXPoint()
        {
            double leftValue = X + XWidth;
            double topValue = Y;
            XPoint.X1 = leftValue * XScale + 10 - 3;
            XPoint.Y1 = topValue * YScale - 3;
            XPoint.X2 = leftValue * XScale + 10 + 3;
            XPoint.Y2 = topValue * YScale + 3;
            XPoint.X3 = leftValue * XScale + 10 + 3;
            XPoint.Y3 = topValue * YScale - 3;
            XPoint.X4 = leftValue * XScale + 10 - 3;
            XPoint.Y4 = topValue * YScale + 3;
            XPoint.Stroke = Brushes.Yellow;
            XPoint.StrokeThickness = 1;
            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = X * XScale;
            rt.CenterY = Y * YScale;
            XPoint.RenderTransform = rt;
            if (_Canvas.Children.Contains(XPoint))
            {
                _Canvas.Children.Remove(XPoint);
            }
            _Canvas.Children.Add(XPoint);
        }
        /// <summary>
        /// Points relative to the vertical arrow's tip are (-3, 7), (0, 10), (3, 7) and (0, 15) in
        /// pixels, unscaled, and they rotate about the origin like the other parts.
        /// </summary>
        private void UpdateYPoint()
        {
            double leftValue = X;
            double topValue = Y + XHeight;
            YPoint.X1 = leftValue * XScale - 3;
            YPoint.Y1 = topValue * YScale + 10 - 3;
            YPoint.X2 = leftValue * XScale;
            YPoint.Y2 = topValue * YScale + 10;
            YPoint.X3 = leftValue * XScale + 3;
            YPoint.Y3 = topValue * YScale + 10 - 3;
            YPoint.X4 = leftValue * XScale;
            YPoint.Y4 = topValue * YScale + 10 + 5;
            YPoint.Stroke = Brushes.Yellow;
            YPoint.StrokeThickness = 1;
            RotateTransform rt = new RotateTransform();
            rt.Angle = Rotation;
            rt.CenterX = X * XScale;
            rt.CenterY = Y * YScale;
            YPoint.RenderTransform = rt;
            if (_Canvas.Children.Contains(YPoint))
            {
                _Canvas.Children.Remove(YPoint);
            }
            _Canvas.Children.Add(YPoint);
        }

        #region 依赖属性
        /// <summary>
        /// Defaults to false; the constructor sets it to true.
        /// </summary>
        public bool ShowLine
        {
            get { return (bool)GetValue(ShowSegmentProperty); }
            set { SetValue(ShowSegmentProperty, value); }
        }
        public static readonly DependencyProperty ShowSegmentProperty =
            DependencyProperty.Register("ShowLine", typeof(bool), typeof(OrthLineControl), new PropertyMetadata(false, ShowSegmentChanged));

        /// <summary>
        /// Like every change callback below, WPF runs this only when the value actually changes; it
        /// notifies DataChanged before rebuilding the geometry.
        /// </summary>
        private static void ShowSegmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrthLineControl ct = d as OrthLineControl;
            if (ct != null)
            {
                ct.DataChanged?.Invoke("ShowLine", e.NewValue);
                ct.UpdateGeometry();
            }
        }


        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(OrthLineControl), new PropertyMetadata(0.0, XChanged));

        /// <summary>
        /// Every change to X, including each step of a drag, rebuilds every part.
        /// </summary>
        private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrthLineControl ct = d as OrthLineControl;
            if (ct != null)
            {
                ct.DataChanged?.Invoke("X", e.NewValue);
                ct.UpdateGeometry();
            }
        }
        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(OrthLineControl), new PropertyMetadata(0.0, YChanged));

        private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrthLineControl ct = d as OrthLineControl;
            if (ct != null)
            {
                ct.DataChanged?.Invoke("Y", e.NewValue);
                ct.UpdateGeometry();
            }
        }

        public double XWidth
        {
            get { return (double)GetValue(XWidthProperty); }
            set { SetValue(XWidthProperty, value); }
        }
        public static readonly DependencyProperty XWidthProperty =
            DependencyProperty.Register("XWidth", typeof(double), typeof(OrthLineControl), new PropertyMetadata(0.0, XWidthChanged));

        private static void XWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrthLineControl ct = d as OrthLineControl;
            if (ct != null)
            {
                ct.DataChanged?.Invoke("XWidth", e.NewValue);
                ct.UpdateGeometry();
            }
        }

        public double XHeight
        {
            get { return (double)GetValue(XHeightProperty); }
            set { SetValue(XHeightProperty, value); }
        }
        public static readonly DependencyProperty XHeightProperty =
            DependencyProperty.Register("XHeight", typeof(double), typeof(OrthLineControl), new PropertyMetadata(0.0, XHeightChanged));

        private static void XHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrthLineControl ct = d as OrthLineControl;
            if (ct != null)
            {
                ct.DataChanged?.Invoke("XHeight", e.NewValue);
                ct.UpdateGeometry();
            }
        }
        /// <summary>
        /// In degrees, applied as the Angle of every part's RotateTransform about the origin.
        /// </summary>
        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }
        public static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(OrthLineControl), new PropertyMetadata(0.0, RotationChanged));

        private static void RotationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrthLineControl ct = d as OrthLineControl;
            if (ct != null)
            {
                ct.DataChanged?.Invoke("Rotation", e.NewValue);
                ct.UpdateGeometry();
            }
        }
        #endregion
    }
}
