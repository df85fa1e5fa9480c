/*
 * Draws an editable line over a canvas, clipped to the visible region, with a round handle at its
 * anchor point (X, Y). Dragging the line moves the anchor and dragging the handle sets the angle.
 * X, Y and Angle are dependency properties, and each change is reported through DataChanged before
 * both shapes are rebuilt. Mouse-down handlers on the two shapes set a drag flag. OnMouseMove acts
 * on that flag, and releasing the button clears it. Positions are kept in image units and
 * multiplied by XScale and YScale only when drawing.
 */
namespace BraviLio.Tool.UI.Components;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using BraviLio.Core;
using RotateTransform = System.Windows.Media.RotateTransform;

public class LineControl : DragControl
{
    /// <summary>
    /// Called with "X", "Y" or "Angle" and the new value, before the geometry is redrawn.
    /// </summary>
    public Action<string, object> DataChanged;
    public Canvas _Canvas;

    /// <summary>
    /// Both shapes are created once and reused; each redraw removes them and adds them back to
    /// _Canvas.
    /// </summary>
    private Line InputLine = new Line();
    private Ellipse InputEllipse = new Ellipse();
    private bool IsLineMouseDown;
    private bool IsLineEllipseMouseDown;
    private Point CurrentMovePoint;

    #region ctor

    /// <summary>
    /// Setting ShowLine and LineBrush here already runs their change callbacks, so UpdateGeometry
    /// is called before any handler is attached.
    /// </summary>
    public LineControl()
    {
        _Canvas = new();

        Content = _Canvas;
        ShowLine = true;
        LineBrush = DefaultColors.DefaultLine;

        InputLine.MouseEnter += Line_MouseEnter;
        InputLine.MouseLeave += Line_MouseLeave;
        InputLine.MouseLeftButtonDown += Line_MouseLeftButtonDown;

        InputEllipse.MouseEnter += Ellipse_MouseEnter;
        InputEllipse.MouseLeave += Ellipse_MouseLeave;
        InputEllipse.MouseLeftButtonDown += Ellipse_MouseLeftButtonDown;
    }

    /// <summary>
    /// Each assignment is a separate property change, so DataChanged can fire up to three times and
    /// the geometry is redrawn after each one.
    /// </summary>
    public void Init(Line2d line)
    {
        X = line.Point.X;
        Y = line.Point.Y;
        Angle = line.Angle;
    }

    #endregion ctor

