/*
 * Draws package-measurement results as yellow four-corner outlines on an image canvas. The corners
 * come from each result's first four pixel points, scaled by XScale and YScale. UpdateGeometry
 * removes the outlines it drew before and rebuilds them from ResultS. Changes to ShowResult and
 * ResultS both trigger that rebuild. Nothing is drawn while ShowResult is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Core;
using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components
{
    public class PackageMeasureResultControl : DragControl
    {
        /// <summary>
        /// No default is given in this metadata, so the bool property starts as false. Until
        /// ShowResult is set to true, no outlines are created.
        /// </summary>
        public static readonly DependencyProperty ShowResultProperty = DependencyProperty.Register("ShowResult", typeof(bool), typeof(PackageMeasureResultControl), new PropertyMetadata(new PropertyChangedCallback(ShowResultChanged)));
        public static readonly DependencyProperty ResultSProperty = DependencyProperty.Register(nameof(ResultS), typeof(List<PackageMeasureSingleResult>), typeof(PackageMeasureResultControl), new PropertyMetadata((object)null, new PropertyChangedCallback(ResultSChanged)));
        public Canvas _Canvas;
        private List<PackageMeasureResult> ResultRectangles = new List<PackageMeasureResult>();
        public PackageMeasureResultControl()
        {
            _Canvas = new System.Windows.Controls.Canvas();
            this.Content = _Canvas;
        }

        public void Init()
        {

        }
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();
            if (this.ResultS != null)
            {
                UpdateResultRectangles();
            }
        }
        /// <summary>
        /// Passing the same list instance again does not fire ResultSChanged, so the explicit call
        /// still forces a redraw.
        /// </summary>
        public void UpdateResult(List<PackageMeasureSingleResult> resultS)
        {
            ResultS = resultS;
            UpdateGeometry();
        }
        public void Clear()
        {
            ClearResult();
        }
        /// <summary>
        /// Empties the supplied list in place, without a change notification.
        /// </summary>
        public void Reset()
        {
            Clear();
            if (ResultS != null)
                ResultS.Clear();
        }
        private void UpdateResultRectangles()
        {

            foreach (var retc in ResultS)
            {
                // A result is skipped, not drawn hidden, when it has fewer than 3 real points or
                // fewer than 4 pixel points, or when ShowResult is off. A result with 4 real
                // points and 3 pixel points is skipped.
                if (retc.RealPoints.Count < 3 || retc.PixelPoints.Count < 4 || !ShowResult)
                    continue;
                // Only pixel points 0 to 3 are used. For example, (120, 80) with both scales at 2
                // becomes (240, 160). Any further points are ignored.
                PackageMeasureResult rectangle = new PackageMeasureResult(
                     new Point2d((retc.PixelPoints[0].X) * XScale, (retc.PixelPoints[0].Y) * YScale)
                    , new Point2d((retc.PixelPoints[1].X) * XScale, (retc.PixelPoints[1].Y) * YScale)
                    , new Point2d((retc.PixelPoints[2].X) * XScale, (retc.PixelPoints[2].Y) * YScale)
                    , new Point2d((retc.PixelPoints[3].X) * XScale, (retc.PixelPoints[3].Y) * YScale)
                );
                rectangle.Stroke = Brushes.Yellow;
                rectangle.StrokeThickness = 1;
                rectangle.Fill = Brushes.Transparent;
                // Volume and centre are shown as stored, without scaling.
                rectangle.ToolTip = $"Volume:{retc.IntegeralVolume} CenterX:{retc.RBoundingRect.Center.X} CenterY:{retc.RBoundingRect.Center.Y}";
                this._Canvas.Children.Add(rectangle);
                ResultRectangles.Add(rectangle);


            }

        }
        #region 依赖属性

        public bool ShowResult
        {
            get { return (bool)GetValue(ShowResultProperty); }
            set { SetValue(ShowResultProperty, value); }
        }

        private static void ShowResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PackageMeasureResultControl s = d as PackageMeasureResultControl;
            s?.UpdateGeometry();
        }

        public List<PackageMeasureSingleResult> ResultS
        {
            get { return (List<PackageMeasureSingleResult>)GetValue(ResultSProperty); }
            set { SetValue(ResultSProperty, value); }
        }


        private static void ResultSChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PackageMeasureResultControl s = d as PackageMeasureResultControl;
            s?.UpdateGeometry();
        }
        #endregion

        #region 结果
        /// <summary>
        /// Removes only the outlines recorded in ResultRectangles, then forgets them so the next
        /// rebuild starts empty.
        /// </summary>
        private void ClearResult()
        {

            foreach (var re in ResultRectangles)
            {
                if (this._Canvas.Children.Contains(re))
                {
                    this._Canvas.Children.Remove(re);
                }
            }
            ResultRectangles.Clear();

        }

        #endregion
    }
}
