/*
 * Plain data types for vision results: per-camera calibration extrinsics, package measurements per
 * item and per frame, background output, a bundle of captured images, and an exception carrying a
 * numeric status. Every property in the result classes carries the PinType OutPut attribute. Every
 * list property starts as an empty list, so a new instance never holds a null list.
 */
using System;
using System.Collections.Generic;
using BraviLio.Internal;
namespace BraviLio.Core
{
    /// <summary>
    /// Pairs a camera ID string with an extrinsic. ExtrinsicData is nullable, so an entry may carry
    /// an ID with no calibration data.
    /// </summary>
    [Serializable]
    public class ExtrinsicWithID
    {
        public string CameraID;
        public Extrinsic? ExtrinsicData;
    }
    [Serializable]
    public class MultiCamCalibResult
    {
        [PinType(PinType.OutPut)]
        public List<ExtrinsicWithID> CamExtrinsic { get; set; } = new List<ExtrinsicWithID>();
        [PinType(PinType.OutPut)]
        public Extrinsic GroundExtrinsic { get; set; } = new Extrinsic();
    }

    /// <summary>
    /// Status and Msg hold the error. The base Exception receives no message, so Message shows the
    /// default text. ToString formats status -3 with Msg "timeout" as "Exception message
    /// timeout(-3)".
    /// </summary>
    public class VisionException : Exception
    {
        public int Status { get; set; } = 0;
        public string? Msg { get; set; } = null;
        public VisionException(int status,string msg)
        {
            this.Status = status;
            this.Msg = msg;
        }
        /// <summary>
        /// Builds the exception directly from a native PcvlError by copying its error code and
        /// message.
        /// </summary>
        internal VisionException(PcvlError error)
        {
            Status = error.errorCode;
            Msg = error.msg;
        }
        public override string ToString()
        {
            return $"Exception message {Msg}({Status})";
        }
    }
    /// <summary>
    /// Groups one capture. Each image and the point cloud is nullable, so streams that are not
    /// captured stay null.
    /// </summary>
    public class VisionImageFrame
    {
        public VisionImage? colorImg;
        public VisionImage? depthImg;
        public VisionImage? irLeftImg;
        public VisionImage? irRightImg;
        public PointCloud? pointCloud;
    }
    /// <summary>
    /// Measurements for one package. Numeric properties without initializers, such as Type,
    /// IntegeralVolume, FrontSd and HeadAngleH2L, start at zero.
    /// </summary>
    [Serializable]
    public class PackageMeasureSingleResult
    {
        [PinType(PinType.OutPut)]
        public RRect RBoundingRect { get; set; } = new();
        [PinType(PinType.OutPut)]
        public RRect ROptimizedRect { get; set; } = new();
        [PinType(PinType.OutPut)]
        public Vec3d BoundingSize { get; set; } = new Vec3d(0, 0, 0);
        [PinType(PinType.OutPut)]
        public Vec3d OptimizedSize { get; set; } = new Vec3d(0, 0, 0);
        [PinType(PinType.OutPut)]
        public int Type { get; set; }
        [PinType(PinType.OutPut)]
        public double IntegeralVolume { get; set; }
        [PinType(PinType.OutPut)]
        public Vec4d SafeDistance { get; set; } = new Vec4d(0, 0, 0, 0);
        [PinType(PinType.OutPut)]
        public List<Point2d> Verts { get; set; } = new List<Point2d>();
        [PinType(PinType.OutPut)]
        public double FrontSd { get; set; }
        [PinType(PinType.OutPut)]
        public List<Point2d> PixelPoints { get; set; } = new List<Point2d>();
        [PinType(PinType.OutPut)]
        public List<Point2d> PixelPointsRGB { get; set; } = new List<Point2d>();
        [PinType(PinType.OutPut)]
        public List<Point2d> PixelPointsProj { get; set; }= new List<Point2d>();
        [PinType(PinType.OutPut)]
        public List<Point2d> RealPoints { get; set; } = new List<Point2d>();
        [PinType(PinType.OutPut)]
        public double HeadAngleH2L { get; set; }
        [PinType(PinType.OutPut)]
        public Point3d TopCenter { get; set; } = new Point3d(0, 0, 0);
    }
    /// <summary>
    /// Frame-level result that holds the per-package results in Vec. C has no initializer, and the
    /// two front depth images may be null.
    /// </summary>
    [Serializable ]
    public class PackageMeasureResult
    {
        [PinType(PinType.OutPut)]
        public Point2d ScaleXY { get; set; } = new Point2d(0, 0);
        [PinType(PinType.OutPut)]
        public List<Point2d> ProjSafeVerts { get; set; } = new List<Point2d>();
        [PinType(PinType.OutPut)]
        public Extrinsic C { get; set; }
        [PinType(PinType.OutPut)]
        public Plane3d BgPlane { get; set; } = new Plane3d(0,0,0,0);
        [PinType(PinType.OutPut)]
        public VisionImage? FrontDepthMask { get; set; }
        [PinType(PinType.OutPut)]
        public VisionImage? FrontDepthImage { get; set; }
        [PinType(PinType.OutPut)]
        public Size2i DepthSize { get; set; } = new Size2i(0, 0);
        [PinType(PinType.OutPut)]
        public List<PackageMeasureSingleResult> Vec { get; set; } = new List<PackageMeasureSingleResult>();
    }
    /// <summary>
    /// None of these properties has an initializer, so a new instance holds the default of each
    /// type until it is filled.
    /// </summary>
    [Serializable]
    public class EvrinexBgResult
    {
        [PinType(PinType.OutPut)]
        public Plane3d BgPlane { get; set; }
        [PinType(PinType.OutPut)]
        public VisionImage BgDepth { get; set; }
        [PinType(PinType.OutPut)]
        public VisionImage BgColor { get; set; }
    }
}
