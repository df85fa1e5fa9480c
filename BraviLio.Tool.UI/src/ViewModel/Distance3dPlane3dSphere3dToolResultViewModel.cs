/*
 * Links a plane-to-sphere distance tool to two 3D meshes that the view can transform. The
 * constructor builds a unit square in the XY plane and a unit sphere, then derives both transforms
 * from the tool. Setting ModelTransform writes the plane and preview size back to the tool, and
 * setting SModelTransform writes the sphere's center and radius; both then raise DataChanged.
 * Update rebuilds both transforms from the tool after it changes.
 */
using HelixToolkit.SharpDX.Core;
using HelixToolkit.Wpf.SharpDX;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using SharpDX;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;
using Matrix = SharpDX.Matrix;
using Quaternion = SharpDX.Quaternion;
using Vector3 = SharpDX.Vector3;

namespace BraviLio.Tool.UI.ViewModel
{
	public class Distance3dPlane3dSphere3dToolResultViewModel : GeometryBaseViewModel
	{
		#region Bind
		public MeshGeometry3D SModel
		{
			get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
			set => SetProperty(value); 
		}
		public Transform3D SModelTransform
		{
			get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
			set
			{
				SetProperty(value);

				// The center comes from the matrix's translation part, which matches the sphere's
				// position when the scale comes before the translation, as UpdateSphere builds it.
				Tool.Sphere.Center.X = value.Value.OffsetX;
				Tool.Sphere.Center.Y = value.Value.OffsetY;
				Tool.Sphere.Center.Z = value.Value.OffsetZ;

				Matrix mat = value.ToMatrix();
				Vector3 scale; Quaternion rotation; Vector3 translation;
				mat.Decompose(out scale, out rotation, out translation);
				 
				// Only the X scale is used as the radius. The mesh is a unit sphere, so a uniform
				// scale of 3 means radius 3; with an uneven scale only X counts.
				Tool.Sphere.Radius = scale.X;

				DataChanged?.Invoke();
			}
		}
		public MeshGeometry3D Model
		{
			get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
			set => SetProperty(value);
		}
		public Transform3D ModelTransform
		{
			get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null");
			set
			{
				SetProperty(value);

				// Skipped while UpdatePlane assigns the transform it derived from the tool, which
				// would otherwise write the same plane back and raise DataChanged.
				if (isSettingByCode == false)
				{
					var scale = TransformUtility.ExtractScaleFromTransform(value);
					Tool.PreviewSize.Width = scale.Item1;
					Tool.PreviewSize.Height = scale.Item2;

					var plane = TransformUtility.MakePlaneFromTransform(value);
					Tool.Plane.A = plane.A;
					Tool.Plane.B = plane.B;
					Tool.Plane.C = plane.C;
					Tool.Plane.D = plane.D;

					UpdatePlane();
					DataChanged?.Invoke();
				}
			}
		}

		#endregion //Bind

		private Distance3dPlane3dSphere3dTool Tool;
		private bool isSettingByCode = false;
		public Distance3dPlane3dSphere3dToolResultViewModel(Distance3dPlane3dSphere3dTool tool)
		{
			Tool = tool;

			var planeMesh = new MeshBuilder();
			const float scale = 0.5f;
			var p0 = new Vector3(-scale, -scale, 0);
			var p1 = new Vector3(scale, -scale, 0);
			var p2 = new Vector3(scale, scale, 0);
			var p3 = new Vector3(-scale, scale, 0);
			// The two triangles share the p1–p3 diagonal and cover the square from -0.5 to 0.5.
			// Scaling it by PreviewSize therefore gives a patch of exactly that width and height.
			planeMesh.AddTriangle(p3, p1, p0);
			planeMesh.AddTriangle(p2, p1, p3);
			Model = planeMesh.ToMeshGeometry3D();

			var sphereMesh = new MeshBuilder();
			sphereMesh.AddSphere(new Vector3(0,0,0), 1);
			SModel = sphereMesh.ToMeshGeometry3D();

			UpdateSphere();
			UpdatePlane();
		}

		public void Update()
		{
			UpdatePlane();
			UpdateSphere();
		}
		private void UpdatePlane()
		{
			var scale = new ScaleTransform3D(Tool.PreviewSize.Width, Tool.PreviewSize.Height, 1);
			var rotation = TransformUtility.MakeRotationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C);
			var translation = TransformUtility.MakeTranslationTransformFromPlane(Tool.Plane.A, Tool.Plane.B, Tool.Plane.C, Tool.Plane.D);

			var transformGroup = new Transform3DGroup();
			// Order matters: the unit square is sized first, then rotated by the plane's
			// coefficients, then translated by the offset derived from them.
			transformGroup.Children.Add(scale);
			transformGroup.Children.Add(rotation);
			transformGroup.Children.Add(translation);

			isSettingByCode = true;
			ModelTransform = transformGroup;
			isSettingByCode = false;
		}
		private void UpdateSphere()
		{
			Transform3DGroup gr = new Transform3DGroup();
			TranslateTransform3D translate = new TranslateTransform3D(Tool.Sphere.Center.X, Tool.Sphere.Center.Y, Tool.Sphere.Center.Z);
			ScaleTransform3D scale = new ScaleTransform3D(Tool.Sphere.Radius, Tool.Sphere.Radius, Tool.Sphere.Radius);
			gr.Children.Add(scale);
			gr.Children.Add(translate);
			// This setter has no code-path guard, so rebuilding the sphere also writes the same
			// center and radius into the tool and raises DataChanged.
			SModelTransform = gr;
		}
	}
}
