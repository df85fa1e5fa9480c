/*
 * Intersects two 3D planes through Measurement3d.IntersectPlane3dPlane3d and publishes the
 * resulting line and an intersection flag. The run always returns Success, whatever the outcome.
 * Each plane has its own preview size.
 */
using System;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /// <summary>
    /// 空间平面和空间平面求交工具
    /// </summary>
    [Serializable]
    public class Intersect3dPlane3dPlane3dTool : Tool3D
    {
        [PinType(PinType.In)]
        public Plane3d PlaneA
        {
            get;
            set;
        }

        [PinType(PinType.In)]
        public Plane3d PlaneB
        {
            get;
            set;
        }

        [PinType(PinType.Out)]
        public Line3d Line
        {
            get;
            set;
        } = new Line3d();

        [PinType(PinType.Out)]
        public bool IsIntersected
        {
            get;
            set;
        }

        public Size2d PreviewSizeA
        {
            get; set;
        } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, ToolsDefine.DefaultPlanePreviewSize);

        public Size2d PreviewSizeB
        {
            get; set;
        } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, ToolsDefine.DefaultPlanePreviewSize);

        public Intersect3dPlane3dPlane3dTool()
        {
            InputPins.Add(new ToolPin("PlaneA", nameof(PlaneA)));
            InputPins.Add(new ToolPin("PlaneB", nameof(PlaneB)));

            OutputPins.Add(new ToolPin("Line", nameof(Line)));

            // The two default planes differ only in the sign of their third coefficient.
            PlaneA = new Plane3d(0, 0, 1, 1);
            PlaneB = new Plane3d(0, 0, -1, 1);
        }

        protected override ToolRunStatus InternalRun()
        {
            IsIntersected = false;
            // The line is preset to an all-NaN point and direction. Without a result it therefore
            // reads as invalid rather than as the previous value.
            Line = new Line3d(new Point3d(double.NaN, double.NaN, double.NaN), new Vec3d(double.NaN, double.NaN, double.NaN));

            var result = Measurement3d.IntersectPlane3dPlane3d(PlaneA, PlaneB);
            Line = result.Item1;
            IsIntersected = result.Item2;

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}
