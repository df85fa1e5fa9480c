/*
 * Describes a point cloud in a Helix scene, with an optional name and a colour that follows
 * selection.
 */
using HelixToolkit.SharpDX.Core;

using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class HelixPointsViewModel: HelixBaseViewModel
    {
        public PointGeometry3D Points { get; }
        public string? Name { get; }

        /// <summary>
        /// Selecting sets Color to red and deselecting to light gray before the flag is stored;
        /// neither constructor assigns Color, so until then it is whatever GetProperty returns.
        /// </summary>
        public bool IsSelected
        {
            get => this.GetProperty<bool>();
            set
            {
                if (value)
                {
                    Color = Colors.Red;
                }
                else
                {
                    Color = Colors.LightGray;
                }
                this.SetProperty(value);
            }
        }
        public Color Color
        {
            get => this.GetProperty<Color>();
            set => this.SetProperty(value);
        }

        public HelixPointsViewModel(PointGeometry3D points)
        {
            Points = points;
        }
        public HelixPointsViewModel(PointGeometry3D points, string name)
        {
            Points = points;
            Name = name;
        }
    }
}
