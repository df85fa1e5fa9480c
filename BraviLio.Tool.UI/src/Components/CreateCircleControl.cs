/*
 * Draws a circle on an inner canvas from the CenterX, CenterY and Radius dependency properties,
 * which are in image units and are multiplied by XScale and YScale to get canvas pixels. Every
 * property change invokes DataChanged with the property name and new value, then calls
 * UpdateGeometry, which removes the path and handle and redraws them through UpdateResult.
 * Pressing the left button on the circle path or on the small handle ellipse sets a flag.
 * OnMouseMove then turns pointer movement in ParentCanvas into changes of the center or radius,
 * which pass back through the same callbacks. Releasing the button clears both flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components;

public class CreateCircleControl : DragControl
{
    /// <summary>
    /// Holds the circle path and the handle ellipse, and is the control's whole content.
    /// </summary>
    private Canvas _Canvas;
    /// <summary>
    /// Invoked from every property-changed callback with the property's name and its new value,
    /// including changes made while dragging.
    /// </summary>
    public Action<string, object> DataChanged;
    /// <summary>
    /// ShowOutCircle defaults to false, so setting it to true fires ShowOutCircleChanged and
    /// attempts a first draw. The handlers are attached once to the two shapes that live as long as
    /// the control, so redraws never duplicate them.
    /// </summary>
    public CreateCircleControl()
    {
        _Canvas = new Canvas();
        Content = _Canvas;

        ShowOutCircle = true;
        ResultPath.MouseEnter += ResultPath_MouseEnter;
        ResultPath.MouseLeave += ResultPath_MouseLeave;
        ResultPath.MouseLeftButtonDown += ResultPath_MouseLeftButtonDown;

        ResultEllipse.MouseEnter += ResultEllipse_MouseEnter;
        ResultEllipse.MouseLeave += ResultEllipse_MouseLeave;
        ResultEllipse.MouseLeftButtonDown += ResultEllipse_MouseLeftButtonDown;
    }

    /// <summary>
    /// Each assignment raises its own callback, so one call can report and redraw up to six times.
    /// brush is a color string for ColorConverter, such as "#FF00FF00", and dc is a dash list for
    /// DoubleCollection.Parse, such as "2 2". When they are null, the line is red and the dash
    /// array is a single 0.
    /// </summary>
    public void Init(double centerX, double centerY, double radius, int thickness, string brush, string dc)
    {
        CenterX = centerX;
        CenterY = centerY;
        Radius = radius;
        LineThickness = thickness;

        if (brush != null)
        {
            LineBrush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(brush));
        }
        else
        {
            LineBrush = Brushes.Red;
        }

        if (dc != null)
        {
            LineStyle = DoubleCollection.Parse(dc);
        }
        else
        {
            DoubleCollection dcc = new DoubleCollection();
            dcc.Add(0);
            LineStyle = dcc;
        }
    }


    #region Dependency Propertys

    /// <summary>
    /// When this is false, the circle's stroke thickness is 0 and the handle is sized 0 by 0.
    /// </summary>
    public static readonly DependencyProperty ShowOutCircleProperty = DependencyProperty.Register("ShowOutCircle", typeof(bool), typeof(CreateCircleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowOutCircleChanged)));

    public bool ShowOutCircle
    {
        get { return (bool)GetValue(ShowOutCircleProperty); }
        set { SetValue(ShowOutCircleProperty, value); }
    }

    private static void ShowOutCircleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("ShowOutCircle", e.NewValue);
            cc.UpdateGeometry();
        }
    }

    public static readonly DependencyProperty CenterXProperty =
        DependencyProperty.Register("CenterX", typeof(double), typeof(CreateCircleControl), new PropertyMetadata(0.0, CenterXChanged));

    /// <summary>
    /// 中心 X坐标
    /// </summary>
    public double CenterX
    {
        get { return (double)GetValue(CenterXProperty); }
        set { SetValue(CenterXProperty, value); }
    }

    /// <summary>
    /// All callbacks follow this pattern: report the change first, then redraw. A drag step that
    /// changes both CenterX and CenterY therefore reports and redraws twice.
    /// </summary>
    private static void CenterXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("CenterX", e.NewValue);
            cc.UpdateGeometry();

        }
    }

    public static readonly DependencyProperty CenterYProperty =
       DependencyProperty.Register("CenterY", typeof(double), typeof(CreateCircleControl), new PropertyMetadata(0.0, CenterYChanged));

    /// <summary>
    /// 中心 Y坐标
    /// </summary>
    public double CenterY
    {
        get { return (double)GetValue(CenterYProperty); }
        set { SetValue(CenterYProperty, value); }
    }

    private static void CenterYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("CenterY", e.NewValue);
            cc.UpdateGeometry();
        }
    }

    public static readonly DependencyProperty RadiusProperty =
       DependencyProperty.Register("Radius", typeof(double), typeof(CreateCircleControl), new PropertyMetadata(0.0, RadiusChanged));

    /// <summary>
    /// 半径
    /// </summary>
    public double Radius
    {
        get { return (double)GetValue(RadiusProperty); }
        set { SetValue(RadiusProperty, value); }
    }

    /// <summary>
    /// Values set directly are not limited here; only the handle drag keeps the radius above 0.
    /// </summary>
    private static void RadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("Radius", e.NewValue);
            cc.UpdateGeometry();
        }
    }

    /// <summary>
    /// No default value is given, so this stays null until Init or a caller sets it.
    /// </summary>
    public static readonly DependencyProperty LineBrushProperty =
       DependencyProperty.Register("LineBrush", typeof(Brush), typeof(CreateCircleControl), new PropertyMetadata(LineBrushChanged));

    public Brush LineBrush
    {
        get { return (Brush)GetValue(LineBrushProperty); }
        set { SetValue(LineBrushProperty, value); }
    }

    private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("LineBrush", e.NewValue);
            cc.UpdateGeometry();
        }
    }

    public static readonly DependencyProperty LineThicknessProperty =
       DependencyProperty.Register("LineThickness", typeof(double), typeof(CreateCircleControl), new PropertyMetadata(0.0, LineThicknessChanged));

    /// <summary>
    /// 连接线粗细
    /// </summary>
    public double LineThickness
    {
        get { return (double)GetValue(LineThicknessProperty); }
        set { SetValue(LineThicknessProperty, value); }
    }

    private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("LineThickness", e.NewValue);
            cc.UpdateGeometry();
        }
    }

    public static readonly DependencyProperty LineStyleProperty =
      DependencyProperty.Register("LineStyle", typeof(DoubleCollection), typeof(CreateCircleControl), new PropertyMetadata(LineStyleChanged));
    public DoubleCollection LineStyle
    {
        get { return (DoubleCollection)GetValue(LineStyleProperty); }
        set { SetValue(LineStyleProperty, value); }
    }

    private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateCircleControl cc)
        {
            cc.DataChanged?.Invoke("LineStyle", e.NewValue);
            cc.UpdateGeometry();
        }
    }
    #endregion

    /// <summary>
    /// A snapshot of the center and radius, rebuilt from the properties before each draw; the
    /// drawing code reads from it.
    /// </summary>
    private Core.Circle2d ResultBasaltCircle = new Core.Circle2d();

    /// <summary>
    /// Set by pressing on the circle path; while it is set, mouse moves shift the center.
    /// </summary>
    bool IsCircleMouseDown;
    /// <summary>
    /// Set by pressing on the handle ellipse; while it is set, mouse moves change the radius.
    /// </summary>
    bool IsPointMouseDown;
    /// <summary>
    /// Works in ParentCanvas pixels: the pointer's change since CurrentPoint is divided by the
    /// scale to get a change in image units. For example, with XScale 2, moving 10 pixels right
    /// adds 5 to CenterX. CurrentPoint moves forward after each applied step, so the same movement
    /// is never counted twice.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (IsCircleMouseDown)
        {
            var p = e.GetPosition(ParentCanvas);

            var xOffset = (p.X - CurrentPoint.X) / XScale;
            var yOffset = (p.Y - CurrentPoint.Y) / YScale;
            CenterX += xOffset;
            CenterY += yOffset;

            CurrentPoint = p;
        }
        else if (IsPointMouseDown)
        {
            var p = e.GetPosition(ParentCanvas);

            // Only horizontal movement resizes the circle. For example, with Radius 20 and XScale
            // 0.5, moving the pointer 4 pixels left gives an offset of -8 and a radius of 12.
            var offset = (p.X - CurrentPoint.X) / XScale;
            var radius = Radius + offset;
            // A step that would bring the radius to 0 or below is dropped and CurrentPoint is left
            // unchanged, so the next move is measured from the last accepted point.
            if (radius <= 0)
            {
                return;
            }

            Radius = radius;

            CurrentPoint = p;
        }
    }
    /// <summary>
    /// Ends either drag, then lets the base handler run.
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        IsPointMouseDown = IsCircleMouseDown = false;
        base.OnMouseLeftButtonUp(e);
    }
    /// <summary>
    /// Redraws from scratch: both shapes are removed and then re-added with current values. Nothing
    /// happens while EnsureParentCanvas returns false.
    /// </summary>
    public override void UpdateGeometry()
    {
        if (!EnsureParentCanvas()) return;

        Clear();

        UpdateResult();
    }

    /// <summary>
    /// Centers the circle in the canvas's visible area in image units and sets the radius to half
    /// the smaller of the two center coordinates. For example, 800 by 600 pixels at scale 2 gives
    /// 400 by 300, a center of (200,150) and a radius of 75. Skipped while the canvas has no
    /// measured size.
    /// </summary>
    public override void FitToImage()
    {
        if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
        {
            var w = ParentCanvas.ActualWidth / XScale;
            var h = ParentCanvas.ActualHeight / YScale;

            CenterX = w / 2;
            CenterY = h / 2;

            Radius = CenterX < CenterY ? CenterX / 2 : CenterY / 2;

            UpdateResultBasaltCircle();
        }
    }
    /// <summary>
    /// Each shape is removed only if present, so repeated calls do no harm.
    /// </summary>
    internal void Clear()
    {
        if (_Canvas.Children.Contains(ResultPath))
        {
            _Canvas.Children.Remove(ResultPath);
        }

        if (_Canvas.Children.Contains(ResultEllipse))
        {
            _Canvas.Children.Remove(ResultEllipse);
        }
    }
    /// <summary>
    /// Created once and reused on every redraw, so the handlers attached in the constructor stay in
    /// effect.
    /// </summary>
    Path ResultPath = new Path();
    Ellipse ResultEllipse = new Ellipse();

    /// <summary>
    /// Copies a computed circle into the properties. Each assignment already redraws, and the final
    /// UpdateGeometry call draws once more.
    /// </summary>
    internal void UpdateResult(Core.Circle2d resultCircle)
    {
        CenterX = resultCircle.Center.X;
        CenterY = resultCircle.Center.Y;
        Radius = resultCircle.Radius;
        UpdateGeometry();
    }
    /// <summary>
    /// Builds the geometry in canvas pixels. Both radii use XScale, so the shape stays a circle
    /// even when the two scales differ. For example, center (100,50) and radius 20 at scales 2 and
    /// 3 give center (200,150) and radius 40.
    /// </summary>
    private void UpdateResult()
    {
        UpdateResultBasaltCircle();

        EllipseGeometry ellipseGeometry = new EllipseGeometry();
        ellipseGeometry.Center = new Point(ResultBasaltCircle.Center.X * XScale, ResultBasaltCircle.Center.Y * YScale);
        ellipseGeometry.RadiusX = ellipseGeometry.RadiusY = ResultBasaltCircle.Radius * XScale;
        ResultPath.Data = ellipseGeometry;
        ResultPath.Stroke = LineBrush;
        ResultPath.StrokeDashArray = LineStyle;
        if (ShowOutCircle)
        {
            ResultPath.StrokeThickness = LineThickness;
        }
        else
        {
            ResultPath.StrokeThickness = 0;
        }
        // The tooltip shows image-unit values with up to four decimals.
        ResultPath.ToolTip = $"ResultCircle:({BraviLio.Common.WPF.Utility.Format(ResultBasaltCircle.Center.X, "0.####")},{BraviLio.Common.WPF.Utility.Format(ResultBasaltCircle.Center.Y, "0.####")}),Radius:{BraviLio.Common.WPF.Utility.Format(ResultBasaltCircle.Radius, "0.####")}";

        if (!_Canvas.Children.Contains(ResultPath))
        {
            _Canvas.Children.Add(ResultPath);
        }

        UpdateResultEllipse();
    }
    private void ResultPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        IsCircleMouseDown = true;
    }

    /// <summary>
    /// The hand cursor shows that the circle can be dragged.
    /// </summary>
    private void ResultPath_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Path path)
        {
            Cursor = Cursors.Hand;
        }
    }

    private void ResultPath_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Path path)
        {
            Cursor = Cursors.Arrow;
        }
    }

    /// <summary>
    /// The handle's diameter is 2 × (LineThickness + 3); a thickness of 2 gives a 10 by 10 ellipse.
    /// Its left margin is width pixels left of the circle's rightmost point, so it spans 5 pixels
    /// on each side of that point horizontally. Its top margin is width pixels above the center's
    /// height, so it is centred on that point vertically as well.
    /// </summary>
    private void UpdateResultEllipse()
    {
        var width = LineThickness + 3;
        if (ShowOutCircle && LineThickness > 0)
        {
            ResultEllipse.Width = 2 * width;
            ResultEllipse.Height = 2 * width;
        }
        else
        {
            ResultEllipse.Width = 0;
            ResultEllipse.Height = 0;
        }

        ResultEllipse.Margin = new Thickness((CenterX + Radius) * XScale - width, CenterY * YScale - width, 0, 0);
        ResultEllipse.StrokeThickness = 1;
        ResultEllipse.Stroke = BraviLio.Common.WPF.DefaultColors.EllipseDefault;
        ResultEllipse.Fill = BraviLio.Common.WPF.DefaultColors.EllipseDefaultFill;
        if (!_Canvas.Children.Contains(ResultEllipse))
        {
            _Canvas.Children.Add(ResultEllipse);
        }
    }

    private void ResultEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        IsPointMouseDown = true;
    }

    private void ResultEllipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            Cursor = Cursors.Arrow;
            ellipse.StrokeThickness = LineThickness;
        }
    }

    /// <summary>
    /// While hovered, the handle's outline is one thicker than the line and the cursor is
    /// ScrollAll. Leaving sets the outline to LineThickness and the cursor back to Arrow.
    /// </summary>
    private void ResultEllipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            Cursor = Cursors.ScrollAll;
            ellipse.StrokeThickness = LineThickness + 1;
        }
    }

    /// <summary>
    /// A new Circle2d is created on each call instead of changing the existing one.
    /// </summary>
    private void UpdateResultBasaltCircle()
    {
        ResultBasaltCircle = new Core.Circle2d(new Core.Point2d(CenterX, CenterY), Radius);
    }
}
