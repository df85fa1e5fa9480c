/*
 * Declares the BasaltExtern entry points for a checkerboard calibration object, all using the
 * Cdecl convention. CalibCheckerboard_New1 takes no arguments and returns an nint; every other
 * function takes an nint first, and CalibCheckerboard_delete takes nothing else. Besides get/set
 * pairs for board geometry, intrinsics, distortion and output mapping, it exposes three
 * calibration runs, an undistortion call and three single-point coordinate conversions. The runs
 * return void and report status through a PcvlError passed by ref.
 */
using System.Runtime.InteropServices;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        /// <summary>
        /// err sits between the image arguments rather than last, so argument order must follow the
        /// native prototype exactly; every other parameter is nint, so swapping two of them would
        /// still compile and pass silently.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_calibration(nint ptr, nint image, ref PcvlError err, nint image2, nint uncalibratedPt, nint rawCalibratedPt);

        /// <summary>
        /// src crosses as a pointer to an array of image addresses and len must equal its element
        /// count, because native code sees only the pointer. eps is passed by ref, so native code
        /// can write a value back into the caller's variable. dsts may be null, which crosses as a
        /// null pointer; when given, nint is blittable so the array is pinned rather than copied,
        /// and entries native code writes into it are visible to the caller.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_calibrationCamera(nint ptr, nint[] src, int len, ref double eps, ref PcvlError err, nint[]? dsts);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_compute(nint ptr, nint image, nint image2, ref PcvlError err);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_delete(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getBoardSize(nint ptr, ref VisionSize2i size);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CalibCheckerboard_getCalibFlag(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CalibCheckerboard_getCalibrationMode(nint ptr);

        /// <summary>
        /// The camera matrix uses VisionIntrinsicsDouble while getNewCameraMatrix below fills
        /// VisionIntrinsics, so the two getters take different managed structs and their arguments
        /// can't be swapped.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getCameraMatrix(nint ptr, ref VisionIntrinsicsDouble intrinsics);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getDestinationRectangle(nint ptr, ref VisionRect2i returnObj);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getDistcoeffs(nint ptr, ref VisionDistcoeffs distcoeffs);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getImageOutSize(nint ptr, ref VisionSize2i size);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getImageScaleX(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getImageScaleY(nint ptr);

        /// <summary>
        /// ptr2 is a ref nint, so native code stores a pointer into the caller's variable; nothing
        /// in this declaration copies or frees what that pointer addresses.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getMapX(nint ptr, ref nint ptr2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getMapY(nint ptr, ref nint ptr2);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getNewCameraMatrix(nint ptr, ref VisionIntrinsics intrinsics);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getOriginX(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getOriginY(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getPlanarPerspectiveTransform(nint ptr, ref VisionMat33d mat);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getRotation(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getSkew(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_getSquareSize(nint ptr, ref VisionSize2i size);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getWarpingRotation(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern double CalibCheckerboard_getWarpingScale(nint ptr);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint CalibCheckerboard_New1();

        /// <summary>
        /// The input point is copied in by value and the converted point is written to point3 by
        /// ref, so the caller supplies a separate output variable; PhyToOriginalImg and
        /// PhyToOutputImg share this same shape.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_OriginalImgToPhy(nint ptr, VisionPoint2d point2, ref VisionPoint2d point3);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_PhyToOriginalImg(nint ptr, VisionPoint2d point2, ref VisionPoint2d point3);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_PhyToOutputImg(nint ptr, VisionPoint2d point2, ref VisionPoint2d point3);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setBoardSize(nint ptr, VisionSize2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setCalibFlag(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setCalibrationMode(nint ptr, int value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setCameraMatrix(nint ptr, VisionIntrinsicsDouble value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setDestinationRectangle(nint ptr, VisionRect2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setDistcoeffs(nint ptr, VisionDistcoeffs value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setOriginX(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setOriginY(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setRotation(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setSkew(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setSquareSize(nint ptr, VisionSize2i value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setWarpingRotation(nint ptr, double value);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_setWarpingScale(nint ptr, double value);

        /// <summary>
        /// ptr2 comes back as a native pointer written by ref, bRemap crosses as a single byte
        /// through I1, and err is written in place as in the calibration runs.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CalibCheckerboard_undistortion(nint ptr, nint image, ref nint ptr2, [MarshalAs(UnmanagedType.I1)] bool bRemap, ref PcvlError err);
    }
}
