/*
 * Mirrors the two lines of an Intersect3dLine3dLine3dTool, each a point and a direction vector, as
 * twelve bindable doubles for the tool's settings panel. Update copies the tool's values into the
 * properties. Each setter stores the value for binding and then writes it straight back into the
 * matching tool field, so UI edits reach the tool at once. The tool must be assigned before Update
 * runs, because every setter writes through it.
 */
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Intersect3dLine3dLine3dToolViewModel : ObservableObjectAction, IDataUpdate
    {
        /// <summary>
        /// The tool whose LineA and LineB are read by Update and written by every property setter;
        /// it is set once in the constructor.
        /// </summary>
        private Intersect3dLine3dLine3dTool Tool;
        /// <summary>
        /// 初期化
        /// </summary>
        public Intersect3dLine3dLine3dToolViewModel(Intersect3dLine3dLine3dTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // Fills the bindable properties from the tool. Because this goes through the setters,
            // the same values are also written back into the tool.
            Update();
        }

        public void Update()
        {
            LineAX = Tool.LineA.Point.X;
            LineAY = Tool.LineA.Point.Y;
            LineAZ = Tool.LineA.Point.Z;
            LineAVX = Tool.LineA.Vector.X;
            LineAVY = Tool.LineA.Vector.Y;
            LineAVZ = Tool.LineA.Vector.Z;

            LineBX = Tool.LineB.Point.X;
            LineBY = Tool.LineB.Point.Y;
            LineBZ = Tool.LineB.Point.Z;
            LineBVX = Tool.LineB.Vector.X;
            LineBVY = Tool.LineB.Vector.Y;
            LineBVZ = Tool.LineB.Vector.Z;
        }

        /// <summary>
        /// SetProperty stores the value and notifies bindings first, then the tool field is
        /// updated. The getter returns the stored value, not the tool's.
        /// </summary>
        public double LineAX { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Point.X = value; } }
        public double LineAY { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Point.Y = value; } }
        public double LineAZ { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Point.Z = value; } }
        public double LineAVX { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Vector.X = value; } }
        public double LineAVY { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Vector.Y = value; } }
        public double LineAVZ { get => GetProperty<double>(); set { SetProperty(value); Tool.LineA.Vector.Z = value; } }

        public double LineBX { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Point.X = value; } }
        public double LineBY { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Point.Y = value; } }
        public double LineBZ { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Point.Z = value; } }
        public double LineBVX { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Vector.X = value; } }
        public double LineBVY { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Vector.Y = value; } }
        public double LineBVZ { get => GetProperty<double>(); set { SetProperty(value); Tool.LineB.Vector.Z = value; } }
    }
}
