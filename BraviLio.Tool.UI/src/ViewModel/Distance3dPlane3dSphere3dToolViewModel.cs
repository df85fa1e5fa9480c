/*
 * Exposes a sphere's center and radius and the plane's A, B, C and D values as bindable doubles,
 * and each one writes straight through to the wrapped tool. Update copies the tool's current
 * values into these properties. Because every setter also writes back, a refresh assigns the same
 * values to the tool again.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Tool.UI;

namespace BraviLio.Tool.UI.ViewModel
{
	public class Distance3dPlane3dSphere3dToolViewModel : ObservableObjectAction, IDataUpdate
	{
		/// <summary>
		/// Shared model that every setter writes into and that Update reads from.
		/// </summary>
		private Distance3dPlane3dSphere3dTool Tool;
		/// <summary>
		/// Update runs last, after the commands exist, so bindings start from the tool's current
		/// geometry.
		/// </summary>
		public Distance3dPlane3dSphere3dToolViewModel(Distance3dPlane3dSphere3dTool tool)
		{
			Tool = tool;
			AddCommand = new RoutedCommand();
			SubCommand = new RoutedCommand();
			ButtonClickCommand = new RoutedCommand();
            Update();
		}

		public void Update()
		{
			X = Tool.Sphere.Center.X;
			Y = Tool.Sphere.Center.Y;
			Z = Tool.Sphere.Center.Z;
			Radius = Tool.Sphere.Radius;
			A = Tool.Plane.A;
			B = Tool.Plane.B;
			C = Tool.Plane.C;
			D = Tool.Plane.D;
		}

		public double X
		{
			get => GetProperty<double>();
			set 
			{
				// The value is stored for the binding first and then copied into the tool's sphere
				// center.
				SetProperty(value);
				Tool.Sphere.Center.X = value;
			}
		}
		public double Y
		{
			get => GetProperty<double>();
			set
			{
				SetProperty(value);
				Tool.Sphere.Center.Y = value;
			}
		}
		public double Z
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Sphere.Center.Z = value;
			}
		}
		public double Radius
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Sphere.Radius = value;
			}
		}
		public double A
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Plane.A = value;
			}
		}
		public double B
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Plane.B = value;
			}
		}
		public double C
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Plane.C = value;
			}
		}
		public double D
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Plane.D = value;
			}
		}
	}
}
