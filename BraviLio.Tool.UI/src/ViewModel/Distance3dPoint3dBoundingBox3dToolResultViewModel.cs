/*
 * Shows a distance tool's point and axis-aligned bounding box as two 3D meshes and turns edits of
 * their transforms back into tool values. The box mesh is a unit cube centered at the origin, so
 * its transform is a scale by the box size followed by a move to the box center. The point is a
 * unit sphere moved to the point's coordinates. Both transform setters write to the tool and raise
 * DataChanged, and Update rebuilds both transforms from the tool.
 */
using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using SharpDX;
using Vector3 = SharpDX.Vector3;
using Transform3D = System.Windows.Media.Media3D.Transform3D;
using Point = System.Windows.Point;
using MeshGeometry3D = HelixToolkit.SharpDX.Core.MeshGeometry3D;

namespace BraviLio.Tool.UI.ViewModel
{
	public class Distance3dPoint3dBoundingBox3dToolResultViewModel : GeometryBaseViewModel
	{
		private Distance3dPoint3dBoundingBox3dTool Tool;
		#region Bind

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

				// Because the scale comes before the translation, the matrix's offset is the box
				// center.
				double Xoffset = value.Value.OffsetX;
				double Yoffset = value.Value.OffsetY;
				double Zoffset = value.Value.OffsetZ;
				(double, double, double) scale = TransformUtility.ExtractScaleFromTransform(value);
				double Xscale = scale.Item1;
				double Yscale = scale.Item2;
				double Zscale = scale.Item3;
				// The bounds are the center plus or minus half the size. For example, offset X 10
				// with scale 4 gives MinBound.X 8 and MaxBound.X 12, the inverse of UpdateBox.
				Tool.BoundingBox.MinBound.X = Xoffset - Xscale / 2;
				Tool.BoundingBox.MinBound.Y = Yoffset - Yscale / 2;
				Tool.BoundingBox.MinBound.Z = Zoffset - Zscale / 2;
				Tool.BoundingBox.MaxBound.X = Xoffset + Xscale / 2;
				Tool.BoundingBox.MaxBound.Y = Yoffset + Yscale / 2;
				Tool.BoundingBox.MaxBound.Z = Zoffset + Zscale / 2;

				DataChanged?.Invoke();
			}
		}

		public MeshGeometry3D ModelPoint
		{
			get => GetProperty<MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null");
			set => SetProperty(value);
		}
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

		#endregion //Bind

		public Distance3dPoint3dBoundingBox3dToolResultViewModel(Distance3dPoint3dBoundingBox3dTool tool)
		{
			Tool = tool;
			Title = tool.Name;

			var boxMesh = new MeshBuilder();
			boxMesh.AddBox(new Vector3(0, 0, 0), 1, 1, 1);
			Model = boxMesh.ToMeshGeometry3D();

			var pointMesh = new MeshBuilder();
			pointMesh.AddSphere(new Vector3(0, 0, 0), 1);
			ModelPoint = pointMesh.ToMeshGeometry3D();

			// Update assigns both transforms through their setters, so construction also writes
			// the same values back into the tool and raises DataChanged.
			Update();
		}

		public void Update()
		{
			UpdatePoint();
			UpdateBox();
		}
		/// <summary>
		/// Translation only: the point's sphere keeps its unit radius whatever the tool holds.
		/// </summary>
		private void UpdatePoint()
		{
			Transform3DGroup gr = new Transform3DGroup();
			TranslateTransform3D translate = new TranslateTransform3D(Tool.Point.X, Tool.Point.Y, Tool.Point.Z);
			gr.Children.Add(translate);
			PointTransform = gr;
		}
		private void UpdateBox()
		{
			Transform3DGroup gr = new Transform3DGroup();
			// The center is the midpoint of the bounds and the scale is their extent; X bounds 8
			// to 12 give center 10 and size 4.
			double Xpos = (Tool.BoundingBox.MaxBound.X + Tool.BoundingBox.MinBound.X) / 2;
			double Ypos = (Tool.BoundingBox.MaxBound.Y + Tool.BoundingBox.MinBound.Y) / 2;
			double Zpos = (Tool.BoundingBox.MaxBound.Z + Tool.BoundingBox.MinBound.Z) / 2;
			TranslateTransform3D translate = new TranslateTransform3D(Xpos, Ypos, Zpos);
			ScaleTransform3D scale = new ScaleTransform3D(
				Tool.BoundingBox.MaxBound.X - Tool.BoundingBox.MinBound.X,
				Tool.BoundingBox.MaxBound.Y - Tool.BoundingBox.MinBound.Y,
				Tool.BoundingBox.MaxBound.Z - Tool.BoundingBox.MinBound.Z);
			gr.Children.Add(scale);
			gr.Children.Add(translate);
			ModelTransform = gr;
		}
	}
}
