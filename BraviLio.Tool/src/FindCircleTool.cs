/*
 * Finds a circle in an image by placing a ring of calipers around an expected centre and radius
 * and fitting a circle to the edges they detect. The tool keeps its settings in serialized private
 * fields exposed as input properties, and owns a non-serialized FindCircle engine that does the
 * work. Before each Compute, DataUpdate copies every setting into the engine, so property changes
 * take effect at the next run. InternalRun clears old results, validates the image and caliper
 * size, runs the engine, and reduces its per-caliper edge lists to one edge per caliper.
 * OnDeserialization rebuilds the engine and the result containers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BraviLio.Core;
using BraviLio.App;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    /*Summary.
    寻找圆
     */


    [Serializable]
    public class FindCircleTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// The setting fields are serialized, unlike the engine and the outputs. A loaded tool
        /// therefore keeps its configuration, and DataUpdate pushes it into the new engine on the
        /// next run.
        /// </summary>
        private int caliperNumber = 0;
        [PinType(PinType.Input)]
        public int CaliperNumber { get => caliperNumber; set => caliperNumber = value; }
        private double projectionLength = 0;
        [PinType(PinType.Input)]
        public double ProjectionLength { get => projectionLength; set => projectionLength = value; }
        private double searchLength = 0;
        [PinType(PinType.Input)]
        public double SearchLength { get => searchLength; set => searchLength = value; }
        private En_CaliperProjectionDirection caliperDirection;
        [PinType(PinType.Input)]
        public En_CaliperProjectionDirection CaliperDirection { get => caliperDirection; set => caliperDirection = value; }
        private Point2f expectedCenter;
        [PinType(PinType.Input)]
        public Point2f ExpectedCenter { get => expectedCenter; set => expectedCenter = value; }
        private double expectedRadius = 0;
        [PinType(PinType.Input)]
        public double ExpectedRadius { get => expectedRadius; set => expectedRadius = value; }
        private double beginAngle = 0;
        [PinType(PinType.Input)]
        public double BeginAngle { get => beginAngle; set => beginAngle = value; }
        private double endAngle;
        [PinType(PinType.Input)]
        public double EndAngle { get => endAngle; set => endAngle = value; }
        private CaliperToolEdgePattern expectedEdgeModel;
        [PinType(PinType.Input)]
        public CaliperToolEdgePattern ExpectedEdgeModel { get => expectedEdgeModel; set => expectedEdgeModel = value; }
        private int filterSize;
        [PinType(PinType.Input)]
        public int FilterSize { get => filterSize; set => filterSize = value; }
        private double contrastThreshold = 0;
        [PinType(PinType.Input)]
        public double ContrastThreshold { get => contrastThreshold; set => contrastThreshold = value; }
        private double scoreThreshold;
        [PinType(PinType.Input)]
        public double ScoreThreshold { get => scoreThreshold; set => scoreThreshold = value; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public Circle2d ResultCircle { get; set; }
        /// <summary>
        /// Holds one list of edges per caliper, as returned by the engine; EdgeResult keeps the
        /// first edge from each list.
        /// </summary>
        [field: NonSerialized]
        public List<List<CaliperToolEdgeResult>> Results { get; set; }
        [PinType(PinType.Output)]
        [field: NonSerialized]
        public List<CaliperToolEdgeResult> EdgeResult { get; set; }

        /// <summary>
        /// Created in the constructor and again on deserialization; DataUpdate and InternalRun
        /// dereference it without a null check.
        /// </summary>
        [NonSerialized]
        private FindCircle? _FindCircle;

        public bool IsUseRegion
        {
            get;
            set;
        } = true;
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage? InputImage { get; set; }

        public FindCircleTool() : base(null)
        {
            this.InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));
            this.OutputPins.Add(new ToolPin("ResultCircle", nameof(ResultCircle)));
            // The engine is created before the defaults below so that direction, edge model,
            // filter size and thresholds can be copied from its own initial values.
            _FindCircle = new FindCircle();
            ResultCircle = new Circle2d();
            Results = new List<List<CaliperToolEdgeResult>>();
            EdgeResult = new List<CaliperToolEdgeResult>();
            // The default search covers radius 50 around (100,100) from angle 0 to 180, using 10
            // calipers with projection length 20 and search length 50.
            expectedRadius = 50;
            expectedCenter = new Point2f(100, 100);
            beginAngle = 0;
            endAngle = 180;
            caliperNumber = 10;
            projectionLength = 20;
            searchLength = 50;
            // The engine stores the direction as an int, so it is cast to the enum here and back
            // to int in DataUpdate.
            caliperDirection = (En_CaliperProjectionDirection)_FindCircle.CaliperDirection;
            expectedEdgeModel = _FindCircle.ExpectedEdgeModel;
            filterSize = _FindCircle.FilterSize;
            contrastThreshold = _FindCircle.ContrastThreshold;
            scoreThreshold = _FindCircle.ScoreThreshold;
        }

        private void DataUpdate()
        {
            _FindCircle!.CaliperNumber = CaliperNumber;
            // The two lengths form one caliper size, with the projection length first and the
            // search length second.
            _FindCircle.CaliperSize = new Size2d(ProjectionLength, SearchLength);
            _FindCircle.CaliperDirection = (int)CaliperDirection;
            _FindCircle.ExpectedCenter = ExpectedCenter;
            _FindCircle.ExpectedRadius = ExpectedRadius;
            _FindCircle.BeginAngle = BeginAngle;
            _FindCircle.EndAngle = EndAngle;
            _FindCircle.ExpectedEdgeModel = ExpectedEdgeModel;
            _FindCircle.FilterSize = FilterSize;
            _FindCircle.ContrastThreshold = ContrastThreshold;
            _FindCircle.ScoreThreshold = ScoreThreshold;
        }

        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus result = new ToolRunStatus();
            // The outputs are cleared before validation, so an early return leaves empty results
            // instead of results from an earlier run.
            ResultCircle!.Clear();
            List<List<CaliperToolEdgeResult>> els = new List<List<CaliperToolEdgeResult>>();
            Results!.Clear();
            EdgeResult.Clear();
            if (InputImage == null || InputImage!.Empty())
            {
                result.Message = "输入图像为空";
                result.Result = RunResult.Error;
                return result;
            }
            // Both caliper lengths must be positive; zero or a negative value gives Error without
            // calling the engine.
            if (this.projectionLength <= 0 || this.searchLength <= 0)
            {
                result.Message = "卡尺区域非法";
                result.Result = RunResult.Error;
                return result;
            }
            try
            {
                DataUpdate();
                // The engine fills els through the ref argument with one inner list per caliper,
                // and returns the fitted circle.
                ResultCircle = _FindCircle!.Compute(InputImage!, ref els);
                Results = els;
                for (int i = 0; i < els.Count; ++i)
                {
                    // A null placeholder keeps EdgeResult index-aligned with the calipers. For
                    // example, edge counts 2, 0, 1 give [els[0][0], null, els[2][0]].
                    if (els[i].Count == 0)
                    {
                        EdgeResult.Add(null!);
                    }
                    else
                    {
                        EdgeResult.Add(els[i][0]);
                    }

                }
            }
            catch (VisionException ex)
            {
                // Engine failures are reported as Ng, whereas the input checks above report Error.
                result.Message = $"{ex.Msg} code: {ex.Status}";
                result.Result = RunResult.Ng;
                return result;
            }
            result.Message = "";
            result.Result = RunResult.Ok;
            return result;
        }

        public void OnDeserialization(object sender)
        {
            // Only the engine and the result containers need rebuilding here; the settings come
            // back from the serialized fields.
            _FindCircle = new FindCircle();
            ResultCircle = new Circle2d();
            Results = new List<List<CaliperToolEdgeResult>>();
            EdgeResult = new List<CaliperToolEdgeResult>();
        }
    }
}
