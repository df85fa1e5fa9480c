/*
 * Runs a native setup helper on the input image and turns its result into an output image, a
 * center-plane depth and a center depth. The two coefficient setters raise _dataChanged, and
 * InternalRun copies both coefficients to the native helper only while that flag is set.
 * ComputeSetup gathers the helper's image, plane, point and depth into one tuple for InternalRun
 * to unpack. Neither the helper nor the flag is serialized, so OnDeserialization rebuilds the
 * helper and pushes the restored coefficients to it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BraviLio.Core;
using BraviLio.App;
using System.Runtime.Serialization;

namespace BraviLio.Tool
{
	/// <summary>
	/// 安装辅助工具.
	/// </summary>
	[Serializable]
	public class SetupHelperTool : ToolBase, IDeserializationCallback
	{
		private double _WCoef = 0.5;
		private double _HCoef = 0.5;

		/// <summary>
		/// W系数.
		/// </summary>
		/// <remarks>
		/// <para>中心区域宽度所占总图像宽度的比例.</para>
		/// </remarks>
		[PinType(PinType.In)]
		public double WCoef
		{
			get { return _WCoef; }
			set
			{
				_WCoef = value;
				// Marks the native copy as stale so that the next run pushes both coefficients
				// before it computes.
				_dataChanged = true;
			}
		}

		/// <summary>
		/// H系数.
		/// </summary>
		/// <remarks>
		/// <para>中心区域高度所占总图像高度的比例.</para>
		/// </remarks>
		[PinType(PinType.In)]
		public double HCoef
		{
			get { return _HCoef; }
			set
			{
				_HCoef = value;
				_dataChanged = true;
			}
		}

		/// <summary>
		/// Rebuilt in OnDeserialization because it is not serialized.
		/// </summary>
		[NonSerialized]
		private App.SetupHelper? _SetupHelper;

		[NonSerialized]
		private bool _dataChanged;

		/// <summary>
		/// 中心平面深度值.
		/// </summary>
		[field: NonSerialized]
		public int CenterPlaneDepth { get; set; }

		/// <summary>
		/// 中心点深度值.
		/// </summary>
		[field: NonSerialized]
		public int CenterDepth { get; set; }

		/// <summary>
		/// 输入图像.
		/// </summary>
		[PinType(PinType.In)]
		[field: NonSerialized]
		public VisionImage InputImage { get; set; }

		/// <summary>
		/// 输出图像(ROI.H*ROI.W).
		/// </summary>
		[PinType(PinType.Out)]
		[field: NonSerialized]
		public VisionImage OutputImage { get; private set; }

		/// <summary>
		/// 构造函数.
		/// </summary>
		/// <param name="name">工具名称</param>
		public SetupHelperTool(string? name = null) : base(name)
		{
			// toolpin
			InputPins.Add(new ToolPin(nameof(InputImage), nameof(InputImage)));
			OutputPins.Add(new ToolPin(nameof(OutputImage), nameof(OutputImage)));
			_SetupHelper = new SetupHelper();
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		protected override ToolRunStatus InternalRun()
		{
			ToolRunStatus rs = new ToolRunStatus();

			// Missing or empty input ends with Error and clears OutputImage, so an earlier image
			// does not stay on the output pin.
			if (InputImage == null || InputImage.Empty())
			{
				OutputImage = null;
				rs.Message = "输入图像为空";
				rs.Result = RunResult.Error;
				return rs;
			}

			// The coefficients are copied only when a setter has run since the last copy.
			if (_dataChanged)
			{
				PassParameterToNative();
			}

			var re = ComputeSetup();
			OutputImage = re.Item1;
			Core.Plane3d center_plane = re.Item2;
			ushort center_depth = re.Item4;
			if (!OutputImage.Empty())
			{
				// The plane's depth at x = y = 0 is |D/C|; for example, D = -1153.6 and C =
				// 0.998129 give about 1155.76, which rounds to 1156. A C of zero gives an infinite
				// quotient, which Convert.ToInt32 rejects with an OverflowException.
				CenterPlaneDepth = Convert.ToInt32(Math.Abs(center_plane.D / center_plane.C));
				CenterDepth = center_depth;
				rs.Message = "";
				rs.Result = RunResult.Succeeded;
				return rs;
			}
			else
			{
				// An empty output is reported as Failed, not Error, and both depth properties keep
				// the values from the previous run.
				OutputImage = null;
				rs.Message = "安装失败";
				rs.Result = RunResult.Failed;
				return rs;
			}
		}

		/// <summary>
		/// 将参数传递给原生代码.
		/// </summary>
		private void PassParameterToNative()
		{
			_SetupHelper.WCoef = WCoef;
			_SetupHelper.HCoef = HCoef;
			// Until a setter runs again, later runs reuse the values already held by the native
			// helper.
			_dataChanged = false;
		}

		(VisionImage, Core.Plane3d, Point2i, ushort) ComputeSetup()
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			Core.Plane3d center_plane = new Core.Plane3d();
			BraviLio.Core.Point2i point = new BraviLio.Core.Point2i();
			ushort center_depth = new ushort();
			// The native call fills the plane, point and depth through ref and returns the image.
			var output = _SetupHelper.Compute(InputImage, ref center_plane, ref point, ref center_depth);
			stopwatch.Stop();
			return (output, center_plane, point, center_depth);
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="sender"></param>
		public void OnDeserialization(object? sender)
		{
			_SetupHelper = new SetupHelper();
			// The restored coefficients are pushed at once, because the flag itself is not
			// serialized and comes back false.
			PassParameterToNative();
		}
	}
}
