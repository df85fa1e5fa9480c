// Stand-in for the native vision library "BasaltExtern": multi-camera calibration
// (MultiCamCalib_*, App/MultiCamCalib.cs) and fusion (MultiCamFusion_*, App/MultiCamMerge.cs).
// Calibration:
// - A frame group is one checkerboard image (PatternSize inner corners, SquareSizeInMm) per camera,
//   all showing the same board; the camera is named by the image's camera id (else "cam<i>").
//   saveFrame keeps a group only when the board is found in every image (GroupIndex then counts
//   it) and writes the images to Dir/images/<group, 3 digits>-<camera id>.png.
// - Intrinsics come from the images' perspective camera info, else each camera is calibrated on
//   the groups (calibrateCamera, 3 groups or more).
// - Camera i's extrinsic is camera i -> camera 0 (4x4 row-major, mm), averaged over the groups
//   (solvePnP of the board in each). The ground extrinsic is camera 0 -> ground camera: the board
//   axes of the first group (z into the board), its origin on the board normal through the board
//   origin at camera 0's distance from the board, so the board lies at that depth.
// - The average error is the mean reprojection error (pixels) of the corners over all views.
// Fusion:
// - Each depth image (CV_16UC1, mm, 0 = none) is back-projected with its camera info, moved by its
//   camera's extrinsic (matched by camera id, else by position) and the ground extrinsic, and drawn
//   into an orthographic depth image of ImageSize pixels of PixelLength mm looking along the
//   ground z axis: pixel (u, v) holds the nearest z at x = R(RotationDegree) X + Translation.x,
//   u = x / PixelLength.w + width / 2 (likewise v). The colour image of a camera, when asked for,
//   gives the colour of its points. BlurKernelSize > 1 applies a median (size 3 or 5) that leaves
//   holes empty.
#include "common.h"

#include <opencv2/calib3d.hpp>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/imgproc.hpp>

#include <cmath>
#include <cstdio>
#include <map>
#include <stdexcept>
#include <filesystem>

namespace bx {
bool findBoardCorners(const cv::Mat& m, cv::Size grid, std::vector<cv::Point2f>& corners);
cv::Mat toColor(const cv::Mat& m);
}  // namespace bx

namespace {

struct View {
  std::string cameraId;
  std::vector<cv::Point2f> corners;
  cv::Size size;
  bx::CameraInfo camera;
};

struct MultiCamCalib {
  std::string dir;
  VisionVec2i pattern{11, 8};
  double square = 20;
  std::vector<std::vector<View>> groups;
};

MultiCamCalib* calib(void* p) { return static_cast<MultiCamCalib*>(p); }

cv::Matx44d pose(const cv::Matx33d& r, const cv::Vec3d& t) {
  return cv::Matx44d(r(0, 0), r(0, 1), r(0, 2), t[0], r(1, 0), r(1, 1), r(1, 2), t[1], r(2, 0), r(2, 1), r(2, 2),
                     t[2], 0, 0, 0, 1);
}

cv::Matx44d inverse(const cv::Matx44d& m) {
  cv::Matx33d r(m(0, 0), m(0, 1), m(0, 2), m(1, 0), m(1, 1), m(1, 2), m(2, 0), m(2, 1), m(2, 2));
  cv::Vec3d t(m(0, 3), m(1, 3), m(2, 3));
  return pose(r.t(), -(r.t() * t));
}

// Mean of rigid transforms: SVD-projected mean rotation, mean translation.
cv::Matx44d meanPose(const std::vector<cv::Matx44d>& ms) {
  cv::Matx33d s = cv::Matx33d::zeros();
  cv::Vec3d t(0, 0, 0);
  for (const auto& m : ms) {
    s += cv::Matx33d(m(0, 0), m(0, 1), m(0, 2), m(1, 0), m(1, 1), m(1, 2), m(2, 0), m(2, 1), m(2, 2));
    t += cv::Vec3d(m(0, 3), m(1, 3), m(2, 3));
  }
  cv::Mat w, u, vt;
  cv::SVD::compute(cv::Mat(s), w, u, vt);
  cv::Mat r = u * vt;
  if (cv::determinant(r) < 0) {
    u.col(2) *= -1;
    r = u * vt;
  }
  return pose(cv::Matx33d(r), t * (1.0 / ms.size()));
}

VisionExtrinsic toVision(const cv::Matx44d& m) {
  VisionExtrinsic e;
  for (int i = 0; i < 16; i++) e.data[i] = m.val[i];
  return e;
}

cv::Matx44d fromVision(const VisionExtrinsic& e) {
  cv::Matx44d m;
  for (int i = 0; i < 16; i++) m.val[i] = e.data[i];
  return m;
}

struct MultiCamFusion {
  VisionMultiCamExtrinsics extrinsics{};
  std::string newCamId = "merged";
  VisionSize2d pixelLength{1, 1};
  VisionSize2d imageSize{640, 480};
  double rotationDegree = 0;
  VisionSize2d translation{0, 0};
  int blurKernelSize = 0;
  MultiCamFusion() {
    cv::Matx44d id = cv::Matx44d::eye();
    extrinsics.groundExtrinsic = toVision(id);
  }
};

MultiCamFusion* fusion(void* p) { return static_cast<MultiCamFusion*>(p); }

}  // namespace

