/*
 * Native entry points into the BasaltExtern library, plus a routine that drives the
 * package-measure pipeline end to end. The static constructor makes sure the camera library is
 * initialised before any member here is first used.
 */
using System.Runtime.InteropServices;
using BraviLio.App;
using BraviLio.Camera;
using BraviLio.Core;

namespace BraviLio.Internal.PInvoke
{
    internal static partial class NativeMethods
    {
        public delegate void CSharpCallback(float tick);

        /// <summary>
        /// A static constructor runs once, before the first access to any static member, so every
        /// native call below happens after CameraCenter.InitLib.
        /// </summary>
        static NativeMethods()
        {
            if (!CameraCenter.LibInited)
            {
                CameraCenter.InitLib();
            }
        }

        /// <summary>
        /// ExactSpelling stops the runtime from trying name variants, so the export must be named
        /// exactly genBgDepthFromSingleImage.
        /// </summary>
        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl, EntryPoint = "genBgDepthFromSingleImage", ExactSpelling = true)]
        internal extern static int genBgDepthFromSingleImage(nint ptr, nint depth, nint color, VisionRect2i roi, nint groundMask);

        [DllImport("BasaltExtern", CallingConvention = CallingConvention.Cdecl, EntryPoint = "pcvl_deinit_lib")]
        internal extern static void pcvl_deinit_lib();
        /// <summary>
        /// This reads depth.png and color.png from the working directory and loads the stored
        /// background through BgBuilder. It runs compute and the single-image background generation
        /// on them, then shuts the native library down.
        /// </summary>
        internal static void TestPackageMeasure()
        {
            App.PackageMeasure tool = new PackageMeasure();
            Rect2i r = new Rect2i(160, 120, 320, 240);
            tool.Roi = r;
            r = tool.Roi;
            // The trailing backslash makes this a Windows-style directory prefix for
            // BgBuilder.Dir.
            string szProjectPath = Environment.CurrentDirectory + "\\";
            string szDepthFile = Path.Combine(szProjectPath, "depth.png");
            string szColorFile = Path.Combine(szProjectPath, "color.png");
            string szOutPath = Path.Combine(szProjectPath, "depth_out.png");
            var bg = new BgBuilder(BgBuilder.ComputeMode.AverageImageMode);
            bg.Dir = szProjectPath;
            bg.NameSuffix = "";
            string szDepthBg = bg.BgDepthFileName;
            string szColorBg = bg.BgColorFileName;
            string szPlaneBg = bg.BgPlaneFileName;
            bg.LoadBg();
            VisionImage depth = new VisionImage();
            VisionImage image = new VisionImage();
            Pcvl_IO.ReadImage(depth, szDepthFile);
            Pcvl_IO.ReadImage(image, szColorFile);
            int w = depth.Width;
            int h = image.Width;
            int r1;
            tool.compute(depth, image, out r1);
            Pcvl_IO.WriteImage(image, "color_out.png");
            VisionImage groundMask = new VisionImage();
            tool.genBgDepthFromSingleImage(depth, image, new VisionRect2i(r),
                ref groundMask);
            // The deinit call comes last so that every native call above has finished before the
            // library is released.
            pcvl_deinit_lib();
        }
    }
}
