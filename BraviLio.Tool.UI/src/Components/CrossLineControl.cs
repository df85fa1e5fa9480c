/*
 * Draws a draggable cross marker on its own canvas at a point kept in model units (X, Y). Any
 * change to X, Y or ShowLine goes through a property-changed callback that first reports the
 * property name and new value through DataChanged and then rebuilds the marker via UpdateGeometry.
 * UpdateGeometry places the marker by multiplying the model point by XScale and YScale. A drag
 * starts when the left button goes down on the marker, moves the point by each mouse delta divided
 * by the scale, and ends on left button up anywhere on the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF;
using System.Windows;
using System.Windows.Media.Effects;

namespace BraviLio.Tool.UI.Components
{
    public class CrossLineControl : DragControl
    {

        #region 属性

        #region 定义属性

        /// <summary>
        /// Registered under the name ShowLine, the same name as the CLR wrapper below; the default
        /// is false, but the constructor sets it to true.
        /// </summary>
        public static readonly DependencyProperty ShowSegmentProperty =
                    DependencyProperty.Register("ShowLine", typeof(bool), typeof(CrossLineControl),
                    new PropertyMetadata( false, ShowSegmentChanged));
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(CrossLineControl), new PropertyMetadata((double)0, XChanged));
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(CrossLineControl), new PropertyMetadata((double)0, YChanged));

        #endregion 定义属性

        #region 设置属性的值


        public bool ShowLine
        {
            get
            {
                return (bool)GetValue(ShowSegmentProperty);
            }
            set
            {
                SetValue(ShowSegmentProperty, value);
            }
        }

        /// <summary>
        /// Listeners on DataChanged are told first and the marker is redrawn after, so they see the
        /// new value before the cross moves.
        /// </summary>
        private static void ShowSegmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as CrossLineControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(ShowLine), e.NewValue);
                con.UpdateGeometry();
            }
        }

        public double X
        {
            get
            {
                return (double)GetValue(XProperty);
            }
            set
            {
                SetValue(XProperty, value);
            }
        }

        private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as CrossLineControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(X), e.NewValue);
                con.UpdateGeometry();
            }
        }

        public double Y
        {
            get
            {
                return (double)GetValue(YProperty);
            }
            set
            {
                SetValue(YProperty, value);
            }
        }

        private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var con = d as CrossLineControl;
            if (con != null)
            {
                con.DataChanged?.Invoke(nameof(Y), e.NewValue);
                con.UpdateGeometry();
            }
        }
        #endregion 设置属性的值
        #endregion 属性

        /// <summary>
        /// Null until something assigns it; receives the property name from nameof and the boxed
        /// new value, for example ("X", 12.5).
        /// </summary>
        public Action<string, object> DataChanged;

        #region 变量

        /// <summary>
        /// Hosts the marker and is set as the control's Content in the constructor.
        /// </summary>
        public Canvas _Canvas;
        /// <summary>
        /// The only marker shape, created once and reused; each redraw removes it and adds it back
        /// instead of making a new one.
        /// </summary>
        private CrossLineSegment Anchor = new CrossLineSegment();

        /// <summary>
        /// True from a left press on the marker until left button up on this control; OnMouseMove
        /// drags only while it is set.
        /// </summary>
        private bool IsAnchorMouseDown = false;

        #endregion 变量

        public CrossLineControl()
        {

            _Canvas = new Canvas();
            Content = _Canvas;

            // Changing ShowLine from its false default makes ShowSegmentChanged fire, so a first
            // redraw is already attempted during construction.
            this.ShowLine = true;

            Anchor.MouseEnter += new MouseEventHandler(this.Point_MouseEnter);
            Anchor.MouseLeave += new MouseEventHandler(this.Point_MouseLeave);
            Anchor.MouseLeftButtonDown += new MouseButtonEventHandler(this.Anchor_MouseLeftButtonDown);
        }


        public void Init(double x, double y)
        {

            // X and Y are set one after the other, so each raises its own DataChanged call and
            // redraw.
            this.X = x;
            this.Y = y;
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {

            if (IsAnchorMouseDown)
            {
                // Example: with XScale 2, a mouse move of 10 pixels to the right adds 5 to X;
                // CurrentPoint then takes the new position so the next event measures only the
                // fresh delta.
                var position = e.GetPosition(ParentCanvas);
                double offsetx = ((position.X - CurrentPoint.X)) / XScale;
                double offsety = ((position.Y - CurrentPoint.Y)) / YScale;
                X += offsetx;
                Y += offsety;
                CurrentPoint = position;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // The drag flag is cleared for a release anywhere on the control, not only on the
            // marker.
            IsAnchorMouseDown = false;


            base.OnMouseLeftButtonUp(e);
        }

        public override void UpdateGeometry()
        {
            // With no parent canvas nothing is redrawn and the marker keeps its last position.
            if (!EnsureParentCanvas())
            {
                return;
            }
            // Removing the marker before UpdateAnchor adds it again stops it being added twice,
            // which WPF rejects for an element that already has a parent.
            Clear();

            UpdateAnchor();
        }

        internal void Clear()
        {

            if (_Canvas.Children.Contains(Anchor))
            {
                _Canvas.Children.Remove(Anchor);
            }
        }

        private void UpdateAnchor()
        {

            // Converts model units to canvas pixels: X 50 with XScale 2 places the cross at 100.
            Anchor.X = X * XScale;
            Anchor.Y = Y * YScale;
            Anchor.Stroke = DefaultColors.StartPoint;
            // Hiding uses a thickness of 0, so the marker still stays in the canvas.
            if (ShowLine)
            {
                Anchor.StrokeThickness = 1;
            }
            else
            {
                Anchor.StrokeThickness = 0;
            }
            // The tooltip shows the model coordinates, not the scaled canvas ones.
            Anchor.ToolTip = $"Anchor:({Utility.Format(X, "0.####")},{Utility.Format(Y, "0.####")})";
            _Canvas.Children.Add(Anchor);

        }

        public override void FitToImage()
        {
            // Needs a laid-out parent canvas; before layout ActualWidth and ActualHeight are 0 and
            // the point is left unchanged.
            if (this.ParentCanvas != null && this.ParentCanvas.ActualWidth > 0 &&
               this.ParentCanvas.ActualHeight > 0)
            {
                // Centers the marker: a canvas 800 pixels wide with XScale 2 gives ox 400 and X
                // 200, which is drawn back at 400, the middle.
                var ox = this.ParentCanvas.ActualWidth / XScale;
                var oy = this.ParentCanvas.ActualHeight / YScale;
                X = ox / 2;
                Y = oy / 2;

            }
        }

        private void Anchor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on the cross marker starts a drag.
            if (sender is CrossLineSegment)
            {
                IsAnchorMouseDown = true;
            }
        }

        private void Point_MouseLeave(object sender, MouseEventArgs e)
        {

            CrossLineSegment segment = sender as CrossLineSegment;
            if (segment != null)
            {
                segment.StrokeThickness = 1;
                this.Cursor = Cursors.Arrow;
            }
        }

        private void Point_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover feedback thickens the cross and shows a move cursor; Point_MouseLeave sets
            // thickness 1 and the arrow cursor again.
            CrossLineSegment segment = sender as CrossLineSegment;
            if (segment != null)
            {
                segment.StrokeThickness = 2;
                this.Cursor = Cursors.ScrollAll;
            }
        }

    }
}