// ================================================================ MultiCamCalib_*

BX_API void* MultiCamCalib_New1() { return new MultiCamCalib(); }
BX_API void MultiCamCalib_delete(void* p) { delete calib(p); }
BX_API char* MultiCamCalib_getDir(void* p) { return bx::dupString(calib(p)->dir); }
BX_API void MultiCamCalib_setDir(void* p, const char* v) { calib(p)->dir = v ? v : ""; }
BX_API void MultiCamCalib_getPatternSize(void* p, VisionVec2i* v) { *v = calib(p)->pattern; }
BX_API void MultiCamCalib_setPatternSize(void* p, VisionVec2i v) { calib(p)->pattern = v; }
BX_API double MultiCamCalib_getSquareSizeInMm(void* p) { return calib(p)->square; }
BX_API void MultiCamCalib_setSquareSizeInMm(void* p, double v) { calib(p)->square = v; }
BX_API int MultiCamCalib_getGroupIndex(void* p) { return int(calib(p)->groups.size()); }
// Starts a new calibration: the groups held are dropped.
BX_API void MultiCamCalib_start(void* p) { calib(p)->groups.clear(); }
BX_API void MultiCamCalib_stop(void*) {}

BX_API void MultiCamCalib_saveFrame(void* p, void** imgs, int n, PcvlError* error) {
  MultiCamCalib* c = calib(p);
  bx::guarded(error, [&] {
    if (n < 1) throw std::invalid_argument("no images");
    if (!c->groups.empty() && size_t(n) != c->groups[0].size())
      throw std::invalid_argument("the group has " + std::to_string(n) + " images, the first had " +
                                  std::to_string(c->groups[0].size()));
    cv::Size grid(c->pattern.X, c->pattern.Y);
    std::vector<View> group;
    for (int i = 0; i < n; i++) {
      bx::Image* im = bx::asImage(imgs[i]);
      if (im == nullptr || im->mat.empty()) throw std::invalid_argument("image " + std::to_string(i + 1) + " is empty");
      View v;
      v.cameraId = im->camera.cameraId.empty() ? "cam" + std::to_string(i) : im->camera.cameraId;
      v.size = im->mat.size();
      v.camera = im->camera;
      if (!bx::findBoardCorners(im->mat, grid, v.corners))
        throw std::runtime_error("checkerboard not found in image " + std::to_string(i + 1));
      group.push_back(v);
    }
    if (!c->dir.empty()) {
      std::string images = c->dir + "/images";
      std::error_code ec;
      std::filesystem::create_directories(images, ec);
      char num[16];
      std::snprintf(num, sizeof(num), "%03d", int(c->groups.size()));
      for (int i = 0; i < n; i++) cv::imwrite(images + "/" + num + "-" + group[size_t(i)].cameraId + ".png", bx::asImage(imgs[i])->mat);
    }
    c->groups.push_back(group);
  });
}

