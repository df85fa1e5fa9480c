/*
 * Provides an interactive WPF overlay for a circular caliper tool: an expected arc given by
 * center, radius and begin/end angles, a row of caliper rectangles spread along that arc, and the
 * drawing of a fitted circle and per-caliper edge points. The geometry lives in dependency
 * properties, and every one of their change callbacks calls UpdateGeometry. UpdateGeometry
 * rebuilds the private Canvas in a fixed order: center handle, arc and its end handles, calipers,
 * direction arrow, z-order, then results. Mouse-down handlers on the handles set drag flags,
 * OnMouseMove turns pointer movement into property writes (each of which redraws), and releasing
 * the left button clears the flags. Coordinates are kept unscaled and multiplied by XScale/YScale
 * only when placed on the canvas; fit results come in through UpdateResult and stay until Reset.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using BraviLio.Common.WPF;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool.UI.Components;
/// <summary>
/// 圆形卡尺 交互控件
/// </summary>
public class CircleRectangleControl : DragControl
{
    #region 依赖属性定义
    /// <summary>
    /// Display flags. When a flag is false, the elements it controls stay on the canvas but get
    /// zero stroke or zero size, so they are neither visible nor hit-testable. This flag controls
    /// the stroke of the caliper rectangles and their hover highlight.
    /// </summary>
    public static readonly DependencyProperty ShowALlCalipersProperty = DependencyProperty.Register("ShowALlCalipers", typeof(bool), typeof(CircleRectangleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowALlCalipersChanged)));////是否显示探测线
    /// <summary>
    /// Controls the stroke of the fitted-circle path drawn by UpdateResult.
    /// </summary>
    public static readonly DependencyProperty ShowBestFitCircleArcProperty = DependencyProperty.Register("ShowBestFitCircleArc", typeof(bool), typeof(CircleRectangleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowBestFitCircleArcChanged)));//是否显示拟合后圆弧
    /// <summary>
    /// Switches each result edge dot between three times Util.PointWidth/PointHeight (scaled) and
    /// zero size.
    /// </summary>
    public static readonly DependencyProperty ShowCaliperEdgesFondProperty = DependencyProperty.Register("ShowCaliperEdgesFond", typeof(bool), typeof(CircleRectangleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowCaliperEdgesFondPropertyChanged)));//是否显示边点为大点
    /// <summary>
    /// Governs more than the arc itself: the center, begin, end and mid-arc handles, the direction
    /// arrow and its drag handle are all sized to zero when this is false, which also turns off
    /// dragging through them.
    /// </summary>
    public static readonly DependencyProperty ShowExpectedCircleArcProperty = DependencyProperty.Register("ShowExpectedCircleArc", typeof(bool), typeof(CircleRectangleControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowExpectedCircleArcChanged)));//是否显示预期圆弧

    /// <summary>
    /// Geometry properties in unscaled units with 0 defaults, so a fresh control has a zero radius
    /// until Init or FitToImage supplies values.
    /// </summary>
    public static readonly DependencyProperty CenterXProperty = DependencyProperty.Register("CenterX", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(CenterXChanged)));//预期圆心X
    public static readonly DependencyProperty CenterYProperty = DependencyProperty.Register("CenterY", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(CenterYChanged)));//预期圆心Y
    /// <summary>
    /// Registered under the name "ExpectedRadius", which is the name bindings and the DataChanged
    /// key use, not the field's name.
    /// </summary>
    public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("ExpectedRadius", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(RadiusChanged)));//预期圆半径
    /// <summary>
    /// Angles are in degrees and measured the way GetPoint uses them: 0 points along +X and, with
    /// screen Y pointing down, increasing angles turn clockwise on screen.
    /// </summary>
    public static readonly DependencyProperty BeginAngleProperty = DependencyProperty.Register("BeginAngle", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(BeginAngleChanged)));//预期圆弧开始角度
    public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(EndAngleChanged)));//预期圆弧结束角度
    /// <summary>
    /// Becomes the unrotated width of each caliper rectangle, which lies along the arc's tangent
    /// after the rectangle is rotated.
    /// </summary>
    public static readonly DependencyProperty ProjectionLengthProperty = DependencyProperty.Register("ProjectionLength", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(ProjectionLengthChanged)));//探测卡尺投影长度
    /// <summary>
    /// Becomes the unrotated height of each caliper rectangle, which lies along the radius after
    /// rotation; half of it sets the length of each half of the direction arrow.
    /// </summary>
    public static readonly DependencyProperty SearchLengthProperty = DependencyProperty.Register("SearchLength", typeof(double), typeof(CircleRectangleControl), new PropertyMetadata(0.0, new PropertyChangedCallback(SearchLengthChanged)));//探测卡尺搜索宽度
    /// <summary>
    /// Registered as "CaliperNumber". A value of 0 or less produces no calipers, and a value of 1
    /// places a single caliper at BeginAngle.
    /// </summary>
    public static readonly DependencyProperty CaliperNumProperty = DependencyProperty.Register("CaliperNumber", typeof(int), typeof(CircleRectangleControl), new PropertyMetadata(0, new PropertyChangedCallback(CaliperNumChanged)));//卡尺个数
    /// <summary>
    /// Decides which way the direction arrow points and the sign with which horizontal arrow drags
    /// change SearchLength.
    /// </summary>
    public static readonly DependencyProperty CaliperDirectionProperty = DependencyProperty.Register("CaliperDirection", typeof(En_CaliperProjectionDirection), typeof(CircleRectangleControl), new PropertyMetadata(En_CaliperProjectionDirection.向内, new PropertyChangedCallback(CaliperDirectionChanged)));//卡尺寻边方向
    #endregion

    #region 依赖属性
    /// <summary>
    /// 是否显示探测线
    /// </summary>
    public bool ShowALlCalipers
    {
        get { return (bool)GetValue(ShowALlCalipersProperty); }
        set { SetValue(ShowALlCalipersProperty, value); }
    }
    /// <summary>
    /// Display-only callbacks just redraw. The geometry callbacks further down also raise
    /// DataChanged before redrawing.
    /// </summary>
    private static void ShowALlCalipersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 是否显示拟合后圆弧
    /// </summary>
    public bool ShowBestFitCircleArc
    {
        get { return (bool)GetValue(ShowBestFitCircleArcProperty); }
        set { SetValue(ShowBestFitCircleArcProperty, value); }
    }
    private static void ShowBestFitCircleArcChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 是否显示边点为大点
    /// </summary>
    public bool ShowCaliperEdgesFond
    {
        get { return (bool)GetValue(ShowCaliperEdgesFondProperty); }
        set { SetValue(ShowCaliperEdgesFondProperty, value); }
    }
    private static void ShowCaliperEdgesFondPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 是否显示预期圆弧
    /// </summary>
    public bool ShowExpectedCircleArc
    {
        get { return (bool)GetValue(ShowExpectedCircleArcProperty); }
        set { SetValue(ShowExpectedCircleArcProperty, value); }
    }
    private static void ShowExpectedCircleArcChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 预期圆心X
    /// </summary>
    public double CenterX
    {
        get { return (double)GetValue(CenterXProperty); }
        set { SetValue(CenterXProperty, value); }
    }
    /// <summary>
    /// Reports the change before redrawing, so a DataChanged listener reads the new value while the
    /// old canvas elements are still in place.
    /// </summary>
    private static void CenterXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("CenterX", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 预期圆心Y
    /// </summary>
    public double CenterY
    {
        get { return (double)GetValue(CenterYProperty); }
        set { SetValue(CenterYProperty, value); }
    }
    private static void CenterYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("CenterY", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 预期圆半径
    /// </summary>
    public double ExpectedRadius
    {
        get { return (double)GetValue(RadiusProperty); }
        set { SetValue(RadiusProperty, value); }
    }
    private static void RadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("ExpectedRadius", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 预期圆弧开始角度
    /// </summary>
    public double BeginAngle
    {
        get { return (double)GetValue(BeginAngleProperty); }
        set { SetValue(BeginAngleProperty, value); }
    }
    private static void BeginAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("BeginAngle", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 预期圆弧结束角度
    /// </summary>
    public double EndAngle
    {
        get { return (double)GetValue(EndAngleProperty); }
        set { SetValue(EndAngleProperty, value); }
    }
    private static void EndAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("EndAngle", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 探测卡尺投影长度
    /// </summary>
    public double ProjectionLength
    {
        get { return (double)GetValue(ProjectionLengthProperty); }
        set { SetValue(ProjectionLengthProperty, value); }
    }
    private static void ProjectionLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("ProjectionLength", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 探测卡尺搜索宽度
    /// </summary>
    public double SearchLength
    {
        get { return (double)GetValue(SearchLengthProperty); }
        set { SetValue(SearchLengthProperty, value); }
    }
    private static void SearchLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.DataChanged?.Invoke("SearchLength", e.NewValue);
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 卡尺个数
    /// </summary>
    public int CaliperNumber
    {
        get { return (int)GetValue(CaliperNumProperty); }
        set { SetValue(CaliperNumProperty, value); }
    }
    /// <summary>
    /// Unlike the geometry callbacks, this one and CaliperDirectionChanged do not raise
    /// DataChanged.
    /// </summary>
    private static void CaliperNumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.UpdateGeometry();
        }
    }

    /// <summary>
    /// 卡尺搜索方向
    /// </summary>
    public En_CaliperProjectionDirection CaliperDirection
    {
        get { return (En_CaliperProjectionDirection)GetValue(CaliperDirectionProperty); }
        set { SetValue(CaliperDirectionProperty, value); }
    }
    private static void CaliperDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CircleRectangleControl control)
        {
            control.UpdateGeometry();
        }
    }
    #endregion

    #region 全局变量
    /// <summary>
    /// Public delegate field, null by default. It receives the property name and new value for
    /// CenterX, CenterY, ExpectedRadius, BeginAngle, EndAngle, ProjectionLength and SearchLength.
    /// </summary>
    public Action<string, object> DataChanged;
    //工具画布
    private Canvas _Canvas;
    //预期的圆弧
    private Path ExpectedCircleArc;
    //预期圆弧的圆心
    private Ellipse CenterExpectedCircleArc = new Ellipse();
    //寻边方向的正方向箭头
    private Arrow CenterArrow;
    //圆弧开始点
    private Ellipse BeginEllipse = new Ellipse();
    //圆弧结束点
    private Ellipse EndEllipse = new Ellipse();
    //两个箭头的点
    private Ellipse BeginArrow = new Ellipse();

    /// <summary>
    /// Arc end points in unscaled coordinates. SetBeginPoint/SetEndPoint normally recompute them
    /// from the angles, but they stay frozen while their flags are false.
    /// </summary>
    private Point BeginPoint;
    private Point EndPoint;
    /// <summary>
    /// 圆弧圆心XY下标点
    /// </summary>
    private Point CenterExpectedCircleArcPoint;
    /// <summary>
    /// Rebuilt on every UpdateCalipers. Index i lines up with Results[i] when results are drawn.
    /// </summary>
    private List<CaliperInfo> CaliperList = new List<CaliperInfo>();
    /// <summary>
    /// Hover-only handle at the arc center. Only enter/leave handlers are attached, so it starts no
    /// drag.
    /// </summary>
    private Ellipse CenterEllipse = new Ellipse();
    //确定预期圆弧初始位置的开始点
    private double StartAngle;
    /// <summary>
    /// While false, redraws keep the current BeginPoint/EndPoint instead of re-projecting them from
    /// the angles. The mid-arc handle drag relies on this to keep the chord fixed.
    /// </summary>
    private bool BeginPointFlag = true;
    private bool EndPointFlag = true;

    /// <summary>
    /// Drag-mode flags, set by the handle mouse-down handlers and cleared together in
    /// OnMouseLeftButtonUp. OnMouseMove checks them in declaration order and acts on the first one
    /// set.
    /// </summary>
    private bool IsStartMouseDown = false;
    private bool IsStartSetMouseDown = false;
    private bool IsEndMouseDown = false;
    private bool IsEndSetMouseDown = false;
    private bool IsArrowMouseDown = false;
    private bool IsExpCircleArcMouseDown = false;
    private bool IsCenterExpCArcMouseDown = false;

    #region 结果
    //拟合后的圆
    private Path ResultPath = new Path();
    /// <summary>
    /// Local copy of the last fit. UpdateResult copies values into it instead of keeping the
    /// caller's object.
    /// </summary>
    private Circle2d ResultCircle = new Circle2d();
    private List<Ellipse> ResultEllipses = new List<Ellipse>();
    /// <summary>
    /// One inner list per caliper. Only the first edge of each inner list is drawn or shown in
    /// tooltips.
    /// </summary>
    private List<List<CaliperToolEdgeResult>> Results = new List<List<CaliperToolEdgeResult>>();
    #endregion
    #endregion

    #region 构造
    public CircleRectangleControl() : base()
    {
        // The canvas must be assigned before the flag setters below, because their callbacks can
        // reach UpdateGeometry, which touches _Canvas.
        _Canvas = new Canvas();
        this.Content = _Canvas;

        // These setters fire change callbacks while ExpectedCircleArc is still null, so
        // UpdateGeometry's null check skips the arc, caliper and arrow steps during construction.
        ShowALlCalipers = true;
        ShowBestFitCircleArc = true;
        ShowCaliperEdgesFond = true;
        ShowExpectedCircleArc = true;
        ExpectedCircleArc = new Path();
        CenterExpectedCircleArc.MouseEnter += CenterExpectedCircleArc_MouseEnter;
        CenterExpectedCircleArc.MouseLeave += CenterExpectedCircleArc_MouseLeave;
        CenterExpectedCircleArc.MouseLeftButtonDown += CenterExpectedCircleArc_MouseLeftButtonDown;

        // BeginArrow is the handle at the tail of the direction arrow; dragging it resizes the
        // calipers.
        BeginArrow.MouseEnter += BeginArrow_MouseEnter;
        BeginArrow.MouseLeave += BeginArrow_MouseLeave;
        BeginArrow.MouseLeftButtonDown += BeginArrow_MouseLeftButtonDown;

        BeginEllipse.MouseEnter += BeginEllipse_MouseEnter;
        BeginEllipse.MouseLeave += BeginEllipse_MouseLeave;
        BeginEllipse.MouseLeftButtonDown += BeginEllipse_MouseLeftButtonDown;

        EndEllipse.MouseEnter += EndEllipse_MouseEnter;
        EndEllipse.MouseLeave += EndEllipse_MouseLeave;
        EndEllipse.MouseLeftButtonDown += EndEllipse_MouseLeftButtonDown;

        CenterEllipse.MouseEnter += CenterEllipse_MouseEnter;
        CenterEllipse.MouseLeave += CenterEllipse_MouseLeave;

        ExpectedCircleArc.MouseEnter += ExpectedCircleArc_MouseEnter;
        ExpectedCircleArc.MouseLeave += ExpectedCircleArc_MouseLeave;
        ExpectedCircleArc.MouseLeftButtonDown += ExpectedCircleArc_MouseLeftButtonDown;
    }

    /// <summary>
    /// Sets all geometry in one call. Each assignment triggers its own redraw (and DataChanged
    /// where wired), so intermediate redraws mix new and old values until the last line runs.
    /// </summary>
    public void Init(Point2f center, double expectedRadius,
        double beginAngle, double endAngle,
        int caliperNumber, En_CaliperProjectionDirection caliperDirection,
        double searchLength, double projectionLength)
    {
        CenterX = center.X;
        CenterY = center.Y;
        ExpectedRadius = expectedRadius;
        
        // Clamps angles to the open range (-360, 360). For example, 360 and 400 both become 359,
        // and -720 becomes -359.
        if (beginAngle >= 360)
        {
            beginAngle = 359;
        }
        if (beginAngle <= -360)
        {
            beginAngle = -359;
        }
        if (endAngle >= 360)
        {
            endAngle = 359;
        }
        if (endAngle <= -360)
        {
            endAngle = -359;
        }

        BeginAngle = beginAngle;
        EndAngle = endAngle;
        CaliperNumber = caliperNumber;
        CaliperDirection = caliperDirection;
        SearchLength = searchLength;
        ProjectionLength = projectionLength;
    }

    /// <summary>
    /// Records the angle AngleUtil.GetAngle gives from the origin (0,0), not from the arc center,
    /// to BeginPoint. UpdateBeginPoint uses it as its reference.
    /// </summary>
    private void SetStartAngle()
    {
        var angle = AngleUtil.GetAngle(0, 0, BeginPoint.X, BeginPoint.Y);
        StartAngle = angle;
    }
    /// <summary>
    /// The order matters: the arc step computes BeginPoint/EndPoint, the caliper list must exist
    /// before the arrow is placed on its middle caliper, and StartAngle is read from the freshly
    /// computed BeginPoint.
    /// </summary>
    public void Init()
    {
        UpdateExpectedCircleArc();
        UpdateCalipers();
        UpdateCenterArrow();
        SetStartAngle();
    }
    #endregion

    #region 基本功能
    /// <summary>
    /// Centers the expected circle in the parent canvas. The canvas size is converted to unscaled
    /// units first.
    /// </summary>
    public override void FitToImage()
    {
        if (ParentCanvas != null)
        {
            if (ParentCanvas.ActualWidth > 0 && ParentCanvas.ActualHeight > 0)
            {
                // For example, an 800×600 canvas at scale 1 gives center (400, 300) and radius
                // 600/4 = 150.
                var w = ParentCanvas.ActualWidth / XScale;
                var h = ParentCanvas.ActualHeight / YScale;
                CenterX = w / 2;
                CenterY = h / 2;
                ExpectedRadius = w > h ? h / 4 : w / 4;
            }
        }
    }

    /// <summary>
    /// 清除结果
    /// </summary>
    public void Clear()
    {
        // Removes only the result visuals from the canvas; the stored fit and edge results remain
        // and are drawn again by the next UpdateGeometry.
        ClearResult();
        ClearResultPoints();
    }

    /// <summary>
    /// Also discards the stored fit data and edge results, so later redraws have no per-caliper
    /// results to draw.
    /// </summary>
    public void Reset()
    {
        Clear();
        ResultCircle.Clear();
        Results.Clear();
        ResultEllipses.Clear();
    }
    #endregion

    #region 鼠标事件
    /// <summary>
    /// Each branch converts the pointer delta since CurrentPoint into unscaled units by dividing by
    /// the scale, applies it, and then advances CurrentPoint, so each move contributes only its own
    /// increment. With no drag flag set, nothing happens here.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (IsStartMouseDown)
        {
            Point currentPoint = e.GetPosition(ParentCanvas);
            // For example, a 10 px move at XScale 2 gives deltaX = 5 unscaled units.
            var deltaX = (currentPoint.X - CurrentPoint.X) / XScale;
            var deltaY = (currentPoint.Y - CurrentPoint.Y) / YScale;
            // 更新BeginPoint的坐标
            BeginPoint.X = BeginPoint.X + deltaX;
            BeginPoint.Y = BeginPoint.Y + deltaY;
            // Setting BeginAngle redraws with BeginPointFlag still true, so SetBeginPoint puts
            // BeginPoint back onto the circle at the new angle. The handle therefore slides along
            // the arc rather than following the pointer off it.
            SetBeginAngle();
            CurrentPoint = currentPoint;
        }
        else if (IsEndMouseDown)
        {
            Point currentPoint = e.GetPosition(ParentCanvas);
            var deltaX = (currentPoint.X - CurrentPoint.X) / XScale;
            var deltaY = (currentPoint.Y - CurrentPoint.Y) / YScale;
            // 更新EndPoint的坐标
            EndPoint.X = EndPoint.X + deltaX;
            EndPoint.Y = EndPoint.Y + deltaY;
            SetEndAngle();
            CurrentPoint = currentPoint;
        }
        else if (IsArrowMouseDown)
        {
            // Arrow handle drag: vertical motion changes ProjectionLength, and horizontal motion
            // changes SearchLength with a sign that depends on direction.
            Point currentPoint = e.GetPosition(ParentCanvas);
            var deltaX = (currentPoint.X - CurrentPoint.X) / XScale;
            var deltaY = (currentPoint.Y - CurrentPoint.Y) / YScale;
            ProjectionLength = ProjectionLength + deltaY;
            // For an inward caliper, moving right by 5 units shrinks SearchLength by 5; for an
            // outward caliper it grows by 5.
            if (CaliperDirection.Equals(En_CaliperProjectionDirection.向内))
            {
                SearchLength = SearchLength - deltaX;
            }
            else
            {
                SearchLength = SearchLength + deltaX;
            }
            CurrentPoint = currentPoint;
        }
        else if (IsExpCircleArcMouseDown)
        {
            // Whole-arc drag: only the center moves. The angles and radius are unchanged, so the
            // arc translates.
            Point currentPoint = e.GetPosition(ParentCanvas);
            var deltaX = (currentPoint.X - CurrentPoint.X) / XScale;
            var deltaY = (currentPoint.Y - CurrentPoint.Y) / YScale;
            CenterX = CenterX + deltaX;
            CenterY = CenterY + deltaY;
            CurrentPoint = currentPoint;
        }
        else if (IsCenterExpCArcMouseDown)
        {
            // Mid-arc handle drag: BeginPoint and EndPoint are frozen because their flags were
            // cleared on mouse-down. A new center is found from the chord ends and the moved
            // handle.
            Point currentPoint = e.GetPosition(ParentCanvas);
            var deltaX = (currentPoint.X - CurrentPoint.X) / XScale;
            var deltaY = (currentPoint.Y - CurrentPoint.Y) / YScale;
            CenterExpectedCircleArcPoint.X = CenterExpectedCircleArcPoint.X + deltaX;
            CenterExpectedCircleArcPoint.Y = CenterExpectedCircleArcPoint.Y + deltaY;
            // The sign is the cross product (End−Begin)×(Handle−Begin), which tells which side of
            // the chord the handle is on. For Begin (0,0), End (10,0) and handle (5,−3), it is
            // 10·(−3) − 0·5 = −30, so the first argument order is used; otherwise Begin and End
            // are passed swapped.
            Point point;
            // 方法 1：通过向量叉积的符号判断
            if (Math.Sign((EndPoint.X - BeginPoint.X) * (CenterExpectedCircleArcPoint.Y - BeginPoint.Y) - (EndPoint.Y - BeginPoint.Y) * (CenterExpectedCircleArcPoint.X - BeginPoint.X)) < 0)
            {
                point = BraviLio.Common.WPF.Utility.GetCenterPoint(BeginPoint.X, BeginPoint.Y, CenterExpectedCircleArcPoint.X,
                    CenterExpectedCircleArcPoint.Y, EndPoint.X, EndPoint.Y);
            }
            else
            {
                point = BraviLio.Common.WPF.Utility.GetCenterPoint(EndPoint.X, EndPoint.Y, CenterExpectedCircleArcPoint.X,
                    CenterExpectedCircleArcPoint.Y, BeginPoint.X, BeginPoint.Y);
            }
            // Each assignment below redraws. Those redraws recompute CenterExpectedCircleArcPoint
            // from the caliper angles, so the next move's delta is applied to that recomputed
            // position.
            CenterX = point.X;
            CenterY = point.Y;
            // With the end points frozen, the angles are recomputed from the new center so the arc
            // still runs between the same two points.
            SetBeginAngle();
            SetEndAngle();
            // The radius is measured to EndPoint. The computed center is meant to fit both chord
            // ends, so BeginPoint is not measured separately.
            ExpectedRadius = BraviLio.Common.WPF.Utility.GetDistance(CenterX, CenterY, EndPoint.X, EndPoint.Y);
            CurrentPoint = currentPoint;
        }
    }
    // 更新BeginPoint和StartAngle的方法
    private void UpdateBeginPoint(float deltaX, float deltaY)
    {
        // 更新BeginPoint的坐标
        BeginPoint.X = (BeginPoint.X + deltaX);
        // Moves BeginPoint and then adds to BeginAngle the difference between the origin-based
        // angle of the new point and StartAngle. For example, StartAngle 30 and a new angle of 35
        // add 5°. StartAngle itself is not changed here.
        BeginPoint.Y = (BeginPoint.Y + deltaY);

        // 重新计算角度1
        double AngleA = AngleUtil.GetAngle(0, 0, BeginPoint.X, BeginPoint.Y);

        // 计算角度差
        double deltaAngle = AngleA - StartAngle;
        // 更新新的StartAngle
        BeginAngle = BeginAngle + deltaAngle;
        Log.LogShow($"startAngle:{StartAngle} angle1:{AngleA} delteAngle:{deltaAngle} BeginAngle:{BeginAngle} ");
    }

    /// <summary>
    /// Ends every drag mode and turns point re-projection back on, so the next redraw derives
    /// BeginPoint/EndPoint from the angles again.
    /// </summary>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        IsCenterExpCArcMouseDown = IsExpCircleArcMouseDown = IsArrowMouseDown = IsEndMouseDown = IsStartMouseDown = IsStartSetMouseDown = false;
        EndPointFlag = true;
        BeginPointFlag = true;
        base.OnMouseLeftButtonUp(e);
    }

    /// <summary>
    /// Both setters go through the dependency properties, so each call raises DataChanged and
    /// redraws.
    /// </summary>
    private void SetEndAngle()
    {
        EndAngle = AngleUtil.GetAngle(CenterX, CenterY, EndPoint.X, EndPoint.Y);
    }
    private void SetBeginAngle()
    {
        BeginAngle = AngleUtil.GetAngle(CenterX, CenterY, BeginPoint.X, BeginPoint.Y);
    }
    /// <summary>
    /// Removing and re-adding moves these handles to the end of Children, which draws them above
    /// the caliper rectangles and the arc and lets them receive mouse input first. Only handles
    /// already on the canvas are moved.
    /// </summary>
    private void SetTop() 
    {
        if (_Canvas.Children.Contains(BeginArrow))
        {
            _Canvas.Children.Remove(BeginArrow);
            _Canvas.Children.Add(BeginArrow);
        }
        if (_Canvas.Children.Contains(BeginEllipse))
        {
            _Canvas.Children.Remove(BeginEllipse);
            _Canvas.Children.Add(BeginEllipse);
        }
        if (_Canvas.Children.Contains(EndEllipse))
        {
            _Canvas.Children.Remove(EndEllipse);
            _Canvas.Children.Add(EndEllipse);
        }
    }
    #endregion
    #region 箭头
    /// <summary>
    /// Places the resize handle at the arrow's tail point. The offsets of half a control-point size
    /// center the ellipse on that point.
    /// </summary>
    private void UpdateBeginArrow(Point point) 
    {
        if (ShowExpectedCircleArc)
        {
            BeginArrow.Width = Util.ControlPointWidth;
            BeginArrow.Height = Util.ControlPointHeight;
        }
        else
        {
            BeginArrow.Width = 0;
            BeginArrow.Height = 0;
        }
        Canvas.SetLeft(BeginArrow, point.X * XScale - (Util.ControlPointWidth / 2));
        Canvas.SetTop(BeginArrow, point.Y * YScale - (Util.ControlPointHeight / 2));
        BeginArrow.StrokeThickness = 1;
        BeginArrow.Stroke = DefaultColors.EllipseDefault;
        BeginArrow.Fill = DefaultColors.EllipseDefaultFill;
        if (!_Canvas.Children.Contains(BeginArrow))
        {
            _Canvas.Children.Add(BeginArrow);
        }
    }

    /// <summary>
    /// This flag is what OnMouseMove reads to resize SearchLength and ProjectionLength.
    /// </summary>
    private void BeginArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Ellipse)
        {
            IsArrowMouseDown = true;
        }
    }

    private void BeginArrow_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseDefault;
            ellipse.Fill = DefaultColors.EllipseDefaultFill;
            Cursor = Cursors.Arrow;
        }
    }

    private void BeginArrow_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseEnter;
            ellipse.Fill = DefaultColors.EllipseEnterFill;
            Cursor = Cursors.ScrollAll;
        }
    }

    /// <summary>
    /// Draws the direction arrow across the middle caliper, along the radius. It does nothing when
    /// there are no calipers.
    /// </summary>
    private void UpdateCenterArrow()
    {
        if (CaliperList.Count <= 0)
        {
            return;
        }
        if (_Canvas.Children.Contains(CenterArrow))
        {
            _Canvas.Children.Remove(CenterArrow);
        }
        // For 5 calipers this picks index 2; for 4 calipers it picks index 2, the later of the two
        // middle ones.
        int centerIndex = CaliperList.Count / 2;

        // Caliper Angle is the arc angle plus 90, so subtracting 90 gives the radial direction.
        // For center (0,0), radius 100, arc angle 0 and SearchLength 20, point is (110,0) outside
        // the arc and point2 is (90,0) inside.
        Point point = GetPoint(CaliperList[centerIndex].CenterX, CaliperList[centerIndex].CenterY, SearchLength / 2, CaliperList[centerIndex].Angle - 90);
        Point point2 = GetPointSmall(CaliperList[centerIndex].CenterX, CaliperList[centerIndex].CenterY, SearchLength / 2, CaliperList[centerIndex].Angle - 90);
        // Inward keeps the arrow running from the outer point (X1,Y1) to the inner point (X2,Y2);
        // outward swaps the two ends.
        if (CaliperDirection.Equals(En_CaliperProjectionDirection.向外)) 
        {
            Point p = point;
            point = point2;
            point2 = p;
        }

        double x1 = point.X * XScale;
        double y1 = point.Y * YScale;
        double x2 = point2.X * XScale;
        double y2 = point2.Y * YScale;
        // A new Arrow is built on each redraw, and the previous one was removed above. The
        // handlers are attached to this new instance.
        CenterArrow = new Arrow();
        if (ShowExpectedCircleArc)
        {
            CenterArrow.X1 = x1;
            CenterArrow.Y1 = y1;
            CenterArrow.X2 = x2;
            CenterArrow.Y2 = y2;
            CenterArrow.HeadWidth = 8;
            CenterArrow.HeadHeight = 8;
        }
        else
        {
            CenterArrow.X1 = 0;
            CenterArrow.Y1 = 0;
            CenterArrow.X2 = 0;
            CenterArrow.Y2 = 0;
            CenterArrow.HeadWidth = 0;
            CenterArrow.HeadHeight = 0;
        }
        CenterArrow.Stroke = Brushes.Yellow;
        CenterArrow.StrokeThickness = 2;
        CenterArrow.ToolTip = $"Arrow:({BraviLio.Common.WPF.Utility.Format(CaliperList[centerIndex].CenterX, "0.####")},{BraviLio.Common.WPF.Utility.Format(CaliperList[centerIndex].CenterY, "0.####")} )";
        CenterArrow.MouseEnter -= CenterArrow_MouseEnter;
        CenterArrow.MouseLeave -= CenterArrow_MouseLeave;
        CenterArrow.MouseEnter += CenterArrow_MouseEnter;
        CenterArrow.MouseLeave += CenterArrow_MouseLeave;
        if (!_Canvas.Children.Contains(CenterArrow))
        {
            _Canvas.Children.Add(CenterArrow);
        }

        // The resize handle follows the arrow's X1/Y1 end, which after the swap is the outer end
        // for inward calipers and the inner end for outward ones.
        UpdateBeginArrow(point);
    }

    private void CenterArrow_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Arrow arrow)
        {
            arrow.Stroke = Brushes.Yellow;
        }
    }

    private void CenterArrow_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Arrow arrow)
        {
            arrow.Stroke = Brushes.Red;
        }
    }
    #endregion

    #region 探测线
    /// <summary>
    /// Takes each caliper's marker and rectangle off the canvas before the list is emptied, so
    /// rebuilding does not leave old shapes behind.
    /// </summary>
    private void ClearCaliperList()
    {
        if (CaliperList.Count <= 0)
        {
            return;
        }
        foreach (var item in CaliperList)
        {
            if (_Canvas.Children.Contains(item.CenterEllipse))
            {
                _Canvas.Children.Remove(item.CenterEllipse);
            }
            if (_Canvas.Children.Contains(item.CaliperRectangle))
            {
                _Canvas.Children.Remove(item.CaliperRectangle);
            }
        }
        CaliperList.Clear();
    }

    /// <summary>
    /// Builds one rectangle per caliper from the current ProjectionLength/SearchLength and stores
    /// it in the caliper entry, where UpdateResultPoints later recolors it.
    /// </summary>
    private void UpdateCalipersRectangles()
    {
        for (int i = 0; i < CaliperList.Count; i++)
        {
            var rectangle = InitCaliperRectangle(CaliperList[i].CenterX, CaliperList[i].CenterY, CaliperList[i].Angle);

            // The tooltip shows the first edge found by the caliper with the same index, when one
            // exists.
            if (Results.Count > i && Results[i].Count > 0)
            {
                rectangle.ToolTip = $"Caliper:{i} Result Point:({BraviLio.Common.WPF.Utility.Format(Results[i][0].Position.X, "0.####")},{BraviLio.Common.WPF.Utility.Format(Results[i][0].Position.Y, "0.####")})";
            }
            if (ShowALlCalipers)
            {
                rectangle.StrokeThickness = 1;
            }
            else
            {
                rectangle.StrokeThickness = 0;
            }
            _Canvas.Children.Add(rectangle);
            CaliperList[i].CaliperRectangle = rectangle;
        }
    }

    /// <summary>
    /// 矩形框
    /// </summary>
    /// <param name="centerx"></param>
    /// <param name="centery"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    private Rectangle InitCaliperRectangle(double centerx, double centery, double angle)
    {
        return InitCaliperRectangle(centerx, centery, ProjectionLength, SearchLength, angle);
    }
    /// <summary>
    /// 矩形框
    /// </summary>
    /// <param name="centerx"></param>
    /// <param name="centery"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    private Rectangle InitCaliperRectangle(double centerx, double centery, double width, double height, double angle)
    {
        // Non-positive sizes are replaced by 2 units so the rectangle remains visible and
        // hoverable. For example, a SearchLength of 0 draws a band 2 units high.
        if (width <= 0)
        {
            width = 2;
        }
        if (height <= 0)
        {
            height = 2;
        }
        // The Margin places the unrotated rectangle centered on the caliper point; rotating about
        // its own center (origin 0.5, 0.5) then keeps that center fixed.
        var x1 = (centerx - (width / 2)) * XScale;
        var y1 = (centery - (height / 2)) * YScale;
        Rectangle obj = new Rectangle()
        {
            Stroke = DefaultColors.ResultRectangle,
            Fill = Brushes.Transparent,
            StrokeThickness = 1,
            Margin = new Thickness(x1, y1, 0, 0),
            Width = width * XScale,
            Height = height * YScale
        };

        // For arc angle 0 the caliper Angle is 90, so the rectangle turns 90°: its width
        // (ProjectionLength) becomes tangent to the arc and its height (SearchLength) lies along
        // the radius.
        RotateTransform rotateTransform1 = new RotateTransform();
        rotateTransform1.Angle = angle;
        obj.RenderTransform = rotateTransform1;
        obj.RenderTransformOrigin = new Point(0.5, 0.5);
        obj.MouseEnter += Rectangle_MouseEnter;
        obj.MouseLeave += Rectangle_MouseLeave;
        return obj;
    }

    /// <summary>
    /// Hover only thickens rectangles while calipers are shown; hidden ones keep a stroke of 0.
    /// </summary>
    private void Rectangle_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Rectangle rectangle && ShowALlCalipers)
        {
            rectangle.StrokeThickness = 1;
        }
    }

    private void Rectangle_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Rectangle rectangle && ShowALlCalipers)
        {
            rectangle.StrokeThickness = 2;
        }
    }


    /// <summary>
    /// Order matters: old caliper shapes are removed, centers are computed, rectangles are built
    /// from those centers, and the mid-arc handle is placed from the caliper angles.
    /// </summary>
    private void UpdateCalipers()
    {
        ClearCaliperList();
        UpdateCalipersCenter();
        UpdateCalipersRectangles();
        UpdateCenterExpectedCircleArc();
    }

    private void UpdateCenterExpectedCircleArc() 
    {
        if (CaliperList.Count <= 0) 
        {
            return;
        }
        // Averages the angles of the callipers at Count/2 and Count/2−1 (clamped to 0). With arc
        // angles 0, 30, 60 and 90 this gives (120+150)/2 = 135, and subtracting 90 gives 45°. With
        // one caliper, both indices are 0.
        double avgAngle = (CaliperList[CaliperList.Count / 2].Angle + CaliperList[Math.Max((CaliperList.Count / 2) - 1, 0)].Angle) / 2;
        avgAngle -= 90;
        CenterExpectedCircleArcPoint = GetPoint(avgAngle);
        // When the arc is hidden, the handle shrinks to zero size, which also prevents mid-arc
        // drags.
        if (ShowExpectedCircleArc)
        {
            CenterExpectedCircleArc.Width = Util.ControlPointWidth;
            CenterExpectedCircleArc.Height = Util.ControlPointHeight;
        }
        else
        {
            CenterExpectedCircleArc.Width = 0;
            CenterExpectedCircleArc.Height = 0;
        }
        Canvas.SetLeft(CenterExpectedCircleArc, (CenterExpectedCircleArcPoint.X * XScale) - (Util.ControlPointWidth / 2));
        Canvas.SetTop(CenterExpectedCircleArc, (CenterExpectedCircleArcPoint.Y * YScale) - (Util.ControlPointHeight / 2));
        CenterExpectedCircleArc.Stroke = Brushes.Blue;
        CenterExpectedCircleArc.Fill = Brushes.Blue;
        if (!_Canvas.Children.Contains(CenterExpectedCircleArc))
        {
            _Canvas.Children.Add(CenterExpectedCircleArc);
        }
    }
    private void CenterExpectedCircleArc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Ellipse)
        {
            IsCenterExpCArcMouseDown = true;
            // Freezing both end points is what lets OnMouseMove solve for a new center through
            // fixed chord ends.
            EndPointFlag = false;
            BeginPointFlag = false;
        }
    }
    private void CenterExpectedCircleArc_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse)
        {
            Cursor = Cursors.Arrow;
        }
    }

    private void CenterExpectedCircleArc_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse)
        {
            Cursor = Cursors.Cross;
        }
    }

    /// <summary>
    /// Returns the angular span going from BeginAngle towards increasing angles. Begin 10 / End 100
    /// gives 90; Begin 300 / End 30 gives 360 − 270 = 90; equal angles give 0.
    /// </summary>
    private double GetAngleDev() 
    {
        double angleDev = Math.Abs((double)EndAngle - (double)BeginAngle);
        if ((double)EndAngle < (double)BeginAngle)
        {
            angleDev = 360 - angleDev;
        }
        return angleDev;
    }

    private void UpdateCalipersCenter()
    {
        double angleDev = GetAngleDev();
        // The step between neighbouring calipers, so the first sits at BeginAngle and the last at
        // EndAngle. A 90° span with 4 calipers gives a 30° step. With 1 caliper the division by
        // zero yields an infinite or NaN step, but the loop uses only BeginAngle. With 0 or fewer
        // calipers the loop does not run.
        angleDev = angleDev / (CaliperNumber - 1);
        double tempAngle = BeginAngle;
        for (int i = 0; i < CaliperNumber; i++)
        {
            Point point = GetPoint(tempAngle);
            Ellipse ellipse = new Ellipse();
            // Zero-size marker, so caliper centers are tracked on the canvas but not visible.
            ellipse.Width = 0;
            ellipse.Height = 0;
            ellipse.Margin = new Thickness(
                (point.X - Util.PointWidth) * XScale,
                (point.Y - Util.PointHeight) * YScale,
                0, 0);
            ellipse.Stroke = Brushes.Red;
            ellipse.Fill = Brushes.Red;
            CaliperInfo caliperInfo = new CaliperInfo();
            caliperInfo.CenterX = point.X;
            caliperInfo.CenterY = point.Y;
            // Adding 90 turns the radial angle into the tangent direction used to rotate the
            // caliper rectangle.
            caliperInfo.Angle = tempAngle + 90;
            caliperInfo.CenterEllipse = ellipse;
            CaliperList.Add(caliperInfo);
            if (!_Canvas.Children.Contains(ellipse))
            {
                _Canvas.Children.Add(ellipse);
            }
            tempAngle = tempAngle + angleDev;
        }
    }

    #endregion

    #region 预期圆弧
    /// <summary>
    /// Rebuilds the expected arc path from BeginPoint to EndPoint. SetBeginPoint/SetEndPoint run
    /// first so the path uses the current points.
    /// </summary>
    private void UpdateExpectedCircleArc()
    {
        int angle = 180;
        SetBeginPoint();
        SetEndPoint();
        bool isLargeArc;
        // The large-arc flag matches GetAngleDev's span. End > Begin gives span End−Begin;
        // otherwise the span is 360−(Begin−End), which exceeds 180 exactly when Begin−End is below
        // 180. For example, Begin 300 / End 30 is a 90° span and draws as a small arc.
        if (EndAngle > BeginAngle)
        {
            isLargeArc = ((double)EndAngle - (double)BeginAngle) > angle;
        }
        else
        {
            isLargeArc = ((double)BeginAngle - (double)EndAngle) < angle;
        }
        ArcSegment arcSegment = new ArcSegment();
        arcSegment.IsLargeArc = isLargeArc;
        // Clockwise on screen matches increasing angle under GetPoint with Y pointing down, so the
        // arc covers the same stretch as the calipers.
        arcSegment.SweepDirection = SweepDirection.Clockwise;
        arcSegment.Size = new Size(ExpectedRadius * XScale, ExpectedRadius * XScale);
        arcSegment.Point = new(EndPoint.X * XScale, EndPoint.Y * YScale);
        PathFigure pathFigure = new PathFigure();
        pathFigure.StartPoint = new(BeginPoint.X * XScale, BeginPoint.Y * YScale);
        pathFigure.IsClosed = false;
        pathFigure.Segments.Add(arcSegment);
        PathGeometry pathGeometry = new PathGeometry();
        pathGeometry.Figures.Add(pathFigure);
        ExpectedCircleArc.Data = pathGeometry;
        ExpectedCircleArc.Stroke = DefaultColors.CircleArc;
        // When hidden, the arc stays on the canvas with zero thickness, so it cannot be grabbed
        // for a whole-arc drag.
        if (ShowExpectedCircleArc)
            ExpectedCircleArc.StrokeThickness = 1;
        else
            ExpectedCircleArc.StrokeThickness = 0;
        if (!_Canvas.Children.Contains(ExpectedCircleArc))
        {
            _Canvas.Children.Add(ExpectedCircleArc);
        }
    }

    /// <summary>
    /// Starts a whole-arc translation, which OnMouseMove applies to CenterX/CenterY.
    /// </summary>
    private void ExpectedCircleArc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Path)
        {
            IsExpCircleArcMouseDown = true;
        }
    }

    /// <summary>
    /// Hover changes thickness only when the arc is shown, so a hidden arc stays at 0.
    /// </summary>
    private void ExpectedCircleArc_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Path path)
        {
            path.Stroke = DefaultColors.CircleArc;
            if (ShowExpectedCircleArc)
                path.StrokeThickness = 1;
        }
    }

    private void ExpectedCircleArc_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Path path)
        {
            path.Stroke = DefaultColors.CircleArcMouseEnter;
            if (ShowExpectedCircleArc)
                path.StrokeThickness = 2;
        }
    }

    /// <summary>
    /// Positions the center handle and refreshes its tooltip with the current center, formatted to
    /// at most four decimals.
    /// </summary>
    private void UpdateCenterEllipse()
    {
        if (ShowExpectedCircleArc)
        {
            CenterEllipse.Width = Util.ControlPointWidth;
            CenterEllipse.Height = Util.ControlPointHeight;
        }
        else
        {
            CenterEllipse.Width = 0;
            CenterEllipse.Height = 0;
        }


        Canvas.SetLeft(CenterEllipse, (CenterX * XScale) - (Util.ControlPointWidth / 2));
        Canvas.SetTop(CenterEllipse, (CenterY * YScale) - (Util.ControlPointHeight / 2));
        CenterEllipse.StrokeThickness = 1;
        CenterEllipse.Stroke = DefaultColors.EllipseDefault;
        CenterEllipse.Fill = DefaultColors.EllipseDefaultFill;
        CenterEllipse.ToolTip = $"Center:({BraviLio.Common.WPF.Utility.Format(CenterX,"0.####")} , {BraviLio.Common.WPF.Utility.Format(CenterY, "0.####")})";
        if (!_Canvas.Children.Contains(CenterEllipse))
        {
            _Canvas.Children.Add(CenterEllipse);
        }
    }

    private void CenterEllipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseDefault;
            ellipse.Fill = DefaultColors.EllipseDefaultFill;
            ellipse.StrokeThickness = 1;
        }
    }

    private void CenterEllipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseEnter;
            ellipse.Fill = DefaultColors.EllipseEnterFill;
            ellipse.StrokeThickness = 2;
        }
    }
    #endregion

    #region 圆弧开始点
    /// <summary>
    /// Places the begin handle on BeginPoint. It is called from SetBeginPoint only when the point
    /// is recomputed, so a frozen point keeps its handle where it was.
    /// </summary>
    private void UpdateBeginEllipse()
    {
        if (ShowExpectedCircleArc)
        {
            BeginEllipse.Width = Util.ControlPointWidth;
            BeginEllipse.Height = Util.ControlPointHeight;
        }
        else
        {
            BeginEllipse.Width = 0;
            BeginEllipse.Height = 0;
        }
        Canvas.SetLeft(BeginEllipse, (BeginPoint.X * XScale) - (Util.ControlPointWidth / 2));
        Canvas.SetTop(BeginEllipse, (BeginPoint.Y * YScale) - (Util.ControlPointHeight / 2));
        BeginEllipse.StrokeThickness = 1;
        BeginEllipse.Stroke = DefaultColors.EllipseDefault;
        BeginEllipse.Fill = DefaultColors.EllipseDefaultFill;
        BeginEllipse.ToolTip = $"BeginAngle:" + BraviLio.Common.WPF.Utility.Format(BeginAngle, "0.####");
        if (!_Canvas.Children.Contains(BeginEllipse))
        {
            _Canvas.Children.Add(BeginEllipse);
        }
    }

    /// <summary>
    /// Sets IsStartSetMouseDown and freezes EndPoint, leaving BeginPoint re-projection on.
    /// </summary>
    private void BeginSetEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Ellipse)
        {
            IsStartSetMouseDown = true;
            EndPointFlag = false;
        }
    }

    private void BeginSetEllipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse)
        {
            Cursor = Cursors.Arrow;
        }
    }

    private void BeginSetEllipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse)
        {
            Cursor = Cursors.SizeAll;
        }
    }

    private void BeginEllipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseDefault;
            ellipse.Fill = DefaultColors.EllipseDefaultFill;
            Cursor = Cursors.Arrow;
        }
    }

    private void BeginEllipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseEnter;
            ellipse.Fill = DefaultColors.EllipseEnterFill;
            Cursor = Utility.RotatingCursor;
        }
    }

    /// <summary>
    /// Starts an angle drag of the arc start, which OnMouseMove turns into BeginAngle changes.
    /// </summary>
    private void BeginEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            IsStartMouseDown = true;
        }
    }
    #endregion

    #region 圆弧结束点
    /// <summary>
    /// Mirror of UpdateBeginEllipse for EndPoint and EndAngle.
    /// </summary>
    private void UpdateEndEllipse()
    {
        if (ShowExpectedCircleArc)
        {
            EndEllipse.Width = Util.ControlPointWidth;
            EndEllipse.Height = Util.ControlPointHeight;
        }
        else
        {
            EndEllipse.Width = 0;
            EndEllipse.Height = 0;
        }

        Canvas.SetLeft(EndEllipse, (EndPoint.X * XScale) - (Util.ControlPointWidth / 2));
        Canvas.SetTop(EndEllipse, (EndPoint.Y * YScale) - (Util.ControlPointHeight / 2));
        EndEllipse.StrokeThickness = 1;
        EndEllipse.Stroke = DefaultColors.EllipseDefault;
        EndEllipse.Fill = DefaultColors.EllipseDefaultFill;
        EndEllipse.ToolTip = $"EndAngle:" + BraviLio.Common.WPF.Utility.Format(EndAngle, "0.####");
        if (!_Canvas.Children.Contains(EndEllipse))
        {
            _Canvas.Children.Add(EndEllipse);
        }
    }

    private void EndSetEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    private void EndSetEllipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse)
        {
            Cursor = Cursors.Arrow;
        }
    }

    private void EndSetEllipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse)
        {
            Cursor = Cursors.SizeAll;
        }
    }

    /// <summary>
    /// Starts an angle drag of the arc end, which OnMouseMove turns into EndAngle changes.
    /// </summary>
    private void EndEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Ellipse)
        {
            IsEndMouseDown = true;
        }
    }

    private void EndEllipse_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseDefault;
            ellipse.Fill = DefaultColors.EllipseDefaultFill;
            Cursor = Cursors.Arrow;
        }
    }

    private void EndEllipse_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Ellipse ellipse)
        {
            ellipse.Stroke = DefaultColors.EllipseEnter;
            ellipse.Fill = DefaultColors.EllipseEnterFill;
            Cursor = Utility.RotatingCursor;
        }
    }

    /// <summary>
    /// Recomputes BeginPoint on the expected circle at BeginAngle unless a mid-arc drag has frozen
    /// it.
    /// </summary>
    private void SetBeginPoint()
    {
        if (BeginPointFlag)
        {
            BeginPoint = GetPoint(BeginAngle);
            UpdateBeginEllipse();
        }
    }

    private void SetEndPoint()
    {
        if (EndPointFlag)
        {
            EndPoint = GetPoint(EndAngle);
            UpdateEndEllipse();
        }
    }

    #endregion

    /// <summary>
    /// 计算坐标
    /// </summary>
    /// <param name="centerX"></param>
    /// <param name="centerY"></param>
    /// <param name="length"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    private Point GetPoint(double centerX, double centerY, double length, double angle)
    {
        // Converts degrees to radians and steps `length` from the center in that direction. Angle
        // 90, length 10 and center (0,0) give (0,10), which is below the center on screen.
        int angle1 = 180;
        var change = 1;
        var num = angle * Math.PI / angle1;
        var sinNum = Math.Sin(num);
        var cosNum = Math.Cos(num);
        double X = centerX + (length * cosNum * change);
        double Y = centerY + (length * sinNum);
        Point point = new Point(X, Y);
        return point;
    }
    /// <summary>
    /// Same as GetPoint but steps the opposite way, so angle 90 and length 10 from (0,0) give
    /// (0,−10).
    /// </summary>
    private Point GetPointSmall(double centerX, double centerY, double length, double angle)
    {
        int angle1 = 180;
        var change = 1;
        var num = angle * Math.PI / angle1;
        var sinNum = Math.Sin(num);
        var cosNum = Math.Cos(num);
        double X = centerX - (length * cosNum * change);
        double Y = centerY - (length * sinNum);
        Point point = new Point(X, Y);
        return point;
    }

    /// <summary>
    /// A point on the expected circle at the given angle, in unscaled coordinates.
    /// </summary>
    private Point GetPoint(double angle)
    {
        return GetPoint(CenterX, CenterY, ExpectedRadius, angle);
    }
    #region 重绘方法

    /// <summary>
    /// Full redraw, reached from every property callback, from UpdateResult, and from Init's
    /// pieces.
    /// </summary>
    public override void UpdateGeometry()
    {
        // Nothing is drawn until the base class can resolve the parent canvas.
        if (!EnsureParentCanvas())
        {
            return;
        }
        // Removes the old result circle and dots first, so they are re-added after the handles and
        // sit above them.
        Clear();
        if (CenterEllipse != null)
        {
            UpdateCenterEllipse();
        }
        // Runs the same sequence as Init, except SetStartAngle.
        if (ExpectedCircleArc != null)
        {
            UpdateExpectedCircleArc();
            UpdateCalipers();
            UpdateCenterArrow();
        }
        // Raises the begin handles before results are drawn, so result shapes added afterwards
        // still lie on top.
        SetTop();
        UpdateResult();
        UpdateResultPoints();
    }


    #endregion
    #region 结果绘制
    /// <summary>
    /// Draws the stored fit as a full circle, only when its radius is positive; otherwise nothing
    /// replaces the path removed by Clear.
    /// </summary>
    private void UpdateResult()
    {
        if (ResultCircle.Radius > 0)
        {
            EllipseGeometry ellipseGeometry = new EllipseGeometry();
            ellipseGeometry.Center = new Point()
            {
                X = ResultCircle.Center.X * XScale,
                Y = ResultCircle.Center.Y * YScale
            };
            ellipseGeometry.RadiusX = ResultCircle.Radius * XScale;
            ellipseGeometry.RadiusY = ResultCircle.Radius * XScale;
            ResultPath.Data = ellipseGeometry;
            if (ShowBestFitCircleArc)
                ResultPath.StrokeThickness = 1;
            else
                ResultPath.StrokeThickness = 0;
            ResultPath.Stroke = DefaultColors.ResultEllipseSuccess;
            if (!_Canvas.Children.Contains(ResultPath))
            {
                _Canvas.Children.Add(ResultPath);
            }
        }
    }

    /// <summary>
    /// 更新结果
    /// </summary>
    /// <param name="resultCircle"></param>
    /// <param name="results">每个卡尺一个结果集合</param>
    internal void UpdateResult(Circle2d resultCircle, List<List<CaliperToolEdgeResult>> results)
    {
        // Values are copied into the control's own circle; the caller's Circle2d object is not
        // kept.
        ResultCircle.Center.X = resultCircle.Center.X;
        ResultCircle.Center.Y = resultCircle.Center.Y;
        ResultCircle.Radius = resultCircle.Radius;
        // The outer list is replaced, but AddRange keeps references to the caller's inner lists,
        // so later changes to those lists show up on the next redraw.
        Results.Clear();
        Results.AddRange(results);
        // Redrawing here rebuilds the calipers as well, so tooltips and error colors match the new
        // results.
        UpdateGeometry();
    }

    /// <summary>
    /// 清除所有结果
    /// </summary>
    private void ClearResult()
    {


        // Only the path leaves the canvas; ResultCircle keeps its values.
        if (_Canvas.Children.Contains(ResultPath))
        {
            _Canvas.Children.Remove(ResultPath);
        }

    }


    /// <summary>
    /// Runs after UpdateCalipers in UpdateGeometry, so each redraw starts from freshly built
    /// rectangles in the default color, and error marking is applied again.
    /// </summary>
    private void UpdateResultPoints()
    {
        ClearResultPoints();
        // Results[i] is paired with CaliperList[i] by position. Extra results beyond the caliper
        // count still draw dots, but they have no rectangle to mark.
        for (int i = 0; i < Results.Count; i++)
        {
            List<CaliperToolEdgeResult> result = Results[i];
            // A caliper with no edge gets its rectangle stroked with the error color instead of a
            // dot.
            if (result.Count <= 0)
            {
                if (CaliperList.Count > i)
                {
                    Rectangle rectangle = CaliperList[i].CaliperRectangle;
                    if (rectangle != null)
                    {
                        rectangle.Stroke = DefaultColors.ResultRectangleError;
                    }
                }

            }
            else
            {
                // The dot's top-left is offset by one point size from the first edge position, and
                // its size is three point sizes; both are scaled.
                Ellipse point = new Ellipse();
                point.Margin = new Thickness(
                    (result[0].Position.X - Util.PointWidth) * XScale,
                    (result[0].Position.Y - Util.PointHeight) * YScale,
                    0, 0);
                if (ShowCaliperEdgesFond)
                {
                    point.Width = 3 * Util.PointWidth * XScale;
                    point.Height = 3 * Util.PointHeight * YScale;
                }
                else
                {
                    point.Width = 0;
                    point.Height = 0;
                }
                point.Stroke = DefaultColors.ResultEllipseSuccess;
                point.Fill = DefaultColors.ResultEllipseSuccess;
                ResultEllipses.Add(point);
                _Canvas.Children.Add(point);

            }
        }
    }
    /// <summary>
    /// Takes every stored dot off the canvas and forgets it. Called from Clear and before each
    /// rebuild of the result points.
    /// </summary>
    private void ClearResultPoints()
    {

        foreach (var point in ResultEllipses)
        {
            if (_Canvas.Children.Contains(point))
            {
                _Canvas.Children.Remove(point);
            }
        }
        ResultEllipses.Clear();

    }
    #endregion
}
