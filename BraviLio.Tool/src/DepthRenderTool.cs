/*
 * Wraps a native depth-rendering object as a pipeline tool that turns InputImage into a rendered
 * OutputImage. Four input-pin settings are kept in serializable fields, and their setters flag
 * them as changed. When flagged, they are pushed to the native object just before a run calls
 * Compute. The native object and the flag are not serialized. After loading, OnDeserialization
 * builds a new native object and pushes the restored settings to it, so settings survive a save
 * and reload. The checks in a run report their outcome through ToolRunStatus.
 */
using System.Runtime.Serialization;
using BraviLio.Core;

namespace BraviLio.Tool
{
    using Common;
    
    [Serializable]
    public class DepthRenderTool : ToolBase,IDeserializationCallback
    {
        [PinType(PinType.In)]
        public En_DepthRender_OutputColorType ColorType
        {
            // Every setter stores the value and raises _dataChanged, so InternalRun forwards
            // settings before its next Compute. Writing the same value again still marks them as
            // changed.
            set
            {
                _ColorType = value;
                _dataChanged = true;
            }
            get => _ColorType;
        }

        [PinType(PinType.In)]
        public En_DepthRender_ColorRangeMode ColorRangeMode
        {
            set
            {
                _ColorRangeMode = value;
                _dataChanged = true;
            }
            get => _ColorRangeMode;
        }

        [PinType(PinType.In)]
        public int MinDistance
        {
            set
            {
                _MinDistance = value;
                _dataChanged = true;
            }
            get => _MinDistance;
        }

        [PinType(PinType.In)]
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
        /// Seeds the four settings from the native object's own defaults. The enums are cast from
        /// its integer fields, so the managed fields and native state start out equal without a
        /// push.
        /// </summary>
        public DepthRenderTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("OutputImage", "OutputImage"));

            _DepthRender = new BraviLio.App.DepthRender();
            _ColorType = (En_DepthRender_OutputColorType)_DepthRender.ColorType;
            _ColorRangeMode = (En_DepthRender_ColorRangeMode)_DepthRender.ColorRangeMode;
            _MinDistance = _DepthRender.MinDistance;
            _MaxDistance = _DepthRender.MaxDistance;
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus st = new ToolRunStatus();

            // Missing or empty input clears OutputImage, so the previous run's image does not stay
            // on the output pin, and the run reports a parameter error.
            if (InputImage == null || InputImage.Empty())
            {
                OutputImage = null;
                st.Message = "输入图像为空";
                st.Result = RunResult.kParamError;
                return st;
            }

            // Settings are forwarded only once a setter has flagged them; otherwise Compute runs
            // with the values the native object already holds.
            if(_dataChanged)
            {
                PassParameterToNative();
            }

            OutputImage = _DepthRender.Compute(InputImage);

            // An empty result from Compute is reported as an image format error, and the output is
            // nulled.
            if (!OutputImage.Empty())
            {
                st.Message = "";
                st.Result = RunResult.kSucceed;
            }
            else
            {
                OutputImage = null;
                st.Message = "深度渲染失败";
                st.Result = RunResult.kImageFormatError;
            }
            return st;
        }

        /// <summary>
        /// The enums cross to the native object as their integer values, and the min and max
        /// distances are set together as one range.
        /// </summary>
        private void PassParameterToNative()
        {
            _DepthRender.ColorType = (int)_ColorType;
            _DepthRender.ColorRangeMode = (int)_ColorRangeMode;
            _DepthRender.SetColorRange(_MinDistance, _MaxDistance);
        }

        /// <summary>
        /// Runs after the object graph is deserialized. The native object is non-serialized and so
        /// is unset at this point. It is recreated first, and the restored fields are then pushed
        /// to it.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            _DepthRender = new BraviLio.App.DepthRender();
            PassParameterToNative();
        }

        private En_DepthRender_OutputColorType _ColorType;
        private En_DepthRender_ColorRangeMode _ColorRangeMode;
        private int _MinDistance;
        private int _MaxDistance;

        /// <summary>
        /// Holds native state that is never serialized; OnDeserialization rebuilds it.
        /// </summary>
        [NonSerialized]
        private BraviLio.App.DepthRender _DepthRender;
        [NonSerialized]
        private bool _dataChanged = false;
    };
}
