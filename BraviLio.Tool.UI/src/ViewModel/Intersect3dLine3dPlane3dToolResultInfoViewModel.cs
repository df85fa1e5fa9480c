/*
 * Holds display-only results for the line–plane intersection: X, Y and Z coordinates, a point
 * count and a text flag for whether they intersect. All of them are bindable properties.
 */
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// Setters only store the value and notify bindings; nothing here computes or checks a value.
    /// </summary>
    public class Intersect3dLine3dPlane3dToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// 原点X 
        /// </summary>
        public double X { get => GetProperty<double>(); set { SetProperty(value); } }
        /// <summary>
        /// 原点Y 
        /// </summary>
        public double Y { get => GetProperty<double>(); set { SetProperty(value); } }
        /// <summary>
        /// 原点Z 
        /// </summary>
        public double Z { get => GetProperty<double>(); set { SetProperty(value); } }

        /// <summary>
        /// 交点数量
        /// </summary>
        public int NumPionts { get => GetProperty<int>(); set { SetProperty(value); } }

        /// <summary>
        /// 是否有交点
        /// </summary>
        public string Intersects { get => GetProperty<string>(); set { SetProperty(value); } }
    }
}
