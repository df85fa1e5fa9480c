/*
 * Static wrappers that forward library teardown, machine fingerprint and license queries, and
 * image and point-cloud file reads and writes to native functions. Most calls create a fresh
 * PcvlError, pass it by reference to the native function, then read its errorCode afterwards.
 * ReadImage, ReadPointCloud and WritePointCloud turn a nonzero code into a VisionException.
 * CheckLicense and WriteImage hand the code back to the caller instead of throwing. CheckLicense
 * also runs native library initialization, and DeinitLib runs the two native teardown calls.
 */
using BraviLio.Core;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using System;

namespace BraviLio.App
{
    /// <summary>
    /// 输入输出功能（包括图像文件读写、中间数据读写、调试输出、可视化显示等）。
    /// </summary>
    public class Pcvl_IO
    {
        /// <summary>
        /// 反初始化库。
        /// </summary>
        public static void DeinitLib()
        {
            NativeMethods.pcvl_deinit_lib();
            NativeMethods.deinitLib();
        }

        public static string GetMachineFingerprint()
        {
            // The native string is returned as is, with no error struct or check.
            string temp = NativeMethods.get_machine_fingerprint();
            return temp;
        }

        public static LicenseInfo GetlicenseInfo(string license)
        {
            // No error struct is passed, so a bad license is not reported here as an exception or
            // error code.
            return NativeMethods.get_license_info(license);
        }
        /// <summary>
        /// 检查授权证书。
        /// <example>
        /// <code>
        /// pcvl_io.CheckLicense(license, ref msg);
        /// </code> 
        /// </example>
        /// </summary>
        /// <param name="license">授权证书</param>
        /// <param name="msg">消息</param>
        public static int CheckLicense(string license, ref string msg)
        {
            var error = new PcvlError();
            // Init and the license check share one error struct, and init's result is not checked
            // on its own. msg and the returned code are whatever the struct holds after the check
            // call.
            NativeMethods.pcvl_init_lib(ref error);
            NativeMethods.pcvl_check_license(license, ref error);
            msg = error.msg;

            return error.errorCode;
        }

        /// <summary>
        /// 读取图像。
        /// <example>
        /// <code>
        /// VisionImage img = new VisionImage();
        /// pcvl_io.ReadImage(img, "captures/roteio_test_new/A1H1N01.jpg");
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="img">图片。</param>
        /// <param name="srcPath">图片名（带格式后缀）。</param>
        public static int ReadImage(VisionImage img, string srcPath)
        {
            var error = new PcvlError();
            NativeMethods.pcvl_io_imread(img.NativeImage(), srcPath, -1, ref error);
            // Any nonzero code is thrown, so when this method returns normally its return value is
            // always 0.
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }

            return error.errorCode;
        }

        /// <summary>
        /// 保存图像。
        /// </summary>
        /// <param name="img">图片。</param>
        /// <param name="srcPath">图片名（带格式后缀）。</param>
        public static int WriteImage(VisionImage img, string srcPath)
        {
            var error = new PcvlError();
            NativeMethods.pcvl_io_imwrite(img.NativeImage(), srcPath, IntPtr.Zero, ref error);
            // Unlike ReadImage, a failed write is not thrown. The caller must check the returned
            // code to detect it.
            return error.errorCode;
        }

        /// <summary>
        /// 读取一个点云文件
        /// </summary>
        /// <param name="path">点云文件路径</param>
        /// <returns>点云</returns>
        public static PointCloud ReadPointCloud(string path)
        {
            var error = new PcvlError();
            var pointCloudPtr = NativeMethods.read_point_cloud(path, ref error); 

            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }

            // Reached only when errorCode is 0. The pointer from read_point_cloud is wrapped in a
            // new PointCloud.
            return new PointCloud(pointCloudPtr, false);
        }

        /// <summary>
        /// 保存一个点云文件
        /// </summary>
        /// <param name="path">点云文件路径</param>
        /// <param name="pointCloud">点云</param>
        public static void WritePointCloud(PointCloud pointCloud, string path)
        {
            var error = new PcvlError();
            NativeMethods.write_point_cloud(pointCloud.NativePointCloud(), path, ref error);
            // The method has no return value, so a failed write is reported only through this
            // exception.
            if (error.errorCode != 0)
            {
                throw new VisionException(error);
            }
        }
    }
}
