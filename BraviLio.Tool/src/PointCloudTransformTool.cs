using System;
using System.Runtime.CompilerServices;
using BraviLio.Core;

namespace BraviLio.Tool
{
	/// <summary>
	///
	/// </summary>
	[Serializable]
	public class PointCloudTransformTool : Tool3D
	{
		/// <summary>
		/// 点云输入.
		/// </summary>
		[PinType(PinType.In)]
		[field: NonSerialized]
		public Core.PointCloud InputPointCloud { get; set; }

		/// <summary>
		/// 点云输出.
		/// </summary>
		[PinType(PinType.Out)]
		[field: NonSerialized]
		public Core.PointCloud OutputPointCloud { get; private set; }

		/// <summary>
		/// 移动-In.
		/// </summary>
		[PinType(PinType.In)]
		public Core.Vec3f Translate { get; set; } = new Core.Vec3f(0, 0, 0);

		/// <summary>
		/// 缩放-In.
		/// </summary>
		[PinType(PinType.In)]
		public double ScaleFactor { get; set; } = 1;

		/// <summary>
		/// 缩放中心-In.
		/// </summary>
		[PinType(PinType.In)]
		public Core.Point3f ScaleCenter { get; set; } = new Core.Point3f(0, 0, 0);

		/// <summary>
		/// 旋转-In.
		/// </summary>
		public Core.Mat33d Rotation { get; set; } = Core.Mat33d.IdentityMat;

		/// <summary>
		/// 旋转中心-In.
		/// </summary>
		[PinType(PinType.In)]
		public Core.Point3f RotationCenter { get; set; } = new Core.Point3f(0, 0, 0);

		/// <summary>
		/// 欧拉-In.
		/// </summary>
		[PinType(PinType.In)]
		public Core.Vec3d Euler { get; set; } = new Core.Vec3d();

		/// <summary>
		/// 构造函数.
		/// </summary>
		public PointCloudTransformTool()
			: base()
		{
			// [in] object scope
			InputPins.Add(new ToolPin("InputPointCloud", "InputPointCloud")); // 输入点云

			// [in] continuous value
			InputPins.Add(new ToolPin("Translate", "Translate")); // 平移

			InputPins.Add(new ToolPin("ScaleFactor", "ScaleFactor")); // 缩放因子
			InputPins.Add(new ToolPin("ScaleCenter", "ScaleCenter")); // 缩放中心

			InputPins.Add(new ToolPin("RotationCenter", "RotationCenter")); // 旋转中心

			InputPins.Add(new ToolPin("Euler", "Euler")); // 欧拉角

			// [out] object scope
			OutputPins.Add(new ToolPin("OutputPointCloud", "OutputPointCloud")); // 输出点云2D
		}

		/// <summary>
		/// 重载运行.
		/// </summary>
		/// <returns></returns>
		protected override ToolRunStatus InternalRun()
		{
			// 检查输入
			if (InputPointCloud == null)
				return new ToolRunStatus { Message = $"Input pointcloud is null", Result = RunResult.Failed };
			OutputPointCloud = new Core.PointCloud(InputPointCloud.NativePointCloud(), true); // 深拷贝

			if (ScaleFactor != 1.0)
				OutputPointCloud.Scale(ScaleFactor, ScaleCenter);

			Rotation = App.Measurement3d.EulerToRotation(Euler);
			if (!Rotation.IsIdentityMat())
				OutputPointCloud.Rotate(Rotation, RotationCenter);

			if (Translate.X != 0.0 || Translate.Y != 0.0 || Translate.Z != 0.0)
				OutputPointCloud.Translate(Translate);

			return new ToolRunStatus { Message = "", Result = RunResult.Succeeded };
		}
	}
}
