/*
 * Wraps one native checkerboard-calibration object behind a handle that the constructor creates
 * and Dispose frees; every property and method forwards to the native library through that handle.
 * Struct-valued getters pass a zeroed interop struct by reference for the native side to fill,
 * then convert it to the managed type, and setters build an interop struct from the managed value.
 * Settings are held on the native object, so they must be assigned before the calibration,
 * undistortion, compute and coordinate-conversion calls that use the same handle.
 */
using BraviLio.Internal.PInvoke;
using BraviLio.Core;
using BraviLio.Internal;
using System.Runtime.InteropServices;

namespace BraviLio.App
{
    public class CalibCheckerboard : IDisposable
    {
        /// <summary>
        /// Native handle owned by this instance: created once in the constructor, released by
        /// Dispose or the finalizer, and passed as the first argument of every native call.
        /// </summary>
        IntPtr _ptr;
        public CalibCheckerboard()
        {
            _ptr = NativeMethods.CalibCheckerboard_New1();
        }


        #region members
        public int CalibrationMode
        {
            get { return NativeMethods.CalibCheckerboard_getCalibrationMode(_ptr); }
            set { NativeMethods.CalibCheckerboard_setCalibrationMode(_ptr, value); }
        }
        public Size2i BoardSize
        {
            get
            {

                // The native getter writes the board size into this zeroed struct through the
                // reference, and the result is converted afterwards; every struct-valued getter
                // below follows the same fill-then-convert order.
                VisionSize2i size;
                size = new VisionSize2i();

                NativeMethods.CalibCheckerboard_getBoardSize(_ptr, ref size);
                return size.ToSize2i();
            }
            // Each assignment converts the managed size into a new interop struct before the
            // native setter receives it.
            set { NativeMethods.CalibCheckerboard_setBoardSize(_ptr, new VisionSize2i(value)); }
        }
        public Size2i SquareSize
        {
            get
            {

                VisionSize2i size;
                size = new VisionSize2i();

                NativeMethods.CalibCheckerboard_getSquareSize(_ptr, ref size);
                return size.ToSize2i();
            }
            set { NativeMethods.CalibCheckerboard_setSquareSize(_ptr, new VisionSize2i(value)); }
        }


        public double OriginX
        {
            get { return NativeMethods.CalibCheckerboard_getOriginX(_ptr); }
            set { NativeMethods.CalibCheckerboard_setOriginX(_ptr, value); }
        }
        public double OriginY
        {
            get { return NativeMethods.CalibCheckerboard_getOriginY(_ptr); }
            set { NativeMethods.CalibCheckerboard_setOriginY(_ptr, value); }
        }
        public double Rotation
        {
            get { return NativeMethods.CalibCheckerboard_getRotation(_ptr); }
            set { NativeMethods.CalibCheckerboard_setRotation(_ptr, value); }
        }
        public double Skew
        {
            get { return NativeMethods.CalibCheckerboard_getSkew(_ptr); }
            set { NativeMethods.CalibCheckerboard_setSkew(_ptr, value); }
        }

        public Rect2i DestinationRectangle
        {
            get
            {
                VisionRect2i returnObj = new VisionRect2i();
                NativeMethods.CalibCheckerboard_getDestinationRectangle(_ptr, ref returnObj);
                return returnObj.ToRect2i();
            }
            set { NativeMethods.CalibCheckerboard_setDestinationRectangle(_ptr, new VisionRect2i(value)); }
        }


