/*
 * Numbers the per-blob statistics that blob computation outputs and filters on; no member sets a
 * value except the first, so each code is its position in the list.
 */
namespace BraviLio.Tool
{
    /// <summary>
    /// 斑点统计量编码：Blob 计算时按此编码输出统计项、按此编码过滤
    /// </summary>
    public enum FilterBlobStdType
    {
        /// <summary>
        /// Pinned to 0; each later member is the previous one plus one, so inserting or reordering
        /// members changes the code of every member after it.
        /// </summary>
        kStdArea = 0,
        kStdAreaByCrossproduct,
        kStdAreaConvexHull,
        kStdPerimeter,
        kStdPerimeterConvexHull,
        kStdCentroidX,
        kStdCentroidY,
        kStdHoles,
        kStdCentroidDistanceMax,
        kStdCentroidDistanceMin,
        kStdCentroidDistanceMean,
        kStdAreaToPerimeterRatio,
        kStdCircularity,
        kStdThinnessRatio,
        kStdConvexity,
        kStdRectTopLeftX,
        kStdRectTopLeftY,
        kStdRectCenterX,
        kStdRectCenterY,
        kStdRectWidth,
        kStdRectHeight,
        kStdRRectCenterX,
        kStdRRectCenterY,
        kStdRRectWidth,
        kStdRRectHeight,
        kStdRRectAngle,
        kStdCircleCenterX,
        kStdCircleCenterY,
        kStdCircleRadius,
        kStdEqualAreaCircleRadius,
        kStdEllipseCenterX,
        kStdEllipseCenterY,
        kStdEllipseMajorAxis,
        kStdEllipseMinorAxis,
        kStdEllipseAngle,
        kStdFeretMaxDiameter,
        kStdFeretOrthogonalDiammter,
        /// <summary>
        /// Last member, value 37, so the codes run from 0 through 37, 38 in all.
        /// </summary>
        kStdFeretMinDiamter,
    }
}
