/*
 * Wraps a native speckle filter for depth images as a pipeline tool. Four integer settings are
 * kept in serializable fields, flagged by their setters, and forwarded to the native filter before
 * a run when flagged; forwarding clears the flag. InternalRun accepts only single-channel 16-bit,
 * single-channel float and three-channel float images, and it picks one of two native entry points
 * by format. After deserialization the non-serialized native filter is recreated, and the restored
 * settings are pushed to it.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    using Common;

    [Serializable]
    public class DepthSpeckleFilterTool : ToolBase,IDeserializationCallback
    {
        [PinType(PinType.In)]
        public int NewVal 
        {
            // Each setter marks the settings as changed, so PassParameterToNative runs once before
            // the next filtering call.
            set
            {
                _NewVal = value;
                _dataChanged = true;
            }
            get => _NewVal;
        }

        [PinType(PinType.In)]
        public int MaxSpeckleSize
        {
            set
            {
                _MaxSpeckleSize = value;
                _dataChanged = true;
            }
            get => _MaxSpeckleSize;
        }

        [PinType(PinType.In)]
        public int MaxDiff
        {
            set
            {
                _MaxDiff = value;
                _dataChanged = true;
            }
            get => _MaxDiff;
        }

        public int MaxDistance
        {
            set
            {
                _MaxDistance = value;
                _dataChanged = true;
            }
            get => _MaxDistance;
        }

        [PinType(PinType.In)]
        [field: NonSerialized]
        public BraviLio.Core.VisionImage InputImage { get; set; }

        [PinType(PinType.Out)]
        [field: NonSerialized]
        public BraviLio.Core.VisionImage OutputImage { get; private set; }

        /// <summary>
        /// The setting fields start at 0 and are not read from the native filter, so its own values
        /// stay in place until a setter flags a change.
        /// </summary>
        public DepthSpeckleFilterTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("OutputImage", "OutputImage"));

            _DepthSpeckleFilter = new BraviLio.App.DepthSpeckleFilter();
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus st = new ToolRunStatus();

            if (InputImage == null || InputImage.Empty())
            {
                OutputImage = null;
                st.Message = "输入图像为空";
                st.Result = RunResult.kParamError;
                return st;
            }

            // The format code is cast to En_MatType. Any type other than the three accepted ones
            // is rejected before any native call is made.
            En_MatType type = (En_MatType)InputImage.ImageFormat();
            if (En_MatType.kMat16UC1 != type
                && En_MatType.kMat32FC1 != type
                && En_MatType.kMat32FC3 != type)
            {
                OutputImage = null;
                st.Message = "输入图像格式错误";
                st.Result = RunResult.kParamError;
                return st;
            }

            // PassParameterToNative clears the flag, so repeated runs with unchanged settings skip
            // the push.
            if (_dataChanged)
            {
                PassParameterToNative();
            }

            // 16-bit input goes to Compute with NewVal, MaxSpeckleSize and MaxDiff passed as
            // arguments. Both float formats go to ComputeP3d with MaxSpeckleSize and MaxDistance
            // instead.
            if(En_MatType.kMat16UC1 == type)
            {
                OutputImage = _DepthSpeckleFilter.Compute(InputImage, NewVal, MaxSpeckleSize, MaxDiff);
            }
            else
            {
                OutputImage = _DepthSpeckleFilter.ComputeP3d(InputImage, MaxSpeckleSize, MaxDistance);
            }

            // An empty result is reported as an image format error, and the output is nulled.
            if (!OutputImage.Empty())
            {
                st.Message = "";
                st.Result = RunResult.kSucceed;
            }
            else
            {
                OutputImage = null;
                st.Message = "深度光斑滤镜失败";
                st.Result = RunResult.kImageFormatError;
            }
            return st;
        }

        /// <summary>
        /// Copies all four settings to the native filter and clears the flag, so one push covers
        /// any number of changes made since the last run.
        /// </summary>
        private void PassParameterToNative()
        {
            _DepthSpeckleFilter.NewVal = _NewVal;
            _DepthSpeckleFilter.MaxSpeckleSize = _MaxSpeckleSize;
            _DepthSpeckleFilter.MaxDiff = _MaxDiff;
            _DepthSpeckleFilter.MaxDistance = _MaxDistance;
            _dataChanged = false;
        }

        /// <summary>
        /// The filter is non-serialized and therefore unset after loading. It is rebuilt and given
        /// the restored settings, which also leaves _dataChanged false.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            _DepthSpeckleFilter = new BraviLio.App.DepthSpeckleFilter();
            PassParameterToNative();
        }

        private int _NewVal;
        private int _MaxSpeckleSize;
        private int _MaxDiff;
        private int _MaxDistance;

        [NonSerialized]
        private BraviLio.App.DepthSpeckleFilter _DepthSpeckleFilter;
        [NonSerialized]
        private bool _dataChanged = false;
        [NonSerialized]
        private Common.En_MatType _ImgFormat;
    };
}
