/*
 * Defines two serializable records for blob analysis output, with every property except OutContour
 * and InnerContours marked as an output pin through PinType. BlobResult describes one blob: pixel
 * area and perimeter with their convex-hull counterparts, axis-aligned and rotated bounding
 * rectangles, enclosing circle, fitted ellipse, Feret diameters and points, centroid distances,
 * shape ratios, and outer and inner contours. BlobItemResult is a key/value pair, and each
 * BlobResult holds a list of them. Neither type has logic beyond its default values.
 */
using System;
using System.Collections.Generic;

namespace BraviLio.Core
{
    /// <summary>
    /// The key is stored as an int whatever IsInt says; IsInt only records how the key is to be
    /// read, and nothing in this class acts on it.
    /// </summary>
    [Serializable]
    public class BlobItemResult
    {
        /// <summary>
        /// 表明键为 int 或是 string
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public bool IsInt { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Key { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Value { get; set; }
        /// <summary>
        /// Assigns false, 0 and 0, the same values the properties would get without this
        /// constructor, so a new item cannot be told apart from an unset one.
        /// </summary>
        public BlobItemResult()
        {
            IsInt = false;
            Key = 0;
            Value = 0;
        }
    }

    /// <summary>
    /// One record per blob; collection and contour members start as empty objects rather than null,
    /// so callers can enumerate them without a null check unless a setter assigns null.
    /// </summary>
    [Serializable]
    public class BlobResult
    {
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int ImageIndex { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int BlobId { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Label { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Filtered { get; set; }
        /// <summary>
        /// Area的像素表示(如果根据AreaCalibration转化为像素为单位的面积)(缩放倍数为1倍像素为单位的面积)
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Area { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double AreaByCrossProduct { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double AreaConvexHull { get; set; }
        /// <summary>
        /// Perimeter的像素表示(缩放倍数为1倍像素为单位的周长)
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Perimeter { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double PerimeterConvexHull { get; set; }
        /// <summary>
        /// RectX and RectY start at -1, which no pixel coordinate inside an image takes, while the
        /// top-left, center and size fields start at 0.
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectX { get; set; } = -1;
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectY { get; set; } = -1;
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectTopLeftX { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectTopLeftY { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectCenterX { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectCenterY { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectWidth { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int RectHeight { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CentroidX { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CentroidY { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Holes { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CentroidDistanceMax { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CentroidDistanceMin { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CentroidDistanceMean { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double AreaToPerimeterRatio { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Circularity { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double ThinnessRatio { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Convexity { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double RRectCenterX { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double RRectCenterY { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double RRectWidth { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double RRectHeight { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double RRectAngle { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CircleCenterX { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CircleCenterY { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double CircleRadius { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double EqualAreaCircleRadius { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double EllipseCenterX { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double EllipseCenterY { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double EllipseMajorAxis { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double EllipseMinorAxis { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double EllipseAngle { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double FeretMaxDiameter { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double FeretOrthogonalDiameter { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double FeretMinDiameter { get; set; }
        /// <summary>
        /// Typed List&lt;Point2i&gt;, so a property path such as FeretPoints.Item[0] resolves
        /// through the list's int indexer to a Point2i.
        /// </summary>
        [PinType(BraviLio.Core.PinType.OutPut)]
        public List<Point2i> FeretPoints { get; set; } = new List<Point2i>();
        /// <summary>
        /// 外轮廓
        /// </summary>
        public Polygon2i OutContour { get; set; } = new Polygon2i();
        /// <summary>
        /// 内轮廓
        /// </summary>
        public List<Polygon2i> InnerContours { get; set; } = new List<Polygon2i>();
        /// <summary>
        /// ItemResults is a public field rather than a property and has no PinType attribute;
        /// PropertyHolder resolves path segments with GetProperty, which does not return fields, so
        /// a path through ItemResults yields null.
        /// </summary>
        public List <BlobItemResult> ItemResults = new List<BlobItemResult>();
    }
}
