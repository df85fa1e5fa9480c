/*
 * Lays a transparent canvas over an image view so the user can drag out a region of interest (ROI)
 * and a safe region, converting each between control pixels and image pixels. Mouse down records a
 * start point for the mode whose flag is set, with ROI winning when both are set. Mouse move
 * resizes the matching WPF Rectangle live in control pixels, and mouse up reports the result in
 * image pixels through DrawingFinishedCallback. FinishDrawROI and FinishDrawSafeRegion store the
 * drawn shape in image pixels, and ReDraw later maps those stored values onto the control's
 * current size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF.Core.Base;

namespace BraviLio.Tool.UI
{
    public class DrawingRectangle : DrawingControl
    {
        private System.Windows.Point _roiStartPoint;
        private System.Windows.Point _safeStartPoint;
        private bool _isMouseDown = false;
        /// <summary>
        /// ROI origin in image pixels, written by FinishDrawROI and read by ReDraw; SafeX and SafeY
        /// play the same part for the safe region.
        /// </summary>
        public double ROIX = 0;
        public double ROIY = 0;
        public double SafeX = 0;
        public double SafeY = 0;
        /// <summary>
        /// Left and top of the shapes on screen, in control pixels; kept beside the Margin so the
        /// Finish methods and the mouse-up callback can convert them back to image pixels.
        /// </summary>
        private double _roiTop;
        private double _roiLeft;
        private double _safeTop;
        private double _safeLeft;
        private bool _isFinish = false;
        /// <summary>
        /// Image size in pixels. Every conversion divides or multiplies by it, and while either
        /// dimension is zero the Add methods draw nothing.
        /// </summary>
        public double ImageWidth
        {
            get;
            set;
        }

        public double ImageHeight
        {
            get;
            set;
        }
        /// <summary>
        /// Receives left, top, width and height in image pixels, as unrounded floats, after each
        /// mouse-up in a drawing mode.
        /// </summary>
        public Action<float, float, float, float> DrawingFinishedCallback;

        #region MeasureROIProperty
        /// <summary>
        /// Starts null, so ReDraw restores no safe region until FinishDrawSafeRegion creates this
        /// holder.
        /// </summary>
        public Rectangle SafeRectangle { get; set; }
        public Rectangle DynamicRectangle { get; set; }
        /// <summary>
        /// Used only as an image-pixel size holder through Width and Height; a new Rectangle's
        /// Width is NaN, so ReDraw passes over it until FinishDrawROI sets a number.
        /// </summary>
        public Rectangle ROIRectangle { get; set; } = new Rectangle();
        private Canvas _canvas = new Canvas();
        /// <summary>
        /// The shapes actually shown; only _roiRec is put on the canvas by the constructor, while
        /// _safeRec joins it on its first drag or AddSafeRectangle.
        /// </summary>
        private Rectangle _roiRec = new Rectangle();
        private Rectangle _safeRec = new Rectangle();
        public bool IsAbleToDrawROI { get; set; }
        public bool IsAbleToDrawSafeRegion { get; set; }
        public Canvas Canvas => _canvas;
        #endregion

        /// <summary>
        /// A Transparent background, unlike a null one, lets empty areas of the canvas receive
        /// mouse events.
        /// </summary>
        public DrawingRectangle()
        {
            Content = _canvas;
            _canvas.Children.Add(_roiRec);
            _canvas.Background = System.Windows.Media.Brushes.Transparent;
            _canvas.MouseDown += Canvas_MouseDown;
            _canvas.MouseMove += Canvas_MouseMove;
            _canvas.MouseUp += Canvas_MouseUp;
            _roiRec.StrokeThickness = 2;
            _safeRec.StrokeThickness = 2;
        }

        /// <summary>
        /// Maps the stored image-space rectangles onto the current control size, for example after
        /// a resize. Either a shown shape or a stored size with positive width triggers it; because
        /// NaN &gt; 0 is false, shapes that were never sized are skipped.
        /// </summary>
        public override void ReDraw()
        {
            if (_roiRec != null && ROIRectangle != null && ActualWidth > 0)
            {
                if (_roiRec.Width > 0 || ROIRectangle.Width > 0)
                {
                    AddROIRectangle(ROIRectangle, ROIX, ROIY);
                }
            }
            if (_safeRec != null && SafeRectangle != null && ActualWidth > 0)
            {
                if (_safeRec.Width > 0 || SafeRectangle.Width > 0)
                {
                    AddSafeRectangle(SafeRectangle, SafeX, SafeY);
                }
            }
        }

        /// <summary>
        /// Image-to-control mapping is value / ImageWidth * ActualWidth: with a 2000-pixel-wide
        /// image in a 500-pixel-wide control, left 400 becomes 100 and width 800 becomes 200.
        /// </summary>
        private void AddROIRectangle(Rectangle rectangle, double left, double top)
        {
            if (_roiRec != null && ImageHeight != 0 && ImageWidth != 0)
            {
                _roiRec.Stroke = System.Windows.Media.Brushes.Green;

                _roiLeft = left / ImageWidth * ActualWidth;
                _roiTop = top / ImageHeight * ActualHeight;
                _roiRec.Width = (rectangle.Width / ImageWidth) * ActualWidth;
                _roiRec.Height = (rectangle.Height / ImageHeight) * ActualHeight;
                // The shape is placed through its Margin inside the canvas, and the same offsets
                // stay in _roiLeft and _roiTop for the reverse conversion.
                _roiRec.Margin = new Thickness(_roiLeft, _roiTop, 0, 0);
                _isFinish = true;
                // The Contains check puts the shape back after ClearDraw without adding it twice,
                // which would throw because an element can have only one parent.
                if (!_canvas.Children.Contains(_roiRec))
                {
                    _canvas.Children.Add(_roiRec);
                }
            }
        }
        /// <summary>
        /// Same mapping from plain image-pixel numbers; an int divided by the double ImageWidth is
        /// computed in floating point, so no integer truncation happens.
        /// </summary>
        public void AddROIRectangle(int width, int height, int left, int top)
        {
            if (_roiRec != null && ImageHeight != 0 && ImageWidth != 0)
            {
                _roiRec.Stroke = System.Windows.Media.Brushes.Green;

                _roiLeft = left / ImageWidth * ActualWidth;
                _roiTop = top / ImageHeight * ActualHeight;
                _roiRec.Width = (width / ImageWidth) * ActualWidth;
                _roiRec.Height = (height / ImageHeight) * ActualHeight;
                _roiRec.Margin = new Thickness(_roiLeft, _roiTop, 0, 0);
                _isFinish = true;
                if (!_canvas.Children.Contains(_roiRec))
                {
                    _canvas.Children.Add(_roiRec);
                }
            }
        }

        /// <summary>
        /// Safe-region counterpart; the stroke is set to green here, replacing the blue used while
        /// dragging.
        /// </summary>
        public void AddSafeRectangle(Rectangle rectangle, double left, double top)
        {
            if (_safeRec != null && ImageHeight != 0 && ImageWidth != 0)
            {
                _safeRec.Stroke = System.Windows.Media.Brushes.Green;

                _safeLeft = left / ImageWidth * ActualWidth;
                _safeTop = top / ImageHeight * ActualHeight;
                _safeRec.Width = (rectangle.Width / ImageWidth) * ActualWidth;
                _safeRec.Height = (rectangle.Height / ImageHeight) * ActualHeight;
                _safeRec.Margin = new Thickness(_safeLeft, _safeTop, 0, 0);
                _isFinish = true;
                if (!_canvas.Children.Contains(_safeRec))
                {
                    _canvas.Children.Add(_safeRec);
                }
            }
        }

        /// <summary>
        /// Control-to-image mapping, the inverse of AddROIRectangle, rounded to whole pixels: with
        /// ActualWidth 500 and ImageWidth 2000, a 200-pixel-wide shape at left 100 stores width 800
        /// and ROIX 400. ROIRectangle is created on demand so ReDraw can restore it later.
        /// </summary>
        public void FinishDrawROI()
        {
            if (ROIRectangle == null)
            {
                ROIRectangle = new Rectangle();
            }
            if (_roiRec != null)
            {
                ROIRectangle.Width = Math.Round(_roiRec.Width / ActualWidth * ImageWidth, 0);
                ROIRectangle.Height = Math.Round(_roiRec.Height / ActualHeight * ImageHeight, 0);
                ROIX = Math.Round(_roiLeft / ActualWidth * ImageWidth, 0);
                ROIY = Math.Round(_roiTop / ActualHeight * ImageHeight, 0);
                _roiRec.Stroke = System.Windows.Media.Brushes.Green;
                _isFinish = true;
            }
        }

        /// <summary>
        /// Same conversion for the safe region; creating SafeRectangle here is what lets ReDraw
        /// bring it back.
        /// </summary>
        public void FinishDrawSafeRegion()
        {
            if (SafeRectangle == null)
            {
                SafeRectangle = new Rectangle();
            }
            if (_safeRec != null)
            {
                SafeRectangle.Width = Math.Round(_safeRec.Width / ActualWidth * ImageWidth, 0);
                SafeRectangle.Height = Math.Round(_safeRec.Height / ActualHeight * ImageHeight, 0);
                SafeX = Math.Round(_safeLeft / ActualWidth * ImageWidth, 0);
                SafeY = Math.Round(_safeTop / ActualHeight * ImageHeight, 0);
                _safeRec.Stroke = System.Windows.Media.Brushes.Green;
                _isFinish = true;
            }
        }

        /// <summary>
        /// Removes every shape, including _roiRec, but keeps the stored image-space values; later
        /// Add or drag calls put the shapes back.
        /// </summary>
        public void ClearDraw()
        {
            _canvas.Children.Clear();
        }

        /// <summary>
        /// ROI mode takes precedence when both flags are set; Handled stops the press from bubbling
        /// to parent elements.
        /// </summary>
        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsAbleToDrawROI && !IsAbleToDrawSafeRegion) return;
            if (IsAbleToDrawROI)
            {
                _roiStartPoint = e.GetPosition(_canvas);
                _isMouseDown = true;
                e.Handled = true;
            }
            else if (IsAbleToDrawSafeRegion)
            {
                _safeStartPoint = e.GetPosition(_canvas);
                _isMouseDown = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A Rect built from two points normalises the corners, so dragging up or left still gives
        /// a positive size with Left and Top at the smaller coordinates; all values here are
        /// control pixels.
        /// </summary>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                if (IsAbleToDrawROI)
                {
                    var rect = new Rect(_roiStartPoint, e.GetPosition(_canvas));
                    if (_roiRec != null)
                    {
                        if (!_canvas.Children.Contains(_roiRec))
                        {
                            _canvas.Children.Add(_roiRec);
                        }
                        _roiRec.Width = rect.Width;
                        _roiRec.Height = rect.Height;
                        _roiRec.Margin = new Thickness(rect.Left, rect.Top, 0, 0);
                        // Yellow marks an unfinished ROI; the Add and Finish methods turn it
                        // green.
                        _roiRec.Stroke = System.Windows.Media.Brushes.Yellow;

                        _roiTop = rect.Top;
                        _roiLeft = rect.Left;
                        if (!_isFinish)
                        {
                            _isFinish = true;
                        }
                        e.Handled = true;
                    }
                }
                else if (IsAbleToDrawSafeRegion)
                {

                    var rect = new Rect(_safeStartPoint, e.GetPosition(_canvas));

                    if (_safeRec != null)
                    {
                        if (!_canvas.Children.Contains(_safeRec))
                        {
                            _canvas.Children.Add(_safeRec);
                        }
                        _safeRec.Width = rect.Width;
                        _safeRec.Height = rect.Height;
                        _safeRec.Margin = new Thickness(rect.Left, rect.Top, 0, 0);
                        _safeRec.Stroke = System.Windows.Media.Brushes.Blue;

                        _safeTop = rect.Top;
                        _safeLeft = rect.Left;
                        if (!_isFinish)
                        {
                            _isFinish = true;
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the active mode, ROI first, converted to image pixels but not rounded, unlike
        /// the Finish methods; stored fields such as ROIX are not changed here.
        /// </summary>
        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsAbleToDrawROI && !IsAbleToDrawSafeRegion) return;
            _isMouseDown = false;
            e.Handled = true;
            if (DrawingFinishedCallback != null)
            {
                float width = Convert.ToSingle((IsAbleToDrawROI ? _roiRec : _safeRec).Width / ActualWidth * ImageWidth);
                float height = Convert.ToSingle((IsAbleToDrawROI ? _roiRec : _safeRec).Height / ActualHeight * ImageHeight);
                float left = Convert.ToSingle((IsAbleToDrawROI ? _roiLeft : _safeLeft) / ActualWidth * ImageWidth);
                float top = Convert.ToSingle((IsAbleToDrawROI ? _roiTop : _safeTop) / ActualHeight * ImageHeight);
                DrawingFinishedCallback.Invoke(left, top, width, height);
            }
        }
    }
}
