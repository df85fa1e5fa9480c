// Stand-in for the native vision library "BasaltExtern": hand-eye calibration (HandEyeCalib_*,
// App/HandEyeCalib.cs), handed to OpenCV calib3d (findChessboardCorners, solvePnP,
// calibrateHandEye).
// - A frame is a checkerboard image (PatternSize inner corners, SquareSizeInMm) and the arm pose
//   (gripper -> base): position xyz in mm and rotation angle, read by RotationType (1 Euler ZYX
//   and 3 RPY: R = Rz(z) Ry(y) Rx(x); 2 Euler ZYZ: R = Rz(x) Ry(y) Rz(z); 4 Rodrigues vector) in
//   RotationUnit (1 degrees, 2 radians).
// - PoseIndex is the number the next saved frame gets; DeleteFrame takes that number. GroupIndex is
//   the number of frames held. A saved frame is also written to Dir/images/color_<n>.png.
// - The camera intrinsics are the images' perspective camera info; without it the camera is
//   calibrated on the frames (calibrateCamera).
// - compute() needs 3 frames. Eye in hand (CalibType 1) gives camera -> gripper, eye to hand (2)
//   camera -> base, as a row-major 4x4 in mm. The residual is the RMS spread (mm) of the board
//   origin carried into the fixed frame (base, resp. gripper) through every frame; the RMS spread
//   of its rotation (degrees) is checked as well. Above ThreshRmsT / ThreshRmsR it is an error.
#include "common.h"

#include <opencv2/calib3d.hpp>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/imgproc.hpp>

#include <cmath>
#include <stdexcept>
#include <filesystem>

namespace bx {
bool findBoardCorners(const cv::Mat& m, cv::Size grid, std::vector<cv::Point2f>& corners);
cv::Mat toColor(const cv::Mat& m);
}  // namespace bx

namespace {

struct Frame {
  int index;
  std::vector<cv::Point2f> corners;
  cv::Size size;
  bx::CameraInfo camera;
  cv::Matx33d r;  // gripper -> base
  cv::Vec3d t;
  std::string file;
};

struct HandEyeCalib {
  std::string dir;
  VisionVec2i pattern{7, 5};
  double square = 25;
  int calibType = 1, rotationType = 1, rotationUnit = 1;
  double threshT = 99, threshR = 5;
  int poseIndex = 0;
  std::vector<Frame> frames;
};

HandEyeCalib* self(void* p) { return static_cast<HandEyeCalib*>(p); }

cv::Matx33d rotation(const HandEyeCalib& h, VisionVec3f a) {
  double k = h.rotationUnit == 2 ? 180.0 / CV_PI : 1.0;  // to degrees
  double x = a.X * k, y = a.Y * k, z = a.Z * k;
  switch (h.rotationType) {
    case 2: {
      cv::Matx33d rz1 = bx::eulerDegToRotation(0, 0, x), ry = bx::eulerDegToRotation(0, y, 0),
                  rz2 = bx::eulerDegToRotation(0, 0, z);
      return rz1 * ry * rz2;
    }
    case 4: {
      cv::Matx33d r;
      cv::Rodrigues(cv::Vec3d(x, y, z) * (CV_PI / 180.0), r);
      return r;
    }
    default:
      return bx::eulerDegToRotation(x, y, z);
  }
}

// Mean rotation (SVD projection of the summed matrices).
cv::Matx33d meanRotation(const std::vector<cv::Matx33d>& rs) {
  cv::Matx33d s = cv::Matx33d::zeros();
  for (const auto& r : rs) s += r;
  cv::Mat w, u, vt;
  cv::SVD::compute(cv::Mat(s), w, u, vt);
  cv::Mat r = u * vt;
  if (cv::determinant(r) < 0) {
    u.col(2) *= -1;
    r = u * vt;
  }
  return cv::Matx33d(r);
}

double angleDeg(const cv::Matx33d& a, const cv::Matx33d& b) {
  cv::Matx33d d = a.t() * b;
  double c = std::max(-1.0, std::min(1.0, (cv::trace(d) - 1) / 2));
  return std::acos(c) * 180.0 / CV_PI;
}

}  // namespace

BX_API void* HandEyeCalib_New1() { return new HandEyeCalib(); }
BX_API void HandEyeCalib_delete(void* p) { delete self(p); }

