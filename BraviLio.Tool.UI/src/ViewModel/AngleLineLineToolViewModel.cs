/*
 * Maps the point and angle of the tool's two lines to bindable properties in both directions:
 * setters write into the tool, and Update copies the tool's values in. Three visibility flags
 * report each change through PropertyChageAction with the property's name and new value, so a
 * listener can show or hide that overlay. The constructor creates the commands, turns all three
 * flags on, then calls Update.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class AngleLineLineToolViewModel : ObservableObjectAction, IDataUpdate
    {
		private AngleLineLineTool Tool { get; set; }

		public AngleLineLineToolViewModel(AngleLineLineTool tool)
		{
			Tool = tool;
			AddCommand = new RoutedCommand();
			SubCommand = new RoutedCommand();
			ButtonClickCommand = new RoutedCommand();
			ShowLineA = true;
			ShowLineB = true;
			ShowArc = true;

			Update();
		}

		public void Update()
		{
            // Assigning through the setters also writes each value back into the tool.
            LineAX = Tool.LineA.Point.X; 
            LineAY = Tool.LineA.Point.Y;
            LineARotation = Tool.LineA.Angle;
            LineBX = Tool.LineB.Point.X; 
            LineBY = Tool.LineB.Point.Y;
            LineBRotation = Tool.LineB.Angle;
		}

		/// <summary>
		/// The name string passed here is what a listener matches on, so it must stay in step with
		/// the property name.
		/// </summary>
		public bool ShowArc{ get => GetProperty<bool>(); set{ SetProperty(value); PropertyChageAction?.Invoke("ShowArc", value); } }
		public bool ShowLineA{ get => GetProperty<bool>(); set{ SetProperty(value); PropertyChageAction?.Invoke("ShowLineA", value); } }
		public bool ShowLineB{ get => GetProperty<bool>(); set{ SetProperty(value); PropertyChageAction?.Invoke("ShowLineB", value); } }
		public double LineARotation { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Angle = value; } }
		public double LineAX { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Point.X = value; } }
		public double LineAY { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Point.Y = value; } }
		public double LineBRotation { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Angle = value; } }
		public double LineBX { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Point.X = value; } }
		public double LineBY { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Point.Y = value; } }	 
	} 
}
