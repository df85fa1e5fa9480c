/*
 * Shows a cross-line marker and a rotated training-region rectangle. Init positions both, and
 * UpdateGeometry refreshes them once EnsureParentCanvas succeeds. Clear has no body, so a redraw
 * only refreshes these two child controls. UpdateResult is just another way to call
 * UpdateGeometry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF;
using BraviLio.Core;

using Point = System.Windows.Point;

namespace BraviLio.Tool.UI.Components
{
    public class PMAlignTrainControl : DragControl
    {

        public Canvas _Canvas;

        public Action<string, object> DataChanged;
        public CrossLineControl OrthLine = new CrossLineControl();
        public RectangleRotateControl TrainRegionRectangle = new RectangleRotateControl();

        public PMAlignTrainControl()
        {
            _Canvas = new System.Windows.Controls.Canvas();
            this.Content = _Canvas;
            TrainRegionRectangle.ShowRotateEllipse = false;

        }

        /// <summary>
        /// x and y position the cross line. The region values give the rectangle's position, size
        /// and rotation.
        /// </summary>
        public void Init(double x, double y, double regionX, double regionY, double regionWidth, double regionHeight, double regionRotation)
        {

            OrthLine.Init(x, y);
            TrainRegionRectangle.Init(regionX, regionY, regionWidth, regionHeight, regionRotation);
        }

        public override void UpdateGeometry()
        {
            if (!EnsureParentCanvas())
            {
                return;
            }
            Clear();
            OrthLine.UpdateGeometry();
            TrainRegionRectangle.UpdateGeometry();


        }
        public void UpdateResult()
        {
            UpdateGeometry();
        }
        public void Clear()
        {

        }


    }
}
