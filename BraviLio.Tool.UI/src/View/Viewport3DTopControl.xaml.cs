/*
 * Hosts the toolbar shown over a 3D viewport. A dependency property drives the visibility of the
 * manipulator panel through a binding made in code. A button click looks for a Helix Viewport3DX
 * among the descendants of the control's parent, then of the grandparent, and zooms that viewport
 * to fit its content.
 */
namespace BraviLio.Tool.UI.View
{
    using HelixToolkit.SharpDX.Core;
    using HelixToolkit.Wpf.SharpDX;
    using System.Windows;
    using System.Windows.Controls;
    using BraviLio.Common.WPF;
    using BraviLio.Tool.UI.ViewModel;

    /// <summary>
    /// Viewport3DTopControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Viewport3DTopControl : UserControl
    {
        #region Dependency properties
        /// <summary>
        /// Defaults to Hidden, so the manipulator panel stays hidden until a host sets this
        /// property.
        /// </summary>
        public static readonly DependencyProperty ManipulatorVisibilityProperty =
            DependencyProperty.Register("ManipulatorVisibility", typeof(Visibility), typeof(Viewport3DTopControl),
                new PropertyMetadata(Visibility.Hidden));

        public Visibility ManipulatorVisibility
        {
            get { return (Visibility)GetValue(ManipulatorVisibilityProperty); }
            set { SetValue(ManipulatorVisibilityProperty, value); }
        }

        #endregion
        public Viewport3DTopControl()
        {
            InitializeComponent();
            // The binding is made in code with this control as its source, so the panel follows
            // ManipulatorVisibility whatever the panel's DataContext is.
            System.Windows.Data.BindingOperations.SetBinding(this.ManipulatorWrapPanel, WrapPanel.VisibilityProperty, new System.Windows.Data.Binding("ManipulatorVisibility") { Source = this });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.Parent is FrameworkElement viewport)
            {
                var parent = Utility.FindVisualChild<Viewport3DX>(viewport);
                if (parent == null)
                {
                    // Falls back one level up when the viewport is not a descendant of the direct
                    // parent.
                    parent = Utility.FindVisualChild<Viewport3DX>(viewport.Parent);
                }

                // The argument is the animation time. Nothing happens if no viewport was found or
                // if the parent is not a FrameworkElement.
                parent?.ZoomExtents(200);
            }
        }
    }
}
