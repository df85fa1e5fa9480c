/*
 * A numeric editor for an oriented bounding box tool. Angles pass through Utility.ToDeg when
 * loaded and through Utility.ToRad when written back, while translation and size pass through
 * unchanged. Update pulls every value from the tool, and each setter pushes its value back at
 * once, so the tool and the display hold angles in different forms.
 */
using System.Windows;
using System.Windows.Input;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CreateOrientedBoundingBoxToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private CreateOrientedBoundingBoxTool _tool;

        public CreateOrientedBoundingBoxToolViewModel(CreateOrientedBoundingBoxTool tool)
        {
            _tool = tool;

            // Create Commands
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            // This is the only load in the constructor. The setters it triggers write the values
            // back, so each angle passes through ToDeg and then ToRad on its way back to the tool.
            Update();
        }

        public void Update()
        {
            // The displayed value is the tool's value after Utility.ToDeg, not the raw stored
            // number.
            EulerX = Utility.ToDeg(_tool.Pose.Euler.X);
            EulerY = Utility.ToDeg(_tool.Pose.Euler.Y);
            EulerZ = Utility.ToDeg(_tool.Pose.Euler.Z);

            TranslationX = _tool.Pose.Translation.X;
            TranslationY = _tool.Pose.Translation.Y;
            TranslationZ = _tool.Pose.Translation.Z;

            SizeWidth = _tool.Size.Width;
            SizeHeight = _tool.Size.Height;
            SizeDepth = _tool.Size.Depth;
        }

        /// <summary>
        /// The tool receives the ToRad-converted value, not the number shown in the view.
        /// </summary>
        public double EulerX { get => GetProperty<double>(); set { SetProperty(value); _tool.Pose.Euler.X = Utility.ToRad(value); } }
        public double EulerY { get => GetProperty<double>(); set { SetProperty(value); _tool.Pose.Euler.Y = Utility.ToRad(value); } }
        public double EulerZ { get => GetProperty<double>(); set { SetProperty(value); _tool.Pose.Euler.Z = Utility.ToRad(value); } }

        /// <summary>
        /// Translation is copied unchanged in both directions.
        /// </summary>
        public double TranslationX { get => GetProperty<double>(); set { SetProperty(value); _tool.Pose.Translation.X = value; } }
        public double TranslationY { get => GetProperty<double>(); set { SetProperty(value); _tool.Pose.Translation.Y = value; } }
        public double TranslationZ { get => GetProperty<double>(); set { SetProperty(value); _tool.Pose.Translation.Z = value; } }

        /// <summary>
        /// Size values reach the tool as given; zero or negative sizes are not checked here.
        /// </summary>
        public double SizeWidth { get => GetProperty<double>(); set { SetProperty(value); _tool.Size.Width = value; } }
        public double SizeHeight { get => GetProperty<double>(); set { SetProperty(value); _tool.Size.Height = value; } }
        public double SizeDepth { get => GetProperty<double>(); set { SetProperty(value); _tool.Size.Depth = value; } }
    }
}
