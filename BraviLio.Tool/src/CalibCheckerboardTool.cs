/*
 * Wraps a checkerboard calibration object as a tool that first calibrates from a stored image and
 * then maps each input image to an output image. GrabCalibrationImage captures the current input,
 * and Calibration computes the calibration and sets IsCalibration. InternalRun refuses to run
 * until that flag is true. Most setters store a serialized field and forward it to the
 * non-serialized _calibCheckerboard, while board size, square size and the destination rectangle
 * are stored only and pushed just before use. OnDeserialization rebuilds the calibration object
 * from the fields.
 */
using BraviLio.Core;
using BraviLio.App;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace BraviLio.Tool {

    [Serializable]
    public class CalibCheckerboardTool : ToolBase, IDeserializationCallback {

        /// <summary>
        /// Not serialized; it is rebuilt in OnDeserialization, and the forwarding setters require
        /// it to exist.
        /// </summary>
        [NonSerialized]
        private CalibCheckerboard _calibCheckerboard;

        private bool isDestinationRectangle;

        private int calibrationMode;

        private Size2i boardSize;

        private Size2i squareSize;

        private double originX;

        private double originY;

        private double rotation;

        private float skew;

        private Rect2i destinationRectangle;

        private float warpingScale;

        private double warpingRotation;

        [PinType(PinType.Input)]
        [field: NonSerialized]
        public VisionImage InputImage { get; set; }

        [PinType(PinType.Output)]
        [field: NonSerialized]
        public VisionImage OutputImage { get; set; }

        /// <summary>
        /// These two images carry no NonSerialized attribute, so unlike the input and output images
        /// they are saved with the tool.
        /// </summary>
        [PinType(PinType.Input)]
        public VisionImage CalibrationImage { get; set; }

        [PinType(PinType.Output)]
        public VisionImage CalibrationResultImage { get; set; }

        /// <summary>
        /// Point lists from the last successful Calibration. They are reset to empty lists whenever
        /// calibration fails or has no image.
        /// </summary>
        [PinType(PinType.Others)]
        [field: NonSerialized]
        public List<Point2f> Uncalib { get; set; }

        [PinType(PinType.Others)]
        [field: NonSerialized]
        public List<Point2f> RawCalib { get; set; }

        public bool IsDestinationRectangle {
            get {
                return isDestinationRectangle;
            }
            // True pushes the current DestinationRectangle, and false pushes a rectangle with
            // every value -1, the same choice SetRoi makes.
            set {
                isDestinationRectangle = value;
                if (true.Equals(value)) {
                    _calibCheckerboard.DestinationRectangle = DestinationRectangle;
                } else {
                    _calibCheckerboard.DestinationRectangle = new Rect2i(-1, -1, -1, -1);
                }
            }
        }

        public int CalibrationMode {
            get { return calibrationMode; }
            set {
                calibrationMode = value;
                _calibCheckerboard.CalibrationMode = value;
            }
        }

        /// <summary>
        /// BoardSize, SquareSize and DestinationRectangle only store their fields. Calibration,
        /// SetRoi and InternalRun pass them on when needed.
        /// </summary>
        public Size2i BoardSize {
            get { return boardSize; }
            set { boardSize = value; }
        }

        public Size2i SquareSize {
            get { return squareSize; }
            set { squareSize = value; }
        }

        public double OriginX {
            get { return originX; }
            set {
                originX = value;
                _calibCheckerboard.OriginX = value;
            }
        }

        public double OriginY {
            get { return originY; }
            set {
                originY = value;
                _calibCheckerboard.OriginY = value;
            }
        }

        public double Rotation {
            get { return rotation; }
            set {
                rotation = value;
                _calibCheckerboard.Rotation = value;
            }
        }

        public float Skew {
            get { return skew; }
            set {
                skew = value;
                _calibCheckerboard.Skew = value;
            }
        }

        public Rect2i DestinationRectangle {
            get { return destinationRectangle; }
            set { destinationRectangle = value; }
        }

        public float WarpingScale {
            get => warpingScale;
            set {
                warpingScale = value;
                _calibCheckerboard.WarpingScale = value;
            }
        }

        public double WarpingRotation {
            get { return warpingRotation; }
            set {
                warpingRotation = value;
                _calibCheckerboard.WarpingRotation = value;
            }
        }

        /// <summary>
        /// Read straight from the calibration object on each access and not stored in the tool.
        /// </summary>
        public Mat33d PlanarPerspectiveTransform {
            get {
                return _calibCheckerboard.PlanarPerspectiveTransform;
            }
        }

        /// <summary>
        /// Not serialized, so it is false after loading and is cleared by GrabCalibrationImage;
        /// InternalRun warns until Calibration succeeds.
        /// </summary>
        [field: NonSerialized]
        public bool IsCalibration { get; set; }

        /// <summary>
        /// Creates the calibration object first, since the forwarding setters write into it. Origin
        /// and rotation are copied from its defaults through the setters, and
        /// IsDestinationRectangle is set last so the object starts with the -1 rectangle.
        /// </summary>
        public CalibCheckerboardTool() : base() {
            _calibCheckerboard = new CalibCheckerboard();
            InputPins.Add(new ToolPin("InputImage", "InputImage"));
            OutputPins.Add(new ToolPin("OutputImage", "OutputImage"));

            destinationRectangle = new Rect2i(20, 20, 100, 100);
            WarpingRotation = 0;
            WarpingScale = 1;

            boardSize = _calibCheckerboard.BoardSize;
            squareSize = _calibCheckerboard.SquareSize;
            OriginX = _calibCheckerboard.OriginX;
            OriginY = _calibCheckerboard.OriginY;
            Rotation = _calibCheckerboard.Rotation;

            Uncalib = new List<Point2f>();
            RawCalib = new List<Point2f>();
            IsDestinationRectangle = false;
        }

        /// <summary>
        /// 标定
        /// </summary>
        /// <returns></returns>
        public bool Calibration() {
            // Returns false with empty point lists when no calibration image is set or the library
            // throws. A thrown failure leaves IsCalibration at its previous value.
            bool result = true;

            if (CalibrationImage == null) {
                Uncalib = new List<Point2f>();
                RawCalib = new List<Point2f>();
                return false;
            }

            try {
                // Sizes and the destination rectangle are pushed right before calibrating because
                // their setters do not forward them.
                _calibCheckerboard.BoardSize = boardSize;
                _calibCheckerboard.SquareSize = squareSize;

                SetRoi();

                VisionImage tempCalibrationResultImage = new VisionImage();

                _calibCheckerboard.Calibration(CalibrationImage, tempCalibrationResultImage, out List<Point2f> tempUncalib, out List<Point2f> tempRawCalib);

                if (tempCalibrationResultImage != null) {
                    // The point lists, result image and calibrated flag are published together
                    // only after the library call returns.
                    Uncalib = tempUncalib;
                    RawCalib = tempRawCalib;
                    CalibrationResultImage = tempCalibrationResultImage;
                    IsCalibration = true;
                }

            } catch (VisionException ex) {
                Log.LogShow($"Calibration  Failed,Msg:{ex.Msg} code: {ex.Status}",LogLevel.WARN, true, false);
                Uncalib = new List<Point2f>();
                RawCalib = new List<Point2f>();
                return false;
            }

            return result;
        }

        /// <summary>
        /// 获取标定图像
        /// </summary>
        /// <returns></returns>
        public bool GrabCalibrationImage() {
            // Takes the current input image by reference as the calibration image and clears
            // IsCalibration, so a new Calibration is needed before the next run.
            if (InputImage != null) {
                CalibrationImage = InputImage;
                IsCalibration = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each conversion passes x and y as a Point2d and returns the Point2d that the calibration
        /// object fills by ref.
        /// </summary>
        public Point2d RealWorldToOutputImg(double x, double y) {
            Point2d point2 = new Point2d();
            _calibCheckerboard.RealWorldToOutputImg(new Point2d(x, y), ref point2);
            return point2;
        }

        public Point2d RealWorldTOriginalImg(double x, double y) {
            Point2d point2 = new Point2d();
            _calibCheckerboard.RealWorldToOriginalImg(new Point2d(x, y), ref point2);
            return point2;
        }

        public Point2d OriginalImgToRealWorld(double x, double y) {
            Point2d point2 = new Point2d();
            _calibCheckerboard.OriginalImgToRealWorld(new Point2d(x, y), ref point2);
            return point2;
        }

        protected override ToolRunStatus InternalRun() {
            ToolRunStatus status = new ToolRunStatus();

            if (InputImage == null || InputImage.Empty()) {
                status.Message = "输入图像为空";
                status.Result = RunResult.RTSOFTWARNNING;
                return status;
            }

            // Skips Compute until Calibration has succeeded since the last load or image grab.
            if (!IsCalibration) {
                status.Message = "Please calibration first";
                status.Result = RunResult.RTSOFTWARNNING;
                return status;
            }

            try {
                // Created once and reused on later runs; being not serialized, it is recreated on
                // the first run after loading.
                if (OutputImage == null) {
                    OutputImage = new VisionImage();
                }
                // Re-sent on every run because the SquareSize setter stores only the field.
                _calibCheckerboard.SquareSize = SquareSize;
                _calibCheckerboard.Compute(InputImage, OutputImage);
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
        /// Chooses between the stored rectangle and the all -1 rectangle according to
        /// IsDestinationRectangle.
        /// </summary>
        private void SetRoi() {
            if (IsDestinationRectangle){
                _calibCheckerboard.DestinationRectangle = destinationRectangle;    
                return;        
            }
            _calibCheckerboard.DestinationRectangle = new Rect2i(-1, -1, -1, -1);
        }

        /// <summary>
        /// Rebuilds the calibration object and forwards the restored fields. Board and square sizes
        /// are left to Calibration and InternalRun, which push them before use.
        /// </summary>
        public void OnDeserialization(object sender) {
            _calibCheckerboard = new CalibCheckerboard();
            SetRoi();
            _calibCheckerboard.OriginX = originX;
            _calibCheckerboard.OriginY = originY;
            _calibCheckerboard.CalibrationMode = calibrationMode;
            _calibCheckerboard.Rotation = rotation;
            _calibCheckerboard.Skew = skew;
            _calibCheckerboard.WarpingScale = warpingScale;
            _calibCheckerboard.WarpingRotation = warpingRotation;
        }

    }
}
