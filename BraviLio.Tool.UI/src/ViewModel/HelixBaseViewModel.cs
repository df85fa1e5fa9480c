/*
 * Base view model for the 3D previews. It sets up a perspective camera and turns rendering on. It
 * holds the effects manager, title, subtitle, background stream and zoom limits as observable
 * properties. DataChanged is a plain delegate field that callers invoke after geometry has been
 * dragged. Dispose releases the effects manager once, and any later call does nothing.
 */
using System;
using System.IO;
using System.Windows.Media.Media3D;
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Common.WPF.Core;
using PerspectiveCamera = HelixToolkit.Wpf.SharpDX.PerspectiveCamera;
using ProjectionCamera = HelixToolkit.Wpf.SharpDX.ProjectionCamera;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 3D 视图模型基类：相机、渲染器、标题与背景，以及几何被拖动修改后的通知（DataChanged）。
    /// 释放时一并释放渲染器。
    /// </summary>
    public class HelixBaseViewModel : ObservableObject, IDisposable
    {
        private bool _disposed;

        public HelixBaseViewModel()
        {
            // The camera starts 100 units along +Z looking back at the origin, with Y as
            // screen-up, so content centered at the origin is in view.
            Camera = new PerspectiveCamera
            {
                Position = new Point3D(0, 0, 100),
                LookDirection = new Vector3D(0, 0, -100),
                UpDirection = new Vector3D(0, 1, 0),
            };
            IsRendering = true;
        }

        /// <summary>
        /// 几何被拖动修改后调用
        /// </summary>
        public Action DataChanged;

        public ProjectionCamera Camera
        {
            get => GetProperty<ProjectionCamera>();
            set => SetProperty(value);
        }

        public IEffectsManager EffectsManager
        {
            get => GetProperty<IEffectsManager>();
            set => SetProperty(value);
        }

        public string Title
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string SubTitle
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public Stream BackgroundTexture
        {
            get => GetProperty<Stream>();
            set => SetProperty(value);
        }

        public bool IsRendering
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public bool ZoomAroundMouseDownPoint
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public double ZoomDistanceLimitNear
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double ZoomDistanceLimitFar
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops. The effects manager is released
        /// only when disposing is true; the flag is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                EffectsManager?.Dispose();
                // Cleared after disposal so the property no longer hands out the disposed manager.
                EffectsManager = null;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
