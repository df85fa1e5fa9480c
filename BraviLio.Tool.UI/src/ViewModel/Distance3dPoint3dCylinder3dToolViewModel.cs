/*
 * Presents the tool's point and its cylinder's pose, radius and height as bindable doubles that
 * write into the tool. Update reads the tool's values into the properties, and the constructor
 * calls it once. The Euler angles are passed through Utility.ToDeg on the way in and Utility.ToRad
 * in the setters. As a result, the view and the tool hold the angles in different units.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Tool.UI;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.ViewModel
{
	public class Distance3dPoint3dCylinder3dToolViewModel : ObservableObjectAction, IDataUpdate
	{
		private Distance3dPoint3dCylinder3dTool Tool;
		public Distance3dPoint3dCylinder3dToolViewModel(Distance3dPoint3dCylinder3dTool tool)
		{
			Tool = tool;
			AddCommand = new RoutedCommand();
			SubCommand = new RoutedCommand();
			ButtonClickCommand = new RoutedCommand();
            Update();
		}

		/// <summary>
		/// Every assignment goes through a setter, so a refresh also writes each value back into
		/// the tool. For the angles this round trip runs through ToDeg and then ToRad.
		/// </summary>
		public void Update()
		{
			PointX = Tool.Point.X;
			PointY = Tool.Point.Y;
			PointZ = Tool.Point.Z;
			EulerX = Utility.ToDeg(Tool.Cylinder.Pose.Euler.X);
			EulerY = Utility.ToDeg(Tool.Cylinder.Pose.Euler.Y);
			EulerZ = Utility.ToDeg(Tool.Cylinder.Pose.Euler.Z);
			TranslationX = Tool.Cylinder.Pose.Translation.X;
			TranslationY = Tool.Cylinder.Pose.Translation.Y;
			TranslationZ = Tool.Cylinder.Pose.Translation.Z;
			Radius = Tool.Cylinder.Radius;
			Height = Tool.Cylinder.Height;

		}

		public double PointX
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Point.X = value;
			}
		}
		public double PointY
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Point.Y = value;
			}
		}
		public double PointZ
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Point.Z = value;
			}
		}
		public double EulerX
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				// The bound value is stored as given, and the tool receives the value after
				// Utility.ToRad.
				Tool.Cylinder.Pose.Euler.X = Utility.ToRad(value);
			}
		}
		public double EulerY
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Cylinder.Pose.Euler.Y = Utility.ToRad(value);
			}
		}
		public double EulerZ
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Cylinder.Pose.Euler.Z = Utility.ToRad(value);
			}
		}
		public double TranslationX
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Cylinder.Pose.Translation.X = value;
			}
		}
		public double TranslationY
		{
			get => GetProperty<double>();
			set
			{
				SetProperty(value);
				Tool.Cylinder.Pose.Translation.Y = value;
			}
		}
		public double TranslationZ
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				Tool.Cylinder.Pose.Translation.Z = value;
			}
		}
		public double Radius
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				// No check is made here, so zero or negative radii pass straight into the tool.
				Tool.Cylinder.Radius = value;
			}
		}
		public double Height
		{
			get => GetProperty<double>();
			set
			{
				SetProperty(value);
				Tool.Cylinder.Height = value;
			}
		}
	}
}
