/*
 * Presents the parameters of a segment-to-sphere distance tool as bindable doubles: the segment's
 * start and end points, the sphere center and the radius. Each setter writes its value directly
 * into the tool. Update reads all ten values from the tool into the properties. Because the
 * setters write back, Update also rewrites the tool with its unchanged values.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using MaterialDesignThemes.Wpf;
    using BraviLio;
    using BraviLio.Core;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Tool;

    /// <summary>
    /// Distance3dLineSegment3dSphere3dTool 的视图模型
    /// </summary>
    public class Distance3dLineSegment3dSphere3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// Assigned in the constructor before Update runs; every setter dereferences it, so it must
        /// be set first.
        /// </summary>
        private Distance3dLineSegment3dSphere3dTool _tool;
        /// <summary>
        /// 构造函数
        /// </summary>
        public Distance3dLineSegment3dSphere3dToolViewModel(Distance3dLineSegment3dSphere3dTool tool)
        {
            _tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();//更新界面显示
        }


        /// <summary>
        /// 更新界面显示
        /// </summary>
        public void Update()
        {
            // Each assignment goes through a setter that stores the value via SetProperty and then
            // writes the same value back into the tool.
            LineSegmentStartPointX = _tool.LineSegment.StartPoint.X;
            LineSegmentStartPointY = _tool.LineSegment.StartPoint.Y;
            LineSegmentStartPointZ = _tool.LineSegment.StartPoint.Z;
            LineSegmentEndPointX = _tool.LineSegment.EndPoint.X;
            LineSegmentEndPointY = _tool.LineSegment.EndPoint.Y;
            LineSegmentEndPointZ = _tool.LineSegment.EndPoint.Z;
            SpherePointX = _tool.Sphere.Center.X;
            SpherePointY = _tool.Sphere.Center.Y;
            SpherePointZ = _tool.Sphere.Center.Z;
            // The radius is copied as stored; its setter passes any typed value, negative
            // included, straight to the tool.
            Radius = _tool.Sphere.Radius;
        }

        public double LineSegmentStartPointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                // Writes only the tool's start point; the segment drawn in
                // Distance3dLineSegment3dSphere3dToolResultViewModel changes only after that view
                // model's Update runs.
                _tool.LineSegment.StartPoint.X = value;
            }
        }
        public double LineSegmentStartPointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.LineSegment.StartPoint.Y = value;
            }
        }

        public double LineSegmentStartPointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.LineSegment.StartPoint.Z = value;
            }
        }

        public double LineSegmentEndPointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.LineSegment.EndPoint.X = value;
            }
        }
        public double LineSegmentEndPointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.LineSegment.EndPoint.Y = value;
            }
        }

        public double LineSegmentEndPointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.LineSegment.EndPoint.Z = value;
            }
        }
        public double SpherePointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                // Only this center coordinate changes here; the radius is set separately through
                // Radius.
                _tool.Sphere.Center.X = value;
            }
        }
        public double SpherePointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.Sphere.Center.Y = value;
            }
        }

        public double SpherePointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.Sphere.Center.Z = value;
            }
        }

        public double Radius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty<double>(value);
                _tool.Sphere.Radius = value;
            }
        }
    }
}
