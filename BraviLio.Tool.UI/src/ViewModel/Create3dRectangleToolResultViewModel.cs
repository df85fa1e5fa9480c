/*
 * Links a Create3dRectangleTool to a 3D overlay and an edit panel. The result view model draws a
 * unit square outline and places it with a transform built from the tool's pose and size. When the
 * transform is set from outside Update, the setter splits it back into translation, Euler angles
 * and size on the tool and raises DataChanged. The panel view model mirrors the same values as
 * bindable numbers and writes each edit straight into the tool. Neither view model refreshes the
 * other, so each shows the tool's latest values only after its own Update runs.
 */
using System;
using System.Windows.Media.Media3D;
using HelixToolkit.SharpDX.Core  ;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Core  ;
using BraviLio.Tool;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Create3dRectangleToolResultViewModel : GeometryBaseViewModel
    {
        private Create3dRectangleTool Tool;
        /// <summary>
        /// The constructor sets Model, and through Update also ModelTransform, so these getters
        /// throw only if null is stored later.
        /// </summary>
        public LineGeometry3D Model { get => GetProperty(() => Model) ?? throw new InvalidOperationException("Model shoudn't be null"); set => SetProperty(value, () => Model); }
        /// <summary>
        /// Translation comes from the matrix offsets, and rotation and scale come from
        /// TransformUtility. Only width and height go to the tool: the square lies at Z 0, so a Z
        /// scale has no visible effect, and Update always uses 1.
        /// </summary>
        public Transform3D ModelTransform { get => GetProperty(() => ModelTransform) ?? throw new InvalidOperationException("ModelTransform shoudn't be null"); set
            {
                SetProperty(value, () => ModelTransform);
                // Update sets isSettingByCode around its own assignment, so this return stops a
                // refresh from writing the tool's values back onto the tool and from firing
                // DataChanged.
                if (isSettingByCode == true)
                    return;
                Tool.Pose.Translation.X = value.Value.OffsetX;
                Tool.Pose.Translation.Y = value.Value.OffsetY;
                Tool.Pose.Translation.Z = value.Value.OffsetZ;

                (double roll, double pitch, double yaw) euler = TransformUtility.ExtractEulerFromTransfrom(value);
                Tool.Pose.Euler.X = euler.roll;
                Tool.Pose.Euler.Y = euler.pitch;
                Tool.Pose.Euler.Z = euler.yaw;

                (double width, double height, double depth) size = TransformUtility.ExtractScaleFromTransform(value);
                Tool.Size.Width = size.width;
                Tool.Size.Height = size.height;
                DataChanged?.Invoke();
            }
        }
        bool isSettingByCode;
        public Create3dRectangleToolResultViewModel(Create3dRectangleTool tool)
        {
            Tool = tool;
            Title = Tool.Name;
            // The outline is a 1 by 1 square in the XY plane, centred on the origin, so a scale of
            // (Width, Height, 1) gives the tool's size; width 4 and height 2 put the corners at
            // (±2, ±1, 0).
            LineBuilder lineBuilder = new LineBuilder();
            var vec1 = new SharpDX.Vector3(-0.5f, -0.5f, 0);
            var vec2 = new SharpDX.Vector3(0.5f, -0.5f, 0);
            var vec3 = new SharpDX.Vector3(0.5f, 0.5f, 0);
            var vec4 = new SharpDX.Vector3(-0.5f, 0.5f, 0);
            lineBuilder.AddLine(vec1, vec2);
            lineBuilder.AddLine(vec2, vec3);
            lineBuilder.AddLine(vec3, vec4);
            lineBuilder.AddLine(vec4, vec1);
            Model = lineBuilder.ToLineGeometry3D();
            Update();
        }
        public void Update()
        {
            // Transform3DGroup applies its children in order: scale in the square's own frame,
            // rotate about the origin, then move to the pose. Translating before rotating would
            // swing the square around the world origin.
            Transform3DGroup transform3DGroup = new Transform3DGroup();
            TranslateTransform3D translateTransform3D = new TranslateTransform3D(Tool.Pose.Translation.X, Tool.Pose.Translation.Y, Tool.Pose.Translation.Z);
            Transform3D rotationTransform3D = TransformUtility.MakeRotationTransformFromEuler( Tool.Pose.Euler.X, Tool.Pose.Euler.Y, Tool.Pose.Euler.Z);
            ScaleTransform3D scaleTransform3D = new ScaleTransform3D(Tool.Size.Width, Tool.Size.Height, 1);
            transform3DGroup.Children.Add(scaleTransform3D);
            transform3DGroup.Children.Add(rotationTransform3D);
            transform3DGroup.Children.Add(translateTransform3D);
            isSettingByCode = true;
            ModelTransform = transform3DGroup;
            isSettingByCode = false;
        }
    }
    public class Create3dRectangleToolViewModel : ObservableObjectAction,IDataUpdate
       
    {
        private Create3dRectangleTool Tool;

        public Create3dRectangleToolViewModel(Create3dRectangleTool tool)
        {
            Tool = tool;
            AddCommand = new System.Windows.Input.RoutedCommand();
            SubCommand = new System.Windows.Input.RoutedCommand();
            ButtonClickCommand = new System.Windows.Input.RoutedCommand();
            Update();
        }
        public void Update()
        {
            this.EulerX = Utility.ToDeg(Tool.Pose.Euler.X);
            this.EulerY = Utility.ToDeg(Tool.Pose.Euler.Y);
            this.EulerZ = Utility.ToDeg(Tool.Pose.Euler.Z);
            this.TranslationX = Tool.Pose.Translation.X;
            this.TranslationY = Tool.Pose.Translation.Y;
            this.TranslationZ = Tool.Pose.Translation.Z;
            this.Width = Tool.Size.Width;
            this.Height = Tool.Size.Height;
        }
        /// <summary>
        /// Edits pass through Utility.ToRad before reaching the tool, the counterpart of the
        /// Utility.ToDeg applied in Update.
        /// </summary>
        public Double EulerX { get => GetProperty(() => EulerX); set
            {
                SetProperty(value, () => EulerX);
                Tool.Pose.Euler.X = Utility.ToRad(value);
            }
        }
        public Double EulerY { get => GetProperty(() => EulerY); set {
                SetProperty(value, () => EulerY);
                Tool.Pose.Euler.Y = Utility.ToRad(value);
            }
        }
        public Double EulerZ { get => GetProperty(() => EulerZ); set {
                SetProperty(value, () => EulerZ);
                Tool.Pose.Euler.Z = Utility.ToRad(value);
            } }
        public Double TranslationX { get => GetProperty(() => TranslationX); set {
                SetProperty(value, () => TranslationX);
                Tool.Pose.Translation.X = value;
            } }
        public Double TranslationY { get => GetProperty(() => TranslationY); set {
                SetProperty(value, () => TranslationY);
                Tool.Pose.Translation.Y = value;
            } }
        public Double TranslationZ { get => GetProperty(() => TranslationZ); set {
                SetProperty(value, () => TranslationZ);
                Tool.Pose.Translation.Z = value;
            } }
        public Double Width { get => GetProperty(() => Width); set {
                SetProperty(value, () => Width);
                Tool.Size.Width= value;
            } }
        public Double Height { get => GetProperty(() => Height); set {
                SetProperty(value, () => Height);
                Tool.Size.Height= value;
            } }
    }
}
