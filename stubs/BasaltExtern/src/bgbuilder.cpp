// Stand-in for the native vision library "BasaltExtern": the background builder (App/BgBuilder.cs,
// BgBuilder_*), computed plainly from the frames it is given.
// - Modes (as text): "AverageImage", "AutoExtract", "FixedZ". Each mode's own settings
//   (AverageImage_*, AutoExtract_*, FixedZ_*) can only be read or written while that mode is set;
//   otherwise *error is set to 1 and nothing changes.
// - AverageImage: the depth (per pixel, over the frames where it is valid, 0 = no depth) and the
//   colour of BgCount frames are averaged. The floor plane is the least-squares plane of the
//   averaged depth inside DepthRoi (an empty ROI = the whole image).
// - AutoExtract: in each frame the floor is extracted (floorPlane: least-squares plane refitted on
//   the pixels within DistDiff mm of it). A frame counts when its floor covers at least
//   ValidAreaRatio of the image and the floor's RMS distance is at most MseDiff; the floor depth
//   of BgCount such frames is averaged, pixels never on the floor take the plane's depth, and the
//   plane is fitted to the averaged floor. The anchor is stored only.
// - FixedZ: the floor is the plane z = Z (0, 0, 1, -Z); the background depth is Z everywhere and
//   the colour is the frame's. One frame makes it valid.
// - Depth and colour need camera info on the depth image for the two fitting modes. Frames of a
//   different size or mode than the ones collected so far start the collection again.
// - When the background becomes valid it is saved under Dir (created if missing; nothing is saved
//   when Dir is empty): bgPlane<NameSuffix>.txt ("A B C D"), bgDepth<NameSuffix>.png (16-bit, when
//   EnableDepth), bgColor<NameSuffix>.png (when EnableColor) and, with SaveRenderedDepth,
//   bgDepthRendered<NameSuffix>.png (depth scaled to 8 bits). BgBuidler_loadBg reads them back.
// - Results hand out new image handles (copies); BgBuilder_clearBgResult deletes them.
#include "common.h"

#include <opencv2/imgcodecs.hpp>
#include <opencv2/imgproc.hpp>

#include <filesystem>
#include <fstream>
#include <stdexcept>

namespace {

const char* kAverage = "AverageImage";
const char* kAuto = "AutoExtract";
const char* kFixed = "FixedZ";

struct BgBuilder {
  std::string mode;
  std::string dir, suffix;
  bool enableDepth = true, enableColor = true, saveRendered = false;
  int avgCount = 10;
  VisionRect2i avgRoi{0, 0, 0, 0};
  int autoCount = 10;
  VisionPoint2i autoAnchor{0, 0};
  float autoDistDiff = 10, autoMseDiff = 5, autoValidRatio = 0.5f;
  float fixedZ = 1000;

  // frames collected so far
  std::string collectMode;
  int frames = 0;
  cv::Mat depthSum, depthCount, colorSum;
  bx::CameraInfo camera;

  // the background
  bool valid = false;
  VisionPlane plane{0, 0, 0, 0};
  cv::Mat bgDepth, bgColor;

