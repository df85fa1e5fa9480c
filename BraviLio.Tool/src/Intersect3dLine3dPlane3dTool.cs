/*
 * Intersects a 3D line with a 3D plane through Measurement3d.IntersectLine3dPlane3d and publishes
 * the point and an intersection flag. Only the line is validated before the call. PreviewSize
 * holds a plane preview size that defaults to ToolsDefine.DefaultPlanePreviewSize on both sides.
 */
using System;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /// <summary>
    /// 空间直线和空间平面求交工具
    /// </summary>
    [Serializable]
    public class Intersect3dLine3dPlane3dTool : Tool3D
    {
        [PinType(PinType.In)]
        public Line3d Line
        {
            get;
            set;
        } = new Line3d();

        [PinType(PinType.In)]
        public Plane3d Plane
        {
            get;
            set;
        }

        [PinType(PinType.Out)]
        public Point3d Point
        {
            get;
            set;
        } = new Point3d();

        [PinType(PinType.Out)]
        public bool IsIntersected
        {
            get;
            set;
        }

        public Size2d PreviewSize
        {
            get; set;
        } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, ToolsDefine.DefaultPlanePreviewSize);

        public Intersect3dLine3dPlane3dTool()
        {
            InputPins.Add(new ToolPin("Line", nameof(Line)));
            InputPins.Add(new ToolPin("Plane", nameof(Plane)));

            OutputPins.Add(new ToolPin("Point", nameof(Point)));
            OutputPins.Add(new ToolPin("IsIntersected", nameof(IsIntersected)));

            // Plane has no initializer, so this assignment gives it its starting value.
            Plane = new Plane3d(0, 0, 1, 1);
        }

        protected override ToolRunStatus InternalRun()
        {
            // The outputs are cleared to NaN and false before validation, so a rejected line
            // leaves clean outputs.
            Point = new Point3d(double.NaN, double.NaN, double.NaN);
            IsIntersected = false;

            if (!Util.Is3DLine(Line))
            {
                return new ToolRunStatus { Message = "Line不能构成一条直线", Result = RunResult.Error };
            }

            // Item1 is the point and Item2 the flag. The flag is published as it is, and the point
            // is published whatever the flag says.
            var result = Measurement3d.IntersectLine3dPlane3d(Line, Plane);
            Point = result.Item1;
            IsIntersected = result.Item2;

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}
