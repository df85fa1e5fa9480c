/*
 * Wraps a native multi-camera fusion object that merges per-camera depth images, and optionally
 * colour images, into one image. Callers first set the camera and ground extrinsics, the output
 * camera id, the pixel length, the image size, the rotation, the translation and the blur kernel
 * size. Each of these setters writes straight into the native object. Compute then passes the
 * per-camera image handles to the native fusion, which allocates the result images. It turns those
 * results into managed VisionImage objects and frees the native ones. The native object is deleted
 * once, by Dispose or by the finalizer.
 */
using System;
using System.Collections.Generic;
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;

namespace BraviLio.App
{
    /// <summary>
    /// 多相机图像拼接
    /// </summary>
    public class MultiCamMerge : IDisposable
    {
        /// <summary>
        /// Handle created in the constructor; every property and Compute pass it to NativeMethods
        /// until Dispose deletes it.
        /// </summary>
        private IntPtr _ptr;
        private bool disposedValue;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiCamMerge()
        {
            _ptr = NativeMethods.MultiCamFusion_New1();
        }

        /// <summary>
        /// 传入各相机外参以及地平面外参
        /// </summary>
        public MultiCamExtrinsics Extrinsics
        {
            get
            {
                // Both accessors marshal through VisionMultiCamExtrinsics, so each get builds its
                // value from the current native state.
                VisionMultiCamExtrinsics vis = new VisionMultiCamExtrinsics();
                NativeMethods.MultiCamFusion_getExtrinsics(_ptr, ref vis);
                return vis.ToMultiCamExtrinsics();
            }
            set { NativeMethods.MultiCamFusion_setExtrinsics(_ptr, new VisionMultiCamExtrinsics(value)); }
        }

        /// <summary>
        /// 新相机ID
        /// </summary>
        public string NewCamId
        {
            get { return NativeMethods.MultiCamFusion_getNewCamId(_ptr); }
            set { NativeMethods.MultiCamFusion_setNewCamId(_ptr, value); }
        }

        /// <summary>
        /// 新相机的像素长度
        /// </summary>
        public Size2d PixelLength
        {
            get
            {
                // PixelLength, ImageSize and Translation share this pattern: a VisionSize2d is
                // filled by ref and then converted to Size2d.
                VisionSize2d vis = new VisionSize2d();
                NativeMethods.MultiCamFusion_getPixelLength(_ptr, ref vis);
                return vis.ToSize2d();
            }
            set { NativeMethods.MultiCamFusion_setPixelLength(_ptr, new VisionSize2d(value)); }
        }

        /// <summary>
        /// 图像尺寸的调整，缩放
        /// </summary>
        public Size2d ImageSize
        {
            get
            {
                VisionSize2d vis = new VisionSize2d();
                NativeMethods.MultiCamFusion_getImageSize(_ptr, ref vis);
                return vis.ToSize2d();
            }
            set { NativeMethods.MultiCamFusion_setImageSize(_ptr, new VisionSize2d(value)); }
        }

        /// <summary>
        /// 控制拼接图片的旋转
        /// </summary>
        public double RotationDegree
        {
            get { return NativeMethods.MultiCamFusion_getRotationDegree(_ptr); }
            set { NativeMethods.MultiCamFusion_setRotationDegree(_ptr, value); }
        }

        /// <summary>
        /// 平移，移动拼接图像
        /// </summary>
        public Size2d Translation
        {
            get
            {
                VisionSize2d vis = new VisionSize2d();
                NativeMethods.MultiCamFusion_getTranslation(_ptr, ref vis);
                return vis.ToSize2d();
            }
            set { NativeMethods.MultiCamFusion_setTranslation(_ptr, new VisionSize2d(value)); }
        }

        /// <summary>
        /// 去噪模糊核尺寸
        /// </summary>
        public int BlurKernelSize
        {
            get { return NativeMethods.MultiCamFusion_getBlurKernelSize(_ptr); }
            set { NativeMethods.MultiCamFusion_setBlurKernelSize(_ptr, value); }
        }

