/*
 * Intersects two 3D lines taken from the LineA and LineB input pins. It outputs the point from
 * Measurement3d.IntersectLine3dLine3d and a flag saying whether the lines truly intersect. Invalid
 * lines end the run with an Error result before any computation.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 空间直线和空间直线求交工具
    /// </summary>
    [Serializable]
    public class Intersect3dLine3dLine3dTool : Tool3D
    {
        /// <summary>
        /// 直线A
        /// </summary>
        [PinType(PinType.In)]
        public Line3d LineA
        {
            get;
            set;
        } = new Line3d();

        /// <summary>
        /// 直线B
        /// </summary>
        [PinType(PinType.In)]
        public Line3d LineB
        {
            get;
            set;
        } = new Line3d();

        /// <summary>
        /// 交点
        /// 如果不是平行直线，显示交点
        /// 如果为平行直线，则显示最近点
        /// </summary>
        [PinType(PinType.Out)]
        public Point3d Point
        {
            get;
            set;
        } = new Point3d();

        /// <summary>
        /// 是否相交
        /// false,表示不相交或者平行
        /// </summary>
        [PinType(PinType.Out)]
        public bool IsIntersected
        {
            get;
            set;
        } = false;

        /// <summary>
        /// 构建函数
        /// </summary>
        public Intersect3dLine3dLine3dTool()
        {
            InputPins.Add(new ToolPin("LineA", nameof(LineA)));
            InputPins.Add(new ToolPin("LineB", nameof(LineB)));

            OutputPins.Add(new ToolPin("Point", nameof(Point)));
            OutputPins.Add(new ToolPin("IsIntersected", nameof(IsIntersected)));
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            // Outputs are reset to NaN and false first, so an Error run leaves no stale point from
            // an earlier run on the pins.
            Point = new Point3d(double.NaN, double.NaN, double.NaN);
            IsIntersected = false;

            if (!Util.Is3DLine(LineA) || !Util.Is3DLine(LineB))
            {
                return new ToolRunStatus { Message = "LineA或者LineB不能构成一条直线", Result = RunResult.Error };
            }

            // The measurement returns the point as Item1 and the intersection flag as Item2. The
            // point is published even when the flag is false.
            var result = Measurement3d.IntersectLine3dLine3d(LineA, LineB);
            Point = result.Item1;
            IsIntersected = result.Item2;

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}
