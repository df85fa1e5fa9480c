/*
 * An input rectangle on the image canvas, held in image units as its top-left corner, size and
 * rotation (degrees, about the centre). Dragging the body moves it, dragging a corner circle
 * resizes it from that corner, and dragging the rotation circle (ShowRotateEllipse) turns it.
 * ShowDirection draws the two direction triangles on the X and Y edges. Each change is reported
 * through DataChanged with the property name and redraws the rectangle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// The body, corner circles, rotation circle and direction triangles are created once; Place
    /// adds each to _Canvas the first time it is drawn, and later redraws only change their
    /// properties.
    /// </summary>
    public class RectangleRotateControl : DragControl
    {
        #region DependencyProperty

        /// <summary>
        /// All seven properties share ValueChanged, so changing any of them, including the two
        /// display flags, reports through DataChanged and redraws.
        /// </summary>
        public static readonly DependencyProperty TopLeftXProperty = DependencyProperty.Register("TopLeftX", typeof(double), typeof(RectangleRotateControl), new PropertyMetadata(0.0, ValueChanged));
        public static readonly DependencyProperty TopLeftYProperty = DependencyProperty.Register("TopLeftY", typeof(double), typeof(RectangleRotateControl), new PropertyMetadata(0.0, ValueChanged));
        public static readonly DependencyProperty RectWidthProperty = DependencyProperty.Register("RectWidth", typeof(double), typeof(RectangleRotateControl), new PropertyMetadata(0.0, ValueChanged));
        public static readonly DependencyProperty RectHeightProperty = DependencyProperty.Register("RectHeight", typeof(double), typeof(RectangleRotateControl), new PropertyMetadata(0.0, ValueChanged));
        public static readonly DependencyProperty RotateProperty = DependencyProperty.Register("Rotate", typeof(double), typeof(RectangleRotateControl), new PropertyMetadata(0.0, ValueChanged));
        public static readonly DependencyProperty ShowRotateEllipseProperty = DependencyProperty.Register("ShowRotateEllipse", typeof(bool), typeof(RectangleRotateControl), new PropertyMetadata(true, ValueChanged));
        public static readonly DependencyProperty ShowDirectionProperty = DependencyProperty.Register("ShowDirection", typeof(bool), typeof(RectangleRotateControl), new PropertyMetadata(false, ValueChanged));

        public double TopLeftX
        {
            get { return (double)GetValue(TopLeftXProperty); }
            set { SetValue(TopLeftXProperty, value); }
        }

        public double TopLeftY
        {
            get { return (double)GetValue(TopLeftYProperty); }
            set { SetValue(TopLeftYProperty, value); }
        }

        public double RectWidth
        {
            get { return (double)GetValue(RectWidthProperty); }
            set { SetValue(RectWidthProperty, value); }
        }

        public double RectHeight
        {
            get { return (double)GetValue(RectHeightProperty); }
            set { SetValue(RectHeightProperty, value); }
        }

        public double Rotate
        {
            get { return (double)GetValue(RotateProperty); }
            set { SetValue(RotateProperty, value); }
        }

        public bool ShowRotateEllipse
        {
            get { return (bool)GetValue(ShowRotateEllipseProperty); }
            set { SetValue(ShowRotateEllipseProperty, value); }
        }

        public bool ShowDirection
        {
            get { return (bool)GetValue(ShowDirectionProperty); }
            set { SetValue(ShowDirectionProperty, value); }
        }

        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RectangleRotateControl control)
            {
                // e.Property.Name is the registered name, such as "RectWidth"; a corner drag sets
                // up to four properties and so can raise up to four reports and redraws.
                control.DataChanged?.Invoke(e.Property.Name, e.NewValue);
                control.UpdateGeometry();
            }
        }

        #endregion

        /// <summary>
        /// 属性名与新值
        /// </summary>
        public Action<string, object> DataChanged;

        /// <summary>
        /// The control's own content; shapes are added here and positioned in canvas units.
        /// </summary>
        protected Canvas _Canvas;

        private Rectangle Body = new Rectangle();
        private Ellipse RotateEllipse = new Ellipse();
        private TriangleRightwards DirectionX = new TriangleRightwards();
        private TriangleDownwards DirectionY = new TriangleDownwards();
        /// <summary>
        /// Filled in the order top-left, top-right, bottom-right, bottom-left; CornerMouseDown
        /// stores an index into this list.
        /// </summary>
        private readonly List<Ellipse> Corners = new List<Ellipse>();

        private bool IsBodyMouseDown;
        private bool IsRotateMouseDown;
        /// <summary>
        /// -1 means no corner is being dragged; 0 to 3 name the pressed corner.
        /// </summary>
        private int CornerMouseDown = -1;

        public RectangleRotateControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;

            Body.Fill = Brushes.Transparent;
            Body.MouseEnter += (sender, e) => { Body.StrokeThickness = 2; Cursor = Cursors.ScrollAll; };
            Body.MouseLeave += (sender, e) => { Body.StrokeThickness = 1; Cursor = Cursors.Arrow; };
            Body.MouseLeftButtonDown += (sender, e) => IsBodyMouseDown = true;

            RotateEllipse.MouseEnter += (sender, e) => Cursor = Utility.RotatingCursor;
            RotateEllipse.MouseLeave += (sender, e) => Cursor = Cursors.Arrow;
            RotateEllipse.MouseLeftButtonDown += (sender, e) => IsRotateMouseDown = true;

            // 左上、右上、右下、左下
            for (int i = 0; i < 4; i++)
            {
                // The loop variable is copied so each handler captures its own index; capturing i
                // directly would give every handler the single shared loop variable.
                int index = i;
                var corner = new Ellipse();
                corner.MouseEnter += (sender, e) => Cursor = Cursors.SizeAll;
                corner.MouseLeave += (sender, e) => Cursor = Cursors.Arrow;
                corner.MouseLeftButtonDown += (sender, e) => CornerMouseDown = index;
                Corners.Add(corner);
            }
        }

        /// <summary>
        /// 左上角坐标、宽高与旋转角（度）
        /// </summary>
        public void Init(double x, double y, double width, double height, double rotate)
        {
            // Each assignment that changes a value fires ValueChanged, so DataChanged and a redraw
            // can run up to five times.
            TopLeftX = x;
            TopLeftY = y;
            RectWidth = width;
            RectHeight = height;
            Rotate = rotate;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Returns unless the body, the rotation circle or a corner was pressed.
            if (!IsBodyMouseDown && !IsRotateMouseDown && CornerMouseDown < 0)
                return;

            var point = e.GetPosition(ParentCanvas);
            if (IsRotateMouseDown)
            {
                // The rectangle's centre in canvas units; the angle of the mouse around it becomes
                // Rotate. With the mouse straight below the centre, Atan2(positive, 0) is π/2,
                // which gives 90°.
                var cx = (TopLeftX + RectWidth / 2) * XScale;
                var cy = (TopLeftY + RectHeight / 2) * YScale;
                Rotate = Utility.ToDeg(Math.Atan2(point.Y - cy, point.X - cx));
            }
            else
            {
                // The canvas-space delta is converted to image units and applied along the image
                // axes, not along the rotated edges.
                var disX = (point.X - CurrentPoint.X) / XScale;
                var disY = (point.Y - CurrentPoint.Y) / YScale;
                if (IsBodyMouseDown)
                {
                    TopLeftX += disX;
                    TopLeftY += disY;
                }
                else
                {
                    // 左侧角点移动左边，上侧角点移动上边
                    if (CornerMouseDown == 0 || CornerMouseDown == 3)
                    {
                        // Left corners (0 and 3) move the left edge: e.g. width 100 and disX 10
                        // give TopLeftX + 10 and width 90, keeping the right edge in place. Width
                        // never drops below 1 image unit.
                        TopLeftX += disX;
                        RectWidth = Math.Max(1, RectWidth - disX);
                    }
                    else
                    {
                        // Right corners (1 and 2) change only the width.
                        RectWidth = Math.Max(1, RectWidth + disX);
                    }
                    if (CornerMouseDown == 0 || CornerMouseDown == 1)
                    {
                        // Top corners (0 and 1) move the top edge the same way; bottom corners
                        // change only the height.
                        TopLeftY += disY;
                        RectHeight = Math.Max(1, RectHeight - disY);
                    }
                    else
                    {
                        RectHeight = Math.Max(1, RectHeight + disY);
                    }
                }
            }
            // Stored after every drag step so the next delta is measured from here.
            CurrentPoint = point;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // All drag states are reset before the base handler runs.
            IsBodyMouseDown = IsRotateMouseDown = false;
            CornerMouseDown = -1;
            base.OnMouseLeftButtonUp(e);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
                return;

            // Image units are scaled to canvas units; the RotateTransform turns points about the
            // rectangle's centre in canvas coordinates.
            var left = TopLeftX * XScale;
            var top = TopLeftY * YScale;
            var width = RectWidth * XScale;
            var height = RectHeight * YScale;
            var rotate = new RotateTransform(Rotate, left + width / 2, top + height / 2);

            // WPF rejects negative Width and Height, so sizes are floored at 0.
            Body.Width = Math.Max(0, width);
            Body.Height = Math.Max(0, height);
            Body.Stroke = DefaultColors.ResultRectangle;
            Body.StrokeThickness = 1;
            // The body is positioned with Canvas.SetLeft and SetTop, so its rotation centre is
            // given in its own coordinates, half its width and height.
            Body.RenderTransform = new RotateTransform(Rotate, width / 2, height / 2);
            Body.ToolTip = $"Rectangle:({Utility.Format(TopLeftX)},{Utility.Format(TopLeftY)}) {Utility.Format(RectWidth)}x{Utility.Format(RectHeight)} {Utility.Format(Rotate)}°";
            Canvas.SetLeft(Body, left);
            Canvas.SetTop(Body, top);
            Place(Body);

            // Corner positions in the same order as Corners, rotated about the centre so the
            // handles follow the turned body.
            var corners = new[] { new Point(left, top), new Point(left + width, top), new Point(left + width, top + height), new Point(left, top + height) };
            for (int i = 0; i < 4; i++)
                PlaceHandle(Corners[i], rotate.Transform(corners[i]), DefaultColors.EllipseDefaultFill, true);

            // The rotation circle sits at the midpoint of the right edge before rotation; with
            // ShowRotateEllipse false it is sized 0 but still placed.
            PlaceHandle(RotateEllipse, rotate.Transform(new Point(left + width, top + height / 2)), DefaultColors.EllipseEnterFill, ShowRotateEllipse);

            // Both triangles share the centre as (X1, Y1). DirectionX is centred on the top edge
            // midpoint and DirectionY on the left edge midpoint, then both get the rectangle's
            // rotation.
            DirectionX.X1 = DirectionY.X1 = left + width / 2;
            DirectionX.Y1 = DirectionY.Y1 = top + height / 2;
            DirectionX.X2 = left + width / 2;
            DirectionX.Y2 = top;
            DirectionY.X2 = left;
            DirectionY.Y2 = top + height / 2;
            foreach (var triangle in new Shape[] { DirectionX, DirectionY })
            {
                triangle.Stroke = DefaultColors.Arrow;
                triangle.Fill = DefaultColors.Arrow;
                // Hidden triangles get zero stroke and are collapsed.
                triangle.StrokeThickness = ShowDirection ? 1 : 0;
                triangle.Visibility = ShowDirection ? Visibility.Visible : Visibility.Collapsed;
                triangle.RenderTransform = rotate;
                Place(triangle);
            }
        }

        /// <summary>
        /// Positions the handle using half its nominal size so it is centred on center even when
        /// show is false and its size is 0.
        /// </summary>
        private void PlaceHandle(Ellipse ellipse, Point center, Brush fill, bool show)
        {
            ellipse.Width = show ? Util.ControlPointWidth : 0;
            ellipse.Height = show ? Util.ControlPointHeight : 0;
            ellipse.Fill = fill;
            Canvas.SetLeft(ellipse, center.X - Util.ControlPointWidth / 2);
            Canvas.SetTop(ellipse, center.Y - Util.ControlPointHeight / 2);
            Place(ellipse);
        }

        /// <summary>
        /// Adds an element only once, so the drawing order is fixed by the first UpdateGeometry:
        /// body, corners, rotation circle, then triangles.
        /// </summary>
        private void Place(UIElement element)
        {
            if (!_Canvas.Children.Contains(element))
                _Canvas.Children.Add(element);
        }

        /// <summary>
        /// Skipped until the parent canvas has a laid-out size. For example, an 800 by 600 canvas
        /// at scale 1 gives a rectangle at (200, 150), 400 by 300, with no rotation.
        /// </summary>
        public override void FitToImage()
        {
            if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                var sizeX = ParentCanvas.ActualWidth / XScale;
                var sizeY = ParentCanvas.ActualHeight / YScale;
                Init(sizeX / 4, sizeY / 4, sizeX / 2, sizeY / 2, 0);
            }
        }
    }
}
