/*
 * Intersects a 3D plane with a sphere through Measurement3d.IntersectPlane3dSphere3d. It publishes
 * the section circle and classifies the result as intersection, tangency or detachment. That class
 * comes from casting the integer the measurement returns to IntersectModeType. IsIntersected is
 * also set, but only Circle3d and IntersectMode are registered as output pins.
 */
using System;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /// <summary>
    /// 空间平面和空间球求交工具
    /// </summary>
    [Serializable]
    public class Intersect3dPlane3dSphere3dTool : Tool3D
    {
        /// <summary>
        /// The order of the members matters because InternalRun casts a raw integer to this enum: 0
        /// is Intersection, 1 is Tangency and 2 is Detachment.
        /// </summary>
        public enum IntersectModeType
        {
            /// <summary>
            /// 相交
            /// </summary>
            Intersection,

            /// <summary>
            /// 相切
            /// </summary>
            Tangency,

            /// <summary>
            /// 相离
            /// </summary>
            Detachment,
        }

        [PinType(PinType.In)]
        public Plane3d Plane
        {
            get;
            set;
        } = new Plane3d();

        [PinType(PinType.In)]
        public Sphere3d Sphere
        {
            get;
            set;
        } = new Sphere3d();

        [PinType(PinType.Out)]
        public Circle3d Circle3d
        {
            get;
            set;
        } = new Circle3d();

        /// <summary>
        /// 相交，相切和相离
        /// </summary>
        [PinType(PinType.Out)]
        public IntersectModeType IntersectMode
        {
            get;
            set;
        } = IntersectModeType.Detachment;

        [PinType(PinType.Out)]
        public bool IsIntersected
        {
            get;
            set;
        } = false;

        public Size2d PreviewSize
        {
            get; set;
        } = new Size2d(ToolsDefine.DefaultPlanePreviewSize, ToolsDefine.DefaultPlanePreviewSize);

        public Intersect3dPlane3dSphere3dTool()
        {
            InputPins.Add(new ToolPin("Plane", nameof(Plane)));
            InputPins.Add(new ToolPin("Sphere", nameof(Sphere)));

            OutputPins.Add(new ToolPin("Circle3d", nameof(Circle3d)));
            OutputPins.Add(new ToolPin("IntersectMode", nameof(IntersectMode)));

            Plane = new Plane3d(0, 0, 1, 1);
        }

        protected override ToolRunStatus InternalRun()
        {
            // The mode and circle are preset before the call, and both are then overwritten by the
            // measurement result.
            IntersectMode = IntersectModeType.Intersection;
            Circle3d = new Circle3d(new Pose3d(new Vec3d(double.NaN, double.NaN, double.NaN), new Vec3d(double.NaN, double.NaN, double.NaN)), double.NaN);

            var result = Measurement3d.IntersectPlane3dSphere3d(Plane, Sphere);
            Circle3d = result.Item1;
            var num = result.Item2;

            // Only code 0 (Intersection) sets IsIntersected, so a tangent sphere, code 1, reports
            // false. Any other value is cast to the enum unchecked.
            IsIntersected = num == 0;
            IntersectMode = (IntersectModeType)num;

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}