        /// <summary>
        /// 图像拼接
        /// </summary>
        /// <param name="IncludeColor">是否包含彩色图</param>
        /// <param name="srcDepths">各相机的深度图，顺序和外参对应</param>
        /// <param name="srcColors">各相机的彩色图，顺序和外参对应</param>
        /// <returns>Item1 拼接后的深度图, Item2 拼接后的彩色图</returns>
        public (VisionImage, VisionImage?) Compute(bool IncludeColor, List<VisionImage> srcDepths, List<VisionImage> srcColors)
        {
            var camCount = srcDepths.Count;

            // An empty depth list throws before any native work; the count taken from the depth
            // list also decides how many colour images are read.
            if (camCount <= 0)
            {
                throw new VisionException(-1, "CamCount cannot be less than 0.");
            }
            IntPtr[] depthArr = new IntPtr[camCount];
            IntPtr ptrDepth = new nint();
            // colorArr stays null when colour is not requested, and the native call receives that
            // null array.
            IntPtr[]? colorArr = null;
            IntPtr ptrColor = new nint();
            if (IncludeColor)
            {
                colorArr = new IntPtr[camCount];
            }

            PcvlError e;

            for (int i = 0; i < camCount; i++)
            {
                depthArr[i] = srcDepths[i].NativeImage();
                // Colour images are taken at the same indices as the depths, so srcColors must
                // hold at least camCount entries when IncludeColor is true.
                if (IncludeColor && colorArr is not null && colorArr.Length == camCount )
                {
                    colorArr[i] = srcColors[i].NativeImage();
                }
            }

            e = new PcvlError();
            // The native call writes the handles of the fused images into ptrDepth and ptrColor
            // and reports failure through e.
            NativeMethods.MultiCamFusion_compute(_ptr, IncludeColor, camCount, depthArr, colorArr, ref ptrDepth, ref ptrColor, ref e);

            if (e.errorCode == 0)
            {
                // The managed image must be built before image_delete releases the native result,
                // because ptrDepth is not used after the delete.
                var resDepth = new VisionImage(ptrDepth, true);
                NativeMethods.image_delete(ptrDepth);


                VisionImage? resColor = null;
                // ptrColor is read and released only when colour was requested; otherwise Item2 is
                // null.
                if (IncludeColor)
                {
                    resColor = new VisionImage(ptrColor, true);
                    NativeMethods.image_delete(ptrColor);
                }

                return (resDepth, resColor);
            }
            throw new VisionException(e);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag ensures the native fusion object is deleted at most once, whether through
            // Dispose or the finalizer.
            if (!disposedValue)
            {
                NativeMethods.MultiCamFusion_delete(_ptr);
                disposedValue = true;
            }
        }

        ~MultiCamMerge()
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
            // Round-trips every property with distinctive values, so that a mismatch between the
            // set and read-back output shows up. Six camera extrinsics are used, and camera i gets
            // the 16 values i*100+1 to i*100+16, so camera 2 holds 201 to 216. The test then runs
            // Compute with one image used as both the depth and the colour input.
            Console.WriteLine(" - - - MultiCamMerge Test() - - -");

            Console.WriteLine("1 Extrinsics = " + this.Extrinsics.ToString());
            var externalParam = new MultiCamExtrinsics();
            for (int i = 1; i <= 6; i++)
            {
                var item = new ExtrinsicWithID();
                item.CameraID = "item_" + i;
                item.ExtrinsicData = new Extrinsic
                {
                    Data = new List<double>
                  {
                     i*100+1,i*100+2,i*100+3,i*100+4,
                     i*100+5,i*100+6,i*100+7,i*100+8,
                     i*100+9,i*100+10,i*100+11,i*100+12,
                     i*100+13,i*100+14,i*100+15,i*100+16
                  }
                };
                externalParam.CamExtrinsics.Add(item);
            }
            externalParam.GroundExtrinsic.Data = new List<double>
                        {1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16};

            this.Extrinsics = externalParam;
            Console.WriteLine("2 Extrinsics = " + this.Extrinsics.ToString());

            Console.WriteLine("1 NewCamId = " + this.NewCamId);
            this.NewCamId = "Camera Hello";
            Console.WriteLine("2 NewCamId = " + this.NewCamId);

            Console.WriteLine("1 PixelLength = " + this.PixelLength.ToString());
            this.PixelLength = new(101, 102);
            Console.WriteLine("2 PixelLength = " + this.PixelLength.ToString());

            Console.WriteLine("1 ImageSize = " + this.ImageSize.ToString());
            this.ImageSize = new(6101, 6102);
            Console.WriteLine("2 ImageSize= " + this.ImageSize.ToString());

            Console.WriteLine($"1 RotationDegree = {this.RotationDegree}");
            this.RotationDegree = 3.5667;
            Console.WriteLine($"2 RotationDegree= {this.RotationDegree}");

            Console.WriteLine("1 Translation = " + this.Translation.ToString());
            this.Translation = new(7101, 7102);
            Console.WriteLine("2 Translation= " + this.Translation.ToString());

            Console.WriteLine($"1 BlurKernelSize = {this.BlurKernelSize}");
            this.BlurKernelSize = 654;
            Console.WriteLine($"2 BlurKernelSize= {this.BlurKernelSize}");


            VisionImage simg = new VisionImage();
            Pcvl_IO.ReadImage(simg, @"D:\imgs\color_1.png");

            List<VisionImage> vlist = new List<VisionImage>();
            vlist.Add(simg);

            List<VisionImage> vlist_color = new List<VisionImage>();
            vlist_color.Add(simg);

            var res = this.Compute(true, vlist, vlist_color);
        }
    }
}
