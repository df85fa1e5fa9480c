/*
 * Draws calibration checkerboard points as small cross markers on a private canvas, alongside an
 * input rectangle and an OrthLineControl that this control updates. UpdateGeometry removes its
 * earlier markers and updates the orthogonal line and the rectangle. It then adds one 3-by-3 cross
 * per point in ResultS, placed at the point times XScale and YScale. UpdateResult moves the
 * orthogonal line to the given X and Y, stores the points and redraws.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class CalibCheckerboardControl : DragControl
    {
        public static readonly DependencyProperty ShowResultsProperty = DependencyProperty.Register(nameof(ShowResults), typeof(bool), typeof(CalibCheckerboardControl), new PropertyMetadata(ShowResultsChanged));
        public static readonly DependencyProperty ResultSProperty =
           DependencyProperty.Register(nameof(ResultS), typeof(List<Point2f>), typeof(CalibCheckerboardControl), new PropertyMetadata(new List<Point2f>(), ResultSChanged));
        private Canvas _Canvas;

        public Action<string, object> DataChanged;
        public RectangleRotateControl InputRectangle = new RectangleRotateControl();
        public OrthLineControl OrthLine = new OrthLineControl();
        private List<CrossLineSegment> ResultCrossLines = new List<CrossLineSegment>();

        public bool ShowResults
        {
            get { return (bool)GetValue(ShowResultsProperty); }
            set { SetValue(ShowResultsProperty, value); }
        }

        public List<Point2f> ResultS
        {
            get { return (List<Point2f>)GetValue(ResultSProperty); }
            set { SetValue(ResultSProperty, value); }
        }

        public CalibCheckerboardControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            InputRectangle.ShowRotateEllipse = false;
            ShowResults = true;
        }

        /// <summary>
        /// The rectangle takes rect at rotation 0; x, y, width, height and rotation go only to
        /// OrthLine.
        /// </summary>
        public void Init(double x, double y, double width, double height, double rotation, Rect2i rect)
        {
            InputRectangle.Init(rect.X, rect.Y, rect.W, rect.H, 0);
            OrthLine.Init(x, y, width, height, rotation);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
                return;

            Clear();

            // Both helper controls are updated on every redraw, even when ResultS is empty or
            // null.
            OrthLine.UpdateGeometry();

            InputRectangle.UpdateGeometry();

            if (ResultS != null)
                UpdateResultCrossLines();
        }

        public void UpdateResult(List<Point2f> results, double X, double Y)
        {
            // An empty list changes nothing, so the previous markers, line position and points
            // stay.
            if (results.Count <= 0)
                return;

            OrthLine.X = X;

            OrthLine.Y = Y;

            // A new list reference fires ResultSChanged and redraws once before the explicit call.
            // The explicit call is what redraws when the same list is passed again.
            ResultS = results;
            UpdateGeometry();
        }

        public void Clear()
        {
            ClearResultCrossLines();
        }

        private void ClearResultCrossLines()
        {
            foreach (var crossLine in ResultCrossLines)
            {
                if (_Canvas.Children.Contains(crossLine))
                    _Canvas.Children.Remove(crossLine);
            }

            ResultCrossLines.Clear();
        }

        private void UpdateResultCrossLines()
        {
            foreach (var res in ResultS)
                AddResultCrossLines(new Point2d(res.X, res.Y));
        }

        public void AddResultCrossLines(Point2d p)
        {
            var crossLine = new CrossLineSegment();
            // Markers sit in scaled canvas coordinates, so point (12.5, 3) at scale 2 is drawn at
            // (25, 6). The tooltip shows the unscaled point, formatted with the pattern 0.####.
            crossLine.LWidth = 3;
            crossLine.LHeight = 3;
            crossLine.X = p.X * XScale;
            crossLine.Y = p.Y * YScale;
            crossLine.Stroke = DefaultColors.Result;
            //컷라인 표시 설정(Show)에 따라 라인 표시 여부 결정
            if (ShowResults == true)
                crossLine.StrokeThickness = 1;
            else
                crossLine.StrokeThickness = 0;

            crossLine.ToolTip = $"XY:({Utility.Format(p.X, "0.####")},{Utility.Format(p.Y, "0.####")})";
            _Canvas.Children.Add(crossLine);

            ResultCrossLines.Add(crossLine);
        }

        private static void ShowResultsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CalibCheckerboardControl ctrl)
                ctrl.UpdateGeometry();
        }
        private static void ResultSChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CalibCheckerboardControl ctrl)
                ctrl.UpdateGeometry();
        }
    }
}
