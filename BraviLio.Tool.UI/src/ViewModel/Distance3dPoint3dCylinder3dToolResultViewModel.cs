/*
 * Drives a 3D result view with a unit sphere for the point and a unit cylinder, each placed by a
 * bindable Transform3D. Update builds these transforms from the tool's values. When the view
 * changes a transform, its setter writes offsets, scale and rotation back into the tool and
 * invokes DataChanged. The isSettingByCode flag stops the cylinder's write-back while the code
 * itself assigns the transform.
 */
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using SharpDX;
using BraviLio.Common;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;
using Vector3 = SharpDX.Vector3;

namespace BraviLio.Tool.UI.ViewModel
{
	public class Distance3dPoint3dCylinder3dToolResultViewModel : GeometryBaseViewModel
	{
		#region Bind

		public MeshGeometry3D Model
		{
			// The getter throws if the mesh was never assigned; the constructor sets it before any
			// use.
			get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
			set => SetProperty(value);
		}
		public MeshGeometry3D CylinderModel
		{
			get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
			set => SetProperty(value);
		}

		/// <summary>
		/// The setter takes only the translation offsets, so any rotation or scale on the incoming
		/// transform is dropped. UpdatePoint also passes through here, which writes the same point
		/// back and raises DataChanged.
		/// </summary>
		public Transform3D PointTransform
		{
			get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
			set
			{
				SetProperty(value);

				Tool.Point.X = value.Value.OffsetX;
				Tool.Point.Y = value.Value.OffsetY;
				Tool.Point.Z = value.Value.OffsetZ;

				DataChanged?.Invoke();
			}
		}

		public Transform3D CylinderTransform
		{
			get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
			set
			{
				SetProperty(value);

				// A code-driven assignment stops here, after the binding value is stored, so the
				// tool is not rewritten from its own transform.
				if (isSettingByCode)
					return;

				Tool.Cylinder.Pose.Translation.X = value.Value.OffsetX;
				Tool.Cylinder.Pose.Translation.Y = value.Value.OffsetY;
				Tool.Cylinder.Pose.Translation.Z = value.Value.OffsetZ;

				(double, double, double) scale = TransformUtility.ExtractScaleFromTransform(value);
				Tool.Cylinder.Radius = scale.Item1;
				Tool.Cylinder.Height = scale.Item3;

				(double, double, double) euler = TransformUtility.ExtractEulerFromTransfrom(value);
				Tool.Cylinder.Pose.Euler.X = euler.Item1;
				Tool.Cylinder.Pose.Euler.Y = euler.Item2;
				Tool.Cylinder.Pose.Euler.Z = euler.Item3;

				DataChanged?.Invoke();
			}
		}
		#endregion //Bind
		private Distance3dPoint3dCylinder3dTool Tool;
		private bool isSettingByCode = false;
		public Distance3dPoint3dCylinder3dToolResultViewModel(Distance3dPoint3dCylinder3dTool tool)
		{
			Tool = tool;
			Title = Tool.Name;

			// A sphere of radius 1 at the origin, moved only by PointTransform.
			var mesh = new MeshBuilder();
			mesh.AddSphere(new Vector3(0, 0, 0), 1);
			Model = mesh.ToMeshGeometry3D();
			mesh = new MeshBuilder();
			// The cylinder runs along Z from -0.5 to 0.5 with radius 1. Scaling it by (Radius,
			// Radius, Height) keeps it centered: for radius 2 and height 4 it spans z from -2 to
			// 2.
			mesh.AddCylinder(new Vector3(0, 0, -0.5f), new Vector3(0, 0, 0.5f), 1, 100, true, true);
			CylinderModel = mesh.ToMeshGeometry3D();

			Update();
		}

		public void Update()
		{
			UpdatePoint();
			UpdateCylinder();
		}
		private void UpdatePoint()
		{
			Transform3DGroup gr = new Transform3DGroup();
			TranslateTransform3D translate = new TranslateTransform3D(Tool.Point.X, Tool.Point.Y, Tool.Point.Z);
			gr.Children.Add(translate);
			PointTransform = gr;
		}
		private void UpdateCylinder()
		{
			Transform3DGroup gr = new Transform3DGroup();
			ScaleTransform3D scale = new ScaleTransform3D(Tool.Cylinder.Radius, Tool.Cylinder.Radius, Tool.Cylinder.Height);

			var rotation = TransformUtility.MakeRotationTransformFromEuler(Tool.Cylinder.Pose.Euler.X, Tool.Cylinder.Pose.Euler.Y, Tool.Cylinder.Pose.Euler.Z);

			TranslateTransform3D translate = new TranslateTransform3D(Tool.Cylinder.Pose.Translation.X, Tool.Cylinder.Pose.Translation.Y, Tool.Cylinder.Pose.Translation.Z);

			// Children apply in order: scale on the unit mesh, then rotation, then translation to
			// the pose position.
			gr.Children.Add(scale);
			gr.Children.Add(rotation);
			gr.Children.Add(translate);

			// The flag is raised around the assignment so the setter skips writing back into the
			// tool.
			isSettingByCode = true;
			CylinderTransform = gr;
			isSettingByCode = false;
		}
	}
}
