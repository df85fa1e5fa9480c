/*
 * Exposes a distance tool's point and its line segment's start and end points as nine bindable
 * numbers. Each setter stores the value and writes it straight into the tool, so there is no
 * separate commit step and no check that the two segment ends differ. Update reads the tool's
 * current coordinates back into the properties. It runs once in the constructor, and calling it
 * again refreshes the panel after the tool has been changed elsewhere.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dLineSegment3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        Distance3dPoint3dLineSegment3dTool _tool;

        
        public Distance3dPoint3dLineSegment3dToolViewModel(Distance3dPoint3dLineSegment3dTool tool)
        {
            this._tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            // Each assignment in Update also writes the same value back into the tool through its
            // setter.
            Update();
        }

        public void Update()
        {
            PointX = _tool.Point.X;
            PointY = _tool.Point.Y;
            PointZ = _tool.Point.Z;
            // Start and end are copied independently; a zero-length segment with equal ends passes
            // through unchanged.
            LineSegmentStartPointX = _tool.LineSegment.StartPoint.X;
            LineSegmentStartPointY = _tool.LineSegment.StartPoint.Y;
            LineSegmentStartPointZ = _tool.LineSegment.StartPoint.Z;
            LineSegmentEndPointX = _tool.LineSegment.EndPoint.X;
            LineSegmentEndPointY = _tool.LineSegment.EndPoint.Y;
            LineSegmentEndPointZ = _tool.LineSegment.EndPoint.Z;
        }

        public double PointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Point.X = value;
            }
        }
        public double PointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Point.Y = value;
            }
        }
        public double PointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.Point.Z = value;
            }
        }

        public double LineSegmentStartPointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.LineSegment.StartPoint.X = value;
            }
        }
        public double LineSegmentStartPointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.LineSegment.StartPoint.Y = value;
            }
        }
        public double LineSegmentStartPointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.LineSegment.StartPoint.Z = value;
            }
        }

        public double LineSegmentEndPointX
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.LineSegment.EndPoint.X = value;
            }
        }

        public double LineSegmentEndPointY
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.LineSegment.EndPoint.Y = value;
            }
        }
        public double LineSegmentEndPointZ
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                _tool.LineSegment.EndPoint.Z = value;
            }
        }

    }
}