        public double WarpingScale
        {
            get { return NativeMethods.CalibCheckerboard_getWarpingScale(_ptr); }
            set { NativeMethods.CalibCheckerboard_setWarpingScale(_ptr, value); }
        }
        public double WarpingRotation
        {
            get { return NativeMethods.CalibCheckerboard_getWarpingRotation(_ptr); }
            set { NativeMethods.CalibCheckerboard_setWarpingRotation(_ptr, value); }
        }
        /// <summary>
        /// Read-only, because only a native getter is called; the value can change only through the
        /// native object.
        /// </summary>
        public double ImageScaleX
        {
            get { return NativeMethods.CalibCheckerboard_getImageScaleX(_ptr); }
        }
        public double ImageScaleY
        {
            get { return NativeMethods.CalibCheckerboard_getImageScaleY(_ptr); }
        }
        public Size2i ImageOutSize
        {
            get
            {
                VisionSize2i size;
                size = new VisionSize2i();

                NativeMethods.CalibCheckerboard_getImageOutSize(_ptr, ref size);
                return size.ToSize2i();
            }
        }

        /// <summary>
        /// Read-only 3x3 matrix that the native object fills; there is no setter.
        /// </summary>
        public Mat33d PlanarPerspectiveTransform
        {
            get
            {
                VisionMat33d mat;
                mat = new VisionMat33d();

                NativeMethods.CalibCheckerboard_getPlanarPerspectiveTransform(_ptr, ref mat);
                return mat.ToMat33d();
            }
        }
        public Mat33d RefTransform
        {
            get
            {
                VisionMat33d mat;
                mat = new VisionMat33d();

                NativeMethods.CalibCheckerboard_getPlanarPerspectiveTransform(_ptr, ref mat);
                return mat.ToMat33d();
            }
        }
        public Mat33d ImageTransform
        {
            get
            {
                VisionMat33d mat;
                mat = new VisionMat33d();

                NativeMethods.CalibCheckerboard_getPlanarPerspectiveTransform(_ptr, ref mat);
                return mat.ToMat33d();
            }
        }


        public int CalibFlag
        {
            get { return NativeMethods.CalibCheckerboard_getCalibFlag(_ptr); }
            set { NativeMethods.CalibCheckerboard_setCalibFlag(_ptr, value); }
        }
        /// <summary>
        /// Uses the double-precision intrinsics interop struct in both directions, while
        /// NewCameraMatrix below converts through a different Intrinsics type and has no setter.
        /// </summary>
        public IntrinsicsDouble CameraMatrix
        {
            get
            {
                VisionIntrinsicsDouble intrinsics;
                intrinsics = new VisionIntrinsicsDouble();

                NativeMethods.CalibCheckerboard_getCameraMatrix(_ptr, ref intrinsics);
                return intrinsics.ToIntrinsicsDouble();
            }
            set { NativeMethods.CalibCheckerboard_setCameraMatrix(_ptr, new VisionIntrinsicsDouble(value)); }
        }
        public Distcoeffs Distcoeffs
        {
            get
            {
                VisionDistcoeffs distcoeffs;
                distcoeffs = new VisionDistcoeffs();

                NativeMethods.CalibCheckerboard_getDistcoeffs(_ptr, ref distcoeffs);
                return distcoeffs.ToDistcoeffs();
            }
            set { NativeMethods.CalibCheckerboard_setDistcoeffs(_ptr, new VisionDistcoeffs(value)); }
        }
        public Intrinsics NewCameraMatrix
        {
            get
            {
                VisionIntrinsics intrinsics;
                intrinsics = new VisionIntrinsics();

                NativeMethods.CalibCheckerboard_getNewCameraMatrix(_ptr, ref intrinsics);
                return intrinsics.ToIntrinsics();
            }
        }

