// Stand-in for the HelixToolkit.Wpf.SharpDX viewport. Written from the callers: a plain
// ItemsControl holding the 3D elements in Items; it renders nothing, so it has no render
// context and no hits.
using System.Windows;
using System.Windows.Controls;
using HelixToolkit.SharpDX.Core;

namespace HelixToolkit.Wpf.SharpDX
{
    public class Viewport3DX : ItemsControl, IDisposable
    {
        public static readonly DependencyProperty EffectsManagerProperty =
            DependencyProperty.Register(nameof(EffectsManager), typeof(IEffectsManager), typeof(Viewport3DX), new PropertyMetadata(null));

        public IEffectsManager? EffectsManager
        {
            get => (IEffectsManager?)GetValue(EffectsManagerProperty);
            set => SetValue(EffectsManagerProperty, value);
        }

        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register(nameof(Camera), typeof(ProjectionCamera), typeof(Viewport3DX), new PropertyMetadata(null));

        public ProjectionCamera? Camera
        {
            get => (ProjectionCamera?)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        /// <summary>The context of the current frame; null, as nothing is rendered.</summary>
        public RenderContext? RenderContext => null;

        /// <summary>The models under <paramref name="position"/>, nearest first; none here.</summary>
        public IList<HitTestResult> FindHits(Point position) => new List<HitTestResult>();

        /// <summary>Fits the camera to the scene over <paramref name="animationTime"/> ms; there
        /// is no camera to move here.</summary>
        public void ZoomExtents(double animationTime = 0)
        {
        }

        public void Dispose()
        {
            Items.Clear();
            GC.SuppressFinalize(this);
        }
    }

    public class MouseDown3DEventArgs : RoutedEventArgs
    {
    }
}