  std::string path(const char* stem, const char* ext) const {
    std::string name = std::string(stem) + suffix + ext;
    return dir.empty() ? name : (std::filesystem::path(dir) / name).string();
  }
  void resetFrames() {
    collectMode.clear();
    frames = 0;
    depthSum.release();
    depthCount.release();
    colorSum.release();
  }
  void reset() {
    resetFrames();
    valid = false;
    plane = VisionPlane{0, 0, 0, 0};
    bgDepth.release();
    bgColor.release();
  }
};

BgBuilder* as(void* p) { return static_cast<BgBuilder*>(p); }

void* newImage(const cv::Mat& m, const bx::CameraInfo* camera = nullptr) {
  if (m.empty()) return nullptr;
  auto* img = new bx::Image();
  img->mat = m.clone();
  if (camera) img->camera = *camera;
  return img;
}

void fill(const BgBuilder& b, VisionBgResult* r) {
  r->bgPlane = b.valid ? b.plane : VisionPlane{0, 0, 0, 0};
  r->bgDepth = b.valid && b.enableDepth ? newImage(b.bgDepth, &b.camera) : nullptr;
  r->bgColor = b.valid && b.enableColor ? newImage(b.bgColor) : nullptr;
}

// Depth of the plane along the ray of pixel (u, v), 0 where the ray misses it.
double planeDepth(const bx::Projector& pr, const bx::Plane& pl, int u, int v) {
  cv::Vec3d ray = pr.point(u, v, 1.0);
  double den = pl.a * ray[0] + pl.b * ray[1] + pl.c * ray[2];
  if (den == 0) return 0;
  double t = -pl.d / den;
  return t > 0 ? t : 0;
}

void save(const BgBuilder& b) {
  if (b.dir.empty()) return;
  std::filesystem::create_directories(b.dir);
  std::ofstream f(b.path("bgPlane", ".txt"));
  f.precision(17);
  f << b.plane.A << ' ' << b.plane.B << ' ' << b.plane.C << ' ' << b.plane.D << '\n';
  if (!f) throw std::runtime_error("cannot write " + b.path("bgPlane", ".txt"));
  if (b.enableDepth && !cv::imwrite(b.path("bgDepth", ".png"), b.bgDepth))
    throw std::runtime_error("cannot write " + b.path("bgDepth", ".png"));
  if (b.enableColor && !b.bgColor.empty() && !cv::imwrite(b.path("bgColor", ".png"), b.bgColor))
    throw std::runtime_error("cannot write " + b.path("bgColor", ".png"));
  if (b.saveRendered) {
    cv::Mat rendered;
    cv::normalize(b.bgDepth, rendered, 0, 255, cv::NORM_MINMAX, CV_8U);
    if (!cv::imwrite(b.path("bgDepthRendered", ".png"), rendered))
      throw std::runtime_error("cannot write " + b.path("bgDepthRendered", ".png"));
  }
}

// Adds a frame's depth (where keep is set and the depth valid) and colour to the sums.
void collect(BgBuilder& b, const cv::Mat& depth, const cv::Mat& keep, const cv::Mat& color) {
  if (b.depthSum.empty()) {
    b.depthSum = cv::Mat::zeros(depth.size(), CV_64F);
    b.depthCount = cv::Mat::zeros(depth.size(), CV_32S);
    if (!color.empty()) b.colorSum = cv::Mat::zeros(color.size(), CV_MAKETYPE(CV_64F, color.channels()));
  }
  for (int v = 0; v < depth.rows; ++v)
    for (int u = 0; u < depth.cols; ++u) {
      uint16_t z = depth.at<uint16_t>(v, u);
      if (z != 0 && (keep.empty() || keep.at<uint8_t>(v, u))) {
        b.depthSum.at<double>(v, u) += z;
        b.depthCount.at<int>(v, u) += 1;
      }
    }
  if (!color.empty() && color.size() == b.colorSum.size() && color.channels() == b.colorSum.channels())
    cv::accumulate(color, b.colorSum);
  b.frames += 1;
}

// Averages the sums into bgDepth and bgColor (type of colorType).
void average(BgBuilder& b, int colorType) {
  b.bgDepth = cv::Mat::zeros(b.depthSum.size(), CV_16UC1);
  for (int v = 0; v < b.bgDepth.rows; ++v)
    for (int u = 0; u < b.bgDepth.cols; ++u) {
      int n = b.depthCount.at<int>(v, u);
      if (n > 0) b.bgDepth.at<uint16_t>(v, u) = cv::saturate_cast<uint16_t>(b.depthSum.at<double>(v, u) / n);
    }
  if (!b.colorSum.empty()) b.colorSum.convertTo(b.bgColor, colorType, 1.0 / b.frames);
}

bool compute(BgBuilder& b, bx::Image* depth, bx::Image* color, PcvlError* error) {
  if (depth == nullptr || depth->mat.empty() || depth->mat.type() != CV_16UC1) {
    bx::setError(error, bx::kBadArgument, "input image is not a 16-bit depth image");
    return false;
  }
  cv::Mat colorMat = color ? color->mat : cv::Mat();
  if (b.mode != kAverage && b.mode != kAuto && b.mode != kFixed) {
    bx::setError(error, bx::kBadArgument, "unknown background mode '" + b.mode + "'");
    return false;
  }
  if (b.mode == kFixed) {
    b.reset();
    b.camera = depth->camera;
    b.plane = VisionPlane{0, 0, 1, -double(b.fixedZ)};
    b.bgDepth = cv::Mat(depth->mat.size(), CV_16UC1, cv::Scalar(cv::saturate_cast<uint16_t>(b.fixedZ)));
    b.bgColor = colorMat.clone();
    b.valid = true;
    save(b);
    return true;
  }
  const bx::Image* img = bx::depthInput(depth, error);
  if (img == nullptr) return false;
  if (b.collectMode != b.mode || (!b.depthSum.empty() && b.depthSum.size() != img->mat.size())) b.resetFrames();
  b.collectMode = b.mode;
  b.camera = img->camera;
  bx::Projector pr(*img);
  int target = b.mode == kAverage ? b.avgCount : b.autoCount;

  if (b.mode == kAverage) {
    collect(b, img->mat, cv::Mat(), colorMat);
  } else {
    cv::Mat floor;
    bx::Plane pl;
    double rmse = 0;
    cv::Mat all(img->mat.size(), CV_8UC1, cv::Scalar(255));
    bool found = bx::floorPlane(*img, all, b.autoDistDiff, &pl, &rmse, &floor);
    double ratio = double(cv::countNonZero(floor)) / double(floor.total());
    if (!found || ratio < b.autoValidRatio || rmse > b.autoMseDiff) return false;
    collect(b, img->mat, floor, colorMat);
  }
  if (b.frames < target) return false;

  average(b, colorMat.empty() ? CV_8UC3 : colorMat.type());
  cv::Mat region(b.bgDepth.size(), CV_8UC1, cv::Scalar(255));
  const VisionRect2i& r = b.avgRoi;
  if (b.mode == kAverage && r.W > 0 && r.H > 0) {
    region.setTo(cv::Scalar(0));
    cv::Rect roi = cv::Rect(r.X, r.Y, r.W, r.H) & cv::Rect(0, 0, region.cols, region.rows);
    region(roi).setTo(cv::Scalar(255));
  }
  bx::Image avg;
  avg.mat = b.bgDepth;
  avg.camera = img->camera;
  std::vector<cv::Vec3d> pts;
  for (int v = 0; v < avg.mat.rows; ++v)
    for (int u = 0; u < avg.mat.cols; ++u) {
      uint16_t z = avg.mat.at<uint16_t>(v, u);
      if (z != 0 && region.at<uint8_t>(v, u)) pts.push_back(pr.point(u, v, z));
    }
  if (pts.size() < 3) {
    bx::setError(error, bx::kFailed, "not enough depth to fit the floor plane");
    b.resetFrames();
    return false;
  }
  double rmse = 0;
  bx::Plane pl = bx::fitPlane(pts, &rmse);
  if (b.mode == kAuto) {
    for (int v = 0; v < avg.mat.rows; ++v)
      for (int u = 0; u < avg.mat.cols; ++u)
        if (avg.mat.at<uint16_t>(v, u) == 0)
          avg.mat.at<uint16_t>(v, u) = cv::saturate_cast<uint16_t>(planeDepth(pr, pl, u, v));
  }
  b.plane = pl.vision();
  b.valid = true;
  b.resetFrames();
  save(b);
  return true;
}

template <class T>
T modeValue(BgBuilder* b, const char* mode, const T& value, int* error) {
  if (b->mode != mode) {
    *error = 1;
    return T();
  }
  *error = 0;
  return value;
}

template <class T>
void setModeValue(BgBuilder* b, const char* mode, T& field, const T& value, int* error) {
  if (b->mode != mode) {
    *error = 1;
    return;
  }
  *error = 0;
  field = value;
}

}  // namespace