BX_API char* HandEyeCalib_getDir(void* p) { return bx::dupString(self(p)->dir); }
BX_API void HandEyeCalib_setDir(void* p, const char* v) { self(p)->dir = v ? v : ""; }
BX_API void HandEyeCalib_getPatternSize(void* p, VisionVec2i* v) { *v = self(p)->pattern; }
BX_API void HandEyeCalib_setPatternSize(void* p, VisionVec2i v) { self(p)->pattern = v; }
BX_API double HandEyeCalib_getSquareSizeInMm(void* p) { return self(p)->square; }
BX_API void HandEyeCalib_setSquareSizeInMm(void* p, double v) { self(p)->square = v; }
BX_API int HandEyeCalib_getCalibType(void* p) { return self(p)->calibType; }
BX_API void HandEyeCalib_setCalibType(void* p, int v) { self(p)->calibType = v; }
BX_API int HandEyeCalib_getRotationType(void* p) { return self(p)->rotationType; }
BX_API void HandEyeCalib_setRotationType(void* p, int v) { self(p)->rotationType = v; }
BX_API int HandEyeCalib_getRotationUnit(void* p) { return self(p)->rotationUnit; }
BX_API void HandEyeCalib_setRotationUnit(void* p, int v) { self(p)->rotationUnit = v; }
BX_API double HandEyeCalib_getThreshRmsT(void* p) { return self(p)->threshT; }
BX_API void HandEyeCalib_setThreshRmsT(void* p, double v) { self(p)->threshT = v; }
BX_API double HandEyeCalib_getThreshRmsR(void* p) { return self(p)->threshR; }
BX_API void HandEyeCalib_setThreshRmsR(void* p, double v) { self(p)->threshR = v; }
BX_API int HandEyeCalib_getGroupIndex(void* p) { return int(self(p)->frames.size()); }
BX_API int HandEyeCalib_getPoseIndex(void* p) { return self(p)->poseIndex; }

// Starts a new calibration: drops the frames held and numbers the next frame 0.
BX_API void HandEyeCalib_start(void* p, PcvlError* error) {
  HandEyeCalib* h = self(p);
  bx::guarded(error, [&] {
    h->frames.clear();
    h->poseIndex = 0;
  });
}

BX_API void HandEyeCalib_stop(void*) {}

// Keeps a frame; *outImg receives the image with the corners drawn.
BX_API void HandEyeCalib_saveFrame(void* p, void* img, VisionPoint3f xyz, VisionVec3f angle, void** outImg,
                                   PcvlError* error) {
  HandEyeCalib* h = self(p);
  bx::guarded(error, [&] {
    bx::Image* im = bx::asImage(img);
    if (im == nullptr || im->mat.empty()) throw std::invalid_argument("input image is empty");
    cv::Size grid(h->pattern.X, h->pattern.Y);
    Frame f;
    if (!bx::findBoardCorners(im->mat, grid, f.corners)) throw std::runtime_error("checkerboard not found");
    f.index = h->poseIndex;
    f.size = im->mat.size();
    f.camera = im->camera;
    f.r = rotation(*h, angle);
    f.t = cv::Vec3d(xyz.X, xyz.Y, xyz.Z);
    auto* out = new bx::Image();
    out->mat = bx::toColor(im->mat);
    cv::drawChessboardCorners(out->mat, grid, f.corners, true);
    if (!h->dir.empty()) {
      std::string images = h->dir + "/images";
      std::error_code ec;
      std::filesystem::create_directories(images, ec);
      f.file = images + "/color_" + std::to_string(f.index) + ".png";
      if (!cv::imwrite(f.file, im->mat)) f.file.clear();
    }
    h->frames.push_back(f);
    h->poseIndex++;
    *outImg = out;
  });
}

BX_API void HandEyeCalib_deleteFrame(void* p, uint32_t index, PcvlError* error) {
  HandEyeCalib* h = self(p);
  for (size_t i = 0; i < h->frames.size(); i++)
    if (h->frames[i].index == int(index)) {
      if (!h->frames[i].file.empty()) std::remove(h->frames[i].file.c_str());
      h->frames.erase(h->frames.begin() + long(i));
      return;
    }
  bx::setError(error, bx::kBadArgument, "no frame " + std::to_string(index));
}