BX_API void MultiCamCalib_compute(void* p, VisionMultiCamCalibResult* result, double* avgError, PcvlError* error) {
  MultiCamCalib* c = calib(p);
  bx::guarded(error, [&] {
    const auto& gs = c->groups;
    if (gs.empty()) throw std::runtime_error("no frame groups saved");
    size_t cams = gs[0].size();
    std::vector<cv::Point3f> board;
    for (int j = 0; j < c->pattern.Y; j++)
      for (int i = 0; i < c->pattern.X; i++) board.emplace_back(float(i * c->square), float(j * c->square), 0.f);
    double errSum = 0;
    size_t errCount = 0;
    // boardToCam[g][i]
    std::vector<std::vector<cv::Matx44d>> b2c(gs.size(), std::vector<cv::Matx44d>(cams));
    for (size_t i = 0; i < cams; i++) {
      cv::Mat k, d = cv::Mat::zeros(1, 5, CV_64F);
      const View& v0 = gs[0][i];
      const bx::CameraInfo& ci = v0.camera;
      if (ci.kind == bx::CameraInfo::kPerspective && ci.fx > 0) {
        double sx = ci.width > 0 ? v0.size.width / ci.width : 1, sy = ci.height > 0 ? v0.size.height / ci.height : 1;
        k = (cv::Mat_<double>(3, 3) << ci.fx * sx, 0, ci.cx * sx, 0, ci.fy * sy, ci.cy * sy, 0, 0, 1);
      } else {
        if (gs.size() < 3)
          throw std::runtime_error("camera " + v0.cameraId + " has no intrinsics: at least 3 frame groups are needed");
        std::vector<std::vector<cv::Point3f>> obj(gs.size(), board);
        std::vector<std::vector<cv::Point2f>> img;
        for (const auto& g : gs) img.push_back(g[i].corners);
        cv::calibrateCamera(obj, img, v0.size, k, d, cv::noArray(), cv::noArray());
      }
      for (size_t g = 0; g < gs.size(); g++) {
        cv::Mat rv, tv, r;
        if (!cv::solvePnP(board, gs[g][i].corners, k, d, rv, tv)) throw std::runtime_error("board pose not found");
        std::vector<cv::Point2f> proj;
        cv::projectPoints(board, rv, tv, k, d, proj);
        for (size_t q = 0; q < proj.size(); q++) errSum += cv::norm(proj[q] - gs[g][i].corners[q]);
        errCount += proj.size();
        cv::Rodrigues(rv, r);
        b2c[g][i] = pose(cv::Matx33d(r), cv::Vec3d(tv));
      }
    }
    auto* ids = new std::vector<std::string>();
    auto* exts = new std::vector<VisionExtrinsic>();
    for (size_t i = 0; i < cams; i++) {
      std::vector<cv::Matx44d> ms;
      for (size_t g = 0; g < gs.size(); g++) ms.push_back(b2c[g][0] * inverse(b2c[g][i]));
      ids->push_back(gs[0][i].cameraId);
      exts->push_back(toVision(i == 0 ? cv::Matx44d::eye() : meanPose(ms)));
    }
    // Ground camera: board axes, origin raised along the board normal to camera 0's distance.
    cv::Matx44d c2b = inverse(b2c[0][0]);
    double dist = -c2b(2, 3);  // camera 0 lies on the -z side of the board
    cv::Matx44d ground = c2b;
    ground(2, 3) += dist;
    result->camExtrinsicKeys = ids;
    result->camExtrinsicValues = exts;
    result->groundExtrinsic = toVision(ground);
    *avgError = errCount ? errSum / double(errCount) : 0;
  });
}

// ================================================================ MultiCamFusion_*

BX_API void* MultiCamFusion_New1() { return new MultiCamFusion(); }
BX_API void MultiCamFusion_delete(void* p) { delete fusion(p); }
BX_API void MultiCamFusion_getExtrinsics(void* p, VisionMultiCamExtrinsics* v) { *v = fusion(p)->extrinsics; }
BX_API void MultiCamFusion_setExtrinsics(void* p, VisionMultiCamExtrinsics v) { fusion(p)->extrinsics = v; }
BX_API char* MultiCamFusion_getNewCamId(void* p) { return bx::dupString(fusion(p)->newCamId); }
BX_API void MultiCamFusion_setNewCamId(void* p, const char* v) { fusion(p)->newCamId = v ? v : ""; }
BX_API void MultiCamFusion_getPixelLength(void* p, VisionSize2d* v) { *v = fusion(p)->pixelLength; }
BX_API void MultiCamFusion_setPixelLength(void* p, VisionSize2d v) { fusion(p)->pixelLength = v; }
BX_API void MultiCamFusion_getImageSize(void* p, VisionSize2d* v) { *v = fusion(p)->imageSize; }
BX_API void MultiCamFusion_setImageSize(void* p, VisionSize2d v) { fusion(p)->imageSize = v; }
BX_API double MultiCamFusion_getRotationDegree(void* p) { return fusion(p)->rotationDegree; }
BX_API void MultiCamFusion_setRotationDegree(void* p, double v) { fusion(p)->rotationDegree = v; }
BX_API void MultiCamFusion_getTranslation(void* p, VisionSize2d* v) { *v = fusion(p)->translation; }
BX_API void MultiCamFusion_setTranslation(void* p, VisionSize2d v) { fusion(p)->translation = v; }
BX_API int MultiCamFusion_getBlurKernelSize(void* p) { return fusion(p)->blurKernelSize; }
BX_API void MultiCamFusion_setBlurKernelSize(void* p, int v) { fusion(p)->blurKernelSize = v; }

