/*
 * Gives the view bindable access to a package-measuring tool's parameters. Update copies every
 * listed setting from the tool into a property, and each tool-backed setter pushes an edited value
 * straight back into the tool. Vector settings are edited one component at a time. IsSpeedFix and
 * IsMoveFix exclude each other, and MeasureOnlySafeRect is the only setting that also reports
 * through PropertyChageAction.
 */
using HelixToolkit.SharpDX.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HelixToolkit.Wpf.SharpDX;
using System.Windows.Media.Media3D;
using BraviLio.Core;
using VM = BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core;
using System.Windows.Input;
using BraviLio.Tool.Common;
using HelixToolkit.SharpDX.Core.Shaders;
using SharpDX.Direct3D11;
using Stopwatch = System.Diagnostics.Stopwatch;
using BraviLio.Common.WPF.Core.Implementation;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PackageMeasureToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private PackageMeasureTool Tool;
        public PackageMeasureToolViewModel(PackageMeasureTool tool)
        {
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            Command = new RoutedCommand();
            // Tool must be set before Update, because every setter that Update triggers writes
            // into it and would throw a NullReferenceException if Tool were null.
            Tool = tool;
            Update();
        }

        public void Update()
        {
            #region UI设定
            // Every assignment here runs a setter that writes the same value back into the tool,
            // so Update is a full read followed by a rewrite of the tool's settings.
            SafeRectX = Tool.InputRoi.X;
            SafeRectY = Tool.InputRoi.Y;
            SafeRectW = Tool.InputRoi.W;
            SafeRectH = Tool.InputRoi.H;
            // IsMoveFix is assigned before IsSpeedFix, and a true IsMoveFix clears the tool's
            // IsSpeedFix before that flag is read three lines later. If the tool arrives with both
            // flags true, it ends with IsMoveFix true and IsSpeedFix false.
            IsMoveFix = Tool.IsMoveFix;
            MoveFixX = Tool.MoveFix.X;
            MoveFixY = Tool.MoveFix.Y;
            IsSpeedFix = Tool.IsSpeedFix;
            SpeedFixX = Tool.SpeedFix.X;
            SpeedFixY = Tool.SpeedFix.Y;
            MeasureOnlySafeRect = Tool.MeasureOnlySafeRect;
            MeasureTotal = Tool.MeasureTotal;
            // ThinMust and ThinAuto are separate flags, and nothing in this class stops both of
            // them from being true.
            ThinMust = Tool.ThinMust;
            ThinAuto = Tool.ThinAuto;
            Depth = Tool.Depth;
            // Inside this class, Color names the bool property below, not the
            // System.Windows.Media.Color type that the using directive also brings in.
            Color = Tool.Color;
            RGBDReigster = Tool.RGBDReigster;
            TriggerMode = Tool.TriggerMode;
            LeastHeight = Tool.LeastHeight;
            PlaneHeight = Tool.PlaneHeight;
            NeverBox = Tool.NeverBox;
            AlwaysBox = Tool.AlwaysBox;
            OptimizeBox = Tool.OptimizeBox;
            IsBox = Tool.IsBox;
            MaxFrontPlaneSd = Tool.MaxFrontPlaneSd;
            EdgeCuttingCoef = Tool.EdgeCuttingCoef;
            MaxShrinkedCoef = Tool.MaxShrinkedCoef;
            BoxCuttingThreshX = Tool.BoxCuttingThresh.X;
            BoxCuttingThreshY = Tool.BoxCuttingThresh.Y;
            ThinThred = Tool.ThinThred;
            BgColorDiff = Tool.BgColorDiff;
            BoxFixX = Tool.BoxFix.X;
            BoxFixY = Tool.BoxFix.Y;
            BoxFixZ = Tool.BoxFix.Z;
            IrregFixX = Tool.IrregFix.X;
            IrregFixY = Tool.IrregFix.Y;
            IrregFixZ = Tool.IrregFix.Z;
            MultiObj = Tool.MultiObj;
            #endregion
        }

        #region UI属性

        /// <summary>
        /// 主图像
        /// </summary>
        public ImageSource MainImage
        {
            // MainImage is the one property not tied to the tool: Update never sets it, so it
            // stays null until something else assigns it.
            get => GetProperty<ImageSource>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 多对象模式
        /// </summary>
        public bool MultiObj
        { 
            get => GetProperty<bool>(); 
            set 
            { 
                SetProperty(value);
                Tool.MultiObj = value;
            } 
        }

        /// <summary>
        /// Fix X值
        /// </summary>
        public float IrregFixX
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                // The setter reads the whole IrregFix vector, changes only X and assigns the
                // vector back, so Y and Z keep whatever the tool currently holds; the Y and Z
                // setters follow the same read-modify-write steps.
                Vec3f vec = Tool.IrregFix;
                vec.X = value;
                Tool.IrregFix = vec;
            }
        }

        /// <summary>
        /// Fix Y值
        /// </summary>
        public float IrregFixY
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Vec3f vec = Tool.IrregFix;
                vec.Y = value;
                Tool.IrregFix = vec;
            }
        }

        /// <summary>
        /// Fix Z值
        /// </summary>
        public float IrregFixZ
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Vec3f vec = Tool.IrregFix;
                vec.Z = value;
                Tool.IrregFix = vec;
            }
        }

        /// <summary>
        /// Fix X值
        /// </summary>
        public float BoxFixX
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                // BoxFix uses the same read-modify-write steps; for example, setting BoxFixZ to 5
                // while the tool holds (1, 2, 3) leaves the tool at (1, 2, 5).
                Vec3f vec = Tool.BoxFix;
                vec.X = value;
                Tool.BoxFix = vec;
            }
        }

        /// <summary>
        /// Fix Y值
        /// </summary>
        public float BoxFixY
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Vec3f vec = Tool.BoxFix;
                vec.Y = value;
                Tool.BoxFix = vec;
            }
        }

        /// <summary>
        /// Fix Z值
        /// </summary>
        public float BoxFixZ
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Vec3f vec = Tool.BoxFix;
                vec.Z = value;
                Tool.BoxFix = vec;
            }
        }

        /// <summary>
        /// 背景差
        /// </summary>
        public byte BgColorDiff
        {
            get => GetProperty<byte>();
            set
            {
                // Because the property is a byte, the value that reaches the tool is always
                // between 0 and 255.
                SetProperty(value);
                Tool.BgColorDiff = value;
            }
        }

        /// <summary>
        /// 删除细线阈值
        /// </summary>
        public int ThinThred
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.ThinThred = value;
            }
        }

        /// <summary>
        /// X-Box切割阈值
        /// </summary>
        public int BoxCuttingThreshX
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // This writes the component in place on Tool.BoxCuttingThresh, unlike the Fix
                // vectors, which are read, changed and reassigned whole.
                Tool.BoxCuttingThresh.X = value;
            }
        }

        /// <summary>
        /// Y-Box切割阈值
        /// </summary>
        public int BoxCuttingThreshY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.BoxCuttingThresh.Y = value;
            }
        }

        /// <summary>
        /// 最大收缩比例
        /// </summary>
        public float MaxShrinkedCoef
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.MaxShrinkedCoef = value;
            }
        }

        /// <summary>
        /// 边缘切割比例
        /// </summary>
        public float EdgeCuttingCoef
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.EdgeCuttingCoef = value;
            }
        }

        /// <summary>
        /// 最大前面标准差
        /// </summary>
        public float MaxFrontPlaneSd
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.MaxFrontPlaneSd = value;
            }
        }

        /// <summary>
        /// 箱体矩形判定
        /// </summary>
        public IsBoxType IsBox
        { 
            get => GetProperty<IsBoxType>();
            set
            {
                SetProperty(value);
                Tool.IsBox = value;
            }
        }

        /// <summary>
        /// 从不判定
        /// </summary>
        public bool NeverBox
        {
            get => GetProperty<bool>();
            set
            {
                // NeverBox, AlwaysBox and OptimizeBox are stored independently; unlike IsSpeedFix
                // and IsMoveFix, setting one of them here does not clear the others.
                SetProperty(value);
                Tool.NeverBox = value;
            }
        }

        /// <summary>
        /// 严格判定
        /// </summary>
        public bool AlwaysBox
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.AlwaysBox = value;
            }
        }

        /// <summary>
        /// 适当判定
        /// </summary>
        public bool OptimizeBox
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.OptimizeBox = value;
            }
        }

        /// <summary>
        /// 底盘高度（单位：像素）
        /// </summary>
        public int PlaneHeight
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.PlaneHeight = value;
            }
        }

        /// <summary>
        /// 去皮高度（单位：像素）
        /// </summary>
        public int LeastHeight
        { 
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.LeastHeight = value;
            }
        }

        /// <summary>
        /// 总触发模式
        /// </summary>
        public bool TriggerMode
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                // This value is passed to Tool.TriggerMode unchanged, with no side effects on
                // other settings.
                Tool.TriggerMode = value;
            }
        }

        /// <summary>
        /// RGB空间对齐深度
        /// </summary>
        public bool RGBDReigster
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.RGBDReigster = value;
            }
        }

        /// <summary>
        /// 深度图显示
        /// </summary>
        public bool Depth
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.Depth = value;
            }
        }

        /// <summary>
        /// 彩色图显示
        /// </summary>
        public bool Color
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.Color = value;
            }
        }

        public bool ThinMust
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.ThinMust = value;
            }
        }

        public bool ThinAuto
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.ThinAuto = value;
            }
        }

        /// <summary>
        /// 测量整体模式
        /// </summary>
        public bool MeasureTotal
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.MeasureTotal = value;
            }
        }

        /// <summary>
        /// 修正安全框
        /// </summary>
        public bool MeasureOnlySafeRect
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.MeasureOnlySafeRect = value;
                // The tool is updated before the callback runs, so a listener that queries the
                // tool sees the new value. The callback also fires during Update whenever a
                // listener is already attached.
                PropertyChageAction?.Invoke("MeasureOnlySafeRect", value);
            }
        }

        /// <summary>
        /// 速度修正
        /// </summary>
        public bool IsSpeedFix
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.IsSpeedFix = value;
                // Turning speed correction on switches move correction off in both the view model
                // and the tool, while turning it off leaves move correction as it is. The
                // recursion stops because IsMoveFix's setter clears the other flag only when it
                // receives true.
                if (value)
                {
                    Tool.IsMoveFix = IsMoveFix = false;
                }
            }
        }

        /// <summary>
        /// Fix x
        /// </summary>
        public float SpeedFixX
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                // This is the two-component form of the Fix read-modify-write: only X changes, and
                // Y is taken from the tool's current SpeedFix.
                Vec2f vec = Tool.SpeedFix;
                vec.X = value;
                Tool.SpeedFix = vec;
            }
        }

        /// <summary>
        /// Fix y
        /// </summary>
        public float SpeedFixY
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Vec2f vec = Tool.SpeedFix;
                vec.Y = value;
                Tool.SpeedFix = vec;
            }
        }

        /// <summary>
        /// 移动修正
        /// </summary>
        public bool IsMoveFix
        {
            get => GetProperty<bool>();
            set
            {
                SetProperty(value);
                Tool.IsMoveFix = value;
                // This mirrors IsSpeedFix. Starting with both flags off, setting IsMoveFix true
                // sets the tool's IsMoveFix true and then IsSpeedFix false in the view and the
                // tool; IsSpeedFix's setter receives false and does nothing further.
                if (value)
                {
                    Tool.IsSpeedFix = IsSpeedFix = false;
                }
            }
        }

        /// <summary>
        /// Fix x
        /// </summary>
        public float MoveFixX
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                // This is the same read-modify-write as SpeedFix, applied to Tool.MoveFix.
                Vec2f vec = Tool.MoveFix;
                vec.X = value;
                Tool.MoveFix = vec;
            }
        }

        /// <summary>
        /// Fix y
        /// </summary>
        public float MoveFixY
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Vec2f vec = Tool.MoveFix;
                vec.Y = value;
                Tool.MoveFix = vec;
            }
        }

        /// <summary>
        /// 安全框选区X
        /// </summary>
        public int SafeRectX
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // The SafeRect properties edit Tool.InputRoi in place, one field each, with no
                // range checks.
                Tool.InputRoi.X = value;
            }
        }

        /// <summary>
        /// 安全框选区Y
        /// </summary>
        public int SafeRectY
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.InputRoi.Y = value;
            }
        }

        /// <summary>
        /// 安全框选区W
        /// </summary>
        public int SafeRectW
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.InputRoi.W = value;
            }
        }

        /// <summary>
        /// 安全框选区H
        /// </summary>
        public int SafeRectH
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                Tool.InputRoi.H = value;
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// 检测按钮
        /// </summary>
        public RoutedCommand Command { get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }

        /// <summary>
        /// A RoutedCommand carries no action of its own; execution comes from whatever command
        /// binding in the view handles it, and each instance gets fresh commands from the
        /// constructor.
        /// </summary>
        public RoutedCommand AddCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }

        public RoutedCommand SubCommand
        {
            get => GetProperty<RoutedCommand>();
            set => SetProperty(value);
        }
        #endregion

    }
}
