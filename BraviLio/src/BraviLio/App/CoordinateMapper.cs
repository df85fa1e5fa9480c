/*
 * Static wrappers that send a depth image to native routines, turning it into a point cloud or an
 * orthographic image, and throw VisionException when the native error code is nonzero.
 */
using System;
using BraviLio.Internal.PInvoke;
using BraviLio.Internal;
using BraviLio.Core;



namespace BraviLio.App
{
    public class CoordinateMapper
    {
        public static PointCloud DepthToPointCloud(VisionImage depthImage, Rect2i roi)
        {
            PcvlError error = new PcvlError();
            // The native call reports failure through the error struct passed by reference, not
            // through the returned handle.
            IntPtr deepCopyPointCloud = NativeMethods.DepthToPointCloud(depthImage.NativeImage(), new VisionRect2i(roi), ref error);
            // On a nonzero code the handle is never wrapped.
            if(error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return new PointCloud(deepCopyPointCloud, false);
        }


        public static VisionImage PerspectiveToOrthographic(VisionImage depthImage, Size2d scaleXY, Point2d center, Size2i imageSize)
        {
            PcvlError error = new PcvlError();
            // Every managed argument is converted to its native struct first.
            IntPtr image = NativeMethods.PerspectiveToOrthographic(depthImage.NativeImage(), new VisionSize2d(scaleXY), new VisionPoint2d(center), new VisionSize2i(imageSize), ref error);
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
            return new VisionImage(image, false);
        }
    }
}
