/*
 * Abstract base for result views: construction creates a GraphicsEditor and hooks Unloaded, where
 * a Viewport3DX found under the parent has its EffectsManager cleared. Two helpers bind a target's
 * Height or Width to a named element's actual size. Subclasses supply UpdateResultImage and
 * UpdateResultInfo.
 */
using System.Windows.Controls;
using System.Windows;
using BraviLio.Common.WPF;
using System.Windows.Data;
using HelixToolkit.Wpf.SharpDX;

namespace BraviLio.Tool.UI
{
    public abstract class BaseResultControl : UserControl, IResultControl
    {
        public GraphicsEditor _Editor;
        public BaseResultControl()
        {
           _Editor = new GraphicsEditor();
           Unloaded += BaseResultControl_Unloaded;
        }

        private void BaseResultControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Cleanup runs only when Parent is a FrameworkElement; a null or other parent, a
            // missing viewport or an absent effects manager leaves everything unchanged.
            if(Parent is FrameworkElement element)
            {
                var vPort = Utility.FindVisualChild<Viewport3DX>(element);
                if(vPort != null && vPort.EffectsManager != null)
                {
                    vPort.EffectsManager = null;
                }
            }
        }

        /// <summary>
        /// Height 속성 바인딩
        /// </summary>
        /// <param name="target"></param>
        /// <param name="sourceName"></param>
        public void BindingHeightPeoperty(FrameworkElement target, string sourceName)
        {
            var binding = new Binding();
            binding.ElementName = sourceName;
            binding.Path = new PropertyPath("ActualHeight");
            // IsAsync makes WPF fetch ActualHeight off the UI thread, so the target keeps its
            // fallback height until the value arrives.
            binding.IsAsync = true;
            target.SetBinding(FrameworkElement.HeightProperty, binding);
        }

        /// <summary>
        /// Width 속성 바인딩
        /// </summary>
        /// <param name="target"></param>
        /// <param name="sourceName"></param>
        public void BindingWidthPeoperty(FrameworkElement target, string sourceName)
        {
            // Same as the height helper, but copies ActualWidth into Width.
            var binding = new Binding();
            binding.ElementName = sourceName;
            binding.Path = new PropertyPath("ActualWidth");
            binding.IsAsync = true;
            target.SetBinding(FrameworkElement.WidthProperty, binding);
        }

        public abstract void UpdateResultImage();
        public abstract void UpdateResultInfo();
    }
}
