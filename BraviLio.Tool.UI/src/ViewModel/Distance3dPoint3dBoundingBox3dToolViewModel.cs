/*
 * Presents the tool's point and the corners of its bounding box as nine bindable doubles, each
 * mirrored into the tool. Update reads the tool's point, MinBound and MaxBound into the
 * properties. The constructor calls Update once, so the view starts from the tool's values. Edits
 * from the view go through the setters and change the tool's objects in place. Nothing here checks
 * that each Min value stays at or below its Max.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Distance3dPoint3dBoundingBox3dToolViewModel : ObservableObjectAction, IDataUpdate
	{
		private Distance3dPoint3dBoundingBox3dTool _tool;
		public Distance3dPoint3dBoundingBox3dToolViewModel(Distance3dPoint3dBoundingBox3dTool tool)
		{
			_tool = tool;
			AddCommand = new RoutedCommand();
			SubCommand = new RoutedCommand();
			ButtonClickCommand = new RoutedCommand();
            Update();
		}

		/// <summary>
		/// Assigning through the setters means a refresh also writes each value back into the tool,
		/// unchanged.
		/// </summary>
		public void Update()
		{
			PointX = _tool.Point.X;
			PointY = _tool.Point.Y;
			PointZ = _tool.Point.Z;

			MinX = _tool.BoundingBox.MinBound.X;
			MinY = _tool.BoundingBox.MinBound.Y;
			MinZ = _tool.BoundingBox.MinBound.Z;

			MaxX = _tool.BoundingBox.MaxBound.X;
			MaxY = _tool.BoundingBox.MaxBound.Y;
			MaxZ = _tool.BoundingBox.MaxBound.Z;
		}

		public double PointX
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.Point.X = value;
			}
		}
		public double PointY
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.Point.Y = value;
			}
		}
		public double PointZ
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.Point.Z = value;
			}
		}
		public double MinX
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				// Changes the tool's MinBound object in place, so any other holder of that object
				// sees the new value.
				_tool.BoundingBox.MinBound.X = value;
			}
		}
		public double MinY
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.BoundingBox.MinBound.Y = value;
			}
		}
		public double MinZ
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.BoundingBox.MinBound.Z = value;
			}
		}
		public double MaxX
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.BoundingBox.MaxBound.X = value;
			}
		}
		public double MaxY
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.BoundingBox.MaxBound.Y = value;
			}
		}
		public double MaxZ
		{
			get => GetProperty<double>();
			set 
			{
				SetProperty(value);
				_tool.BoundingBox.MaxBound.Z = value;
			}
		}
	}
}
