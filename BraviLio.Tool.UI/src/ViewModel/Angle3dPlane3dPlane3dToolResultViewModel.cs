/*
 * Places two copies of one unit quad in 3D as previews of the tool's two planes, each through its
 * own transform property. Data flows both ways: Update builds each transform from the tool's plane
 * coefficients and preview size, while assigning a transform from outside writes its scale and
 * plane back into the tool and then calls Update. A per-plane flag keeps the setter from
 * recursing. Because Update rebuilds both planes, an outside change to one transform also
 * reassigns the other.
 */
using System;
using System.Windows.Media.Media3D;
using SharpDX;

using HelixToolkit.SharpDX.Core;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.ViewModel
{
	public class Angle3dPlane3dPlane3dToolResultViewModel : GeometryBaseViewModel
	{
		private Angle3dPlane3dPlane3dTool Tool { get; set; }
		public HelixToolkit.SharpDX.Core.MeshGeometry3D Model { get => GetProperty<HelixToolkit.SharpDX.Core.MeshGeometry3D>() ?? throw new InvalidOperationException("Model shoudn't be null"); private set => SetProperty(value); }

		/// <summary>
		/// UpdatePlaneA sets this to true just before it assigns ModelATransform, so the setter
		/// skips writing back; without it the setter would call Update, which calls UpdatePlaneA,
		/// which assigns again, without end.
		/// </summary>
		private bool updateTransformFromUpdatePlaneA = false;
		public Transform3D ModelATransform
		{
			get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); set
			{
				SetProperty(value);
				if (updateTransformFromUpdatePlaneA == false)
				{
					// Get preview size from the quad scale
					var size = TransformUtility.ExtractScaleFromTransform(value);
					var (x, y, z) = size;
					// Only X and Y scale become preview width and height, since the quad is flat
					// and UpdatePlaneA always rebuilds with a Z scale of 1.
					Tool.PreviewSizeA.Width = x;
					Tool.PreviewSizeA.Height = y;

					var plane = TransformUtility.MakePlaneFromTransform(value);
					Tool.PlaneA.A = plane.A;
					Tool.PlaneA.B = plane.B;
					Tool.PlaneA.C = plane.C;
					Tool.PlaneA.D = plane.D;
					Update();
				}
				// Cleared after every assignment, so the next assignment from outside is written
				// back into the tool again.
				updateTransformFromUpdatePlaneA = false;
				DataChanged?.Invoke();
			}
		}

		private bool updateTransformFromUpdatePlaneB = false;
		public Transform3D ModelBTransform
		{
			get => GetProperty<Transform3D>() ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); set
			{
				SetProperty(value);
				if (updateTransformFromUpdatePlaneB == false)
				{
					// Get preview size from the quad scale
					var size = TransformUtility.ExtractScaleFromTransform(value);
					var (x, y, z) = size;
					Tool.PreviewSizeB.Width = x;
					Tool.PreviewSizeB.Height = y;

					var plane = TransformUtility.MakePlaneFromTransform(value);
					Tool.PlaneB.A = plane.A;
					Tool.PlaneB.B = plane.B;
					Tool.PlaneB.C = plane.C;
					Tool.PlaneB.D = plane.D;
					Update();
				}
				updateTransformFromUpdatePlaneB = false;
				DataChanged?.Invoke();
			}
		}

		public Angle3dPlane3dPlane3dToolResultViewModel(Angle3dPlane3dPlane3dTool tool)
		{
			Tool = tool;

			// A unit square centred on the origin in the XY plane, so its scale equals the preview
			// size: a width of 4 makes it span -2 to 2.
			var myMesh = new MeshBuilder();
			SharpDX.Vector3[] vertexs = new[] {
			new SharpDX.Vector3(-0.5f, -0.5f, 0),
            new SharpDX.Vector3(0.5f, -0.5f, 0),
            new SharpDX.Vector3(0.5f, 0.5f, 0),
            new SharpDX.Vector3(-0.5f, 0.5f, 0) };

			myMesh.AddTriangle(vertexs[3], vertexs[1], vertexs[0]);
			myMesh.AddTriangle(vertexs[2], vertexs[1], vertexs[3]);
			Model = myMesh.ToMeshGeometry3D();

			Update();
		}


		public void Update()
		{
			UpdatePlaneA();
			UpdatePlaneB();
		}

		private void UpdatePlaneA()
		{
			// Transform3DGroup children apply in order: the quad is sized in its own plane, then
			// turned to face the plane normal, then moved onto the plane; scaling after rotating
			// would stretch it along world axes.
			var scale = new ScaleTransform3D(Tool.PreviewSizeA.Width, Tool.PreviewSizeA.Height, 1);
			var rotation = TransformUtility.MakeRotationTransformFromPlane(Tool.PlaneA.A, Tool.PlaneA.B, Tool.PlaneA.C);
			var translation = TransformUtility.MakeTranslationTransformFromPlane(Tool.PlaneA.A, Tool.PlaneA.B, Tool.PlaneA.C, Tool.PlaneA.D);
			
			var fullTransform = new Transform3DGroup();
			fullTransform.Children.Add(scale);
			fullTransform.Children.Add(rotation);
			fullTransform.Children.Add(translation);
			updateTransformFromUpdatePlaneA = true;
			ModelATransform = fullTransform;
		}
		
		private void UpdatePlaneB()
		{
			var scale = new ScaleTransform3D(Tool.PreviewSizeB.Width, Tool.PreviewSizeB.Height, 1);
			var rotation = TransformUtility.MakeRotationTransformFromPlane(Tool.PlaneB.A, Tool.PlaneB.B, Tool.PlaneB.C);
			var translation = TransformUtility.MakeTranslationTransformFromPlane(Tool.PlaneB.A, Tool.PlaneB.B, Tool.PlaneB.C, Tool.PlaneB.D);
			
			var fullTransform = new Transform3DGroup();
			fullTransform.Children.Add(scale);
			fullTransform.Children.Add(rotation);
			fullTransform.Children.Add(translation);
			updateTransformFromUpdatePlaneB = true;
			ModelBTransform = fullTransform;
		}
	}
}
