/*
 * Shows a point cloud through a private view model. The constructor creates the view model and
 * makes it the DataContext. When the PointCloud dependency property gets a new non-null cloud, the
 * cloud is converted with HelixPoints and written into the view model's point geometry, and then
 * the control takes focus. Setting PointCloud to null leaves the points already shown in place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SharpDX;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;


namespace BraviLio.Tool.UI.VisualDesigner.UI.Controls
{
    /// <summary>
    /// PointCloudDisplayControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PointCloudDisplayControl : UserControl
    {
        public static readonly DependencyProperty PointCloudProperty =
            DependencyProperty.Register(
                "PointCloud",
                typeof(PointCloud),
                typeof(PointCloudDisplayControl),
                new FrameworkPropertyMetadata( null , PointCloudDisplayControl.OnPointCloudPropertyChanged ) );

        /// <summary>
        /// <see cref="PointCloud"/> 프로퍼티
        /// </summary>
        public PointCloud PointCloud
        {
            get => (PointCloud)GetValue(PointCloudProperty); 
            set => SetValue(PointCloudProperty, value);
        }

        private PointCloudDisplayControlViewModel ViewModel { get; set; }

        private static void OnPointCloudPropertyChanged( DependencyObject d , DependencyPropertyChangedEventArgs e)
        {
            PointCloudDisplayControl? control = d as PointCloudDisplayControl;
            if (control != null)
            {
                PointCloud? newPointCloud = e.NewValue as PointCloud;
                if (newPointCloud != null)
                {
                    // Relies on the constructor having set ViewModel; the same geometry object is
                    // kept and only its Positions are replaced.
                    control.ViewModel.Points.Positions = newPointCloud.HelixPoints();
                    control.Focus( );
                }
            }
        }
        public PointCloudDisplayControl()
        {
            InitializeComponent();
            ViewModel = new PointCloudDisplayControlViewModel( );
            DataContext = ViewModel;
        }
    }
}