    #region Override Methods

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (IsLineMouseDown)
        {
            var CurrentMousePos = e.GetPosition(ParentCanvas);

            // The offset is measured from the last processed mouse position, so every move adds
            // only its own step.
            var mouseOffset = CurrentMousePos - CurrentPoint;

            // Converts canvas pixels to image units: with XScale 2, a 10 px move adds 5 to X.
            var x = mouseOffset.X / XScale;
            var y = mouseOffset.Y / YScale;

            X += x;
            Y += y;

            CurrentPoint = CurrentMousePos;
        }
        else if (IsLineEllipseMouseDown)
        {
            var pos = e.GetPosition(ParentCanvas);

            // CurrentMovePoint is set only on the handle press, so this skips moves that are still
            // at the press point.
            if ((pos.X == CurrentMovePoint.X) && (pos.Y == CurrentMovePoint.Y))
            {
                return;
            }

            // The vector runs from the scaled anchor to the mouse, so the handle sets only the
            // direction and never the position.
            var dx = pos.X - (X * XScale);
            var dy = pos.Y - (Y * YScale);
            var rad = Math.Atan2(dy, dx);

            // Canvas Y grows downward, so a mouse straight below the anchor (dx 0, dy 20) gives 90
            // degrees. Atan2 keeps the result within -180 to 180.
            Angle = System.Convert.ToSingle(rad * (180 / Math.PI));
        }
    }

    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        // Clears both drag modes so later moves neither shift nor rotate the line.
        IsLineEllipseMouseDown = IsLineMouseDown = false;
        base.OnMouseLeftButtonUp(e);
    }

    public override void UpdateGeometry()
    {
        if (!EnsureParentCanvas())
        {
            return;
        }

        // Clear runs first, so if UpdateLine returns early the line stays off the canvas rather
        // than showing stale coordinates.
        Clear();
        UpdateInputLine();
    }

    #endregion Override Methods

    #region Private Methods

    internal void Clear()
    {
        if (_Canvas.Children.Contains(InputLine))
        {
            _Canvas.Children.Remove(InputLine);
        }

        if (_Canvas.Children.Contains(InputEllipse))
        {
            _Canvas.Children.Remove(InputEllipse);
        }
    }

    private void UpdateInputLine()
    {
        UpdateLine();
        UpdateEllipse();
    }

    public void UpdateLine()
    {
        // Clips the infinite line through (X, Y) at Angle to ShowRegion. Fewer than two
        // intersection points means nothing is drawn.
        var points = Utility.GetIntersectLineRectangle(new Line2d(new Point2d(X, Y), Angle), ShowRegion);

        if (points.Count < 2)
        {
            return;
        }

        // Endpoints are offset by half a unit before scaling: point (10, 4) with scale 2 becomes
        // (21, 9).
        InputLine.X1 = (points[0].X + 0.5) * XScale;
        InputLine.Y1 = (points[0].Y + 0.5) * YScale;
        InputLine.X2 = (points[1].X + 0.5) * XScale;
        InputLine.Y2 = (points[1].Y + 0.5) * YScale;
        InputLine.Stroke = LineBrush;

        // Hiding uses zero thickness, so the line stays in the canvas and keeps its position and
        // tooltip.
        if (ShowLine)
        {
            InputLine.StrokeThickness = 1;
        }
        else
        {
            InputLine.StrokeThickness = 0;
        }

        InputLine.ToolTip = $"Line:({Utility.Format(X, "0.####")},{Utility.Format(Y, "0.####")}) Angle:{Utility.Format(Angle, "0.####")}";

        if (!_Canvas.Children.Contains(InputLine))
        {
            _Canvas.Children.Add(InputLine);
        }
    }

    private void UpdateEllipse()
    {
        // double.Equals treats NaN as equal to NaN, so this check catches an unset anchor, which
        // == would not.
        if (X.Equals(double.NaN) || Y.Equals(double.NaN))
        {
            return;
        }

        if (ShowLine)
        {
            InputEllipse.Width = Util.ControlPointWidth;
            InputEllipse.Height = Util.ControlPointHeight;
        }
        else
        {
            InputEllipse.Width = 0;
            InputEllipse.Height = 0;
        }

        // Subtracting half the control size centres the handle on the scaled anchor point.
        Canvas.SetLeft(InputEllipse, (X * XScale) - (Util.ControlPointWidth / 2d));
        Canvas.SetTop(InputEllipse, (Y * YScale) - (Util.ControlPointHeight / 2d));
        InputEllipse.Fill = DefaultColors.EllipseDefaultFill;

        if (!_Canvas.Children.Contains(InputEllipse))
        {
            _Canvas.Children.Add(InputEllipse);
        }
    }

    private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        IsLineEllipseMouseDown = true;
        // Records where the rotation drag started, for the unchanged-position check in
        // OnMouseMove.
        CurrentMovePoint = e.GetPosition(ParentCanvas);
    }

    private void Ellipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            Cursor = Cursors.Arrow;
            ellipse.StrokeThickness = 1;
        }
    }

    private void Ellipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            // The rotating cursor and thicker outline show that the handle rotates rather than
            // moves.
            Cursor = Utility.RotatingCursor;
            ellipse.StrokeThickness = 2;
        }
    }

    private void Line_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Line)
        {
            // Only sets move mode; OnMouseMove measures from CurrentPoint.
            IsLineMouseDown = true;
        }
    }

    private void Line_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Line line)
        {
            line.StrokeThickness = 1;
            // Restores the configured brush, because entering the line replaced it with the hover
            // colour.
            line.Stroke = LineBrush;
        }
    }

    private void Line_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Line line)
        {
            line.StrokeThickness = 2;
            line.Stroke = DefaultColors.MouseEnter;
        }
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Places the anchor at the centre of the canvas in image units: an 800 by 600 canvas at scale
    /// 2 gives X 200 and Y 150. Angle is left unchanged. Zero-sized or missing canvases are
    /// skipped.
    /// </summary>
    public override void FitToImage()
    {
        if ((ParentCanvas != null) && (ParentCanvas.ActualWidth > 0) && (ParentCanvas.ActualHeight > 0))
        {
            var w = ParentCanvas.ActualWidth / XScale;
            var h = ParentCanvas.ActualHeight / YScale;

            X = w / 2;
            Y = h / 2;
        }
    }

    #endregion Public Methods

    #region DependencyProperties

    #region LineBrush

    /// <summary>
    /// Registered without a default value, so the brush is null until the constructor assigns
    /// DefaultColors.DefaultLine.
    /// </summary>
    public static readonly DependencyProperty LineBrushProperty =
             DependencyProperty.Register("LineBrush", typeof(Brush), typeof(LineControl), new PropertyMetadata(LineBrushChanged));

    public Brush LineBrush
    {
        get { return (Brush)GetValue(LineBrushProperty); }
        set { SetValue(LineBrushProperty, value); }
    }

    private static void LineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((d as LineControl) is LineControl control)
        {
            control.UpdateGeometry();
        }
    }

    #endregion LineBrush

    #region ShowLine

    /// <summary>
    /// Defaults to false, but the constructor switches it on; when off, the line and handle are
    /// drawn with zero size.
    /// </summary>
    public static readonly DependencyProperty ShowLineProperty =
             DependencyProperty.Register("ShowLine", typeof(bool), typeof(LineControl), new PropertyMetadata(false, ShowLineChanged));

    public bool ShowLine
    {
        get { return (bool)GetValue(ShowLineProperty); }
        set { SetValue(ShowLineProperty, value); }
    }

    private static void ShowLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((d as LineControl) is LineControl control)
        {
            control.UpdateGeometry();
        }
    }

    #endregion ShowLine

    #region X

    public static readonly DependencyProperty XProperty =
             DependencyProperty.Register("X", typeof(double), typeof(LineControl), new PropertyMetadata(0d, XChanged));

    public double X
    {
        get { return (double)GetValue(XProperty); }
        set { SetValue(XProperty, value); }
    }

    /// <summary>
    /// WPF calls this only when the value actually changes, so repeated assignments of the same X
    /// do not notify.
    /// </summary>
    private static void XChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((d as LineControl) is LineControl control)
        {
            control.DataChanged?.Invoke("X", e.NewValue);
            control.UpdateGeometry();
        }
    }

    #endregion X

    #region Y

    public static readonly DependencyProperty YProperty =
             DependencyProperty.Register("Y", typeof(double), typeof(LineControl), new PropertyMetadata(0d, YChanged));

    public double Y
    {
        get { return (double)GetValue(YProperty); }
        set { SetValue(YProperty, value); }
    }

    private static void YChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((d as LineControl) is LineControl control)
        {
            control.DataChanged?.Invoke("Y", e.NewValue);
            control.UpdateGeometry();
        }
    }

    #endregion Y

    #region Angle

    /// <summary>
    /// Stored in degrees; rotation through the handle writes a value first rounded to float
    /// precision.
    /// </summary>
    public static readonly DependencyProperty AngleProperty =
             DependencyProperty.Register("Angle", typeof(double), typeof(LineControl), new PropertyMetadata(0d, AngleChanged));

    public double Angle
    {
        get { return (double)GetValue(AngleProperty); }
        set { SetValue(AngleProperty, value); }
    }

    private static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((d as LineControl) is LineControl control)
        {
            control.DataChanged?.Invoke("Angle", e.NewValue);
            control.UpdateGeometry();
        }
    }

    #endregion Angle

    #endregion DependencyProperties
}