namespace bx {

bool floorPlane(const Image& img, const cv::Mat& mask, double maxDist, Plane* plane, double* rmse, cv::Mat* inliers) {
  Projector pr(img);
  cv::Mat in = mask.clone();
  for (int v = 0; v < in.rows; ++v)
    for (int u = 0; u < in.cols; ++u)
      if (img.mat.at<uint16_t>(v, u) == 0) in.at<uint8_t>(v, u) = 0;
  for (int iteration = 0; iteration < 4; ++iteration) {
    std::vector<cv::Vec3d> pts;
    for (int v = 0; v < in.rows; ++v)
      for (int u = 0; u < in.cols; ++u)
        if (in.at<uint8_t>(v, u)) pts.push_back(pr.point(u, v, img.mat.at<uint16_t>(v, u)));
    if (pts.size() < 3) return false;
    *plane = fitPlane(pts, rmse);
    in.setTo(cv::Scalar(0));
    for (int v = 0; v < in.rows; ++v)
      for (int u = 0; u < in.cols; ++u) {
        uint16_t z = img.mat.at<uint16_t>(v, u);
        if (z != 0 && mask.at<uint8_t>(v, u) && std::abs(plane->height(pr.point(u, v, z))) <= maxDist)
          in.at<uint8_t>(v, u) = 255;
      }
  }
  *inliers = in;
  return true;
}

}  // namespace bx

