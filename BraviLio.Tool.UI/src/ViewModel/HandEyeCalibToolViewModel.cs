/*
 * Links the hand-eye calibration settings panel to a HandEyeCalibTool. Each property setter stores
 * the value for binding and writes it straight into the tool, converting zero-based UI indexes to
 * enum values where needed. Update copies the tool's settings back into the properties, and since
 * every setter writes back, this also rewrites them into the tool. The constructor creates the
 * commands and calls Update so the panel opens with the tool's state. The caption lists are
 * ordered to match the zero-based type indexes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using BraviLio.App;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.ViewModel
{
    public class HandEyeCalibToolViewModel : ObservableObjectAction, IDataUpdate
    {
        HandEyeCalibTool Tool;
        /// <summary>
        /// 스레드 Task 변수
        /// </summary>
        public Task ToolTask;
        /// <summary>
        /// CancellationTokenSource 변수
        /// </summary>
        public System.Threading.CancellationTokenSource TokenSource;

        public bool IsRunning { get; set; }

        public string Dir { get => GetProperty<string>(); set { SetProperty<string>(value); Tool.Dir = value; } }
        /// <summary>
        /// Vec2i is rebuilt with the other axis taken from the tool, so setting X to 7 on a stored
        /// 5x4 pattern yields 7x4.
        /// </summary>
        public int PatternSizeX { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.PatternSize = new Vec2i(value, Tool.PatternSize.Y); } }
        public int PatternSizeY { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.PatternSize = new Vec2i(Tool.PatternSize.X, value); } }
        public double SquareSize { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.SquareSize = value; } }
        
        /// <summary>
        /// The UI index is zero-based while the enum is offset by one: index 0 is stored as enum
        /// value 1 and Update subtracts 1 when reading back. RotationType uses the same mapping.
        /// </summary>
        public int CalibType { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.CalibType = (EnHandEyeCalibType)(value + 1); } }
        public int CheckboardType { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.CheckboardType = value; } }
        public int RotationType { get => GetProperty<int>(); set { SetProperty<int>(value); Tool.RotationType = (EnHandEyeRotationType)(value + 1); } }

        private int _rotationUnit;
        public string RotationUnitTxt { get => GetProperty<string>(); set => SetProperty<string>(value); }
        /// <summary>
        /// Only a changed value reaches the tool and the caption; a unit other than Radian or
        /// Degree updates the tool but keeps the previous caption.
        /// </summary>
        public int RotationUnit
        {
            get => _rotationUnit;
            set
            {
                var nOldValue = _rotationUnit;
                if (nOldValue != value)
                {
                    _rotationUnit = value;
                    SetProperty<int>(_rotationUnit);
                    EnHandEyeRotationUnit enEnum = (EnHandEyeRotationUnit)_rotationUnit;
                    Tool.RotationUnit = enEnum;

                    if (enEnum == EnHandEyeRotationUnit.Radian)
                        RotationUnitTxt = LanguageManage.GetString("Common_Radian");
                    else if (enEnum == EnHandEyeRotationUnit.Degree)
                        RotationUnitTxt = LanguageManage.GetString("Common_Degree");
                }
            }
        }

        /// <summary>
        /// Writes one component of the arm position into the tool; the Rot setters do the same for
        /// MechanicalArmAngle. AddImg and UpdateSavedImgs read these as the current pose.
        /// </summary>
        public float TransX { get => GetProperty<float>(); set { SetProperty<float>(value); Tool.MechanicalArmXYZ.X = value; } }
        public float TransY { get => GetProperty<float>(); set { SetProperty<float>(value); Tool.MechanicalArmXYZ.Y = value; } }
        public float TransZ { get => GetProperty<float>(); set { SetProperty<float>(value); Tool.MechanicalArmXYZ.Z = value; } }
        public float RotX { get => GetProperty<float>(); set { SetProperty<float>(value); Tool.MechanicalArmAngle.X = value; } }
        public float RotY { get => GetProperty<float>(); set { SetProperty<float>(value); Tool.MechanicalArmAngle.Y = value; } }
        public float RotZ { get => GetProperty<float>(); set { SetProperty<float>(value); Tool.MechanicalArmAngle.Z = value; } }
        public double ThreshRmsT { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.ThreshRmsT = value; } }
        public double ThreshRmsR { get => GetProperty<double>(); set { SetProperty<double>(value); Tool.ThreshRmsR = value; } }


        /// <summary>
        /// Filled when the view model is constructed, so captions follow the language active at
        /// that moment.
        /// </summary>
        public readonly List<string> CalibTypeList = new List<string>(){
            LanguageManage.GetString("HandEyeCalibTool_kEyeInHand"),
            LanguageManage.GetString("HandEyeCalibTool_kEyeToHand")
        };

        public readonly List<string> CheckboardTypeList = new List<string>(){
            LanguageManage.GetString("HandEyeCalibTool_Charuco"),
        };

        public readonly List<string> RotationTypeList = new List<string>(){
            LanguageManage.GetString("HandEyeCalibTool_kRotEulerZYX"),
            LanguageManage.GetString("HandEyeCalibTool_kRotEulerZYZ"),
            LanguageManage.GetString("HandEyeCalibTool_kRotRPY"),
            LanguageManage.GetString("HandEyeCalibTool_kRotRodrigues"),
        };


        #region Constructor
        public HandEyeCalibToolViewModel(HandEyeCalibTool tool)
        {
            this.Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();

            Update();
        }
        #endregion

        public void Update() // from c. ti --> vm
        {
            Dir = Tool.Dir;
            PatternSizeX = Tool.PatternSize.X;
            PatternSizeY = Tool.PatternSize.Y;
            SquareSize = Tool.SquareSize;

            CalibType = (int)Tool.CalibType - 1;
            CheckboardType = Tool.CheckboardType;
            
            // A stored unit of zero or below becomes 1. Because _rotationUnit starts at 0, this
            // makes the first Update pass the change check in RotationUnit and fill
            // RotationUnitTxt.
            int unit = (int)Tool.RotationUnit;
            if(unit <= 0)
                RotationUnit = 1;
            else
                RotationUnit = unit;

            RotationType = (int)(Tool.RotationType) - 1;
            TransX = Tool.MechanicalArmXYZ.X;
            TransY = Tool.MechanicalArmXYZ.Y;
            TransZ = Tool.MechanicalArmXYZ.Z;
            RotX = Tool.MechanicalArmAngle.X;
            RotY = Tool.MechanicalArmAngle.Y;
            RotZ = Tool.MechanicalArmAngle.Z;
            ThreshRmsT = Tool.ThreshRmsT;
            ThreshRmsR = Tool.ThreshRmsR;
        }
    }
}
