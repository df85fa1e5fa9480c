/*
 * Wraps a Blob analysis object as a tool with one image input pin and one filtered-results output
 * pin. Each parameter has a serialized backing field and a property whose setter usually also
 * writes the value into the non-serialized _Blob. The fields are therefore the saved state, and
 * _Blob is the live copy. The constructor creates _Blob first and then sets defaults mode by mode,
 * and OnDeserialization rebuilds _Blob from the fields in the same mode-by-mode order. InternalRun
 * copies the ROI rectangle and morph list into _Blob, calls Compute, and replaces the public
 * results and images only after Compute returns.
 */
using BraviLio.Core;
using BraviLio.App;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace BraviLio.Tool {
    [Serializable]
    public class BlobTool : ToolBase, IDeserializationCallback{
        /// <summary>
        /// Not serialized. The constructor and OnDeserialization each create a fresh instance, and
        /// the forwarding setters dereference it, so it must exist before any of them runs.
        /// </summary>
        [NonSerialized]
        private Blob _Blob; //Blob算法对象

        //use to read and write
        private string segMode; //分割方式

        /// <summary>
        /// The threshold, polarity and ratio fields that follow are grouped by segmentation mode.
        /// The constructor and OnDeserialization set each group right after selecting its mode
        /// through SegMode.
        /// </summary>
        private int hardThreshold;

        private bool polar_Hard;

        private int softLowThreshold;

        private int softHighThreshold;

        private bool polar_Soft;

        private double relativeHardLowTail;

        private double relativeHardHighTail;

        private double relativeHardRatio;

        private bool polar_RelativeHard;

        private bool polar_HardDynamic;

        private double relativeSoftLowTail;

        private double relativeSoftHighTail;

        private double relativeSoftLowRatio;

        private double relativeSoftHighRatio;

        private bool polar_RelativeSoft;

        private int mapLowThreshold;

        private int mapHighThreshold;

        private bool polar_PixelMapping;

        private VisionImage standardImage;

        private int subtractThreshold;

        private bool polar_SubtractImage;

        private int shape;

        private Rect2i rectRoi;

        private RRect rRectRoi;

        private Polygon2i polygonRoi;

        private Circle2d circleRoi;

        private Ellipse2d ellipseRoi1;

        private Ellipse2d ellipseRoi2;

        private Size2d angle2f;

        private bool enableMorph;

        /// <summary>
        /// Starts as the list _Blob holds after construction. Its setter stores only, and
        /// InternalRun hands it back to _Blob on every run.
        /// </summary>
        private List<int> morphs;

        private bool readLabelsMat;

        private bool readColorsMat;

        /// <summary>
        /// outputs, filterkeys and filtervalues are not forwarded by their setters. InternalRun
        /// passes them straight into Compute, and a non-empty filterkeys turns filtering on.
        /// </summary>
        private List<int> outputs;

        private List<int> filterkeys;

        private List<Size2f> filtervalues;

        /// <summary>
        /// From here on a setter first stores the value in its field and then writes it into _Blob,
        /// so the saved state and the live object stay in step; this requires _Blob to exist.
        /// </summary>
        public string SegMode {
            get { return segMode; }
            set { 
                segMode = value;
                _Blob.SegMode = value;
            } 
        }

        public int HardThreshold {
            get { return hardThreshold; }
            set { 
                hardThreshold = value;
                _Blob.HardThreshold = value;
            }
        }

        public bool Polar_Hard {
            get { return polar_Hard; }
            set { 
                polar_Hard = value;
                _Blob.Polar_Hard = value;
            }
        }

        public int SoftLowThreshold {
            get { return softLowThreshold; }
            set { 
                softLowThreshold = value;
                _Blob.SoftLowThreshold = value;
            }
        }

        public int SoftHighThreshold {
            get { return softHighThreshold; }
            set { 
                softHighThreshold = value;
                _Blob.SoftHighThreshold = value;
            } 
        }

        public bool Polar_Soft {
            get { return polar_Soft; }
            set { 
                polar_Soft = value;
                _Blob.Polar_Soft = value;
            } 
        }

        public double RelativeHardLowTail {
            get { return relativeHardLowTail; }
            set { 
                relativeHardLowTail = value;
                _Blob.RelativeHardLowTail = value;
            } 
        }

        public double RelativeHardHighTail {
            get { return relativeHardHighTail; }
            set { 
                relativeHardHighTail = value;
                _Blob.RelativeHardHighTail = value;
            } 
        }

        public double RelativeHardRatio {
            get { return relativeHardRatio; }
            set { 
                relativeHardRatio = value;
                _Blob.RelativeHardRatio = value;
            }
        }

        public bool Polar_RelativeHard {
            get { return polar_RelativeHard; }
            set { 
                polar_RelativeHard = value;
                _Blob.Polar_RelativeHard = value;
            } 
        }

        public bool Polar_HardDynamic {
            get { return polar_HardDynamic; }
            set {
                polar_HardDynamic = value;
                _Blob.Polar_HardDynamic = value;
            }
        }

        public double RelativeSoftLowTail {
            get { return relativeSoftLowTail; }
            set { 
                relativeSoftLowTail = value;
                _Blob.RelativeSoftLowTail = RelativeSoftLowTail;
            }
        }

        public double RelativeSoftHighTail {
            get { return relativeSoftHighTail; }
            set { 
                relativeSoftHighTail = value;
                _Blob.RelativeSoftHighTail = value;
            }
        }

        public double RelativeSoftLowRatio {
            get { return relativeSoftLowRatio; }
            set { 
                relativeSoftLowRatio = value;
                _Blob.RelativeSoftLowRatio = value;
            }
        }

        public double RelativeSoftHighRatio {
            get { return relativeSoftHighRatio; }
            set { 
                relativeSoftHighRatio = value;
                _Blob.RelativeSoftHighRatio = value;
            } 
        }

        public bool Polar_RelativeSoft {
            get { return polar_RelativeSoft; }
            set { 
                polar_RelativeSoft = value;
                _Blob.Polar_RelativeSoft = value;
            } 
        }

        public int MapLowThreshold {
            get { return mapLowThreshold; }
            set { 
                mapLowThreshold = value;
                _Blob.MapLowThreshold = value;
            } 
        }

        public int MapHighThreshold {
            get { return mapHighThreshold; }
            set { 
                mapHighThreshold = value;
                _Blob.MapHighThreshold = value;
            } 
        }

        public bool Polar_PixelMapping {
            get { return polar_PixelMapping; }
            set { 
                polar_PixelMapping = value;
                _Blob.Polar_PixelMapping = value;
            }
        }

        public VisionImage StandardImage {
            get { return standardImage; }
            set { 
                standardImage = value;
                _Blob.StandardImage = value;
            } 
        }

        public int SubtractThreshold {
            get { return subtractThreshold; }
            set { 
                subtractThreshold = value;
                _Blob.SubtractThreshold = value;
            } 
        }

        public bool Polar_SubtractImage {
            get { return polar_SubtractImage; }
            set { 
                polar_SubtractImage = value;
                _Blob.Polar_SubtractImage = value;
            } 
        }

        public int Shape {
            get { return shape; }
            set { 
                shape = value;
                _Blob.Shape = value;
            } 
        }

        /// <summary>
        /// The setter only stores the field. InternalRun copies RectRoi into _Blob before each
        /// Compute, and OnDeserialization does so only when Shape is 1.
        /// </summary>
        public Rect2i RectRoi {
            get { return rectRoi; }
            set {
                rectRoi = value;
            }
        }

        public RRect RRectRoi {
            get { return rRectRoi; }
            set {
                rRectRoi = value;
                _Blob.RRectRoi = value;
            }
        }

        public Polygon2i PolygonRoi {
            get { return polygonRoi; }
            set {
                polygonRoi = value;
                _Blob.PolygonRoi = value;
            }
        }

        public Circle2d CircleRoi {
            get { return circleRoi; }
            set {
                circleRoi = value;
                _Blob.CircleRoi = value;
            }
        }

        public Ellipse2d EllipseRoi1 {
            get { return ellipseRoi1; }
            set {
                ellipseRoi1 = value;
                _Blob.EllipseRoi1 = value;
            }
        }

        public Ellipse2d EllipseRoi2 {
            get { return ellipseRoi2; }
            set { 
                ellipseRoi2 = value;
                _Blob.EllipseRoi2 = value;
            }
        }

        public Size2d Angle2f {
            get { return angle2f; }
            set { 
                angle2f = value;
                _Blob.Angle2f = value;
            }
        }

        public bool EnableMorph {
            get { return enableMorph; }
            set {
                enableMorph = value;
                _Blob.EnableMorph = value;
            }
        }

        /// <summary>
        /// Stores only; InternalRun writes Morphs into _Blob at the start of each run.
        /// </summary>
        public List<int> Morphs {
            get { return morphs; }
            set { 
                morphs = value;
            }
        }

        public bool ReadLabelsMat {
            get { return readLabelsMat; }
            set { 
                readLabelsMat = value;
                _Blob.ReadLabelsMat = value;
            }
        }

        public bool ReadColorsMat {
            get { return readColorsMat; }
            set { 
                readColorsMat = value;
                _Blob.ReadColorsMat = value;
            }
        }

        public List<int> Outputs {
            get { return outputs; }
            set { 
                outputs = value;
            }
        }

        public List<int> Filterkeys {
            get { return filterkeys; }
            set {
                filterkeys = value;
            }
        }

        public List<Size2f> Filtervalues {
            get { return filtervalues; }
            set { 
                filtervalues = value;
            } 
        }

        /// <summary>
        /// Pin properties are not serialized. After loading, InputImage is null, which InternalRun
        /// treats as empty input, and OnDeserialization recreates FilterResults.
        /// </summary>
        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public List<BlobResult> FilterResults { get; set; }

        /// <summary>
        /// Full result list from the last Compute. FilterResults is either a separate filtered list
        /// or this same list object.
        /// </summary>
        [NonSerialized]
        public List<BlobResult> Results;
        
        /// <summary>
        /// Label and color images are reset to new empty images at the start of each run and
        /// swapped for Compute's output only on success.
        /// </summary>
        [NonSerialized]
        public VisionImage LabelImage;
        
        [NonSerialized]
        public VisionImage ColorImage;

        /// <summary>
        /// Creates _Blob before anything else because the forwarding setters below write into it.
        /// Defaults are applied by selecting each mode and then setting that mode's values; for
        /// example, FIXED_HARD gets threshold 58 and FIXED_SOFT gets the band 100 to 128.
        /// </summary>
        public BlobTool() : base() {
            _Blob = new Blob(Blob.ThresholdMode.FIXED_HARD);
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("FilterResults", "FilterResults"));
            Results = new List<BlobResult>();
            FilterResults = new List<BlobResult>();

            LabelImage = new VisionImage();
            ColorImage = new VisionImage();

            EnableMorph = true;
            Shape = 0;
            // Adopts the morph list _Blob already holds as the tool's default.
            morphs = _Blob.Morphs;

            outputs = new List<int>();
            filterkeys = new List<int>();
            filtervalues = new List<Size2f>();

            // Set on the field only, so _Blob first receives this rectangle when InternalRun runs.
            rectRoi = new Rect2i(20, 20, 100, 100);
            standardImage = new VisionImage();
            
            // Each block selects a mode and then sets its polarity and thresholds, which is the
            // same order OnDeserialization uses to restore them.
            SegMode = Blob.ModeToString(Blob.ThresholdMode.FIXED_HARD);
            Polar_Hard = true;
            HardThreshold = 58;

            SegMode = Blob.ModeToString(Blob.ThresholdMode.FIXED_SOFT);
            Polar_Soft = true;
            SoftLowThreshold = 100;
            SoftHighThreshold = 128;

            SegMode = Blob.ModeToString(Blob.ThresholdMode.ADAPTIVE_HARD);
            Polar_RelativeHard = true;
            RelativeHardRatio = 0.5;
            RelativeHardLowTail = 0;
            RelativeHardHighTail = 0.01;

            SegMode = Blob.ModeToString(Blob.ThresholdMode.HARD_DYNAMIC);
            Polar_HardDynamic = true;

            SegMode = Blob.ModeToString(Blob.ThresholdMode.ADAPTIVE_SOFT);
            Polar_RelativeSoft = true;
            RelativeSoftLowRatio = 0.4;
            RelativeSoftHighRatio = 0.6;
            RelativeSoftLowTail = 0;
            RelativeSoftHighTail = 0.01;
            
            SegMode = Blob.ModeToString(Blob.ThresholdMode.VALUE_MAPPING);
            Polar_PixelMapping = true;
            MapLowThreshold = 40;
            MapHighThreshold = 80;

            SegMode = Blob.ModeToString(Blob.ThresholdMode.SUBSTRACT_IMAGE);
            Polar_SubtractImage = true;
            SubtractThreshold = 70;

            // Leaves FIXED_HARD as the active mode in both the field and _Blob.
            segMode = SegMode = Blob.ModeToString(Blob.ThresholdMode.FIXED_HARD);

            ReadLabelsMat = false;
            ReadColorsMat = false;
        }

        /// <summary>
        /// Returns a soft warning on missing or empty input and RTERROR on a VisionException.
        /// Otherwise it runs Compute once and reports RTNOERROR.
        /// </summary>
        protected override ToolRunStatus InternalRun() {
            var status = new ToolRunStatus();

            // Previous results and images stay untouched when there is no usable input.
            if (InputImage == null || InputImage.Empty()) {
                status.Message = "输入图像为空";
                status.Result = RunResult.RTSOFTWARNNING;
                return status;
            }

            try {
                // Pushed here because the RectRoi setter only stores the field.
                _Blob.RectRoi = RectRoi;

                // Outputs are cleared before Compute. If Compute throws, the tool exposes empty
                // results and empty images rather than those of the previous run.
                FilterResults.Clear();
                Results.Clear();
                LabelImage = new VisionImage();
                ColorImage = new VisionImage();


                // Compute fills these temporaries, and the public members are switched to them
                // only after it returns.
                List<BlobResult> tempResult = new List<BlobResult> ();
                List<BlobResult> tempFilterResults = new List<BlobResult>();
                VisionImage tempLabelImage = new VisionImage ();
                VisionImage tempColorImage = new VisionImage ();

                _Blob.Morphs = Morphs;
                // Filtering is enabled whenever at least one filter key exists; an empty key list
                // sends isFliter as false.
                bool isFliter = Filterkeys.Count > 0;

                Log.LogShow("_Blob.Compute Start",LogLevel.INFO,true,false);

                // Outputs, Filterkeys and Filtervalues are passed as stored, and the label and
                // color images come back by ref.
                _Blob.Compute(InputImage, Outputs, tempResult, ref tempLabelImage, ref tempColorImage, isFliter, tempFilterResults, Filterkeys, Filtervalues);

                Log.LogShow("_Blob.Compute End",LogLevel.INFO,true,false);

                Results = tempResult;
                // Without filter keys, FilterResults references the same list as Results, so the
                // output pin carries the unfiltered blobs.
                if (isFliter) {
                    FilterResults = tempFilterResults;
                } else {
                    FilterResults = tempResult;
                }
                Log.LogShow($"_Blob.Compute isFliter::{isFliter}", LogLevel.INFO, true, false);
                Log.LogShow($"_Blob.Compute FilterResults.Count::{FilterResults.Count}", LogLevel.INFO, true, false);
                LabelImage = tempLabelImage;
                ColorImage = tempColorImage;
            } catch (VisionException vex) {
                status.Message = $"{vex.Msg} code: {vex.Status}";
                status.Result = RunResult.RTERROR;
                return status;
            }

            status.Message = "";
            status.Result = RunResult.RTNOERROR;
            return status;
        }

        /// <summary>
        /// Runs after the whole object graph is deserialized. It rebuilds _Blob from the restored
        /// fields, writing to _Blob directly so the fields stay exactly as loaded.
        /// </summary>
        public void OnDeserialization(object sender){
            _Blob = new Blob(Blob.ThresholdMode.FIXED_HARD);
            _Blob.Morphs = Morphs;
            _Blob.EnableMorph = EnableMorph;
            _Blob.ReadLabelsMat = ReadLabelsMat;
            _Blob.ReadColorsMat = ReadColorsMat;
            // 各分割方式的参数在其方式下写回（同构造函数），最后恢复保存的方式
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.FIXED_HARD);
            _Blob.Polar_Hard = Polar_Hard;
            _Blob.HardThreshold = HardThreshold;
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.FIXED_SOFT);
            _Blob.Polar_Soft = Polar_Soft;
            _Blob.SoftLowThreshold = SoftLowThreshold;
            _Blob.SoftHighThreshold = SoftHighThreshold;
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.ADAPTIVE_HARD);
            _Blob.Polar_RelativeHard = Polar_RelativeHard;
            _Blob.RelativeHardRatio = RelativeHardRatio;
            _Blob.RelativeHardLowTail = RelativeHardLowTail;
            _Blob.RelativeHardHighTail = RelativeHardHighTail;
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.HARD_DYNAMIC);
            _Blob.Polar_HardDynamic = Polar_HardDynamic;
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.ADAPTIVE_SOFT);
            _Blob.Polar_RelativeSoft = Polar_RelativeSoft;
            _Blob.RelativeSoftLowRatio = RelativeSoftLowRatio;
            _Blob.RelativeSoftHighRatio = RelativeSoftHighRatio;
            _Blob.RelativeSoftLowTail = RelativeSoftLowTail;
            _Blob.RelativeSoftHighTail = RelativeSoftHighTail;
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.VALUE_MAPPING);
            _Blob.Polar_PixelMapping = Polar_PixelMapping;
            _Blob.MapLowThreshold = MapLowThreshold;
            _Blob.MapHighThreshold = MapHighThreshold;
            _Blob.SegMode = Blob.ModeToString(Blob.ThresholdMode.SUBSTRACT_IMAGE);
            _Blob.Polar_SubtractImage = Polar_SubtractImage;
            _Blob.SubtractThreshold = SubtractThreshold;
            // Set while SUBSTRACT_IMAGE is the selected mode, before the saved mode is restored.
            _Blob.StandardImage = StandardImage;
            // segMode holds the loaded value, so the active mode after loading is the one that was
            // saved.
            _Blob.SegMode = segMode;
            _Blob.Shape = Shape;
            // RectRoi reaches _Blob here only for Shape 1; for any Shape, InternalRun pushes it
            // again before Compute.
            if (Shape == 1)
            {
                _Blob.RectRoi = RectRoi;
            }
            // ROI shapes that are null are skipped rather than written into the new _Blob.
            if (RRectRoi != null) _Blob.RRectRoi = RRectRoi;
            if (PolygonRoi != null) _Blob.PolygonRoi = PolygonRoi;
            if (CircleRoi != null) _Blob.CircleRoi = CircleRoi;
            if (EllipseRoi1 != null) _Blob.EllipseRoi1 = EllipseRoi1;
            if (EllipseRoi2 != null) _Blob.EllipseRoi2 = EllipseRoi2;
            if (Angle2f != null) _Blob.Angle2f = Angle2f;

            // Non-serialized results and images come back null. They are recreated empty so the
            // output pin has a list and InternalRun's Clear calls have objects to act on.
            Results = new List<BlobResult>();
            FilterResults = new List<BlobResult>();
            LabelImage = new VisionImage();
            ColorImage = new VisionImage();
        }
    }
}
