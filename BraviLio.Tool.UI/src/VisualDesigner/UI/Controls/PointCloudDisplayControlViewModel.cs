/*
 * Holds the display state for the point cloud control: a point geometry whose positions the
 * control replaces, and a point material whose colour follows PointCloudColor.
 */
using System.Windows.Media;
using BraviLio.Common.WPF;
using BraviLio.Tool.UI.ViewModel;
using HelixToolkit.SharpDX;



namespace BraviLio.Tool.UI.VisualDesigner.UI.Controls
{
    public class PointCloudDisplayControlViewModel : PointCloudBaseViewModel
    {
        public HelixToolkit.SharpDX.Core.PointGeometry3D Points { get; set; }

        public Color PointCloudColor
        {
            get => GetProperty<Color>();
            set
            {
                SetProperty( value );
                // The null check is needed because the constructor sets PointCloudColor before
                // CustomPointMaterial exists; the material then copies that colour in its
                // initializer.
                if( CustomPointMaterial != null )
                {
                    CustomPointMaterial.Color = value;
                }
            }
        }

        public CustomPointMaterial CustomPointMaterial { get; }

        public PointCloudDisplayControlViewModel()
        {
            PointCloudColor = Utility.PointColor;
            Points = new HelixToolkit.SharpDX.Core.PointGeometry3D( );
            CustomPointMaterial = new CustomPointMaterial( )
            {
                Color = PointCloudColor
            };
        }
    }
}
