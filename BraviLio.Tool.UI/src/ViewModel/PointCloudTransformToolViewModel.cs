/*
 * Exposes a transform tool's translation, scale factor, scale centre, rotation centre, Euler
 * angles and rotation-matrix entries as bindable properties. Each setter stores the value and
 * writes it into the matching member of the tool. Update loads the tool's values through those
 * setters, so each loaded value is written back into the tool. Euler angles pass through ToDeg
 * when loaded and ToRad when written, so the view model holds the ToDeg form and the tool holds
 * the ToRad form.
 */
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using System.Windows.Input;
using BraviLio;


namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudTransformToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private PointCloudTransformTool Tool;

        public PointCloudTransformToolViewModel(PointCloudTransformTool tool)
        {
            // Must be set before Update, because most setters write into Tool without a null
            // check.
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }

        /// <summary>
        /// ScaleX/Y/Z mirror ScaleCenter and RotationX/Y/Z mirror RotationCenter; neither mirrors
        /// per-axis factors or angles. The RotationMat properties are not loaded here, so they only
        /// carry values from the view to the tool.
        /// </summary>
        public void Update()
        {
            TranslateX = Tool.Translate.X;
            TranslateY = Tool.Translate.Y;
            TranslateZ = Tool.Translate.Z;
            Scale = Tool.ScaleFactor;
            ScaleX = Tool.ScaleCenter.X;
            ScaleY = Tool.ScaleCenter.Y;
            ScaleZ = Tool.ScaleCenter.Z;
            RotationX = Tool.RotationCenter.X;
            RotationY = Tool.RotationCenter.Y;
            RotationZ = Tool.RotationCenter.Z;
            // Because the EulerX setter runs, the tool's angle is replaced with ToRad applied to
            // the ToDeg value just read.
            EulerX = BraviLio.Common.WPF.Utility.ToDeg(Tool.Euler.X);
            EulerY = BraviLio.Common.WPF.Utility.ToDeg(Tool.Euler.Y);
            EulerZ = BraviLio.Common.WPF.Utility.ToDeg(Tool.Euler.Z);
        }
        /// <summary>
        /// Unlike the other setters, the three Euler setters skip the tool write when Tool is null.
        /// </summary>
        public double EulerX
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                if (Tool != null) Tool.Euler.X = BraviLio.Common.WPF.Utility.ToRad(value);
            }
        }
        public double EulerY
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                if (Tool != null) Tool.Euler.Y = BraviLio.Common.WPF.Utility.ToRad(value);
            }
        }
        public double EulerZ
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                if (Tool != null) Tool.Euler.Z = BraviLio.Common.WPF.Utility.ToRad(value);
            }
        }
        /// <summary>
        /// Each axis is written into Tool.Translate on its own, so changing X leaves Y and Z as
        /// they were.
        /// </summary>
        public float TranslateX
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.Translate.X = value;
            }
        }
        public float TranslateY
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.Translate.Y = value;
            }
        }
        public float TranslateZ
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.Translate.Z = value;
            }
        }
        /// <summary>
        /// A single factor written to Tool.ScaleFactor; its centre comes from ScaleX/Y/Z.
        /// </summary>
        public double Scale
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.ScaleFactor = value;

            }
        }
        /// <summary>
        /// These three set the coordinates of Tool.ScaleCenter, not separate scale factors per
        /// axis.
        /// </summary>
        public float ScaleX
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.ScaleCenter.X = value;
            }
        }
        public float ScaleY
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.ScaleCenter.Y = value;
            }
        }
        public float ScaleZ
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.ScaleCenter.Z = value;
            }
        }
        /// <summary>
        /// RotationMat0 through RotationMat9 each write one element of Tool.Rotation.Data, at the
        /// index in the property's name, in place. Update never reads them back.
        /// </summary>
        public double RotationMat0
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[0] = value;
            }
        }
        public double RotationMat1
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[1] = value;
            }
        }
        public double RotationMat2
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[2] = value;
            }
        }
        public double RotationMat3
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[3] = value;
            }
        }
        public double RotationMat4
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[4] = value;
            }
        }
        public double RotationMat5
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[5] = value;
            }
        }
        public double RotationMat6
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[6] = value;
            }
        }
        public double RotationMat7
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[7] = value;
            }
        }
        public double RotationMat8
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[8] = value;
            }
        }
        public double RotationMat9
        {
            get => GetProperty<double>(); set
            {
                SetProperty(value);
                Tool.Rotation.Data[9] = value;
            }
        }
        /// <summary>
        /// These three set the coordinates of Tool.RotationCenter; the rotation angles come from
        /// the Euler properties.
        /// </summary>
        public float RotationX
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.RotationCenter.X = value;
            }
        }
        public float RotationY
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.RotationCenter.Y = value;
            }
        }
        public float RotationZ
        {
            get => GetProperty<float>(); set
            {
                SetProperty(value);
                Tool.RotationCenter.Z = value;
            }
        }
    }
}
