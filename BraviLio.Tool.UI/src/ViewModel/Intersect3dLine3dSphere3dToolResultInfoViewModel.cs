using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dSphere3dToolResultInfoViewModel : ObservableObject
    {
        /// <summary>
        /// 交点1 X 
        /// </summary>
        public double X0 { get => GetProperty<double>(); set { SetProperty(value); } }
        /// <summary>
        /// 交点1 Y 
        /// </summary>
        public double Y0 { get => GetProperty<double>(); set { SetProperty(value); } }
        /// <summary>
        /// 交点1 Z 
        /// </summary>
        public double Z0 { get => GetProperty<double>(); set { SetProperty(value); } }

        /// <summary>
        /// 交点2 X 
        /// </summary>
        public double X1 { get => GetProperty<double>(); set { SetProperty(value); } }
        /// <summary>
        /// 交点2 Y 
        /// </summary>
        public double Y1 { get => GetProperty<double>(); set { SetProperty(value); } }
        /// <summary>
        /// 交点2 Z 
        /// </summary>
        public double Z1 { get => GetProperty<double>(); set { SetProperty(value); } }

        /// <summary>
        /// 交点の数
        /// </summary>
        public int IntersectionPointNumber { get => GetProperty<int>(); set { SetProperty(value); } }
    }
}
