/*
 * Draws caliper edge results as short lines on a private canvas, next to a rotatable input
 * rectangle that shows its direction. UpdateResult stores the caliper angle and line length. It
 * keeps single-edge results as given or splits each pair result into two edge positions, then
 * calls UpdateGeometry. That method removes the lines drawn before, updates the rectangle and
 * draws one line per stored position. Each line is a segment of Length centered on the position,
 * scaled, then turned by Angle degrees about the scaled position.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class CaliperControl : DragControl
    {
        public static readonly DependencyProperty ShowProperty = DependencyProperty.Register(nameof(Show), typeof(bool), typeof(CaliperControl), new PropertyMetadata(ShowChanged));
        private Canvas _Canvas;

        public Action<string, object> DataChanged;
        /// <summary>
        /// Angle is in degrees and Length in image units; both are set only by UpdateResult and
        /// read when lines are drawn.
        /// </summary>
        private double Angle;
        private double Length;
        public RectangleCenterRotateControl InputRectangle = new RectangleCenterRotateControl();
        private List<CaliperToolEdgeResult> Results = new List<CaliperToolEdgeResult>();
        private List<Line> ResultsPath = new List<Line>();

        public bool Show
        {
            get { return (bool)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }

        public CaliperControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            Show = true;
            InputRectangle.ShowDirection = true;
        }

        public void Init(RRect rect)
        {
            InputRectangle.Init(rect.Center.X, rect.Center.Y, rect.Size.Width, rect.Size.Height, rect.Angle);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
                return;

            Clear();
            InputRectangle.UpdateGeometry();

            UpdateResultLine();
        }

        public void UpdateResult(List<CaliperToolEdgeResult> results, double angle, double length, bool singleEdge)
        {
            // An empty list changes nothing, so earlier lines stay on screen.
            if (results.Count <= 0)
                return;

            // Angle must be set before SetPairResults, which reads it.
            Angle = angle;
            Length = length;
            // A copy is kept, so later changes to the caller's list do not alter what is drawn.
            if (singleEdge)
                Results = new List<CaliperToolEdgeResult>(results);
            else
                SetPairResults(results);
            UpdateGeometry();
        }

        private void SetPairResults(List<CaliperToolEdgeResult> results)
        {
            Results.Clear();

            // A pair's two edges lie Width/2 on either side of its center, along the direction
            // Angle - 90. Angle 90 gives 0 rad, so a pair at (100,50) with Width 20 splits into
            // (100,40) and (100,60).
            var tan = (Angle - 90 + 360) % 360;
            tan = tan * Math.PI / 180;

            foreach (var result in results)
            {
                var r0 = new CaliperToolEdgeResult();
                r0.Position.X = result.Position.X - result.Width / 2 * Math.Sin(tan);
                r0.Position.Y = result.Position.Y - result.Width / 2 * Math.Cos(tan);

                var r1 = new CaliperToolEdgeResult();
                r1.Position.X = result.Position.X + result.Width / 2 * Math.Sin(tan);
                r1.Position.Y = result.Position.Y + result.Width / 2 * Math.Cos(tan);

                Results.Add(r0);
                Results.Add(r1);
            }
        }

        public void Clear()
        {
            foreach (var result in ResultsPath)
            {
                if (_Canvas.Children.Contains(result))
                    _Canvas.Children.Remove(result);
            }
            ResultsPath.Clear();
        }

        /// <summary>
        /// Drops the stored results as well as the lines, but draws nothing until the next
        /// UpdateGeometry.
        /// </summary>
        internal void Reset()
        {
            Clear();
            Results = new List<CaliperToolEdgeResult>();
        }

        private void UpdateResultLine()
        {
            foreach (var result in Results)
            {
                double centerAngle = 0;

                var center = new Point(result.Position.X, result.Position.Y);

                // With centerAngle 0 the line runs straight down through the center, so Length 20
                // at (50,50) gives (50,40) to (50,60) before scaling.
                var pt1 = new Point(center.X - Length / 2 * Math.Sin(centerAngle), center.Y - Length / 2 * Math.Cos(centerAngle));
                var pt2 = new Point(center.X + Length / 2 * Math.Sin(centerAngle), center.Y + Length / 2 * Math.Cos(centerAngle));

                var rotX = result.Position.X * XScale;
                var rotY = result.Position.Y * YScale;

                var linearLine = new Line();

                if (Show)
                    linearLine.StrokeThickness = 1;

                else
                    linearLine.StrokeThickness = 0;

                 linearLine.Stroke = DefaultColors.SearchResultLine;
                linearLine.X1 = pt1.X * XScale;
                linearLine.Y1 = pt1.Y * YScale;
                linearLine.X2 = pt2.X * XScale;
                linearLine.Y2 = pt2.Y * YScale;

                // Turns the vertical line by Angle degrees, clockwise on screen, about the scaled
                // edge position, so the line stays centered there.
                var rotateTransform = new RotateTransform();
                rotateTransform.Angle = Angle;
                rotateTransform.CenterX = rotX;
                rotateTransform.CenterY = rotY;
                linearLine.RenderTransform = rotateTransform;

                _Canvas.Children.Add(linearLine);
                ResultsPath.Add(linearLine);
            }
        }

        private static void ShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CaliperControl drawingControl)
            {
                drawingControl.UpdateGeometry();
            }
        }
    }
}