BX_API void MultiCamFusion_compute(void* p, bool includeColor, int n, void** depths, void** colors, void** outDepth,
                                   void** outColor, PcvlError* error) {
  MultiCamFusion* f = fusion(p);
  bx::guarded(error, [&] {
    const VisionMultiCamExtrinsics& ex = f->extrinsics;
    if (n < 1) throw std::invalid_argument("no depth images");
    if (includeColor && colors == nullptr) throw std::invalid_argument("no colour images");
    int w = int(std::lround(f->imageSize.Width)), h = int(std::lround(f->imageSize.Height));
    if (w <= 0 || h <= 0 || f->pixelLength.Width <= 0 || f->pixelLength.Height <= 0)
      throw std::invalid_argument("output image size and pixel length must be positive");
    cv::Matx44d ground = fromVision(ex.groundExtrinsic);
    double a = f->rotationDegree * CV_PI / 180.0, ca = std::cos(a), sa = std::sin(a);
    cv::Mat zbuf(h, w, CV_64FC1, cv::Scalar(0));
    cv::Mat col = cv::Mat::zeros(h, w, CV_8UC3);
    for (int i = 0; i < n; i++) {
      bx::Image* d = bx::asImage(depths[i]);
      if (d == nullptr || d->mat.empty()) throw std::invalid_argument("depth image " + std::to_string(i + 1) + " is empty");
      if (d->mat.type() != CV_16UC1) throw std::invalid_argument("depth image " + std::to_string(i + 1) + " is not 16-bit");
      const bx::CameraInfo& ci = d->camera;
      bool persp = ci.kind == bx::CameraInfo::kPerspective && ci.fx != 0 && ci.fy != 0;
      bool ortho = ci.kind == bx::CameraInfo::kOrthographic && ci.scaleX != 0 && ci.scaleY != 0;
      if (!persp && !ortho) throw std::invalid_argument("depth image " + std::to_string(i + 1) + " has no camera info");
      int e = -1;
      for (int k = 0; k < ex.camCount && k < VISION_MULTICAM_MAX_CAMERAS; k++)
        if (!ci.cameraId.empty() && ci.cameraId == ex.camExtrinsics[k].cameraID) e = k;
      if (e < 0) e = i;
      if (e >= ex.camCount) throw std::invalid_argument("no extrinsic for depth image " + std::to_string(i + 1));
      cv::Matx44d m = ground * fromVision(ex.camExtrinsics[e].extrinsic);
      cv::Mat c;
      if (includeColor) {
        bx::Image* ci2 = bx::asImage(colors[i]);
        if (ci2 == nullptr || ci2->mat.empty()) throw std::invalid_argument("colour image " + std::to_string(i + 1) + " is empty");
        c = bx::toColor(ci2->mat);
      }
      double sx = persp && ci.width > 0 ? d->mat.cols / ci.width : 1, sy = persp && ci.height > 0 ? d->mat.rows / ci.height : 1;
      double fx = ci.fx * sx, fy = ci.fy * sy, cx = ci.cx * sx, cy = ci.cy * sy;
      for (int v = 0; v < d->mat.rows; v++)
        for (int u = 0; u < d->mat.cols; u++) {
          double z = d->mat.at<uint16_t>(v, u);
          if (z <= 0) continue;
          cv::Vec4d q = persp ? cv::Vec4d((u - cx) * z / fx, (v - cy) * z / fy, z, 1)
                              : cv::Vec4d((u - ci.centerX) * ci.scaleX, (v - ci.centerY) * ci.scaleY, z, 1);
          cv::Vec4d g = m * q;
          double x = ca * g[0] - sa * g[1] + f->translation.Width, y = sa * g[0] + ca * g[1] + f->translation.Height;
          int ou = int(std::lround(x / f->pixelLength.Width + w / 2.0)), ov = int(std::lround(y / f->pixelLength.Height + h / 2.0));
          if (ou < 0 || ov < 0 || ou >= w || ov >= h || g[2] <= 0) continue;
          double& cur = zbuf.at<double>(ov, ou);
          if (cur == 0 || g[2] < cur) {
            cur = g[2];
            if (!c.empty()) {
              int cu = std::min(c.cols - 1, u * c.cols / d->mat.cols), cv_ = std::min(c.rows - 1, v * c.rows / d->mat.rows);
              col.at<cv::Vec3b>(ov, ou) = c.at<cv::Vec3b>(cv_, cu);
            }
          }
        }
    }
    cv::Mat depth;
    zbuf.convertTo(depth, CV_16UC1);
    if (f->blurKernelSize > 1) {
      cv::Mat blurred;
      cv::medianBlur(depth, blurred, f->blurKernelSize >= 5 ? 5 : 3);
      blurred.copyTo(depth, depth > 0);
    }
    auto* od = new bx::Image();
    od->mat = depth;
    od->camera.kind = bx::CameraInfo::kOrthographic;
    od->camera.cameraId = f->newCamId;
    od->camera.scaleX = f->pixelLength.Width;
    od->camera.scaleY = f->pixelLength.Height;
    od->camera.centerX = w / 2.0;
    od->camera.centerY = h / 2.0;
    for (int i = 0; i < 16; i++) od->camera.extrinsic[i] = i % 5 == 0 ? 1 : 0;
    *outDepth = od;
    if (includeColor) {
      auto* oc = new bx::Image();
      oc->mat = col;
      oc->camera = od->camera;
      *outColor = oc;
    }
  });
}
