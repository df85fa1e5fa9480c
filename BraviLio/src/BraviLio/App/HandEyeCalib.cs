/*
 * Holds one native hand-eye calibration engine through a handle that the constructor creates and
 * that Dispose or the finalizer releases. Property getters and setters pass straight to the native
 * object. Enums cross as int, and vectors go through their Vision-prefixed interop structs. Start,
 * SaveFrame, DeleteFrame and Compute each pass a PcvlError by reference and throw VisionException
 * when its errorCode comes back nonzero, so callers see failures as exceptions rather than false
 * returns. Every member uses the same handle, which Dispose(bool) frees once.
 */
using System;

using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using BraviLio.Core;

namespace BraviLio.App
{
    public class HandEyeCalib : IDisposable
    {
        /// <summary>
        /// Native handle owned by this instance; every property and method passes it to
        /// NativeMethods, and Dispose(bool) hands it to HandEyeCalib_delete.
        /// </summary>
        private IntPtr _ptr;

        public HandEyeCalib()
        {
            _ptr = NativeMethods.HandEyeCalib_New1();
        }

        public String Dir { 
            get { return NativeMethods.HandEyeCalib_getDir(_ptr); }
            set { NativeMethods.HandEyeCalib_setDir(_ptr, value); }
        }
        public Vec2i PatternSize
        {
            // The native side fills a VisionVec2i passed by reference, which is then converted to
            // the managed Vec2i; the setter wraps the value the other way.
            get { VisionVec2i pa = new VisionVec2i(); NativeMethods.HandEyeCalib_getPatternSize(_ptr, ref pa); return pa.ToVec2i(); }
            set { NativeMethods.HandEyeCalib_setPatternSize(_ptr, new VisionVec2i(value)); }
        }
        public double SquareSizeInMm {
            get { return NativeMethods.HandEyeCalib_getSquareSizeInMm(_ptr);  }
            set { NativeMethods.HandEyeCalib_setSquareSizeInMm(_ptr, value); }
        }
        public EnHandEyeCalibType CalibType {
            // Enums cross the interop boundary as int, and a native value that matches no enum
            // member still casts without error.
            get { return (EnHandEyeCalibType)NativeMethods.HandEyeCalib_getCalibType(_ptr); }
            set { NativeMethods.HandEyeCalib_setCalibType(_ptr, (int)value); }
        }
        public EnHandEyeRotationType RotationType { 
            get { return (EnHandEyeRotationType)NativeMethods.HandEyeCalib_getRotationType(_ptr); }
            set { NativeMethods.HandEyeCalib_setRotationType(_ptr, (int)value); }
        }
        public EnHandEyeRotationUnit RotationUnit { 
            get { return (EnHandEyeRotationUnit)NativeMethods.HandEyeCalib_getRotationUnit(_ptr); }
            set { NativeMethods.HandEyeCalib_setRotationUnit(_ptr, (int)value); }
        }
        public double ThreshRmsT { 
            get { return NativeMethods.HandEyeCalib_getThreshRmsT(_ptr); }
            set { NativeMethods.HandEyeCalib_setThreshRmsT(_ptr, value); }
        }
        public double ThreshRmsR { 
            get { return NativeMethods.HandEyeCalib_getThreshRmsR(_ptr); }
            set { NativeMethods.HandEyeCalib_setThreshRmsR(_ptr, value); }
        }
        /// <summary>
        /// Read-only from managed code: no setter exists for GroupIndex or PoseIndex, so their
        /// values come only from the native object.
        /// </summary>
        public Int32 GroupIndex { 
            get { return NativeMethods.HandEyeCalib_getGroupIndex(_ptr); }
        }
        public Int32 PoseIndex {
            get { return NativeMethods.HandEyeCalib_getPoseIndex(_ptr); } 
        }

        /// <summary>
        /// Returns true whenever it returns; a nonzero errorCode is raised as VisionException
        /// instead of a false result.
        /// </summary>
        public bool Start() {
            PcvlError error = new PcvlError();
            NativeMethods.HandEyeCalib_start(_ptr, ref error);
            if (error.errorCode != 0) throw new VisionException(error);
            return true;
        }
        public void Stop() { NativeMethods.HandEyeCalib_stop(_ptr); }

