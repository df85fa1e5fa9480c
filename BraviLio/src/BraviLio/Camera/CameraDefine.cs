/*
 * Static camera tables: custom features keyed by component, the numeric IDs those features use,
 * and a fixed mapping from a component index 0–5 to its enum value. Also defines a
 * scale-and-center parameter pair.
 */
using System;
using System.Collections.Generic;
using BraviLio.Core;

namespace BraviLio.Camera
{
    public static class CameraDefine
    {
        /// <summary>
        /// Only the depth camera and the left RGB camera have entries, so lookups for any other
        /// component must handle a missing key.
        /// </summary>
        public readonly static Dictionary<En_DEVICE_COMPONENT, FeatureInfo[]> CameraCustomFeaturesDictionary = new Dictionary<En_DEVICE_COMPONENT, FeatureInfo[]>
        {
            {En_DEVICE_COMPONENT.TY_COMPONENT_DEPTH_CAM,
                new[] {new FeatureInfo(FeatureID_FillHole,"Fill Hole",0x9000,0,false),
                        new FeatureInfo(FeatureID_RemoveOutlier,"Remove Outlier",0x9000,0,false),
                        new FeatureInfo(FeatureID_TimeDomainFilter,"Time Domain Filter",0x9000,0,false)}
            },
            {
                En_DEVICE_COMPONENT.TY_COMPONENT_RGB_CAM_LEFT,
                new[]{new FeatureInfo(FeatureID_AutoISP,"Auto ISP",0x4000,0,false),new FeatureInfo(FeatureID_Undistort,"Undistort EN",0x4000,0,true) }
            }
        };

        /// <summary>
        /// These are compile-time constants, so the dictionary initializer above can use them even
        /// though they are declared after it.
        /// </summary>
        public const uint FeatureID_AutoISP = 0x9001;
        public const uint FeatureID_Undistort = 0x9002;
        public const uint FeatureID_FillHole = 0x9003;
        public const uint FeatureID_RemoveOutlier = 0x9004;
        public const uint FeatureID_TimeDomainFilter = 0x9005;
        /// <summary>
        /// Index order is device, depth, left RGB, left IR, right IR, laser; for example, index 2
        /// returns TY_COMPONENT_RGB_CAM_LEFT.
        /// </summary>
        public static En_DEVICE_COMPONENT GetComponentID(int index)
        {
            En_DEVICE_COMPONENT comp;
            switch (index)
            {
                case 0:
                    comp = En_DEVICE_COMPONENT.TY_COMPONENT_DEVICE;
                    break;
                case 1:
                    comp = En_DEVICE_COMPONENT.TY_COMPONENT_DEPTH_CAM;
                    break;
                case 2:
                    comp = En_DEVICE_COMPONENT.TY_COMPONENT_RGB_CAM_LEFT;
                    break;
                case 3:
                    comp = En_DEVICE_COMPONENT.TY_COMPONENT_IR_CAM_LEFT;
                    break;
                case 4:
                    comp = En_DEVICE_COMPONENT.TY_COMPONENT_IR_CAM_RIGHT;
                    break;
                case 5:
                    comp = En_DEVICE_COMPONENT.TY_COMPONENT_LASER;
                    break;
                // Any index outside 0–5, negative ones included, throws instead of returning a
                // default component.
                default:
                    throw new ArgumentOutOfRangeException("index", "Not supported ImageFormat");
            }
            return comp;
        }
    }
    /// <summary>
    /// Both members start at zero rather than null, so callers can read them before assigning them.
    /// </summary>
    public class CameraOrthgonalParam
    {
      public  Size2d ScaleXY { get; set; }=new(0,0);
        public Point2d Center { get;set; } = new(0, 0);
    }
}
