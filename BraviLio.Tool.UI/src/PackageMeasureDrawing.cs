/*
 * Lets the user drag out a region of interest (ROI) and a safe region over an image and keeps both
 * as BasaltRectangle values in image pixels. The mouse handlers draw in control pixels with
 * scaling turned off. FinishDrawROI and FinishDrawSafeRegion convert the drawn shapes to image
 * pixels using DImageWidth and DImageHeight, and ReDraw and the Add overloads map those values
 * back onto the control's current size. AdjustLength is the single proportional mapping used in
 * both directions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Core;

namespace BraviLio.Tool.UI
{
    public class PackageMeasureDrawing : DrawingControl
    {
        public bool isColor { get; set; } = true;
        private System.Windows.Point _roiStartPoint;
        private System.Windows.Point _safeStartPoint;
        private bool _isMouseDown = false;
        private double _roiTop;
        private double _roiLeft;
        private double _safeTop;
        private double _safeLeft;
        private bool _isFinish = false;
        private List<Polygon> ResPolygons;

        public bool IsAbleToDrawROI { get; set; }
        public bool IsAbleToDrawSafeRegion { get; set; }
        /// <summary>
        /// Image-pixel rectangles; both start null, and ReDraw ignores them until a Finish method
        /// or the caller supplies one with positive width.
        /// </summary>
        public BasaltRectangle ROIRectangle { get; set; }
        public BasaltRectangle SafeRectangle { get; set; }

        /// <summary>
        /// ImageWidth and ImageHeight are read only by GetPolygon; rectangle conversions use
        /// DImageWidth and DImageHeight, and while either of those is zero the Add methods draw
        /// nothing.
        /// </summary>
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }
        public double DImageWidth { get; set; }
    	public double DImageHeight { get; set; }

        private Canvas _canvas = new Canvas();
        /// <summary>
        /// Shapes on screen, in control pixels; only _roiRec starts on the canvas, while _safeRec
        /// is added on its first drag or AddSafeRectangle.
        /// </summary>
        private System.Windows.Shapes.Rectangle _roiRec = new System.Windows.Shapes.Rectangle();
        private System.Windows.Shapes.Rectangle _safeRec = new System.Windows.Shapes.Rectangle();
        /// <summary>
        /// A Transparent background, unlike a null one, lets empty areas of the canvas receive
        /// mouse events.
        /// </summary>
        public PackageMeasureDrawing()
        {
            Content = _canvas;
            _canvas.Children.Add(_roiRec);
            _canvas.Background = System.Windows.Media.Brushes.Transparent;
            _canvas.MouseDown += Canvas_MouseDown;
            _canvas.MouseMove += Canvas_MouseMove;
            _canvas.MouseUp += Canvas_MouseUp;
            _roiRec.StrokeThickness = 2;
            _safeRec.StrokeThickness = 2;
            ResPolygons = new List<Polygon>();
        }

        private void ClearResPolygons()
        {
            foreach (var item in ResPolygons)
            {
                if (_canvas.Children.Contains(item))
                {
                    _canvas.Children.Remove(item);
                }
            }
            ResPolygons.Clear();
        }

        /// <summary>
        /// Ends the drag but reports nothing; a Finish method must be called to store the result.
        /// </summary>
        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsAbleToDrawROI && !IsAbleToDrawSafeRegion) return;
            _isMouseDown = false;
            e.Handled = true;
        }

        /// <summary>
        /// A Rect built from two points normalises the corners, so dragging in any direction gives
        /// a positive size; passing false to ReDrewRectangle keeps these control-pixel values
        /// unscaled.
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
                        // Yellow marks an unfinished ROI and blue an unfinished safe region; the
                        // Add and Finish methods set them green.
                        ReDrewRectangle(rect, _roiRec, System.Windows.Media.Brushes.Yellow, false);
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

                        ReDrewRectangle(rect, _safeRec, System.Windows.Media.Brushes.Blue, false);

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
        /// ROI mode wins when both flags are set; Handled stops the press from reaching parent
        /// elements.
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

        public void UpdateRectangles()
        {
        }

        /// <summary>
        /// Maps four image-space corners to control pixels using ImageWidth and ImageHeight: with a
        /// 2000x1000 image in a 400x200 control, corner (1000, 500) becomes (200, 100). The array
        /// needs at least four points, and any extra points are ignored. The polygon is returned to
        /// the caller, not placed on the canvas.
        /// </summary>
        public Polygon GetPolygon(Point2d[] rectangle)
        {
            Polygon polygon = new Polygon
            {
                Stroke = System.Windows.Media.Brushes.Green,
                StrokeThickness = 1
            };
            polygon.Points.Add(new System.Windows.Point(AdjustLength(rectangle[0].X, ImageWidth, ActualWidth),
                AdjustLength(rectangle[0].Y, ImageHeight, ActualHeight)));
            polygon.Points.Add(new System.Windows.Point(AdjustLength(rectangle[1].X, ImageWidth, ActualWidth),
                AdjustLength(rectangle[1].Y, ImageHeight, ActualHeight)));
            polygon.Points.Add(new System.Windows.Point(AdjustLength(rectangle[2].X, ImageWidth, ActualWidth),
                AdjustLength(rectangle[2].Y, ImageHeight, ActualHeight)));
            polygon.Points.Add(new System.Windows.Point(AdjustLength(rectangle[3].X, ImageWidth, ActualWidth),
                AdjustLength(rectangle[3].Y, ImageHeight, ActualHeight)));
            return polygon;
        }

        /// <summary>
        /// Maps the stored rectangles onto the current control size. An untouched WPF shape has a
        /// NaN Width, which fails &gt; 0, and the Add methods check the stored width again.
        /// </summary>
        public override void ReDraw()
        {
            UpdateRectangles();
            if (_roiRec != null && ROIRectangle != null && ActualWidth > 0)
            {
                if (_roiRec.Width > 0 || ROIRectangle.Width > 0)
                {
                    AddROIRectangle();
                }
            }
            if (_safeRec != null && SafeRectangle != null && ActualWidth > 0)
            {
                if (_safeRec.Width > 0 || SafeRectangle.Width > 0)
                {
                    AddSafeRectangle();
                }
            }
        }

        /// <summary>
        /// The null-conditional test is false both for a null SafeRectangle and for zero width.
        /// </summary>
        public void AddSafeRectangle()
        {
            if (SafeRectangle?.Width > 0)
            {
                AddSafeRectangle(SafeRectangle.Width, SafeRectangle.Height, SafeRectangle.X, SafeRectangle.Y);
            }
        }

        /// <summary>
        /// Width and Height of the WPF shape are read as image pixels and scaled; an unset Width is
        /// NaN and fails the &gt; 0 test.
        /// </summary>
        public void AddSafeRectangle(System.Windows.Shapes.Rectangle rectangle, double left, double top)
        {
            if (rectangle.Width > 0)
            {
                AddSafeRectangle(rectangle.Width, rectangle.Height, left, top);
            }
        }

        /// <summary>
        /// Left and top are scaled here, and width and height inside ReDrewRectangle with flag
        /// true: with DImageWidth 4000 and ActualWidth 800, left 1000 becomes 200 and width 500
        /// becomes 100.
        /// </summary>
        public void AddSafeRectangle(double width, double height, double left, double top)
        {

            if (_safeRec != null && DImageHeight != 0 && DImageWidth != 0)
            {
                _safeLeft = AdjustLength(left, DImageWidth, ActualWidth, true);
                _safeTop = AdjustLength(top, DImageHeight, ActualHeight, true);
                _safeRec = ReDrewRectangle(width, height, _safeLeft, _safeTop, _safeRec, System.Windows.Media.Brushes.Green, true);
                _isFinish = true;
                // Removing and then re-adding puts the safe shape last in Children, so it is drawn
                // above the ROI shape.
                if(_canvas.Children.Contains(_safeRec))
                {
                    _canvas.Children.Remove(_safeRec);
                }
                _canvas.Children.Add(_safeRec);
            }
        }

        public void AddROIRectangle()
        {
            if (ROIRectangle?.Width > 0)
            {
                AddROIRectangle(ROIRectangle.Width, ROIRectangle.Height, ROIRectangle.X, ROIRectangle.Y);
            }
        }

        public void AddROIRectangle(System.Windows.Shapes.Rectangle rectangle, double left, double top)
        {
            if (rectangle.Width > 0)
            {
                AddROIRectangle(rectangle.Width, rectangle.Height, left, top);
            }
        }

        /// <summary>
        /// Proportional mapping res / x * y, and with flag false the value passes through
        /// unchanged; swapping x and y reverses the direction, as the Finish methods do.
        /// </summary>
        private double AdjustLength(double res, double x, double y, bool flag = true)
        {
            if (flag)
                return (res / x) * y;
            else
            {
                return res;
            }
        }

        public void AddROIRectangle(double width, double height, double left, double top)
        {
            if (_roiRec != null && DImageHeight != 0 && DImageWidth != 0)
            {
                _roiLeft = AdjustLength(left, DImageWidth, ActualWidth, true);
                _roiTop = AdjustLength(top, DImageHeight, ActualHeight, true);
                // Unlike the safe region, the ROI shape keeps its existing place in Children.
                _roiRec = ReDrewRectangle(width, height, _roiLeft, _roiTop, _roiRec, System.Windows.Media.Brushes.Green, true);
                _isFinish = true;
                if (!_canvas.Children.Contains(_roiRec))
                {
                    _canvas.Children.Add(_roiRec);
                }
            }
        }
			
        private System.Windows.Shapes.Rectangle ReDrewRectangle(Rect rect, System.Windows.Shapes.Rectangle rec, Brush stroke, bool flag = true)
        {

            return ReDrewRectangle(rect.Width, rect.Height, rect.Left, rect.Top, rec, stroke, flag);
        }

        /// <summary>
        /// Only width and height are scaled when flag is true; left and top go into the Margin as
        /// given, so callers must already pass them in control pixels.
        /// </summary>
        private System.Windows.Shapes.Rectangle ReDrewRectangle(double width, double height, double left, double top, System.Windows.Shapes.Rectangle rec, Brush stroke, bool flag = true)
        {
            rec.Stroke = stroke;
            rec.Width = AdjustLength(width, DImageWidth, ActualWidth, flag);
            rec.Height = AdjustLength(height, DImageHeight, ActualHeight, flag);
            rec.Margin = new Thickness(left, top, 0, 0);
            return rec;
        }

        /// <summary>
        /// Control-to-image conversion rounded to whole pixels: with ActualWidth 800 and
        /// DImageWidth 4000, a 100-pixel-wide shape at left 200 becomes width 500 and X 1000.
        /// ROIRectangle is created on first use, which lets ReDraw restore it later.
        /// </summary>
        public void FinishDrawROI()
        {
            if (ROIRectangle == null)
            {
                ROIRectangle = new BasaltRectangle();
            }
            if (_roiRec != null)
            {
                ROIRectangle.Width = Math.Round(AdjustLength(_roiRec.Width, ActualWidth, DImageWidth), 0);
                ROIRectangle.Height = Math.Round(AdjustLength(_roiRec.Height, ActualHeight, DImageHeight), 0);
                ROIRectangle.X = Math.Round(AdjustLength(_roiLeft, ActualWidth, DImageWidth), 0);
                ROIRectangle.Y = Math.Round(AdjustLength(_roiTop, ActualHeight, DImageHeight), 0);
                _roiRec.Stroke = System.Windows.Media.Brushes.Green;
                _isFinish = true;
            }
        }

        /// <summary>
        /// Same conversion for the safe region, creating SafeRectangle on first use.
        /// </summary>
        public void FinishDrawSafeRegion()
        {
            if (SafeRectangle == null)
            {
                SafeRectangle = new BasaltRectangle();
            }
            if (_safeRec != null)
            {
                SafeRectangle.Width = Math.Round(AdjustLength(_safeRec.Width, ActualWidth, DImageWidth), 0);
                SafeRectangle.Height = Math.Round(AdjustLength(_safeRec.Height , ActualHeight , DImageHeight), 0);
                SafeRectangle.X = Math.Round(AdjustLength(_safeLeft , ActualWidth , DImageWidth ), 0);
                SafeRectangle.Y = Math.Round(AdjustLength(_safeTop , ActualHeight , DImageHeight ), 0);
                _safeRec.Stroke = System.Windows.Media.Brushes.Green;
                _isFinish = true;
            }
        }
    }
}
