/*
 * Wraps a MultiCamCalib algorithm object as a pipeline tool. Dir, PatternSize and SquareSize pass
 * their values to the algorithm and also copy them into private fields. Because the algorithm
 * object is not serialized, OnDeserialization rebuilds it from those fields. Start, Stop,
 * SaveFrame and Compute are public calls into the algorithm that InternalRun does not make.
 * Compute stores the extrinsics, and InternalRun only checks that a result exists. Dispose closes
 * the camera of each OutputCameraList entry that has one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class MultiCamCalibTool : ToolBase,IDeserializationCallback
    {
        /// <summary>
        /// This object is not serialized. The constructor and OnDeserialization are the two places
        /// that create it, and every property below reads through it.
        /// </summary>
        [field: NonSerialized]
        public MultiCamCalib _alg { get; private set; }
        /// <summary>
        /// These private copies are serialized so that the calibration settings survive a round
        /// trip and can be fed back into a new algorithm object.
        /// </summary>
        private string _dir;
        private Vec2i _patterSize;
        private double _squareSize;

        /// <summary>
        /// Being NonSerialized, this callback is null after deserialization until it is assigned
        /// again.
        /// </summary>
        [NonSerialized]
        public Action UIUpdateCallback;

        /// <summary>
        /// The getter reads from the algorithm, while the setter writes both the algorithm and the
        /// serialized copy in one chained assignment.
        /// </summary>
        [PinType(PinType.Input)]
        public string Dir 
        {
            get
            {
                 return _alg.Dir;
            }
            set
            {
                _dir = _alg.Dir = value;
            }
        }

        [PinType(PinType.Input)]
        public Vec2i PatternSize
        {
            get
            {
                return _alg.PatternSize;
            }

            set
            {
                _patterSize = _alg.PatternSize = value;
            }
        }

        [PinType(PinType.Input)]
        public double SquareSize
        {
            get
            {
                return _alg.SquareSizeInMm;
            }

            set
            {
                _squareSize = _alg.SquareSizeInMm = value;
            }
        }

        /// <summary>
        /// This is a read-only value taken directly from the algorithm.
        /// </summary>
        [PinType(PinType.Output)]
        public int GroupIndex
        {
            get
            {
                return _alg.GroupIndex;
            }
        }

        [PinType(PinType.Output)]
        public MultiCamExtrinsics MultiCameraExtrinsics { get; set; }

        [PinType(PinType.Output)]
        public double ErrorCoef { get; set; }

        [PinType(PinType.Input)]
        [field: NonSerialized]
        public List<VisionImage> InputImages { get; set; } = new List<VisionImage>();

        [PinType(PinType.Output)]
        public List<CameraChannelInfo> OutputCameraList { get; set; }


        public MultiCamCalibTool() : base(null)
        {
            _alg = new MultiCamCalib();
            _dir = _alg.Dir;
            _patterSize = _alg.PatternSize;
            _squareSize = _alg.SquareSizeInMm;
            OutputCameraList = new List<CameraChannelInfo>();
            OutputPins.Add(new ToolPin("MultiCameraExtrinsics", nameof(MultiCameraExtrinsics)));
            OutputPins.Add(new ToolPin("OutputCameraList", nameof(OutputCameraList)));
        }

        public void Start()
        {
            _alg.Start();
        }

        public void Stop()
        {
            _alg.Stop();
        }

        /// <summary>
        /// Passes the current InputImages to the algorithm and returns its integer result.
        /// </summary>
        public int SaveFrame()
        {
            return _alg.SaveFrame(InputImages);
        }

        /// <summary>
        /// Clears the inner extrinsic references before dropping the result, so other holders of
        /// the same MultiCamExtrinsics object also see them cleared.
        /// </summary>
        public void ClearResult()
        {
            if (MultiCameraExtrinsics != null)
            {
                MultiCameraExtrinsics.GroundExtrinsic = null;
                MultiCameraExtrinsics.CamExtrinsics = null;
                MultiCameraExtrinsics = null;
            }
        }

        /// <summary>
        /// ErrorCoef is updated even when the algorithm returns no result. On failure the method
        /// returns -1 and leaves any earlier MultiCameraExtrinsics in place. On success it returns
        /// 0.
        /// </summary>
        public int Compute()
        {
            (MultiCamCalibResult result, double errorCoef) = _alg.Compute();
            ErrorCoef = errorCoef;
            if (result != null)
            {
                MultiCameraExtrinsics = new MultiCamExtrinsics(result.CamExtrinsic, result.GroundExtrinsic);
                return 0;
            }

            return -1;
        }


        /// <summary>
        /// No computation happens here. The run fails until Compute has produced a result, and it
        /// fails again after ClearResult.
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            var toolRunStatus = new ToolRunStatus();

            if (MultiCameraExtrinsics == null)
            {
                toolRunStatus.Message = $"Multi Camera Calib Result is null";
                toolRunStatus.Result = RunResult.Fail;
                return toolRunStatus;
            }


            toolRunStatus.Message = "";
            toolRunStatus.Result = RunResult.Success;
            return toolRunStatus;
        }

        /// <summary>
        /// This runs once the serialized fields are restored. It creates a fresh algorithm object
        /// and an empty image list, then copies the saved settings into the algorithm directly
        /// rather than through the property setters.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            _alg = new MultiCamCalib();
            InputImages = new List<VisionImage>();
            _alg.Dir = _dir;
            _alg.PatternSize = _patterSize;
            _alg.SquareSizeInMm = _squareSize;
        }

        /// <summary>
        /// This flag makes repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed = false;
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // Cameras are closed only on an explicit dispose. The disposed flag and base.Dispose
            // are set and called on both paths.
            if (disposing)
            {
                if (OutputCameraList != null)
                {
                    for (int index = 0, size = OutputCameraList.Count; index < size; index++)
                    {
                        if (OutputCameraList[index].CameraTool != null)
                        {
                            OutputCameraList[index].CameraTool.closeCamera();
                        }
                    }
                }
            }
            disposed = true;
            base.Dispose(disposing);
        }
    }
}