        /// <summary>
        /// The native call writes a new image handle into ptr. The managed VisionImage is built
        /// from ptr before image_delete releases that handle, so this order must be kept. The bool
        /// in the tuple is true whenever the method returns.
        /// </summary>
        public ( bool ret, VisionImage savedImg ) SaveFrame( VisionImage srcImg, Point3f xyz, Vec3f angle ) {
            PcvlError error = new PcvlError();
            IntPtr ptr = IntPtr.Zero;
            NativeMethods.HandEyeCalib_saveFrame(_ptr, srcImg.NativeImage(), new VisionPoint3f(xyz), new VisionVec3f(angle), ref ptr, ref error);
            if (error.errorCode != 0) throw new VisionException(error);
            VisionImage ret = new VisionImage(ptr, true);
            NativeMethods.image_delete(ptr);
            return ( true, ret );
        }
        /// <summary>
        /// index goes to the native engine unchanged; any native failure comes back through error
        /// and is thrown.
        /// </summary>
        public bool DeleteFrame( UInt32 index ) {
            PcvlError error = new PcvlError();
            NativeMethods.HandEyeCalib_deleteFrame(_ptr, index, ref error);
            if (error.errorCode != 0) throw new VisionException(error);
            return true;
        }

        /// <summary>
        /// ret and e are filled by reference; e starts at 0.0 and is returned as residualError next
        /// to the converted result.
        /// </summary>
        public ( HandEyeCalibResult result, double residualError ) Compute() {
            PcvlError error = new PcvlError();
            VisionHandEyeCalibResult ret = new VisionHandEyeCalibResult();
            double e = 0.0;
            NativeMethods.HandEyeCalib_compute(_ptr, ref ret, ref e, ref error);
            if (error.errorCode != 0) throw new VisionException(error);
            return ( ret.ToHandEyeResult(), e );
        }

        /// <summary>
        /// disposedValue stops the handle from being deleted twice when Dispose is followed by the
        /// finalizer or by another Dispose call; disposing is not consulted, so both paths run the
        /// same native release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.HandEyeCalib_delete(_ptr);
                disposedValue = true;
            }
        }

        ~HandEyeCalib()
        {
            // Do not change this code. Put the cleanup code in 'dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // Do not change this code. Put the cleanup code in 'dispose(bool disposing)' method
            Dispose(disposing: true);
            // The handle is already freed at this point, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Writes each setting to the trace output before and after assigning a fixed test value,
        /// so each round trip through the native object can be checked. It also reads both indices
        /// and loads an image from disk. The new values stay set on this instance afterwards.
        /// </summary>
        public void Test()
        {

            System.Diagnostics.Trace.WriteLine("1 Dir= " + this.Dir);
            this.Dir = "D:\\imgs\\HandEyeCalib";
            System.Diagnostics.Trace.WriteLine("2 Dir= " + this.Dir);

            System.Diagnostics.Trace.WriteLine("get PatternSize = " + this.PatternSize.ToString());
            this.PatternSize = new BraviLio.Core.Vec2i(101, 102);
            System.Diagnostics.Trace.WriteLine("set PatternSize= " + this.PatternSize.ToString());

            System.Diagnostics.Trace.WriteLine($"1 SquareSizeInMm = {this.SquareSizeInMm}");
            this.SquareSizeInMm = 666.0;
            System.Diagnostics.Trace.WriteLine($"2 SquareSizeInMm= {this.SquareSizeInMm}");

            System.Diagnostics.Trace.WriteLine($"1 CalibType = {this.CalibType}");
            this.CalibType = EnHandEyeCalibType.kEyeToHand;
            System.Diagnostics.Trace.WriteLine($"2 CalibType= {this.CalibType}");

            System.Diagnostics.Trace.WriteLine($"1 RotationType = {this.RotationType}");
            this.RotationType = EnHandEyeRotationType.kRotEulerZYZ;
            System.Diagnostics.Trace.WriteLine($"2 RotationType= {this.RotationType}");

            System.Diagnostics.Trace.WriteLine($"1 RotationUnit = {this.RotationUnit}");
            this.RotationUnit = EnHandEyeRotationUnit.kRotUnitRad;
            System.Diagnostics.Trace.WriteLine($"2 RotationUnit= {this.RotationUnit}");

            System.Diagnostics.Trace.WriteLine($"1 ThreshRmsT = {this.ThreshRmsT}");
            this.ThreshRmsT = 123.456;
            System.Diagnostics.Trace.WriteLine($"2 ThreshRmsT= {this.ThreshRmsT}");

            System.Diagnostics.Trace.WriteLine($"1 ThreshRmsR = {this.ThreshRmsR}");
            this.ThreshRmsR = 987.666;
            System.Diagnostics.Trace.WriteLine($"2 ThreshRmsR= {this.ThreshRmsR}");
            
            System.Diagnostics.Trace.WriteLine($"1 GroupIndex = {this.GroupIndex}");
            System.Diagnostics.Trace.WriteLine($"1 PoseIndex = {this.PoseIndex}");

            var imgsrc = new VisionImage();
            Pcvl_IO.ReadImage(imgsrc, "D:\\imgs\\HandEyeCalib\\t1.png");

        }

        /// <summary>
        /// Starts false and is set by Dispose(bool) right after the native delete.
        /// </summary>
        private bool disposedValue;

    }//end of class HandEyeCalib

} // end of namespace BraviLio.App
