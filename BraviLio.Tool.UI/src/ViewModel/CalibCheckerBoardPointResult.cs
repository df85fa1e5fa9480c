/*
 * Carries one checkerboard calibration point: an ID with its uncalibrated X and Y and its raw
 * calibrated X and Y, all filled by the constructor and settable afterwards.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    public class CalibCheckerBoardPointResult
    {
        public CalibCheckerBoardPointResult(int id, double unCalibX, double unCalibY, double rawCalibX, double rawCalibY)
        {
            ID = id;
            UncalibX = unCalibX;
            UncalibY = unCalibY;
            RawCalibX = rawCalibX;
            RawCalibY = rawCalibY;
        }
        public int ID { get; set; }
        public double UncalibX { get; set; }
        public double UncalibY { get; set; }
        public double RawCalibX { get; set; }
        public double RawCalibY { get; set; }
    }
}
