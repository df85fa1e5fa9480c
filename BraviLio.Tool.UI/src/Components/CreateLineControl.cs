/*
 * Draws an infinite straight line, given by an anchor point (X, Y) in image units and an angle in
 * degrees, as a segment clipped to ShowRegion on a private canvas, with a round handle on the
 * anchor. Every property change sends the property name and new value to DataChanged and then
 * rebuilds the drawing through UpdateGeometry, which removes the line and handle and adds them
 * again. Dragging the line moves the anchor. Dragging the handle sets Angle from the anchor toward
 * the mouse. Releasing the left button ends either drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using BraviLio.Core;
using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components;

public class CreateLineControl : DragControl
{
    public static readonly DependencyProperty ShowOutputLineProperty =
        DependencyProperty.Register(nameof(ShowOutputLine), typeof(bool), typeof(CreateLineControl),
            new PropertyMetadata(false, ShowOutputLineChanged));
    
    public static readonly DependencyProperty XProperty = 
        DependencyProperty.Register(nameof(X),typeof(double),typeof(CreateLineControl),
            new PropertyMetadata(0.0, XChanged));
    
    public static readonly DependencyProperty YProperty = 
        DependencyProperty.Register(nameof(Y),typeof(double),typeof(CreateLineControl),
            new PropertyMetadata(0.0, YChanged));

    public static readonly DependencyProperty AngleProperty =
        DependencyProperty.Register(nameof(Angle), typeof(double), typeof(CreateLineControl),
            new PropertyMetadata(0.0, AngleChanged));
        
    public static readonly DependencyProperty LineBrushProperty = 
        DependencyProperty.Register(nameof(LineBrush), typeof(Brush), typeof(CreateLineControl),
            new PropertyMetadata(LineBrushChanged));
        
    public static readonly DependencyProperty LineThicknessProperty = 
        DependencyProperty.Register(nameof(LineThickness), typeof(double), typeof(CreateLineControl),
            new PropertyMetadata(0.0, LineThicknessChanged));
        
    public static readonly DependencyProperty LineStyleProperty = 
        DependencyProperty.Register(nameof(LineStyle), typeof(DoubleCollection), typeof(CreateLineControl),
            new PropertyMetadata(LineStyleChanged));
    
    public bool ShowOutputLine
    {
        get => (bool)GetValue(ShowOutputLineProperty);
        set => SetValue(ShowOutputLineProperty, value);
    }
        
    /// <summary>
    /// Like every callback below, this runs only when the effective value really changes, so
    /// setting a property to its current value neither reports nor redraws.
    /// </summary>
    private static void ShowOutputLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(ShowOutputLine), e.NewValue);
            c.UpdateGeometry();
        }
    }
    
    /// <summary>
    /// X座標
    /// </summary>
    public double X
    {
        get => (double)GetValue(XProperty);
        set => SetValue(XProperty, value);
    }

    private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(X), e.NewValue);
            c.UpdateGeometry();
        }
    }
    
    /// <summary>
    /// Y座標
    /// </summary>
    public double Y
    {
        get => (double)GetValue(YProperty);
        set => SetValue(YProperty, value);
    }

    private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(Y), e.NewValue);
            c.UpdateGeometry();
        }
    }
    
    /// <summary>
    /// 角度
    /// </summary>
    public double Angle
    {
        get => (double)GetValue(AngleProperty);
        set => SetValue(AngleProperty, value);
    }

    private static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(Angle), e.NewValue);
            c.UpdateGeometry();
        }
    }
        
    public Brush LineBrush
    {
        get => (Brush)GetValue(LineBrushProperty);
        set => SetValue(LineBrushProperty, value);
    }
        
    private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(LineBrush), e.NewValue);
            c.UpdateGeometry();
        }
    }

    public double LineThickness
    {
        get => (double)GetValue(LineThicknessProperty);
        set => SetValue(LineThicknessProperty, value);
    }

    private static void LineThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(LineThickness), e.NewValue);
            c.UpdateGeometry();
        }
    }
        
    public DoubleCollection LineStyle
    {
        get => (DoubleCollection)GetValue(LineStyleProperty);
        set => SetValue(LineStyleProperty, value);
    }
        
    private static void LineStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CreateLineControl c)
        {
            c.DataChanged?.Invoke(nameof(LineStyle), e.NewValue);
            c.UpdateGeometry();
        }
    }
    
    /// <summary>
    /// Holds only this control's own shapes, so Clear can remove them without touching other
    /// children of ParentCanvas.
    /// </summary>
    private Canvas _Canvas;
    /// <summary>
    /// Receives the name of the changed property and its new value. It is null during construction,
    /// so the ShowOutputLine change made there is not reported.
    /// </summary>
    public Action<string, object> DataChanged;
    /// <summary>
    /// Mouse position at the moment the handle was pressed. It is set only on that press and is not
    /// updated while rotating.
    /// </summary>
    private Point CurrentMovePoint;
    private bool IsLineMouseDown;
    private bool IsPointMouseDown;
    /// <summary>
    /// Line model in image units rebuilt from X, Y and Angle. ResultLine is its on-screen segment
    /// in canvas units.
    /// </summary>
    private Line2d ResultBasaltLine = new();
    private Line ResultLine = new();
    public TextBlock LineTitle = new();
    private Ellipse ResultEllipse = new();

    public CreateLineControl()
    {
        _Canvas = new Canvas();
        Content = _Canvas;
        // Changes the default false to true, so the callback fires and tries a first redraw before
        // any handlers are attached.
        ShowOutputLine = true;
            
        // 线条
        ResultLine.MouseEnter += ResultLine_MouseEnter;
        ResultLine.MouseLeave += ResultLine_MouseLeave;
        ResultLine.MouseLeftButtonDown += ResultLine_MouseLeftButtonDown;

        //圆
        ResultEllipse.MouseEnter += ResultEllipse_MouseEnter;
        ResultEllipse.MouseLeave += ResultEllipse_MouseLeave;
        ResultEllipse.MouseLeftButtonDown += ResultEllipse_MouseLeftButtonDown;
    }
    
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(double x, double y, double angle, int thickness, string brush, string dc)
    {
        X = x;
        Y = y;
        Angle = angle;
        LineThickness = thickness;
        if (brush != null)
        {
            LineBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(brush));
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
            LineStyle = new DoubleCollection() { 0 };
        }
    }

    protected override void OnMouseMove(MouseEventArgs e) //鼠标移动
    {
        if (IsLineMouseDown)
        {
            Point p = e.GetPosition(ParentCanvas);
            // Mouse deltas are in canvas pixels and are divided by the scale to get image units.
            // For example, with XScale 2 a 10-pixel move adds 5 to X. Storing p makes the next
            // move measure only the new motion.
            double dx = (p.X - CurrentPoint.X) / XScale;
            double dy = (p.Y - CurrentPoint.Y) / YScale;
            X += dx;
            Y += dy;
            CurrentPoint = p;
        }
        else if (IsPointMouseDown)
        {
            Point p = e.GetPosition(ParentCanvas);
            // Skips only moves that land exactly on the press point, because CurrentMovePoint is
            // not refreshed during the drag.
            if (p.Equals(CurrentMovePoint))
            {
                return;
            }
            // The vector runs from the anchor, converted to canvas pixels, to the mouse. Atan2
            // gives -180 to 180 degrees with y growing downward. A mouse straight below the anchor
            // gives dx 0, dy > 0, so 90.
            double dx = p.X - X * XScale;
            double dy = p.Y - Y * YScale;
            double angle = Math.Atan2(dy, dx);
            Angle = Convert.ToSingle(angle * 180 / Math.PI);
        }
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)//鼠标左键抬起
    {
        // Both flags are cleared so that a release anywhere on the control ends either kind of
        // drag.
        IsPointMouseDown = IsLineMouseDown = false;
        base.OnMouseLeftButtonUp(e);
    }

    public override void UpdateGeometry() //更新几何
    {
        if (!EnsureParentCanvas())
        {
            return;
        }

        // Removing both shapes first means a line that no longer meets ShowRegion stays hidden,
        // because UpdateResult returns before adding them back.
        Clear();
        UpdateResult();
    }
    
    /// <summary>
    /// 适应image
    /// </summary>
    public override void FitToImage()
    {
        // Requires a laid-out canvas. The centre comes from its size in image units. A canvas 800
        // pixels wide with XScale 2 gives w 400 and X 200. Setting X and Y already triggers
        // redraws through their callbacks.
        if (ParentCanvas != null && ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
        {
            double w = ParentCanvas.ActualWidth / XScale;
            double h = ParentCanvas.ActualHeight / YScale;
            X = w / 2;
            Y = h / 2;
            UpdateResultBasaltLine();
        }
    }
    
    /// <summary>
    /// 更新结果基材线
    /// </summary>
    private void UpdateResultBasaltLine()
    {
        ResultBasaltLine = new Line2d()
        {
            Point = new Point2d()
            {
                X = X,
                Y = Y
            },
            Angle = Angle
        };
    }
    
    /// <summary>
    /// 清空画布内元素
    /// </summary>
    internal void Clear()
    {
        if (_Canvas.Children.Contains(ResultLine))
        {
            _Canvas.Children.Remove(ResultLine); 
        }
        if (_Canvas.Children.Contains(ResultEllipse))
        {
            _Canvas.Children.Remove(ResultEllipse);
        }
    }

    private void UpdateLineTitle()
    {
        Canvas.SetLeft(LineTitle, 100);
        Canvas.SetTop(LineTitle, 100);
        LineTitle.Text = "Line";
        LineTitle.Width = 100;
        LineTitle.Height = 30;
        LineTitle.Foreground = Brushes.Red;
        // Removing and adding again keeps the title present only once and puts it last, on top of
        // the other children.
        if (_Canvas.Children.Contains(LineTitle))
        {
            _Canvas.Children.Remove(LineTitle);
        }
        _Canvas.Children.Add(LineTitle);
    }

    /// <summary>
    /// The three assignments redraw only when a value changes, so the final UpdateGeometry makes
    /// sure there is a redraw even when the new line equals the current one.
    /// </summary>
    internal void UpdateResult(Line2d resultLine)
    {
        X = resultLine.Point.X;
        Y = resultLine.Point.Y;
        Angle = resultLine.Angle;
        UpdateGeometry();
    }

    private void UpdateResult()
    {
        UpdateResultBasaltLine();
        // The model line is refreshed first so the clip uses the current X, Y and Angle. With
        // fewer than two crossing points there is no segment, and nothing is added back.
        var list = Utility.GetIntersectLineRectangle(ResultBasaltLine, ShowRegion);
        if (list.Count < 2)
        {
            return;
        }

        // The 0.5 moves each end to the centre of its image pixel before scaling. With list[0].X =
        // 10 and XScale 2, X1 becomes 21.
        ResultLine.X1 = (list[0].X + 0.5) * XScale;
        ResultLine.Y1 = (list[0].Y + 0.5) * YScale;
        
        ResultLine.X2 = (list[1].X + 0.5) * XScale;
        ResultLine.Y2 = (list[1].Y + 0.5) * YScale;
        ResultLine.Stroke = LineBrush;
        ResultLine.StrokeDashArray = LineStyle;
        // A hidden line keeps its place on the canvas but draws with zero thickness.
        if (ShowOutputLine)
        {
            ResultLine.StrokeThickness = LineThickness;
        }
        else
        {
            ResultLine.StrokeThickness = 0;
        }
        ResultLine.ToolTip = $"resultLine:({Utility.Format(ResultBasaltLine.Point.X, "0.####")}," +
                             $"{Utility.Format(ResultBasaltLine.Point.Y, "0.####")}) Angle:{Utility.Format(ResultBasaltLine.Angle, "0.####")}";
        // Clear has normally removed it already. The check still prevents adding it twice.
        if (!_Canvas.Children.Contains(ResultLine))
        {
            _Canvas.Children.Add(ResultLine);
        }

        UpdateResultEllipse();
    }
    
    private void UpdateResultEllipse()
    {
        // The radius grows with the line so the handle stays larger than the stroke. Thickness 2
        // gives r 5, a 10-pixel circle. It is sized zero whenever the line is hidden or has no
        // thickness.
        double r = LineThickness + 3;
        if (ShowOutputLine && LineThickness > 0)
        {
            ResultEllipse.Width = 2 * r;
            ResultEllipse.Height = 2 * r;
        }
        else
        {
            ResultEllipse.Width = 0;
            ResultEllipse.Height = 0;
        }

        // Subtracting r centres the circle on the anchor. The anchor uses no 0.5 pixel shift,
        // unlike the segment ends. r is used here even when the size is zero.
        Canvas.SetLeft(ResultEllipse, X * XScale - r);
        Canvas.SetTop(ResultEllipse, Y * YScale - r);
        ResultEllipse.Stroke = DefaultColors.EllipseDefault;
        ResultEllipse.Fill = DefaultColors.EllipseDefaultFill;
        if (!_Canvas.Children.Contains(ResultEllipse))
        {
            _Canvas.Children.Add(ResultEllipse);
        }
    }
    
    private void ResultEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //椭圆鼠标左键按下
    {
        // Starts a rotation. OnMouseMove checks this flag before IsLineMouseDown is ignored,
        // because it tests IsLineMouseDown first.
        IsPointMouseDown = true;
        CurrentMovePoint = e.GetPosition(ParentCanvas);
    }

    private void ResultEllipse_MouseLeave(object sender, MouseEventArgs e)//椭圆鼠标离开
    {
        if (sender is Ellipse)
        {
            // Restores the arrow only when leaving the handle. During a drag the cursor follows
            // whichever shape the mouse is over.
            Cursor = Cursors.Arrow;
        }
    }

    private void ResultEllipse_MouseEnter(object sender, MouseEventArgs e) //椭圆鼠标进入
    {
        if (sender is Ellipse)
        {
            Cursor = Utility.RotatingCursor;
        }
    }

    private void ResultLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //线鼠标左键按下
    {
        if (sender is Line)
        {
            // Only sets the flag. The first move delta is measured from whatever CurrentPoint
            // holds at that time.
            IsLineMouseDown = true;
        }
    }

    private void ResultLine_MouseLeave(object sender, MouseEventArgs e)//线鼠标离开
    {
        if (sender is Line)
        {
            Cursor = Cursors.Arrow;
        }
    }

    private void ResultLine_MouseEnter(object sender, MouseEventArgs e)//线鼠标进入
    {
        if (sender is Line)
        {
            Cursor = Cursors.Hand;
        }
    }
}
