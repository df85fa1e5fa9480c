/*
 * Runs a caliper-based line search on an input image and outputs the fitted line along with the
 * chosen edge from each caliper. Caliper settings live in serialized fields. DataUpdate copies
 * them into a FindLine object, which is not serialized, just before each Compute call, so settings
 * survive save/load even though the engine object does not. InternalRun checks its inputs, clears
 * the previous results, runs Compute with a per-caliper result list passed by ref, and then
 * flattens that list into EdgeResult. OnDeserialization rebuilds the engine object and the output
 * containers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;

namespace BraviLio.Tool
{
    [Serializable]

    public class FindLineTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// These serialized fields are the only persistent copy of the caliper settings. _FindLine
        /// is rebuilt empty after loading and receives these values only through DataUpdate.
        /// </summary>
        private int caliperNum;
        private double projectionLength;
        private double searchLength;
        private En_CaliperProjectionDirection searchDirectionEn;
        /// <summary>
        /// Holds the search direction as an angle of 90 or -90. The two direction setters keep this
        /// value in step with searchDirectionEn.
        /// </summary>
        private int searchDirection;
        private Point2d startPoint;
        private Point2d endPoint;
        private int filterSize;
        private double contrastThreshold;
        private double scoreThreshold;
        private CaliperToolEdgePattern expectedEdgeModel;
        /// <summary>
        /// Holds one inner list of edges per caliper. It is not serialized, so it is null after
        /// loading until InternalRun allocates it.
        /// </summary>
        [NonSerialized]
        private List<List<CaliperToolEdgeResult>> results;
        [NonSerialized]
        private FindLine _FindLine;

        [PinType(PinType.Input)]
        public int CaliperNum { get => caliperNum; set => caliperNum = value; }
        [PinType(PinType.Input)]
        public double ProjectionLength { get => projectionLength; set => projectionLength = value; }
        [PinType(PinType.Input)]
        public double SearchLength { get => searchLength; set => searchLength = value; }
        [PinType(PinType.Input)]
        public En_CaliperProjectionDirection SearchDirectionEn
        {
            get => searchDirectionEn;
            set
            {
                searchDirectionEn = value;
                // INWARD maps to 90 and OUTWARD maps to -90. Any other enum value updates only the
                // enum and leaves the angle unchanged.
                if (searchDirectionEn == En_CaliperProjectionDirection.INWARD)
                    searchDirection = 90;
                else if (searchDirectionEn == En_CaliperProjectionDirection.OUTWARD)
                    searchDirection = -90;
            }
        }

        [PinType(PinType.Input)]
        public int SearchDirection
        {
            get => searchDirection; set
            {
                searchDirection = value;
                // Only the exact values 90 and -90 update the enum. For example, 45 is stored as
                // the angle, but SearchDirectionEn keeps its previous value.
                if (searchDirection == 90)
                    searchDirectionEn = En_CaliperProjectionDirection.INWARD;
                else if (searchDirection == -90)
                    searchDirectionEn = En_CaliperProjectionDirection.OUTWARD;
            }
        }
        [PinType(PinType.Input)]
        public Point2d StartPoint { get => startPoint; set => startPoint = value; }
        [PinType(PinType.Input)]
        public Point2d EndPoint { get => endPoint; set => endPoint = value; }
        [PinType(PinType.Input)]
        public int FilterSize { get => filterSize; set => filterSize = value; }
        [PinType(PinType.Input)]
        public double ContrastThreshold { get => contrastThreshold; set => contrastThreshold = value; }
        [PinType(PinType.Input)]
        public double ScoreThreshold { get => scoreThreshold; set => scoreThreshold = value; }
        [PinType(PinType.Input)]
        public CaliperToolEdgePattern ExpectedEdgeModel { get => expectedEdgeModel; set => expectedEdgeModel = value; }
        [PinType(PinType.Input)][field: NonSerialized]
        public VisionImage InputImage { get; set; }
        [PinType(PinType.Output)][field: NonSerialized]
        public Line2d ResultLine { get; set; }
        /// <summary>
        /// Not a pin. It exposes the full per-caliper edge lists that Compute filled in, while
        /// EdgeResult keeps only the first edge of each list.
        /// </summary>
        public List<List<CaliperToolEdgeResult>> Results
        {
            get => results;
            set
            {
                results = value;
            }
        }
        /// <summary>
        /// Entry i belongs to caliper i. A caliper that found no edge contributes null, so the list
        /// length equals the caliper count returned by Compute.
        /// </summary>
        [PinType(PinType.Output)]
        public List<CaliperToolEdgeResult> EdgeResult{ get; set; }
        public int EdgePairWidth { get; set; } = 0;
        public bool IsUseRegion { get; set; } = true;
        public FindLineTool()
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("ResultLine", "ResultLine"));
            _FindLine = new FindLine();
            ResultLine = new Line2d();
            EdgeResult = new List<CaliperToolEdgeResult>();
            caliperNum = _FindLine.CaliperNum;
            projectionLength = _FindLine.ProjectionLength;
            searchLength = _FindLine.SearchLength;
            SearchDirectionEn = (En_CaliperProjectionDirection)_FindLine.SearchDirection;
            startPoint = _FindLine.StartPoint;
            endPoint = _FindLine.EndPoint;
            filterSize = _FindLine.FilterSize;
            contrastThreshold = _FindLine.ContrastThreshold;
            scoreThreshold = _FindLine.ScoreThreshold;
            expectedEdgeModel = _FindLine.ExpectedEdgeModel;
        }
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus tStatus = new ToolRunStatus();
            // Both early returns happen before any clearing, so ResultLine and EdgeResult still
            // hold the previous run's values when validation fails.
            if (InputImage == null || InputImage.Empty())
            {
                tStatus.Message = "输入图像为空";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }

            if (ProjectionLength <= 0 || SearchLength <= 0)
            {
                tStatus.Message = "区域非法";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }
            // Uses the null-conditional call because results is null after deserialization. It is
            // allocated just below.
            Results?.Clear();
            EdgeResult.Clear();

            ResultLine = new Line2d();
            if (results == null)
            {
                results = new List<List<CaliperToolEdgeResult>>();
            }

            // DataUpdate must run before Compute, because _FindLine otherwise still holds its own
            // defaults rather than the values edited through the pins.
            DataUpdate();

            ResultLine = _FindLine.Compute(InputImage, ref results);
            for(int i =0;i<results.Count;i++)
            {
                // Example: results [[e1,e2],[],[e3]] gives EdgeResult [e1,null,e3]. Only the first
                // edge of each caliper is kept.
                if (results[i].Count == 0)
                    EdgeResult.Add(null);
                else
                    EdgeResult.Add(results[i][0]);
            }
            tStatus.Message = "";
            tStatus.Result = RunResult.SUCCESS;
            return tStatus;
        }

        private void DataUpdate()
        {
            _FindLine.CaliperNum = CaliperNum;
            _FindLine.ProjectionLength = projectionLength;
            _FindLine.SearchLength = SearchLength;
            // Passes the enum's underlying integer, not the ±90 angle held in searchDirection.
            _FindLine.SearchDirection = (int)SearchDirectionEn;
            _FindLine.StartPoint = StartPoint;
            _FindLine.EndPoint = EndPoint;
            _FindLine.FilterSize = FilterSize;
            _FindLine.ContrastThreshold = ContrastThreshold;
            _FindLine.ScoreThreshold = ScoreThreshold;
            _FindLine.ExpectedEdgeModel = ExpectedEdgeModel;
        }

        public void OnDeserialization(object sender)
        {
            // The serializer skips the fields marked NonSerialized, so the engine object and
            // output containers are recreated here. Settings reach the engine at the next
            // DataUpdate.
            _FindLine = new FindLine();
            ResultLine = new Line2d();
            EdgeResult = new List<CaliperToolEdgeResult>();
        }
    }

}
