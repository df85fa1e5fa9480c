/*
 * Intersects a 3D plane with a cylinder through Measurement3d.IntersectPlane3dCylinder3d. The
 * resulting Circle3d is published on an output pin, and IsIntersected holds the flag. The run
 * always reports Success, so callers must check the flag.
 */
using System;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /// <summary>
    /// 空间平面和空间圆柱求交工具
    /// </summary>
    [Serializable]
    public class Intersect3dPlane3dCylinder3dTool : Tool3D
    {
        [PinType(PinType.In)]
        public Plane3d Plane
        {
            get;
            set;
        }

        [PinType(PinType.In)]
        public Cylinder3d Cylinder
        {
            get;
            set;
        } = new Cylinder3d();

        [PinType(PinType.Out)]
        public Circle3d Circle3d
        {
            get;
            set;
        } = new Circle3d();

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

        public Intersect3dPlane3dCylinder3dTool()
        {
            InputPins.Add(new ToolPin("Plane", nameof(Plane)));
            InputPins.Add(new ToolPin("Cylinder", nameof(Cylinder)));

            OutputPins.Add(new ToolPin("Circle3d", nameof(Circle3d)));

            Plane = new Plane3d(0, 0, 1, 1);
        }

        protected override ToolRunStatus InternalRun()
        {
            IsIntersected = false;
            // The circle is set to an all-NaN pose and radius before the call, as a placeholder
            // for a run that produces nothing.
            Circle3d = new Circle3d(new Pose3d(new Vec3d(double.NaN, double.NaN, double.NaN), new Vec3d(double.NaN, double.NaN, double.NaN)), double.NaN);

            // Item1 is the circle and Item2 the flag. No input validation happens before this
            // call.
            var result = Measurement3d.IntersectPlane3dCylinder3d(Plane, Cylinder);
            Circle3d = result.Item1;
            IsIntersected = result.Item2;

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}
