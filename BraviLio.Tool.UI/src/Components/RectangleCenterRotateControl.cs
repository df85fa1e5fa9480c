/*
 * Draws and edits a rotatable rectangle region on a parent canvas. The region is held as center,
 * width, height and rotation in degrees, stored as dependency properties in model units; XScale
 * and YScale convert them to canvas pixels. Every change to those values runs a callback that
 * calls UpdateGeometry, which repositions the outline, four corner handles, a rotation handle and
 * two direction triangles inside the control's own canvas. All of these callbacks except
 * ShowDirection's and ShowLine's also report the change through DataChanged. Pressing the left
 * button on a shape sets one mode flag, OnMouseMove turns pointer motion into a move, a corner
 * resize or a new angle, and releasing the button clears every flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.Components
{
    /// <summary>
    /// Geometry stays in model units throughout: values are multiplied by XScale or YScale only
    /// when placed on the canvas, and pointer deltas are divided by them before being applied. Each
    /// handle is laid out at its unrotated position and then turned about the rectangle center, so
    /// rotated corner coordinates are never computed directly.
    /// </summary>
    public class RectangleCenterRotateControl : DragControl
    {
        #region Members

        /// <summary>
        ///     The actual canvas containing children
        /// </summary>
        public Canvas _Canvas = null;

        /// <summary>
        ///     Raised with the property name and new value when a property changes
        /// </summary>
        public Action<string, object> DataChanged;

        /// <summary>
        ///     Reset Flag
        /// </summary>
        public bool Result = false;

        /// <summary>
        ///     The current Mouse left down Point
        /// </summary>
        private Point CurrentMovePoint;

        /// <summary>
        ///     The Mouse left down Rectangle flag
        /// </summary>
        private bool IsLineMouseDown = false;

        /// <summary>
        ///     The Mouse left down LeftTop Ellipse flag
        /// </summary>
        private bool IsLeftTopMouseDown = false;

        /// <summary>
        ///     The Mouse left down LeftBottom Ellipse flag
        /// </summary>
        private bool IsLeftBottomMouseDown = false;

        /// <summary>
        ///     The Mouse left down RightTop Ellipse flag
        /// </summary>
        private bool IsRightTopMouseDown = false;

        /// <summary>
        ///     The Mouse left down RightBottom Ellipse flag
        /// </summary>
        private bool IsRightBottomMouseDown = false;

        /// <summary>
        ///     The Mouse left down Rotate Ellipse flag
        /// </summary>
        private bool IsRotateMouseDown = false;

        /// <summary>
        ///     The rotate rectangle object
        /// </summary>
        private Rectangle RotateRectangle = new Rectangle();

        /// <summary>
        ///     The LeftTop Ellipse object
        /// </summary>
        private Ellipse LeftTopEllipse = new Ellipse();

        /// <summary>
        ///     The LeftBottom Ellipse object
        /// </summary>
        private Ellipse LeftBottomEllipse = new Ellipse();

        /// <summary>
        ///     The RightTop Ellipse object
        /// </summary>
        private Ellipse RightTopEllipse = new Ellipse();

        /// <summary>
        ///     The RightBottom Ellipse object
        /// </summary>
        private Ellipse RightBottomEllipse = new Ellipse();

        /// <summary>
        ///     The Rotate Ellipse object
        /// </summary>
        private Ellipse RotateEllipse = new Ellipse();

        /// <summary>
        ///     The direction indicates right
        /// </summary>
        private TriangleRightwards _TriangleRightwards = new TriangleRightwards();

        /// <summary>
        ///     The direction indicates down
        /// </summary>
        private TriangleDownwards _TriangleDownwards = new TriangleDownwards();
        #endregion    Members

        // Constructors
        public RectangleCenterRotateControl()
        {
            // The canvas is created before any property is set, because the ShowLine and
            // ShowRotate assignments below change values and so raise callbacks that can reach the
            // drawing code.
            _Canvas = new Canvas();

            Content = _Canvas;
            // ShowLine and ShowRotate default to false in their registrations, so these two
            // assignments switch on the outline, the corner handles and the rotation handle.
            // ShowDirection is set to its default value and so raises no change callback.
            this.ShowLine = true;
            this.ShowRotate = true;
            this.ShowDirection = false;

            // Each shape gets its own mouse-down handler that selects one drag mode, while the
            // enter and leave handlers only switch this control's cursor. The rotation handle uses
            // its own enter handler but the shared leave handler.
            RotateRectangle.MouseEnter += RotateRectangle_MouseEnter;
            RotateRectangle.MouseLeave += RotateRectangle_MouseLeave;
            RotateRectangle.MouseLeftButtonDown += RotateRectangle_MouseLeftButtonDown;
            LeftTopEllipse.MouseEnter += Ellipse_MouseEnter;
            LeftTopEllipse.MouseLeave += Ellipse_MouseLeave;
            LeftTopEllipse.MouseLeftButtonDown += LeftTopEllipse_MouseLeftButtonDown;
            LeftBottomEllipse.MouseEnter += Ellipse_MouseEnter;
            LeftBottomEllipse.MouseLeave += Ellipse_MouseLeave;
            LeftBottomEllipse.MouseLeftButtonDown += LeftBottomEllipse_MouseLeftButtonDown;
            RightTopEllipse.MouseEnter += Ellipse_MouseEnter;
            RightTopEllipse.MouseLeave += Ellipse_MouseLeave;
            RightTopEllipse.MouseLeftButtonDown += RightTopEllipse_MouseLeftButtonDown;
            RightBottomEllipse.MouseEnter += Ellipse_MouseEnter;
            RightBottomEllipse.MouseLeave += Ellipse_MouseLeave;
            RightBottomEllipse.MouseLeftButtonDown += RightBottomEllipse_MouseLeftButtonDown;
            RotateEllipse.MouseEnter += RotateEllipse_MouseEnter;
            RotateEllipse.MouseLeave += Ellipse_MouseLeave;
            RotateEllipse.MouseLeftButtonDown += RotateEllipse_MouseLeftButtonDown;
        }

        /// <summary>
        /// Sets all five geometry values in this order, and each assignment that changes a value
        /// fires its own callback, so DataChanged is raised and the drawing rebuilt up to five
        /// times. A width or height of zero or less is dropped by the setters, and the previous
        /// size is kept.
        /// </summary>
        public void Init(double x, double y, double width, double height, double rotate)
        {
            this.CenterX = x;
            this.CenterY = y;
            this.RectWidth = width;
            this.RectHeight = height;
            this.Rotate = rotate;
        }

        /// <summary>
        /// Occurs when the mouse move
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only one mode acts per move event: the flags are tested in this order and each
            // resize or move branch returns, so the rotate branch runs only when no other flag is
            // set.
            if (IsLineMouseDown)
            {
                // The pointer is read in ParentCanvas pixels and compared with CurrentPoint, the
                // previous position. Dividing by the scale turns the pixel delta into model units:
                // a 10 pixel move with XScale 2 adds 5 to CenterX.
                Point TmpPoint = e.GetPosition(ParentCanvas);

                double OffsetX = (TmpPoint.X - CurrentPoint.X) / XScale;
                double OffsetY = (TmpPoint.Y - CurrentPoint.Y) / YScale;

                this.CenterX += OffsetX;
                this.CenterY += OffsetY;

                // CurrentPoint is advanced after each step, so the next event applies only the new
                // increment and not the total since the press.
                CurrentPoint = TmpPoint;
                return;
            }

            // The two signs passed to ResizeCorner name the edges this corner owns: -1 for the
            // left or top edge and +1 for the right or bottom edge. Dragging the left-top handle
            // outwards, which is a negative local offset, therefore still grows the size.
            if (IsLeftTopMouseDown)
            {
                Point TmpPoint = e.GetPosition(ParentCanvas);

                double OffsetX = (TmpPoint.X - CurrentPoint.X) / XScale;
                double OffsetY = (TmpPoint.Y - CurrentPoint.Y) / YScale;
                ResizeCorner(OffsetX, OffsetY, -1, -1);
                CurrentPoint = TmpPoint;
                return;
            }

            if (IsLeftBottomMouseDown)
            {
                Point TmpPoint = e.GetPosition(ParentCanvas);
                double OffsetX = (TmpPoint.X - CurrentPoint.X) / XScale;
                double OffsetY = (TmpPoint.Y - CurrentPoint.Y) / YScale;
                ResizeCorner(OffsetX, OffsetY, -1, 1);
                CurrentPoint = TmpPoint;
                return;
            }

            if (IsRightTopMouseDown)
            {
                Point TmpPoint = e.GetPosition(ParentCanvas);
                double OffsetX = (TmpPoint.X - CurrentPoint.X) / XScale;
                double OffsetY = (TmpPoint.Y - CurrentPoint.Y) / YScale;
                ResizeCorner(OffsetX, OffsetY, 1, -1);

                CurrentPoint = TmpPoint;
                return;
            }

            if (IsRightBottomMouseDown)
            {
                Point TmpPoint = e.GetPosition(ParentCanvas);

                double OffsetX = (TmpPoint.X - CurrentPoint.X) / XScale;
                double OffsetY = (TmpPoint.Y - CurrentPoint.Y) / YScale;
                ResizeCorner(OffsetX, OffsetY, 1, 1);
                CurrentPoint = TmpPoint;
                return;
            }

            // Rotation uses the absolute pointer position rather than a delta, so CurrentPoint is
            // neither read nor advanced in this branch.
            if (IsRotateMouseDown)
            {
                Point TmpPoint = e.GetPosition(ParentCanvas);
                // A move that reports exactly the point stored at mouse-down is skipped, so the
                // angle changes only once the pointer has actually moved away from where the press
                // happened.
                if (CurrentMovePoint.Equals(TmpPoint))
                {
                    return;
                }

                // The center is converted to canvas pixels so that the vector to the pointer is
                // measured in one space. Atan2 gives radians, with 0 pointing right and positive
                // values turning downward on the y-down canvas. For example, a pointer straight
                // below the center gives dx 0, dy 50, an angle of pi/2 and Rotate 90. Angle 0
                // matches the rotation handle's rest place at the right edge midpoint, so the
                // handle follows the pointer.
                double dx = TmpPoint.X - CenterX * XScale;
                double dy = TmpPoint.Y - CenterY * YScale;
                double angle = Math.Atan2(dy, dx);
                // The angle is rounded to single precision before it is stored in the double
                // property; the assignment fires RotateChanged and redraws.
                this.Rotate = Convert.ToSingle(angle * 180 / Math.PI);
            }
        }

        /// <summary>
        /// Resizes from a corner using the offset projected onto the rotated axes
        /// </summary>
        private void ResizeCorner(double OffsetX, double OffsetY, int SignX, int SignY)
        {
            // Rotate is kept in degrees, but Math.Cos and Math.Sin need radians.
            double Angle = this.Rotate * Math.PI / 180;
            // These two lines rotate the model-space offset by minus the angle, giving its
            // components along the rectangle's own width and height axes. For example, at Rotate
            // 90 an offset of (0, 10) gives LocalX 10 and LocalY 0, because the width axis then
            // points down.
            double LocalX = OffsetX * Math.Cos(Angle) + OffsetY * Math.Sin(Angle);
            double LocalY = OffsetY * Math.Cos(Angle) - OffsetX * Math.Sin(Angle);
            // An axis whose change would make the size zero or negative is zeroed, which keeps the
            // size and the center consistent. Without this, the RectWidth or RectHeight setter
            // would silently drop the new size while the center below still moved.
            if (this.RectWidth + SignX * LocalX <= 0) LocalX = 0;
            if (this.RectHeight + SignY * LocalY <= 0) LocalY = 0;
            this.RectWidth += SignX * LocalX;
            this.RectHeight += SignY * LocalY;
            // The center moves by half of the local offset, rotated back into model space, which
            // keeps the opposite corner fixed. For example, at Rotate 0 a right-bottom drag with
            // LocalX 10 adds 10 to RectWidth and 5 to CenterX, so the left edge stays put. A
            // left-top drag with LocalX -10 also adds 10 to the width but moves CenterX by -5, so
            // the right edge stays put. Each of these four assignments fires its own callback and
            // redraw.
            this.CenterX += (LocalX * Math.Cos(Angle) - LocalY * Math.Sin(Angle)) / 2;
            this.CenterY += (LocalX * Math.Sin(Angle) + LocalY * Math.Cos(Angle)) / 2;
        }

        /// <summary>
        /// Occurs when the mouse left button up
        /// </summary>
        /// <param name="e">event arguments</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // All six flags are cleared together, so whichever mode was active ends on release;
            // the base handler runs afterwards.
            IsLineMouseDown = IsLeftTopMouseDown = IsLeftBottomMouseDown =
            IsRightTopMouseDown = IsRightBottomMouseDown = IsRotateMouseDown = false;

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        ///     Calls Update()
        /// </summary>
        public override void UpdateGeometry()
        {
            // Nothing is drawn while EnsureParentCanvas reports false. Every property callback
            // comes through here, so values set in that state take effect on the next update that
            // succeeds.
            if (!EnsureParentCanvas())
            {
                return;
            }

            Update();
        }

        /// <summary>
        ///     Updates the ROI
        /// </summary>
        private void Update()
        {
            // The rectangle is drawn first and added to the canvas only once. Each handle and
            // triangle after it is removed and re-added, which puts them after the rectangle in
            // the children order, so they render above the outline and are hit first where they
            // overlap it.
            UpdateRotateRectangle();

            UpdateLeftTopEllipse();
            UpdateLeftBottomEllipse();
            UpdateRightTopEllipse();
            UpdateRightBottomEllipse();

            UpdateRotateEllipse();

            UpdateTriangleRightwards();
            UpdateTriangleDownWards();
        }

        /// <summary>
        /// Update line Triangle direction object
        /// </summary>
        void UpdateTriangleRightwards()
        {
            // The line runs from the center to a point one pixel right of and below the midpoint
            // of the unrotated top edge. The RotateTransform below then turns it with the
            // rectangle.
            _TriangleRightwards.X1 = CenterX * XScale;
            _TriangleRightwards.Y1 = CenterY * YScale;
            _TriangleRightwards.X2 = CenterX * XScale + 1;
            _TriangleRightwards.Y2 = (CenterY - RectHeight / 2) * YScale + 1; ;
            _TriangleRightwards.Stroke = DefaultColors.Arrow;
            // The triangle is visible only when both ShowDirection and ShowLine are true.
            // Otherwise it stays in the canvas but is drawn with zero stroke and a transparent
            // fill.
            if (this.ShowDirection && this.ShowLine)
            {
                _TriangleRightwards.StrokeThickness = 1;
                _TriangleRightwards.Fill = DefaultColors.Arrow;
            }
            else
            {
                _TriangleRightwards.StrokeThickness = 0;
                _TriangleRightwards.Fill = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }

            // The transform turns the line about the rectangle center in canvas pixels, because
            // the line's coordinates are already absolute canvas positions.
            RotateTransform rotateTransform = new RotateTransform(this.Rotate);
            rotateTransform.CenterX = CenterX * XScale;
            rotateTransform.CenterY = CenterY * YScale;
            _TriangleRightwards.RenderTransform = rotateTransform;

            // Removing before adding keeps a single instance in Children and puts it last, above
            // the shapes added earlier in Update.
            if (_Canvas.Children.Contains(_TriangleRightwards))
                _Canvas.Children.Remove(_TriangleRightwards);
            _Canvas.Children.Add(_TriangleRightwards);
        }


        /// <summary>
        /// Update point Triangle direction object
        /// </summary>
        void UpdateTriangleDownWards()
        {
            // This uses the same scheme as the other triangle, but points toward the midpoint of
            // the unrotated left edge and uses a thicker stroke; no fill is set here.
            _TriangleDownwards.X1 = CenterX * XScale;
            _TriangleDownwards.Y1 = CenterY * YScale;
            _TriangleDownwards.X2 = (CenterX - RectWidth / 2) * XScale + 1;
            _TriangleDownwards.Y2 = CenterY * YScale + 1;
            _TriangleDownwards.Stroke = DefaultColors.Arrow;

            if(this.ShowDirection && this.ShowLine)
            {
                _TriangleDownwards.StrokeThickness = 2;
            }
            else
            {
                _TriangleDownwards.StrokeThickness = 0;
            }

            RotateTransform rotateTransform = new RotateTransform(this.Rotate);
            rotateTransform.CenterX = CenterX * XScale;
            rotateTransform.CenterY = CenterY * YScale;
            _TriangleDownwards.RenderTransform = rotateTransform;

            if (_Canvas.Children.Contains(_TriangleDownwards))
                _Canvas.Children.Remove(_TriangleDownwards);
            _Canvas.Children.Add(_TriangleDownwards);
        }

        /// <summary>
        ///     Update rotate Ellipse control
        /// </summary>
        void UpdateRotateEllipse()
        {
            // The rotation handle sits at the midpoint of the unrotated right edge, the position
            // that the rotate drag in OnMouseMove treats as angle 0.
            double x = CenterX + RectWidth / 2;
            double y = CenterY;
            // The handle's top-left is the unrotated point minus half the handle size, so the
            // handle is centered on that point.
            Canvas.SetLeft(RotateEllipse, x * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(RotateEllipse, y * YScale - Util.ControlPointHeight / 2);
            // A hidden handle stays in the canvas with zero size instead of being removed. This
            // handle needs both ShowLine and ShowRotate, while the corner handles need only
            // ShowLine.
            if (this.ShowLine && ShowRotate)
            {
                RotateEllipse.Width = Util.ControlPointWidth;
                RotateEllipse.Height = Util.ControlPointHeight;
            }
            else
            {
                RotateEllipse.Width = 0;
                RotateEllipse.Height = 0;
            }
            
            RotateEllipse.Fill = DefaultColors.EllipseDefaultFill;
          

            RotateTransform rotateTransform = new RotateTransform(Rotate);
            // The transform center is given relative to the handle's own top-left: the vector back
            // to the rectangle center plus half the handle size. For example, with scale 1,
            // RectWidth 100 and a 10 pixel handle, Left is CenterX + 45 and the transform center X
            // is -50 + 5 = -45. That is exactly the rectangle center, so the handle swings onto
            // the rotated edge midpoint.
            rotateTransform.CenterX = (CenterX - x) * XScale + Util.ControlPointWidth / 2;
            rotateTransform.CenterY = (CenterY - y) * YScale + Util.ControlPointHeight / 2;
            RotateEllipse.RenderTransform = rotateTransform;

            if (_Canvas.Children.Contains(RotateEllipse))
                _Canvas.Children.Remove(RotateEllipse);
            _Canvas.Children.Add(RotateEllipse);
        }

        /// <summary>
        /// Occurs when the MouseEnter for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RotateEllipse_MouseEnter(Object sender, MouseEventArgs e)
        {
            if (sender is Ellipse)
            {
                // The cursor is set on this control and not on the ellipse, so it stays until a
                // leave handler resets it.
                Cursor = Utility.RotatingCursor;
            }
        }

        /// <summary>
        /// Occurs when the MouseLeftDown for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RotateEllipse_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // Unlike the corner handlers, this one records the press point, which OnMouseMove
            // compares against to skip a move that has not left it.
            if (sender is Ellipse)
            {
                IsRotateMouseDown = true;
                CurrentMovePoint = e.GetPosition(ParentCanvas);
            }
        }

        /// <summary>
        ///    Update RightBottom Ellipse control
        /// </summary>
        void UpdateRightBottomEllipse()
        {
            // This is the right-bottom corner of the unrotated rectangle in model units; placement
            // and rotation then follow the same steps as for the rotation handle.
            double x = CenterX + RectWidth / 2;
            double y = CenterY + RectHeight / 2;
            Canvas.SetLeft(RightBottomEllipse, x * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(RightBottomEllipse, y * YScale - Util.ControlPointHeight / 2);
            if (this.ShowLine)
            {
                RightBottomEllipse.Width = Util.ControlPointWidth;
                RightBottomEllipse.Height = Util.ControlPointHeight;
            }
            else
            {
                RightBottomEllipse.Width = 0;
                RightBottomEllipse.Height = 0;
            }

            RightBottomEllipse.Fill = DefaultColors.EllipseDefaultFill;

            RotateTransform rotateTransform = new RotateTransform(Rotate);
            rotateTransform.CenterX = (CenterX - x) * XScale + Util.ControlPointWidth / 2;
            rotateTransform.CenterY = (CenterY - y) * YScale + Util.ControlPointHeight / 2;
            RightBottomEllipse.RenderTransform = rotateTransform;

            if (_Canvas.Children.Contains(RightBottomEllipse))
                _Canvas.Children.Remove(RightBottomEllipse);
            _Canvas.Children.Add(RightBottomEllipse);
        }

        /// <summary>
        /// Occurs when the MouseLeftDown for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RightBottomEllipse_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (sender is Ellipse)
            {
                // Only the flag is set here; the resize delta in OnMouseMove is measured from
                // CurrentPoint, which this handler does not update.
                IsRightBottomMouseDown = true;
            }
        }

        /// <summary>
        ///   Update RightTop Ellipse control
        /// </summary>
        void UpdateRightTopEllipse()
        {
            // This is the right-top corner before rotation: right of the center by half the width
            // and above it by half the height.
            double x = CenterX + RectWidth / 2;
            double y = CenterY - RectHeight / 2;
            Canvas.SetLeft(RightTopEllipse, x * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(RightTopEllipse, y * YScale - Util.ControlPointHeight / 2);
            if (this.ShowLine)
            {
                RightTopEllipse.Width = Util.ControlPointWidth;
                RightTopEllipse.Height = Util.ControlPointHeight;
            }
            else
            {
                RightTopEllipse.Width = 0;
                RightTopEllipse.Height = 0;
            }

            RightTopEllipse.Fill = DefaultColors.EllipseDefaultFill;

            RotateTransform rotateTransform = new RotateTransform(Rotate);
            rotateTransform.CenterX = (CenterX - x) * XScale + Util.ControlPointWidth / 2;
            rotateTransform.CenterY = (CenterY - y) * YScale + Util.ControlPointHeight / 2;

            RightTopEllipse.RenderTransform = rotateTransform;

            if (_Canvas.Children.Contains(RightTopEllipse))
                _Canvas.Children.Remove(RightTopEllipse);
            _Canvas.Children.Add(RightTopEllipse);
        }

        /// <summary>
        /// Occurs when the MouseLeftDown for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RightTopEllipse_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (sender is Ellipse)
            {
                IsRightTopMouseDown = true;
            }
        }

        /// <summary>
        ///   Update LeftBottom Ellipse control
        /// </summary>
        void UpdateLeftBottomEllipse()
        {
            // This is the left-bottom corner before rotation; the transform center below brings it
            // onto the rotated corner.
            double x = CenterX - RectWidth / 2;
            double y = CenterY + RectHeight / 2;
            Canvas.SetLeft(LeftBottomEllipse, x * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(LeftBottomEllipse, y * YScale - Util.ControlPointHeight / 2);
            if (this.ShowLine)
            {
                LeftBottomEllipse.Width = Util.ControlPointWidth;
                LeftBottomEllipse.Height = Util.ControlPointHeight;
            }
            else
            {
                LeftBottomEllipse.Width = 0;
                LeftBottomEllipse.Height = 0;
            }
         
            LeftBottomEllipse.Fill = DefaultColors.EllipseDefaultFill;

            RotateTransform rotateTransform = new RotateTransform(Rotate);
            rotateTransform.CenterX = (CenterX - x) * XScale + Util.ControlPointWidth / 2;
            rotateTransform.CenterY = (CenterY - y) * YScale + Util.ControlPointHeight / 2;

            LeftBottomEllipse.RenderTransform = rotateTransform;

            if (_Canvas.Children.Contains(LeftBottomEllipse))
                _Canvas.Children.Remove(LeftBottomEllipse);
            _Canvas.Children.Add(LeftBottomEllipse);
        }

        /// <summary>
        /// Occurs when the MouseLeftDown for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void LeftBottomEllipse_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (sender is Ellipse)
            {
                IsLeftBottomMouseDown = true;
            }
        }

        /// <summary>
        ///   Update LeftTop Ellipse control
        /// </summary>
        void UpdateLeftTopEllipse()
        {
            // This is the left-top corner before rotation; as with the other handles, the
            // transform center formula makes it turn about the rectangle center.
            double x = CenterX - RectWidth / 2;
            double y = CenterY - RectHeight / 2;
            Canvas.SetLeft(LeftTopEllipse, x * XScale - Util.ControlPointWidth / 2);
            Canvas.SetTop(LeftTopEllipse, y * YScale - Util.ControlPointHeight / 2);
            if (this.ShowLine)
            {
                LeftTopEllipse.Width = Util.ControlPointWidth;
                LeftTopEllipse.Height = Util.ControlPointWidth;
            }
            else
            {
                LeftTopEllipse.Width = 0;
                LeftTopEllipse.Height = 0;
            }

            LeftTopEllipse.Fill = DefaultColors.EllipseDefaultFill;

            RotateTransform rotateTransform = new RotateTransform(Rotate);
            rotateTransform.CenterX = (CenterX - x) * XScale + Util.ControlPointWidth / 2;
            rotateTransform.CenterY = (CenterY - y) * YScale + Util.ControlPointHeight / 2;

            LeftTopEllipse.RenderTransform = rotateTransform;

            if (_Canvas.Children.Contains(LeftTopEllipse))
                _Canvas.Children.Remove(LeftTopEllipse);
            _Canvas.Children.Add(LeftTopEllipse);
        }

        /// <summary>
        /// Occurs when the MouseLeftDown for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void LeftTopEllipse_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (sender is Ellipse)
            {
                IsLeftTopMouseDown = true;
            }
        }

        /// <summary>
        /// Occurs when the MouseLeave for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void Ellipse_MouseLeave(Object sender, MouseEventArgs e)
        {
            // All five handles share this handler, so leaving any of them restores the Arrow
            // cursor.
            if (sender is Ellipse)
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Occurs when the MouseEnter for Ellipse control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void Ellipse_MouseEnter(Object sender, MouseEventArgs e)
        {
            if (sender is Ellipse)
            {
                // The four corner handles show ScrollAll, the outline shows SizeAll and the
                // rotation handle shows its own cursor.
                Cursor = System.Windows.Input.Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// Update Rotate Rectangle Control
        /// </summary>
        private void UpdateRotateRectangle()
        {
            // The outline is positioned by Margin in canvas pixels at its unrotated top-left, and
            // its Width and Height are scaled from model units.
            double x = CenterX - RectWidth / 2;
            double y = CenterY - RectHeight / 2;
            RotateRectangle.Stroke = DefaultColors.ResultRectangle;
            RotateRectangle.StrokeThickness = 2;
            RotateRectangle.Margin = new Thickness((x) * XScale, y * YScale, 0, 0);
            // With ShowLine false, the outline stays in the canvas with zero size instead of being
            // removed.
            if (this.ShowLine)
            {
                RotateRectangle.Width = RectWidth * XScale;
                RotateRectangle.Height = RectHeight * YScale;
            }
            else
            {
                RotateRectangle.Width = 0;
                RotateRectangle.Height = 0;
            }

            // RenderTransformOrigin 0.5, 0.5 turns the shape about its own middle, which is the
            // rectangle center, so unlike the handles no explicit center is computed here.
            RotateTransform rotateTransform = new RotateTransform(Rotate);
            RotateRectangle.RenderTransform = rotateTransform;
            RotateRectangle.RenderTransformOrigin = new Point(0.5, 0.5);

            // The outline is added only once and is never moved to the end, so it stays beneath
            // the handles and triangles.
            if (!_Canvas.Children.Contains(RotateRectangle))
                _Canvas.Children.Add(RotateRectangle);
        }


        /// <summary>
        /// Occurs when the MouseLeftDown for Rectangle control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RotateRectangle_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (sender is Rectangle)
            {
                // This selects the move mode, in which OnMouseMove shifts the center by the
                // pointer delta.
                IsLineMouseDown = true;
            }
        }

        /// <summary>
        /// Occurs when the MouseLeave for Rectangle control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RotateRectangle_MouseLeave(Object sender, MouseEventArgs e)
        {
            if (sender is Rectangle)
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Occurs when the MouseEneter Rectangle control
        /// </summary>
        /// <param name="sender">object that triggered the event</param>
        /// <param name="e">event arguments</param>
        private void RotateRectangle_MouseEnter(Object sender, MouseEventArgs e)
        {
            if (sender is Rectangle)
            {
                Cursor = System.Windows.Input.Cursors.SizeAll;
            }
        }

        /// <summary>
        /// Adjust the size and position of the control according to the currently displayed image.
        /// </summary>
        public override void FitToImage()
        {
            // A laid-out parent canvas is required; with no canvas or a zero size, the geometry is
            // left unchanged.
            if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                // Canvas pixels divided by the scale give the image size in model units, and the
                // region becomes half of it, centered. For example, an 800 by 600 canvas at scale
                // 2 gives a 400 by 300 image, a 200 by 150 rectangle and a center of (200, 150).
                // Rotate is not changed.
                double imageWidth = ParentCanvas.ActualWidth / XScale;
                double imageHeight = ParentCanvas.ActualHeight / YScale;
                this.RectWidth = imageWidth / 2;
                this.RectHeight = imageHeight / 2;
                this.CenterX = imageWidth / 2;
                this.CenterY = imageHeight / 2;
            }
        }

        #region Dependency Property
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowDirectionProperty =
            DependencyProperty.Register("ShowDirection", typeof(bool),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(false,
                    new PropertyChangedCallback(ShowDirectionChanged)));
        /// <summary>
        /// This flag turns on the direction triangles, which show only together with ShowLine. A
        /// change redraws but does not raise DataChanged.
        /// </summary>
        public bool ShowDirection
        {
            get { return (bool)GetValue(ShowDirectionProperty); }
            set { SetValue(ShowDirectionProperty, value); }
        }
        private static void ShowDirectionChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.UpdateGeometry();
            }
        }

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShowLineProperty =
            DependencyProperty.Register("ShowLine", typeof(bool),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(false,
                    new PropertyChangedCallback(ShowLineChanged)));
        /// <summary>
        /// This is the master visibility switch: when it is false, the outline, corner handles,
        /// rotation handle and triangles all collapse, whatever ShowRotate and ShowDirection say.
        /// </summary>
        public bool ShowLine
        {
            get { return (bool)GetValue(ShowLineProperty); }
            set { SetValue(ShowLineProperty, value); }
        }
        private static void ShowLineChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.UpdateGeometry();
            }
        }


        /// <summary>
        /// Unlike the other two visibility flags, ShowRotate is reported through DataChanged before
        /// the redraw.
        /// </summary>
        public static readonly DependencyProperty ShowRotateProperty =
            DependencyProperty.Register("ShowRotate", typeof(bool),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(false,
                    new PropertyChangedCallback(ShowRotateChanged)));
        public bool ShowRotate
        {
            get { return (bool)GetValue(ShowRotateProperty); }
            set { SetValue(ShowRotateProperty, value); }
        }
        private static void ShowRotateChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.DataChanged?.Invoke("ShowRotate", e.NewValue);
                c.UpdateGeometry();
            }
        }

        /// <summary>
        /// CenterX and CenterY are the rectangle center in model units. OnMouseMove, ResizeCorner,
        /// Init and FitToImage all change them through these wrappers, so every step is reported
        /// and redrawn.
        /// </summary>
        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register("CenterX", typeof(double),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(0.0,
                    new PropertyChangedCallback(CenterXChanged)));
        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }
        private static void CenterXChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                // The listener gets the property name and the boxed new value before
                // UpdateGeometry moves the shapes; with no listener attached, only the redraw
                // happens.
                c.DataChanged?.Invoke("CenterX", e.NewValue);
                c.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty CenterYProperty =
            DependencyProperty.Register("CenterY", typeof(double),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(0.0,
                    new PropertyChangedCallback(CenterYChanged)));
        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }
        private static void CenterYChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.DataChanged?.Invoke("CenterY", e.NewValue);
                c.UpdateGeometry();
            }
        }

        /// <summary>
        /// The default of 0.0 is not a value the setter would accept, so the width stays zero until
        /// a positive value is assigned.
        /// </summary>
        public static readonly DependencyProperty RectWidthProperty =
          DependencyProperty.Register("RectWidth", typeof(double),
              typeof(RectangleCenterRotateControl), new PropertyMetadata(0.0,
                  new PropertyChangedCallback(RectWidthChanged)));
        public double RectWidth
        {
            get { return (double)GetValue(RectWidthProperty); }
            set 
            {
                // Zero, negative and NaN values are ignored without notice through this wrapper; a
                // direct SetValue on RectWidthProperty is not checked.
                if(value > 0)
                {
                    SetValue(RectWidthProperty, value); 
                }
            }
        }
        private static void RectWidthChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.DataChanged?.Invoke("RectWidth", e.NewValue);
                c.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty RectHeightProperty =
            DependencyProperty.Register("RectHeight", typeof(double),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(0.0,
                    new PropertyChangedCallback(RectHeightChanged)));
        public double RectHeight
        {
            get { return (double)GetValue(RectHeightProperty); }
            set
            {
                // The same rule applies as for RectWidth: only positive heights pass, and anything
                // else leaves the current height unchanged.
                if (value > 0)
                {
                    SetValue(RectHeightProperty, value);
                }
            }
        }
        private static void RectHeightChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.DataChanged?.Invoke("RectHeight", e.NewValue);
                c.UpdateGeometry();
            }
        }

        /// <summary>
        /// Rotation is in degrees, clockwise on the y-down canvas, and is applied through a
        /// RotateTransform to every shape. No range is enforced: values from the rotate drag lie
        /// between -180 and 180, while Init and other callers can set any angle.
        /// </summary>
        public static readonly DependencyProperty RotateProperty =
            DependencyProperty.Register("Rotate", typeof(double),
                typeof(RectangleCenterRotateControl), new PropertyMetadata(0.0,
                    new PropertyChangedCallback(RotateChanged)));
        public double Rotate
        {
            get { return (double)GetValue(RotateProperty); }
            set { SetValue(RotateProperty, value); }
        }
        private static void RotateChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RectangleCenterRotateControl c = d as RectangleCenterRotateControl;
            if (c != null)
            {
                c.DataChanged?.Invoke("Rotate", e.NewValue);
                c.UpdateGeometry();
            }
        }
        #endregion Dependency Property
    }
}
