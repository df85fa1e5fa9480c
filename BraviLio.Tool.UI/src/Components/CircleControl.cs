/*
 * Draws an editable circle over a parent canvas in a WPF drag control. It shows a blue ellipse and
 * a small red pivot handle on the circle's right edge. The center and radius live in the PointX,
 * PointY and Radius dependency properties, in image units. Each change to one of them invokes
 * DataChanged with the property name and new value, then calls UpdateGeometry, which scales those
 * values by XScale and YScale into canvas pixels. Dragging the body moves the center. Pressing the
 * pivot sets a PivotMove operation, so mouse moves resize the radius until the left button is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Core;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.Components
{
    public class CircleControl : DragControl
    {
        #region variable
        /// <summary>
        /// Canvas for circle control
        /// </summary>
        private Canvas _Canvas = null;
        /// <summary>
        /// Width of Pivot
        /// </summary>
        private const int PivotWidth = 8;
        /// <summary>
        /// Circle
        /// </summary>
        private Ellipse _Circle = new Ellipse();
        /// <summary>
        /// Pivot
        /// </summary>
        private Ellipse _pivot = new Ellipse();
        /// <summary>
        /// Invoked by the PointX, PointY and Radius change callbacks with the property name and the
        /// boxed new double, before the shapes are redrawn; during a drag it fires on each mouse
        /// move that changes a value.
        /// </summary>
        public Action<string, object> DataChanged = null;
        /// <summary>
        /// Current operation
        /// </summary>
        private En_Operation _Operation = En_Operation.OperationNone;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CircleControl()
        {
            //Circle
            _Circle.Stroke = Brushes.Blue;
            _Circle.StrokeThickness = 1;

            //Pivot            
            _pivot.Width = _pivot.Height = PivotWidth;
            _pivot.StrokeThickness = 4;
            _pivot.Stroke = Brushes.Red;

            //Event assignment
            _Circle.MouseEnter += Circle_MouseEnter;
            _Circle.MouseLeave += Circle_MouseLeave;
            _pivot.MouseEnter += Shape_MouseEnter;
            _pivot.MouseLeave += Shape_MouseLeave;
            _pivot.MouseDown += Pivot_MouseDown;

            // The control owns its own canvas as content; the circle and pivot are children of it
            // and are placed with Canvas.SetLeft and SetTop in scaled pixel coordinates.
            _Canvas = new Canvas();
            Content = _Canvas;

            //Set Default value for circle control
            ShowRegion = new Rect2d(0, 0, 1280, 960);
            // ShowCircle defaults to false, so setting it to true here fires ShowCircleChanged,
            // which also runs UpdateGeometry.
            ShowCircle = true;
            // UpdateGeometry returns without drawing whenever EnsureParentCanvas reports false, so
            // the shapes only appear once a later property change or call succeeds.
            UpdateGeometry();
        }

        /// <summary>
        /// Init circle control from circle
        /// </summary>
        /// <param name="circle">circle</param>
        public void Init(Circle2d circle)
        {
            // Each assignment fires its own change callback, so DataChanged and a redraw can run
            // up to three times, briefly pairing the new center with the old radius.
            PointX = circle.Center.X; PointY = circle.Center.Y;
            Radius = circle.Radius;
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="sender">Sender control</param>
        /// <param name="e">Event</param>
        private void Circle_MouseLeave(object sender, MouseEventArgs e)
        {
            _Circle.StrokeThickness = 1;
            // Restores the CircleBrush value, or blue when none is set, after the green hover
            // highlight.
            _Circle.Stroke = CircleBrush ?? Brushes.Blue;//Brush for Circle
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="sender">Mouse Sender</param>
        /// <param name="e">Mouse Event</param>
        private void Circle_MouseEnter(object sender, MouseEventArgs e)
        {
            _Circle.StrokeThickness = 2;
            _Circle.Stroke = Brushes.Green;
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="sender">Mouse Sender</param>
        /// <param name="e">Mouse Event</param>
        private void Pivot_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // PivotMove stays set until OnMouseLeftButtonUp clears it, and OnMouseMove tests it
            // before IsDragging, so resizing takes precedence over moving.
            _Operation = En_Operation.PivotMove;
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="e">Mouse Event</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (ParentCanvas != null)
            {
                if (_Operation == En_Operation.PivotMove)
                {
                    Cursor = Cursors.SizeAll;
                    var pos = e.GetPosition(ParentCanvas);

                    // Only horizontal motion resizes, converted to image units by XScale; moving
                    // 20 pixels right at XScale 2 adds 10 to the radius, and a result that would
                    // not stay positive clamps the radius to 0, which UpdateCircle then skips
                    // drawing.
                    var deltaX = Convert.ToSingle((pos.X - CurrentPoint.X) / XScale);
                    if (Radius + deltaX > 0)
                    {
                        Radius += deltaX;
                    }
                    else
                    {
                        Radius = 0;
                    }



                    // Storing the new position makes the next move compute a delta from here
                    // rather than from where the drag began.
                    CurrentPoint = pos;
                }
                else if (IsDragging)
                {
                    Cursor = Cursors.Hand;
                    var pos = e.GetPosition(ParentCanvas);
                    // Pixel deltas are divided by the scales; a move of (10, -4) pixels at scale 2
                    // shifts the center by (5, -2), and each of the two assignments triggers its
                    // own redraw.
                    var deltaX = (pos.X - CurrentPoint.X) / XScale;
                    var deltaY = (pos.Y - CurrentPoint.Y) / YScale;

                    this.PointX += deltaX;
                    this.PointY += deltaY;
                    CurrentPoint = pos;
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="e">Mouse Event</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Releasing the left button ends pivot resizing before the base handler runs.
            _Operation = En_Operation.OperationNone;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="sender">Mouse Sender</param>
        /// <param name="e">Mouse Event</param>
        private void Shape_MouseEnter(object sender, MouseEventArgs e)
        {
            _pivot.Stroke = Brushes.Green;
            Cursor = Cursors.SizeAll;
        }

        /// <summary>
        /// Mouse Callback
        /// </summary>
        /// <param name="sender">Mouse Sender</param>
        /// <param name="e">Mouse Event</param>
        private void Shape_MouseLeave(object sender, MouseEventArgs e)
        {
            // Marking the leave event handled stops it from routing further.
            e.Handled = true;
            _pivot.Stroke = Brushes.Red;
            Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// Fit the shap visualization to image.
        /// </summary>
        public override void FitToImage()
        {
            if (ParentCanvas != null)
            {
                // An unlaid-out canvas has no size to fit, so the values are left unchanged.
                if (ParentCanvas.ActualHeight <= 0 || ParentCanvas.ActualWidth <= 0)
                {
                    return;
                }

                // For an 800 by 600 canvas at scale 1, the center becomes (400, 300) and the
                // radius becomes 150, half the smaller center coordinate.
                PointX = ParentCanvas.ActualWidth / 2 / XScale;
                PointY = ParentCanvas.ActualHeight / 2 / YScale;
                Radius = (PointX > PointY) ? PointY / 2 : PointX / 2;
            }
        }

        /// <summary>
        /// Update control
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
                return;

            // Both shapes are removed and re-added on every update; if UpdateCircle returns early,
            // the circle stays off the canvas while the pivot is still added.
            Clear();

            UpdateCircle();
            UpdatePivot();
        }

        /// <summary>
        /// Clear circle and pivot
        /// </summary>
        public void Clear()
        {
            if (_Canvas.Children.Contains(_Circle))
                _Canvas.Children.Remove(_Circle);
            if (_Canvas.Children.Contains(_pivot))
                _Canvas.Children.Remove(_pivot);
        }

        /// <summary>
        /// Update circle
        /// </summary>
        public void UpdateCircle()
        {
            // double.Equals treats NaN as equal to NaN, so this catches an undefined center; a
            // zero or negative radius also leaves the circle undrawn.
            if (Radius <= 0 || PointX.Equals(double.NaN) || PointY.Equals(double.NaN))
                return;

            // Width and height are scaled separately, so unequal XScale and YScale draw an ellipse
            // on screen.
            _Circle.Width = 2 * Radius * XScale;
            _Circle.Height = 2 * Radius * YScale;
            if (ShowCircle)
                _Circle.StrokeThickness = 1;
            else
                _Circle.StrokeThickness = 0;
            // Left and top are the bounding box corner; for center (100, 50), radius 20 and scale
            // 1, that is left 80 and top 30.
            Canvas.SetLeft(_Circle, (PointX - Radius) * XScale);
            Canvas.SetTop(_Circle, (PointY - Radius) * YScale);
            ToolTipContent = $"Circle:({BraviLio.Common.WPF.Utility.Format(PointX, "0.####")},{BraviLio.Common.WPF.Utility.Format(PointY, "0.####")}) Radius:{BraviLio.Common.WPF.Utility.Format(Radius, "0.####")}";

            if (!_Canvas.Children.Contains(_Circle))
            {
                _Canvas.Children.Add(_Circle);
            }
        }

        /// <summary>
        /// Update pivot
        /// </summary>
        public void UpdatePivot()
        {
            // With ShowCircle false, both shapes stay on the canvas but get zero stroke, so they
            // are invisible.
            if (ShowCircle)
                _pivot.StrokeThickness = 4;
            else
                _pivot.StrokeThickness = 0;
            //Pivot position
            Canvas.SetLeft(_pivot, (PointX + Radius) * XScale - PivotWidth / 2);
            // The pivot is centered on the circle's rightmost point; PivotWidth / 2 is integer 4,
            // so for center (100, 50), radius 20 and scale 1 it sits at left 116 and top 46.
            Canvas.SetTop(_pivot, PointY * YScale - PivotWidth / 2);
            if (!_Canvas.Children.Contains(_pivot))
            {
                _Canvas.Children.Add(_pivot);
            }
        }

        #region properties
        public static readonly DependencyProperty CircleBrushProperty =
            DependencyProperty.Register("CircleBrush", typeof(Brush), typeof(CircleControl), new PropertyMetadata(CircleBrushChanged));

        public Brush CircleBrush
        {
            get { return (Brush)GetValue(CircleBrushProperty); }
            set { SetValue(CircleBrushProperty, value); }
        }
        private static void CircleBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CircleControl control)
            {
                // A new brush is applied directly without a redraw; hovering still overrides it
                // with green until the mouse leaves.
                control._Circle.Stroke = (Brush)e.NewValue;
            }
        }

        public static readonly DependencyProperty PointXProperty =
            DependencyProperty.Register("PointX", typeof(double), typeof(CircleControl), new PropertyMetadata((double)0, PointXChanged));
        public double PointX
        {
            get { return (double)GetValue(PointXProperty); }
            set { SetValue(PointXProperty, value); }
        }
        private static void PointXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CircleControl control)
            {
                // WPF invokes this only when the effective value changes, so assigning an equal
                // value neither notifies nor redraws.
                control.DataChanged?.Invoke("PointX", e.NewValue);
                control.UpdateGeometry();
            }
        }


        public static readonly DependencyProperty PointYProperty =
            DependencyProperty.Register("PointY", typeof(double), typeof(CircleControl), new PropertyMetadata((double)0, PointYChanged));
        public double PointY
        {
            get { return (double)GetValue(PointYProperty); }
            set { SetValue(PointYProperty, value); }
        }

        private static void PointYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CircleControl control)
            {
                // Same pattern as PointX: notify listeners first, then rebuild the shapes at the
                // new vertical position.
                control.DataChanged?.Invoke("PointY", e.NewValue);
                control.UpdateGeometry();
            }
        }

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(CircleControl), new PropertyMetadata((double)0, RadiusPropertyChanged));

        /// <summary>
        /// The Radius of circle.
        /// </summary>
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }
        private static void RadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CircleControl control)
            {
                // Called for every resize step during pivot dragging, including the clamp to 0.
                control.DataChanged?.Invoke("Radius", e.NewValue);
                control.UpdateGeometry();
            }
        }


        public static readonly DependencyProperty ShowCircleProperty =
            DependencyProperty.Register("ShowCircle", typeof(bool), typeof(CircleControl), new PropertyMetadata(false, ShowCircleChanged));

        /// <summary>
        /// Flog of show circle
        /// </summary>
        public bool ShowCircle
        {
            get { return (bool)GetValue(ShowCircleProperty); }
            set { SetValue(ShowCircleProperty, value); }
        }
        private static void ShowCircleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            if (d is CircleControl control)
            {
                // Visibility changes only redraw and are not reported through DataChanged.
                control.UpdateGeometry();
            }
        }
        #endregion
    }
}
