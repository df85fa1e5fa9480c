/*
 * Wraps a HandEyeCalib engine for hand-eye calibration. Each frame is saved from the input image
 * together with a robot arm pose, and frames can be deleted by index. A run computes the camera
 * extrinsics and an error coefficient from the collected frames. Most setting properties write to
 * both a serialized backing field and the engine. Because the engine is not serialized,
 * OnDeserialization builds a new one and pushes the stored fields into it. Start, SaveFrame and
 * DeleteFrame forward straight to the engine, and InternalRun calls its Compute.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;
namespace BraviLio.Tool
{
    [Serializable]
    public class HandEyeCalibTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// Not serialized. The constructor and OnDeserialization each create it before any setting
        /// reaches it, because the property setters dereference it directly.
        /// </summary>
        [NonSerialized]
        private HandEyeCalib _alg;
        private string _dir = "";
        private Vec2i _patternSize = new Vec2i(0, 0);
        private double _squareSize;
        private EnHandEyeCalibType _calibType;
        private EnHandEyeRotationType _rotationType;
        private EnHandEyeRotationUnit _rotationUnit;

        private double _ThreshRmsT;
        public double _ThreshRmsR;
        [NonSerialized]
        public Action UIUpdateCallback;

        [PinType(PinType.Input)][field: NonSerialized]
        public VisionImage InputImage { get; set; }
        /// <summary>
        /// Each setter assigns the backing field and the engine in one chained assignment, so the
        /// two stay equal whenever values go through these properties.
        /// </summary>
        [PinType(PinType.Input)]
        public string Dir { get => _dir; set => _alg.Dir = _dir = value; }
        [PinType(PinType.Input)]
        public Vec2i PatternSize { get => _patternSize; set => _alg.PatternSize = _patternSize = value; }
        [PinType(PinType.Input)]
        public double SquareSize { get => _squareSize; set => _alg.SquareSizeInMm = _squareSize = value; }
        /// <summary>
        /// The arm position and angle are not pushed to the engine by a setter. They are passed
        /// with each SaveFrame call instead.
        /// </summary>
        [PinType(PinType.Input)]
        public Point3f MechanicalArmXYZ { get; set; }
        [PinType(PinType.Input)]
        public Vec3f MechanicalArmAngle { get; set; }
        [PinType(PinType.Input)]
        public int CheckboardType { get; set; }
        //  标定类型，眼在手上和眼在手外
        [PinType(PinType.Input)]
        public EnHandEyeCalibType CalibType { get => _calibType; set => _alg.CalibType = _calibType = value; }
        //  旋转矩阵类型
        [PinType(PinType.Input)]
        public EnHandEyeRotationType RotationType { get => _rotationType; set => _alg.RotationType = _rotationType = value; }
        // 旋转矩阵单位，角度值和弧度值
        [PinType(PinType.Input)]

        public EnHandEyeRotationUnit RotationUnit { get => _rotationUnit; set => _alg.RotationUnit = _rotationUnit = value; }
        //  类间误差阈值
        [PinType(PinType.Input)]
        public double ThreshRmsT { get => _ThreshRmsT; set => _alg.ThreshRmsT = _ThreshRmsT = value; }
        //  类内误差阈值
        [PinType(PinType.Input)]
        public double ThreshRmsR { get => _ThreshRmsR; set => _alg.ThreshRmsR = _ThreshRmsR = value; }
        public int GroupIndex
        {
            get => _alg.GroupIndex;
        }
        public int PoseIndex
        {
            get => _alg.PoseIndex;
        }
        public CameraSourceTool CameraSourceTool { get; set; }
        //  标定结果，相机外参
        [PinType(PinType.Output)]
        public Extrinsic Extrinsic { get; set; }
        [PinType(PinType.Output)]
        public double ErrorCoef { get; set; }
        public HandEyeCalibTool()
        {
            // The engine must exist before the property assignments below, since each of those
            // setters writes into _alg.
            _alg = new HandEyeCalib();
            // Defaults to an hec subfolder under the application document path.
            Dir = Path.Combine(ToolsDefine.APPDocumentPath, "hec\\");
            PatternSize = new Vec2i(7, 5);
            SquareSize = 25;
            MechanicalArmXYZ = new Point3f(0, 0, 0);
            MechanicalArmAngle = new Vec3f(0, 0, 0);
            ThreshRmsT = 99;
            ThreshRmsR = 5;
            CalibType = EnHandEyeCalibType.Eye_In_Hand;
            RotationType = EnHandEyeRotationType.Euler_Angle;
            _rotationUnit = EnHandEyeRotationUnit.Deg;

            CameraSourceTool = new CameraSourceTool();

            OutputPins.Add(new ToolPin("Extrinsic", "Extrinsic"));
            OutputPins.Add(new ToolPin("ErrorCoef", "ErrorCoef"));
        }

        private void Clear()
        {
            Extrinsic?.Reset();
        }

        public bool Start()
        {
            return _alg.Start();
        }

        /// <summary>
        /// Reads PoseIndex before saving, so the returned index is the one current before this
        /// frame was stored. A failed save returns -1 and a default image, and on success the image
        /// is the one returned by the engine.
        /// </summary>
        public (int, VisionImage) SaveFrame()
        {
            int groupIndex = -1;
            groupIndex = _alg.PoseIndex;

            Console.WriteLine($"GroupIndex = {GroupIndex}, PoseIndex= {PoseIndex}");
            var (success, coloredImage) = _alg.SaveFrame(InputImage, MechanicalArmXYZ, MechanicalArmAngle);

            if (success)
                return (groupIndex, coloredImage);

            return (-1, default);
        }

        public bool DeleteFrame(UInt32 index)
        {
            return _alg.DeleteFrame(index);
        }

        protected override ToolRunStatus InternalRun()
        {
            //  保存之前计算结果的内存对象
            Clear();

            // Clear resets any previous Extrinsic first. If Compute throws, the tool therefore
            // does not keep the old result as if it came from this run.
            HandEyeCalibResult result = new HandEyeCalibResult();
            try
            {
                (result, ErrorCoef) = _alg.Compute();
            }
            catch (VisionException e)
            {
                // Only VisionException is turned into an ERROR status carrying its message and
                // status code. Other exceptions are not caught here.
                return new ToolRunStatus() { Message = $"{e.Msg} code: {e.Status}", Result = RunResult.ERROR };
            }

            Extrinsic = result.Ex;
            return new ToolRunStatus() { Message = "", Result = RunResult.SUCCESS };
        }

        public void OnDeserialization(object? sender)
        {
            _alg = new HandEyeCalib();
            // An empty or null stored directory is not pushed, so the engine keeps its own default
            // directory in that case.
            if (!String.IsNullOrEmpty(_dir))
                _alg.Dir = _dir;
            _alg.CalibType = _calibType;
            _alg.PatternSize = _patternSize;
            _alg.SquareSizeInMm = _squareSize;
            _alg.ThreshRmsT = _ThreshRmsT;
            _alg.ThreshRmsR = _ThreshRmsR;
            _alg.RotationType = _rotationType;
            _alg.RotationUnit = _rotationUnit;
        }
    }
}
