/*
 * Wraps a native multi-camera calibration object that is reached through a pointer the instance
 * holds for its whole lifetime. A caller sets Dir, PatternSize and SquareSizeInMm, calls Start,
 * and then calls SaveFrame once per shot with one image per camera. Compute then stops capture and
 * returns the calibration result together with the average reprojection error. Every property
 * reads or writes the native state directly, with no managed copy kept. Dispose or the finalizer
 * deletes the native object once.
 */
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BraviLio.App
{
    /// <summary>
    /// 多相机标定
    /// </summary>
    public class MultiCamCalib : IDisposable
    {
        /// <summary>
        /// Handle created in the constructor and passed to every NativeMethods call; Dispose
        /// deletes the native object it points to.
        /// </summary>
        private IntPtr _ptr;
        private bool disposedValue;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiCamCalib()
        {
            _ptr = NativeMethods.MultiCamCalib_New1();
        }

        /// <summary>
        /// 标定图保存目录
        /// </summary>
        public string Dir
        {
            get { return NativeMethods.MultiCamCalib_getDir(_ptr); }
            set { NativeMethods.MultiCamCalib_setDir(_ptr, value); }
        }

        /// <summary>
        /// 棋盘格尺寸
        /// </summary>
        public Vec2i PatternSize
        {
            get
            {
                // The getter has the native side fill a VisionVec2i by ref and converts it; the
                // setter converts the other way.
                var vis = new VisionVec2i();
                NativeMethods.MultiCamCalib_getPatternSize(_ptr, ref vis);
                return vis.ToVec2i();
            }
            set
            {
                NativeMethods.MultiCamCalib_setPatternSize(_ptr, new VisionVec2i(value));
            }
        }

        /// <summary>
        /// 棋盘格方格尺寸
        /// </summary>
        public double SquareSizeInMm
        {
            get
            {
                return NativeMethods.MultiCamCalib_getSquareSizeInMm(_ptr);
            }
            set
            {
                NativeMethods.MultiCamCalib_setSquareSizeInMm(_ptr, value);
            }
        }

        /// <summary>
        /// 标定组id
        /// </summary>
        public Int32 GroupIndex
        {
            get
            {
                // Read-only here; SaveFrame treats a rise in this value as the native sign that a
                // frame group was stored.
                return NativeMethods.MultiCamCalib_getGroupIndex(_ptr);
            }
        }

        /// <summary>
        /// 标定启动
        /// </summary>
        public void Start()
        {
            NativeMethods.MultiCamCalib_start(_ptr);
        }

        /// <summary>
        /// 标定停止
        /// </summary>
        public void Stop()
        {
            NativeMethods.MultiCamCalib_stop(_ptr);
        }

        /// <summary>
        /// 标定拍摄一组图
        /// </summary>
        /// <param name="imgList">相机拍摄的图列表</param>
        /// <returns>如果保存成功，则返回保存前的组id， 否则抛出异常</returns>
        public Int32 SaveFrame(List<VisionImage> imgList)
        {
            // The managed checks below fill this error record themselves before throwing, and the
            // native call may also write into it.
            PcvlError e = new PcvlError();

            // 取当前索引
            Int32 groupIndex = NativeMethods.MultiCamCalib_getGroupIndex(_ptr);
            Console.WriteLine($"groupIndex  - 1 = {groupIndex}");

            int camCount = imgList.Count;
            var imgArray = new IntPtr[camCount];

            for (int i = 0; i < camCount; i++)
            {
                // A null or empty image aborts before any native call, with a 1-based number in
                // the message, e.g. the third image gives "No.3 image is empty!".
                if (imgList[i] == null || imgList[i].Empty())
                {
                    e.errorCode = -1;
                    e.msg = $"No.{i + 1} image is empty!";
                    throw new VisionException(e);
                }

                imgArray[i] = imgList[i].NativeImage();
            }

            // The count is passed explicitly because the native side only receives a raw array of
            // image handles.
            NativeMethods.MultiCamCalib_saveFrame(_ptr, imgArray, camCount, ref e);

            // 保存后，取的索引
            var oldGroupIndex = NativeMethods.MultiCamCalib_getGroupIndex(_ptr);
            Console.WriteLine($"groupIndex  - 2 = {oldGroupIndex}");

            // Success is judged only by the index advancing: 3 before and 4 after returns 3, while
            // 3 before and 3 after throws.
            if (oldGroupIndex <= groupIndex)
            {
                e.errorCode = -1;
                e.msg = $"标定图保存失败! 之前索引 = {groupIndex}, 之后索引 = {oldGroupIndex}";
                throw new VisionException(e);
            }

            return groupIndex;
        }

        /// <summary>
        /// 计算多目标定中各个相机的外参和地平面的外参
        /// </summary>
        /// <returns>Item1, 返回计算的标定结果; Item2, 表示标定的重投影误差</returns>
        public (MultiCamCalibResult?, double) Compute()
        {
            // Compute always stops capture first, even if Stop was already called.
            NativeMethods.MultiCamCalib_stop(_ptr);

            PcvlError e = new PcvlError();
            VisionMultiCamCalibResult res = new VisionMultiCamCalibResult();
            double avgError = 0;

            NativeMethods.MultiCamCalib_compute(_ptr, ref res, ref avgError, ref e);


            // 失败时记录日志
            if (e.errorCode != 0)
            {
                BraviLio.Core.Log.LogShow($"多相机标定失败！错误id = {e.errorCode}, 错误信息 = {e.msg}", LogLevel.Info, true, false);
                return (null, 0);
            }

            // 正常返回
            return (res.ToMultiCamCalibResult(), avgError);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes the native delete run at most once, whether Dispose or the finalizer
            // gets here first.
            if (!disposedValue)
            {
                NativeMethods.MultiCamCalib_delete(_ptr);
                disposedValue = true;
            }
        }

        ~MultiCamCalib()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(false);
        }
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 测试
        /// </summary>
        public void Test()
        {
            // Sets each property and traces its value before and after, to show that values
            // round-trip through the native object, and then reads one image.
            Trace.WriteLine("--- MultiCamCalib Test()---");

            Trace.WriteLine("1 Dir= " + this.Dir);
            this.Dir = @"D:\imgs\MultiCamCalib";
            Trace.WriteLine("2 Dir= " + this.Dir);

            Trace.WriteLine("1 PatternSize = " + this.PatternSize.ToString());
            this.PatternSize = new Vec2i(101, 102);
            Trace.WriteLine("2 PatternSize= " + this.PatternSize.ToString());

            Trace.WriteLine($"1 SquareSizeInMm = {this.SquareSizeInMm}");
            this.SquareSizeInMm = 666;
            Trace.WriteLine($"2 SquareSizeInMm= {this.SquareSizeInMm}");

            VisionImage img = new VisionImage();
            Pcvl_IO.ReadImage(img, @"D:\imgs\MultiCamCalib\t1.png");
        }
    }
}