BX_API void* BgBuilder_new(const char* mode) {
  auto* b = new BgBuilder();
  b->mode = mode ? mode : "";
  return b;
}
BX_API void BgBuilder_delete(void* p) { delete as(p); }

BX_API bool BgBuilder_compute(void* p, void* depth, void* color, VisionBgResult* result, PcvlError* error) {
  bool valid = false;
  bx::guarded(error, [&] { valid = compute(*as(p), bx::asImage(depth), bx::asImage(color), error); });
  if (valid) fill(*as(p), result);
  return valid;
}

BX_API void BgBuilder_getBgResult(void* p, VisionBgResult* result) { fill(*as(p), result); }

BX_API void BgBuilder_clearBgResult(VisionBgResult* result) {
  delete bx::asImage(result->bgDepth);
  delete bx::asImage(result->bgColor);
  result->bgDepth = nullptr;
  result->bgColor = nullptr;
}

BX_API bool BgBuilder_isValidBg(void* p) { return as(p)->valid; }
BX_API void BgBuilder_resetBg(void* p) { as(p)->reset(); }

BX_API void BgBuidler_loadBg(void* p, PcvlError* error) {
  BgBuilder& b = *as(p);
  bx::guarded(error, [&] {
    std::ifstream f(b.path("bgPlane", ".txt"));
    VisionPlane pl{};
    if (!(f >> pl.A >> pl.B >> pl.C >> pl.D)) throw std::runtime_error("cannot read " + b.path("bgPlane", ".txt"));
    cv::Mat depth, color;
    if (b.enableDepth) {
      depth = cv::imread(b.path("bgDepth", ".png"), cv::IMREAD_UNCHANGED);
      if (depth.empty()) throw std::runtime_error("cannot read " + b.path("bgDepth", ".png"));
    }
    if (b.enableColor) {
      color = cv::imread(b.path("bgColor", ".png"), cv::IMREAD_UNCHANGED);
      if (color.empty()) throw std::runtime_error("cannot read " + b.path("bgColor", ".png"));
    }
    b.reset();
    b.plane = pl;
    b.bgDepth = depth;
    b.bgColor = color;
    b.valid = true;
  });
  if (error && error->errorCode == bx::kFailed) error->errorCode = bx::kFileError;
}

BX_API char* BgBuilder_bgPlaneFileName(void* p) { return bx::dupString(as(p)->path("bgPlane", ".txt")); }
BX_API char* BgBuilder_bgDepthFileName(void* p) { return bx::dupString(as(p)->path("bgDepth", ".png")); }
BX_API char* BgBuilder_bgColorFileName(void* p) { return bx::dupString(as(p)->path("bgColor", ".png")); }