BX_API void HandEyeCalib_compute(void* p, VisionHandEyeCalibResult* result, double* residual, PcvlError* error) {
  HandEyeCalib* h = self(p);
  bx::guarded(error, [&] {
    const auto& fr = h->frames;
    if (fr.size() < 3) throw std::runtime_error("at least 3 frames are needed, " + std::to_string(fr.size()) + " saved");
    if (h->calibType != 1 && h->calibType != 2) throw std::invalid_argument("unknown calibration type");
    std::vector<cv::Point3f> board;
    for (int j = 0; j < h->pattern.Y; j++)
      for (int i = 0; i < h->pattern.X; i++) board.emplace_back(float(i * h->square), float(j * h->square), 0.f);
    // Intrinsics: camera info of the first frame, or calibrated on the frames.
    cv::Mat k, d = cv::Mat::zeros(1, 5, CV_64F);
    const bx::CameraInfo& c = fr[0].camera;
    if (c.kind == bx::CameraInfo::kPerspective && c.fx > 0) {
      double sx = c.width > 0 ? fr[0].size.width / c.width : 1, sy = c.height > 0 ? fr[0].size.height / c.height : 1;
      k = (cv::Mat_<double>(3, 3) << c.fx * sx, 0, c.cx * sx, 0, c.fy * sy, c.cy * sy, 0, 0, 1);
    } else {
      std::vector<std::vector<cv::Point3f>> obj(fr.size(), board);
      std::vector<std::vector<cv::Point2f>> img;
      for (const auto& f : fr) img.push_back(f.corners);
      cv::calibrateCamera(obj, img, fr[0].size, k, d, cv::noArray(), cv::noArray());
    }
    std::vector<cv::Mat> rg, tg, rt, tt;
    for (const auto& f : fr) {
      cv::Mat rv, tv, r;
      if (!cv::solvePnP(board, f.corners, k, d, rv, tv)) throw std::runtime_error("board pose not found");
      cv::Rodrigues(rv, r);
      rt.push_back(r);
      tt.push_back(tv);
      cv::Matx33d gr = f.r;
      cv::Vec3d gt = f.t;
      if (h->calibType == 2) {  // eye to hand: base -> gripper
        gr = f.r.t();
        gt = -(gr * f.t);
      }
      rg.push_back(cv::Mat(gr).clone());
      tg.push_back(cv::Mat(gt).clone());
    }
    cv::Mat rx, tx;
    cv::calibrateHandEye(rg, tg, rt, tt, rx, tx, cv::CALIB_HAND_EYE_TSAI);
    cv::Matx33d R(rx);
    cv::Vec3d T(tx);
    // Board pose in the fixed frame through each frame: G * X * B.
    std::vector<cv::Matx33d> rs;
    std::vector<cv::Vec3d> ts;
    cv::Vec3d mean(0, 0, 0);
    for (size_t i = 0; i < fr.size(); i++) {
      cv::Matx33d gr(rg[i]), br(rt[i]);
      cv::Vec3d gt(tg[i]), bt(tt[i]);
      rs.push_back(gr * R * br);
      ts.push_back(gr * (R * bt + T) + gt);
      mean += ts.back();
    }
    mean *= 1.0 / fr.size();
    cv::Matx33d rm = meanRotation(rs);
    double st = 0, sr = 0;
    for (size_t i = 0; i < fr.size(); i++) {
      st += cv::norm(ts[i] - mean) * cv::norm(ts[i] - mean);
      sr += angleDeg(rs[i], rm) * angleDeg(rs[i], rm);
    }
    double rmsT = std::sqrt(st / fr.size()), rmsR = std::sqrt(sr / fr.size());
    double m[16] = {R(0, 0), R(0, 1), R(0, 2), T[0], R(1, 0), R(1, 1), R(1, 2), T[1],
                    R(2, 0), R(2, 1), R(2, 2), T[2], 0, 0, 0, 1};
    std::memcpy(result->Ex.data, m, sizeof(m));
    *residual = rmsT;
    if (rmsT > h->threshT || rmsR > h->threshR)
      throw std::runtime_error("calibration error too large: " + std::to_string(rmsT) + " mm, " +
                               std::to_string(rmsR) + " degrees");
  });
}
