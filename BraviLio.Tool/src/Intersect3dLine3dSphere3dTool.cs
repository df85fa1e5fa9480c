/*
 * Intersects a 3D line with a sphere through Measurement3d.IntersectLine3dSphere3d. The result has
 * up to two points plus a count. Point1, Point2 and IntersectionPointNumber are registered as
 * output pins, and IsIntersected is derived from the count. A line that fails validation ends the
 * run with Error.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 空间直线和空间球求交工具
    /// </summary>
    [Serializable]
    public class Intersect3dLine3dSphere3dTool : Tool3D
    {
        [PinType(PinType.In)]
        public Line3d Line
        {
            get;
            set;
        } = new Line3d();

        [PinType(PinType.In)]
        public Sphere3d Sphere
        {
            get;
            set;
        } = new Sphere3d();

        [PinType(PinType.Out)]
        public Point3d Point1
        {
            get;
            set;
        } = new Point3d();

        [PinType(PinType.Out)]
        public Point3d Point2
        {
            get;
            set;
        } = new Point3d();

        [PinType(PinType.Out)]
        public int IntersectionPointNumber
        {
            get;
            set;
        } = 0;

        [PinType(PinType.Out)]
        public bool IsIntersected
        {
            get;
            set;
        } = false;

        public Intersect3dLine3dSphere3dTool()
        {
            InputPins.Add(new ToolPin("Line", nameof(Line)));
            InputPins.Add(new ToolPin("Sphere", nameof(Sphere)));

            OutputPins.Add(new ToolPin("Point1", nameof(Point1)));
            OutputPins.Add(new ToolPin("Point2", nameof(Point2)));
            OutputPins.Add(new ToolPin("IntersectionPointNumber", nameof(IntersectionPointNumber)));
        }

        protected override ToolRunStatus InternalRun()
        {
            // All outputs are reset to NaN and zero first, so an Error run does not leave results
            // from an earlier run.
            Point1 = new Point3d(double.NaN, double.NaN, double.NaN);
            Point2 = new Point3d(double.NaN, double.NaN, double.NaN);
            IntersectionPointNumber = 0;
            IsIntersected = false;

            if (!Util.Is3DLine(Line))
            {
                return new ToolRunStatus { Message = "Line不能构成一条直线", Result = RunResult.Error };
            }

            var result = Measurement3d.IntersectLine3dSphere3d(Line, Sphere);
            // The result tuple is ordered as count, first point, second point.
            IntersectionPointNumber = result.Item1;
            Point1 = result.Item2;
            Point2 = result.Item3;
            // Any positive count counts as intersecting; a count of 0 gives false.
            IsIntersected = IntersectionPointNumber > 0;

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}