BX_API char* BgBuilder_getMode(void* p) { return bx::dupString(as(p)->mode); }
BX_API void BgBuilder_setMode(void* p, const char* v) { as(p)->mode = v ? v : ""; }
BX_API char* BgBuilder_getDir(void* p) { return bx::dupString(as(p)->dir); }
BX_API void BgBuilder_setDir(void* p, const char* v) { as(p)->dir = v ? v : ""; }
BX_API char* BgBuilder_getNameSuffix(void* p) { return bx::dupString(as(p)->suffix); }
BX_API void BgBuilder_setNameSuffix(void* p, const char* v) { as(p)->suffix = v ? v : ""; }
BX_API bool BgBuilder_getEnableDepth(void* p) { return as(p)->enableDepth; }
BX_API void BgBuilder_setEnableDepth(void* p, bool v) { as(p)->enableDepth = v; }
BX_API bool BgBuilder_getEnableColor(void* p) { return as(p)->enableColor; }
BX_API void BgBuilder_setEnableColor(void* p, bool v) { as(p)->enableColor = v; }
BX_API bool BgBuilder_getSaveRenderedDepth(void* p) { return as(p)->saveRendered; }
BX_API void BgBuilder_setSaveRenderedDepth(void* p, bool v) { as(p)->saveRendered = v; }

BX_API int BgBuilder_getAverageImage_BgCount(void* p, int* e) { return modeValue(as(p), kAverage, as(p)->avgCount, e); }
BX_API void BgBuilder_setAverageImage_BgCount(void* p, int v, int* e) { setModeValue(as(p), kAverage, as(p)->avgCount, v, e); }
BX_API void BgBuilder_getAverageImage_DepthRoi(void* p, VisionRect2i* v, int* e) {
  VisionRect2i r = modeValue(as(p), kAverage, as(p)->avgRoi, e);
  if (*e == 0) *v = r;
}
BX_API void BgBuilder_setAverageImage_DepthRoi(void* p, VisionRect2i v, int* e) { setModeValue(as(p), kAverage, as(p)->avgRoi, v, e); }

BX_API int BgBuilder_getAutoExtract_BgCount(void* p, int* e) { return modeValue(as(p), kAuto, as(p)->autoCount, e); }
BX_API void BgBuilder_setAutoExtract_BgCount(void* p, int v, int* e) { setModeValue(as(p), kAuto, as(p)->autoCount, v, e); }
BX_API void BgBuilder_getAutoExtract_Anchor(void* p, VisionPoint2i* v, int* e) {
  VisionPoint2i a = modeValue(as(p), kAuto, as(p)->autoAnchor, e);
  if (*e == 0) *v = a;
}
BX_API void BgBuilder_setAutoExtract_Anchor(void* p, VisionPoint2i v, int* e) { setModeValue(as(p), kAuto, as(p)->autoAnchor, v, e); }
BX_API float BgBuilder_getAutoExtract_DistDiff(void* p, int* e) { return modeValue(as(p), kAuto, as(p)->autoDistDiff, e); }
BX_API void BgBuilder_setAutoExtract_DistDiff(void* p, float v, int* e) { setModeValue(as(p), kAuto, as(p)->autoDistDiff, v, e); }
BX_API float BgBuilder_getAutoExtract_MseDiff(void* p, int* e) { return modeValue(as(p), kAuto, as(p)->autoMseDiff, e); }
BX_API void BgBuilder_setAutoExtract_MseDiff(void* p, float v, int* e) { setModeValue(as(p), kAuto, as(p)->autoMseDiff, v, e); }
BX_API float BgBuilder_getAutoExtract_ValidAreaRatio(void* p, int* e) { return modeValue(as(p), kAuto, as(p)->autoValidRatio, e); }
BX_API void BgBuilder_setAutoExtract_ValidAreaRatio(void* p, float v, int* e) { setModeValue(as(p), kAuto, as(p)->autoValidRatio, v, e); }

BX_API float BgBuilder_getFixedZ_Z(void* p, int* e) { return modeValue(as(p), kFixed, as(p)->fixedZ, e); }
BX_API void BgBuilder_setFixedZ_Z(void* p, float v, int* e) { setModeValue(as(p), kFixed, as(p)->fixedZ, v, e); }
