/*
 * Shows blob results as contour outlines on a private canvas that is the control's content. Each
 * UpdateGeometry call removes every contour shape it made before and rebuilds them from ResultS.
 * Each result gets one yellow shape for its outer contour and one red shape per inner contour,
 * stroked at 1 or 0 according to ShowResults. Changing ShowResults or assigning a different
 * ResultS list redraws through the property callbacks, and UpdateResult pushes new results.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class BlobControl : DragControl
    {
        public static readonly DependencyProperty ShowResultsProperty = DependencyProperty.Register(nameof(ShowResults), typeof(bool), typeof(BlobControl), new PropertyMetadata(ShowResultsChanged));
        /// <summary>
        /// No default is given, so ResultS starts as null and nothing is drawn until a list
        /// arrives.
        /// </summary>
        public static readonly DependencyProperty ResultSProperty =
          DependencyProperty.Register(nameof(ResultS), typeof(List<BlobResult>), typeof(BlobControl), new PropertyMetadata(ResultSChanged));

        private Canvas _Canvas;

        public Action<string, object> DataChanged;
        /// <summary>
        /// Init sets this with rotation 0 and no rotate handle; the code shown here never adds it
        /// to the canvas.
        /// </summary>
        public RectangleRotateControl InputRectangle = new RectangleRotateControl();
        public List<OutContourShape> OutContourList = new List<OutContourShape>();
        public List<OutContourShape> InnerContourList = new List<OutContourShape>();

        public bool ShowResults
        {
            get { return (bool)GetValue(ShowResultsProperty); }
            set { SetValue(ShowResultsProperty, value); }
        }

        public List<BlobResult> ResultS
        {
            get { return (List<BlobResult>)GetValue(ResultSProperty); }
            set { SetValue(ResultSProperty, value); }
        }

        public BlobControl()
        {
            _Canvas = new Canvas();
            Content = _Canvas;
            InputRectangle.ShowRotateEllipse = false;
            ShowResults = true;
        }

        public void Init(Rect2i rect)
        {
            InputRectangle.Init(rect.X, rect.Y, rect.W, rect.H, 0);
        }

        /// <summary>
        /// While EnsureParentCanvas fails, old shapes are neither removed nor redrawn.
        /// </summary>
        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
                return;

            Clear();

            if (ResultS != null && ResultS.Count > 0)
            {
                UpdateOutContourList();
                UpdateInnerContourList();
            }
        }

        /// <summary>
        /// Also empties both lists, so the next rebuild starts from nothing.
        /// </summary>
        public void Clear()
        {
            foreach (var contour in OutContourList)
            {
                if (_Canvas.Children.Contains(contour))
                    _Canvas.Children.Remove(contour);
            }
            OutContourList.Clear();

            foreach (var contour in InnerContourList)
            {
                if (_Canvas.Children.Contains(contour))
                    _Canvas.Children.Remove(contour);
            }
            InnerContourList.Clear();
        }

        public void UpdateOutContourList()
        {
            foreach (var result in ResultS)
            {
                var newShape = new OutContourShape();
                // The current scale is copied into each shape when it is made, so a scale change
                // shows only after UpdateGeometry runs again.
                newShape.XScale = XScale;
                newShape.YScale = YScale;
                newShape.Points = result.OutContour.Data;

                if (ShowResults)
                    newShape.StrokeThickness = 1;

                else
                    newShape.StrokeThickness = 0;

                 newShape.Stroke = Brushes.Yellow;

                OutContourList.Add(newShape);

                if (!_Canvas.Children.Contains(newShape))
                    _Canvas.Children.Add(newShape);
            }
        }
        public void UpdateInnerContourList()
        {
            foreach (var result in ResultS)
            {
                if (result.InnerContours.Count <= 0)
                    continue; // 내부 Contour가 없으면 생략...

                for (int i = 0; i < result.InnerContours.Count; i++)
                {
                    var newShape = new OutContourShape();
                    newShape.XScale = XScale;
                    newShape.YScale = YScale;
                    newShape.Points = result.InnerContours[i].Data;

                    if (ShowResults)
                        newShape.StrokeThickness = 1;

                    else
                        newShape.StrokeThickness = 0;

                     newShape.Stroke = Brushes.Red;

                    InnerContourList.Add(newShape);

                    if (!_Canvas.Children.Contains(newShape))
                        _Canvas.Children.Add(newShape);
                }
            }
        }

        public void UpdateResult(List<BlobResult> results)
        {
            // A different incoming list causes the old one to be emptied in place, which also
            // empties it for anyone else holding it.
            if (ResultS != null && !ReferenceEquals(ResultS, results))
                ResultS.Clear();

            // An empty list is not stored: the old list, now emptied, stays in ResultS and the
            // redraw removes every contour. A null list throws here.
            if (results.Count <= 0)
            {
                UpdateGeometry();
                return;
            }

            // Assigning a different list fires ResultSChanged, which redraws. The explicit call
            // covers the case where the same list is passed again and the property sees no change.
            ResultS = results;
            UpdateGeometry();
        }

        /// <summary>
        /// Both callbacks rebuild everything. A list changed in place, without a new assignment, is
        /// not noticed.
        /// </summary>
        private static void ShowResultsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BlobControl ctrl)
                ctrl.UpdateGeometry();
        }
        private static void ResultSChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BlobControl ctrl)
                ctrl.UpdateGeometry();
        }
    }
}
