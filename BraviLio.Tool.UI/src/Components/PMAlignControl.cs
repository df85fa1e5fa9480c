/*
 * Draws pattern-match results over an image canvas, together with an unrotated search-region
 * rectangle. For each result in ResultS it adds a rotated outline of the matched region and a
 * cross marker at its anchor. Both are scaled from image to canvas coordinates by XScale and
 * YScale. UpdateGeometry is the single redraw path: it removes every shape it created earlier and
 * rebuilds them from ResultS. Changes to ShowAnchors, ShowMatchRegions and ResultS all route back
 * into UpdateGeometry, and the two Show flags also report the change through DataChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Common.WPF;
using BraviLio.Core;
using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components
{
    public class PMAlignControl : DragControl
    {
        /// <summary>
        /// Both Show properties default to false; the constructor sets them to true, so each one
        /// fires its change callback.
        /// </summary>
        public static readonly DependencyProperty ShowAnchorsProperty = DependencyProperty.Register(nameof(ShowAnchors), typeof(bool), typeof(PMAlignControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowAnchorsChanged)));
        public static readonly DependencyProperty ShowMatchRegionsProperty = DependencyProperty.Register(nameof(ShowMatchRegions), typeof(bool), typeof(PMAlignControl), new PropertyMetadata(false, new PropertyChangedCallback(ShowMatchRegionsChanged)));
        public static readonly DependencyProperty ResultSProperty = DependencyProperty.Register(nameof(ResultS), typeof(List<PM2dResult>), typeof(PMAlignControl), new PropertyMetadata(null, new PropertyChangedCallback(ResultSChanged)));
        public Canvas _Canvas;

        public Action<string, object> DataChanged;
        public RectangleRotateControl SearchRegionRectangle = new RectangleRotateControl();

        /// <summary>
        /// Tracks the shapes this control added, so that Clear removes only these from the canvas
        /// and leaves others, such as the search rectangle, in place.
        /// </summary>
        private List<System.Windows.Shapes.Rectangle> ResultRectangles = new List<System.Windows.Shapes.Rectangle>();
        private List<CrossLineSegment> ResultCrossLines = new List<CrossLineSegment>();
        public PMAlignControl()
        {
            _Canvas = new System.Windows.Controls.Canvas();
            this.Content = _Canvas;
            SearchRegionRectangle.ShowRotateEllipse = false;
            // DataChanged is still null here, so these assignments only trigger UpdateGeometry and
            // do not notify anyone.
            ShowMatchRegions = true;
            ShowAnchors = true;
        }

        public void Init(Rect2i SearchRegion)
        {
            // The search region is laid out with rotation 0, and its rotate handle is hidden in
            // the constructor, so it stays axis-aligned.
            SearchRegionRectangle.Init(SearchRegion.X, SearchRegion.Y, SearchRegion.W, SearchRegion.H, 0);

        }
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            // Clearing first keeps repeated redraws from stacking duplicate shapes on the canvas.
            Clear();
            SearchRegionRectangle.UpdateGeometry();
            if (this.ResultS != null)
            {
                UpdateResultRectangles();
                UpdateResultCrossLines();
            }
        }
        public void UpdateResult(List<PM2dResult> resultS)
        {
            // Assigning a different list fires ResultSChanged, which already redraws. Passing the
            // same list instance again does not raise a change callback, so the explicit call
            // below still redraws it.
            ResultS = resultS;
            UpdateGeometry();
        }
        public void Clear()
        {
            foreach (var line in ResultRectangles)
            {
                if (this._Canvas.Children.Contains(line))
                {
                    this._Canvas.Children.Remove(line);
                }
            }
            ResultRectangles.Clear();
            ClearResultCrossLines();
        }

        /// <summary>
        /// Empties the current result list in place, which is the same instance the caller
        /// supplied, and does not raise ResultSChanged.
        /// </summary>
        public void Reset()
        {
            Clear();
            if (ResultS != null)
                ResultS.Clear();
        }

        private void ClearResultCrossLines()
        {
            foreach (var retc in ResultCrossLines)
            {
                if (this._Canvas.Children.Contains(retc))
                {
                    this._Canvas.Children.Remove(retc);
                }
            }
            ResultCrossLines.Clear();

        }

        private void UpdateResultCrossLines()
        {

            foreach (var retc in ResultS)
            {
                AddResultCrossLines(new Point2d(retc.Anchor.X, retc.Anchor.Y));
            }

        }
        /// <summary>
        /// Anchor (100, 50) with XScale 0.5 and YScale 0.5 places the marker at (50, 25). When
        /// ShowAnchors is false the marker is still added, but with zero stroke thickness.
        /// </summary>
        public void AddResultCrossLines(Point2d p)
        {
            CrossLineSegment crossline = new CrossLineSegment();
            crossline.LWidth = 3;
            crossline.LHeight = 3;
            crossline.X = p.X * XScale;
            crossline.Y = p.Y * YScale;
            crossline.Stroke = DefaultColors.Result;
            if (ShowAnchors)
                crossline.StrokeThickness = 1;
            else
                crossline.StrokeThickness = 0;
            // The tooltip shows the unscaled image coordinates.
            crossline.ToolTip = $"XY=({Utility.Format(p.X, "0.####")}," + $"{Utility.Format(p.Y, "0.####")})";
            this._Canvas.Children.Add(crossline);
            ResultCrossLines.Add(crossline);
        }

        private void UpdateResultRectangles()
        {
            int index = 0;
            foreach (var retc in this.ResultS)
            {

                var rrect = retc.RRect;
                double X = 0;
                double Y = 0;
                // Converts the centre-based region to a top-left corner. For example, centre (200,
                // 100) and size 40x20 give (180, 90) before scaling.
                X = rrect.Center.X - rrect.Size.Width / 2;
                Y = rrect.Center.Y - rrect.Size.Height / 2;
                X = X * XScale;
                Y = Y * YScale;
                // The rectangle is placed by its Margin and rotated by Angle degrees about its own
                // centre, because the transform origin is (0.5, 0.5). This matches the
                // centre-based rotated region. IDs in the tooltip count from 0 in list order.
                var rectangle = new Rectangle
                {
                    Stroke = DefaultColors.Result,
                    StrokeThickness = ShowMatchRegions ? 1 : 0,
                    Margin = new Thickness(X, Y, 0, 0),
                    Width = rrect.Size.Width * XScale,
                    Height = rrect.Size.Height * YScale,
                    RenderTransform = new System.Windows.Media.RotateTransform()
                    {
                        Angle = rrect.Angle,
                    },
                    RenderTransformOrigin = new Point(0.5, 0.5),
                    Fill = Brushes.Transparent,
                    ToolTip = $"ID:{index++},Score:{Utility.Format(retc.Score, "0.####")},Angle:{Utility.Format(retc.Angle, "0.####")}"
                };

                this._Canvas.Children.Add(rectangle);
                ResultRectangles.Add(rectangle);


            }

        }
        #region 依赖属性

        public bool ShowAnchors
        {
            get { return (bool)GetValue(ShowAnchorsProperty); }
            set { SetValue(ShowAnchorsProperty, value); }
        }

        /// <summary>
        /// Reports the new value under the name "ShowAnchors", then rebuilds so the markers pick up
        /// the new stroke thickness.
        /// </summary>
        private static void ShowAnchorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PMAlignControl str)
            {
                str.DataChanged?.Invoke("ShowAnchors", e.NewValue);
                str.UpdateGeometry();
            }
        }

        public bool ShowMatchRegions
        {
            get { return (bool)GetValue(ShowMatchRegionsProperty); }
            set { SetValue(ShowMatchRegionsProperty, value); }
        }

        private static void ShowMatchRegionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PMAlignControl str)
            {
                str.DataChanged?.Invoke("ShowMatchRegions", e.NewValue);
                str.UpdateGeometry();
            }
        }

        public List<PM2dResult> ResultS
        {
            get { return (List<PM2dResult>)GetValue(ResultSProperty); }
            set { SetValue(ResultSProperty, value); }
        }


        private static void ResultSChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PMAlignControl s = d as PMAlignControl;
            s?.UpdateGeometry();
        }
        #endregion
    }
}
