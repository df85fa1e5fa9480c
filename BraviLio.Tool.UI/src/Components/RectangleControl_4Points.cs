/*
 * An axis-aligned rectangle with four corner handles, used for camera regions of interest. It
 * reports every change through DataChanged without arguments; Hidden hides it, and when
 * MaxControllableRegion is set the rectangle is kept inside that region.
 */
using System;
using System.Windows;
using BraviLio.Core;

namespace BraviLio.Tool.UI.Components
{
    public class RectangleControl_4Points : RectangleRotateControl
    {
        /// <summary>
        /// 矩形改变后调用
        /// </summary>
        public new Action DataChanged;

        public RectangleControl_4Points(Rect2d rect)
        {
            ShowRotateEllipse = false;
            Init(rect.X, rect.Y, rect.W, rect.H, 0);
            base.DataChanged = (name, value) =>
            {
                KeepInRegion();
                DataChanged?.Invoke();
            };
        }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool Hidden
        {
            get => Visibility != Visibility.Visible;
            set => Visibility = value ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// 矩形可移动的范围，未设置时不限
        /// </summary>
        public Rect2i? MaxControllableRegion { get; set; }

        private void KeepInRegion()
        {
            if (MaxControllableRegion is not Rect2i region)
                return;
            if (TopLeftX < region.X) TopLeftX = region.X;
            if (TopLeftY < region.Y) TopLeftY = region.Y;
            if (RectWidth > region.W) RectWidth = region.W;
            if (RectHeight > region.H) RectHeight = region.H;
            if (TopLeftX + RectWidth > region.X + region.W) TopLeftX = region.X + region.W - RectWidth;
            if (TopLeftY + RectHeight > region.Y + region.H) TopLeftY = region.Y + region.H - RectHeight;
        }
    }
}