        public VisionImage MapX
        {
            get
            {
                // The native getter stores an image handle in ptr, replacing the empty value set
                // here.
                IntPtr ptr;
                ptr = new IntPtr();

                NativeMethods.CalibCheckerboard_getMapX(_ptr, ref ptr);
                // The managed wrapper is built from the handle before image_delete releases it, so
                // these two steps must stay in this order; deleting first would pass a freed
                // handle to the constructor.
                VisionImage returnObj = new VisionImage(ptr, true);
                NativeMethods.image_delete(ptr);
                return returnObj;
            }
        }
        public VisionImage MapY
        {
            get
            {
                IntPtr ptr;
                ptr = new IntPtr();

                NativeMethods.CalibCheckerboard_getMapY(_ptr, ref ptr);
                // Same construct-then-delete order as MapX.
                VisionImage returnObj = new VisionImage(ptr, true);
                NativeMethods.image_delete(ptr);
                return returnObj;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies the input point into an interop struct and lets the native side write the mapped
        /// point into a second struct. Only X and Y are then copied into OutPt, and because OutPt
        /// is passed by ref, the caller's variable is updated in place.
        /// </summary>
        public void RealWorldToOutputImg(Point2d ptInPhy, ref Point2d OutPt)
        {
            VisionPoint2d point2 = new VisionPoint2d(ptInPhy);
            VisionPoint2d point3 = new VisionPoint2d();
            NativeMethods.CalibCheckerboard_PhyToOutputImg(_ptr, point2, ref point3);
            OutPt.X = point3.X;
            OutPt.Y = point3.Y;
        }
        /// <summary>
        /// Same copy-in, native-map, copy-out steps as RealWorldToOutputImg, using the native
        /// mapping into original-image coordinates.
        /// </summary>
        public void RealWorldToOriginalImg(Point2d ptInPhy, ref Point2d OutPt)
        {
            VisionPoint2d point2 = new VisionPoint2d(ptInPhy);
            VisionPoint2d point3 = new VisionPoint2d();
            NativeMethods.CalibCheckerboard_PhyToOriginalImg(_ptr, point2, ref point3);
            OutPt.X = point3.X;
            OutPt.Y = point3.Y;
        }
        /// <summary>
        /// Reverse direction of RealWorldToOriginalImg: the input is an original-image point, and
        /// the real-world result is copied into OutPt.
        /// </summary>
        public void OriginalImgToRealWorld(Point2d ptInOrig, ref Point2d OutPt)
        {
            VisionPoint2d point2 = new VisionPoint2d(ptInOrig);
            VisionPoint2d point3 = new VisionPoint2d();
            NativeMethods.CalibCheckerboard_OriginalImgToPhy(_ptr, point2, ref point3);
            OutPt.X = point3.X;
            OutPt.Y = point3.Y;
        }
        /// <summary>
        /// Runs the native calibration over all images in one call. srcImgs is flattened into an
        /// array of native handles, and eps is passed by reference so the native side can write a
        /// value back. Example: with three images, src has length 3, and when outputDst is true
        /// dsts also has length 3 and the returned list holds three images. When outputDst is
        /// false, the native call gets null for the outputs and the method returns null.
        /// </summary>
        public List<VisionImage> CalibrationCamera(List<VisionImage> srcImgs, ref double eps, bool outputDst)
        {
            PcvlError err;
            err = new PcvlError();

            // An empty list gives len 0, so the native call receives empty arrays, and with
            // outputDst true the method returns an empty list.
            int len = srcImgs.Count;
            IntPtr[] src;
            src = new IntPtr[len];
            for (int i = 0; i < len; i++)
            {
                src[i] = srcImgs[i].NativeImage();
            }


            if (outputDst)
            {
                IntPtr[] dsts = new IntPtr[len];
                VisionImageFrame imgFrame1 = new VisionImageFrame();
                NativeMethods.CalibCheckerboard_calibrationCamera(_ptr,
                    src, len, ref eps, ref err, dsts);
                if (err.errorCode != 0)
                    throw new VisionException(err);
                List<VisionImage> outPutImgs = new List<VisionImage>();
                for (int i = 0; i < len; i++)
                {
                    // Each output handle is wrapped before it is deleted, keeping the same order
                    // as MapX.
                    VisionImage img = new VisionImage(dsts[i], true);
                    outPutImgs.Add(img);
                    NativeMethods.image_delete(dsts[i]);
                }
                return outPutImgs;
            }
            else
            {
                NativeMethods.CalibCheckerboard_calibrationCamera(_ptr,
                    src, len, ref eps, ref err, null);
                if (err.errorCode != 0)
                    throw new VisionException(err);

                return null;
            }
        }
        /// <summary>
        /// Runs native undistortion on src, with bRemap marshalled as a one-byte boolean. The
        /// native call fills ptr with the result handle. A non-zero error code throws
        /// VisionException before any wrapper is made, so no image is ever built from a failed
        /// call.
        /// </summary>
        public VisionImage Undistortion(IntPtr tool, VisionImage src, ref IntPtr dst, [MarshalAs(UnmanagedType.I1)] bool bRemap)
        {
            IntPtr ptr = IntPtr.Zero;

            PcvlError err;
            err = new PcvlError();

            NativeMethods.CalibCheckerboard_undistortion(_ptr, src.NativeImage(),
                ref ptr, bRemap, ref err);
            if (err.errorCode != 0)
                throw new VisionException(err);

            VisionImage returnObj = new VisionImage(ptr, true);
            NativeMethods.image_delete(ptr);
            return returnObj;
        }

        public void Calibration(VisionImage SrcImg, VisionImage Calib,
            out List<Point2f> UncalibratedList,
            out List<Point2f> RawCalibratedList)
        {
            VectorOfPoint2f UncalibratedPt = new VectorOfPoint2f();
            VectorOfPoint2f RawCalibratedPt = new VectorOfPoint2f();

            PcvlError err;
            err = new PcvlError();

            // Both native point vectors are filled through their raw pointers during this call.
            NativeMethods.CalibCheckerboard_calibration(_ptr, SrcImg.NativeImage(), ref err, Calib.NativeImage(),
                UncalibratedPt.RawPtr, RawCalibratedPt.RawPtr);
            // On a non-zero error code the exception is thrown before either out list is assigned.
            if (err.errorCode != 0)
                throw new VisionException(err);

            // The native vectors are copied to arrays first and then converted to lists, so the
            // caller receives managed lists.
            var tmpAry = UncalibratedPt.ToArray();
            UncalibratedList = TypeConverter.Point2fAryToList(tmpAry);

            tmpAry = RawCalibratedPt.ToArray();
            RawCalibratedList = TypeConverter.Point2fAryToList(tmpAry);
        }

        /// <summary>
        /// Only the two image handles are passed and nothing is returned, so any result reaches the
        /// caller through the native images passed in. DstImg must therefore already be a
        /// constructed image.
        /// </summary>
        public void Compute(VisionImage SrcImg, VisionImage DstImg)
        {

            PcvlError err;
            err = new PcvlError();

            NativeMethods.CalibCheckerboard_compute(_ptr, SrcImg.NativeImage(), DstImg.NativeImage(), ref err);
            if (err.errorCode != 0)
                throw new VisionException(err);
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Ensures the native delete runs once, whichever of Dispose or the finalizer reaches it
        /// first.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// The disposing flag is not consulted: the only resource is the native handle, and it is
        /// released on both the explicit path and the finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.CalibCheckerboard_delete(_ptr);
                disposedValue = true;
            }
        }
        ~CalibCheckerboard()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            // After an explicit Dispose the finalizer is suppressed; the flag above already turns
            // any second call into a no-op.
            GC.SuppressFinalize(this);
        }
        #endregion
        public void Test()
        {

            IntrinsicsDouble intri = new IntrinsicsDouble();
            intri.fx = 0;
            intri.fy = 1.0;
            this.CameraMatrix = intri;
            IntrinsicsDouble m=this.CameraMatrix;


            VisionImage img = new VisionImage();
            Pcvl_IO.ReadImage(img, @"D:\imgs\CalibCheckerboard\t1.png");

            this.OriginX = 50;
            this.OriginY = 50;
            this.WarpingScale = 1;
            this.WarpingRotation = 0;

            VisionImage outImg = new VisionImage();

        }
    }

}
