// Stand-in for the native vision library "BasaltExtern": package measuring (App/PackageMeasure.cs,
// packageMeasure_*, the get/set parameter functions, getBg/setBg and genBgDepthFromSingleImage),
// computed plainly from the input.
// - Foreground: pixels of the depth image inside Roi (an empty Roi = the whole image) whose
//   back-projected point lies more than LeastHeight mm above the background plane (on the
//   camera's side). Foreground pixels form 8-connected regions; regions under MinArea pixels are
//   dropped. With MultiObj every region is a package (largest first), otherwise only the largest.
// - A package's height is the 95th percentile of its pixels' heights; frontSd is their standard
//   deviation. Its rotated rectangle (rBoundingRect) is the smallest one around the region's
//   pixel footprints; the corners are back-projected onto the plane parallel to the background at
//   the package's height, and length >= width are the corner distances in mm.
// - Type 0 = box (the region fills at least 85% of its rectangle, or AlwaysBox), 1 = irregular
//   (otherwise, or NeverBox; AlwaysBox wins). boundingSize = (length, width, height) as measured;
//   optimizedSize adds BoxFix (box) or IrregFix (irregular) to it. integeralVolume is the product
//   of optimizedSize for a box, and the sum of pixel footprint area x height for an irregular one.
// - Plane frame (realPoints, verts, rOptimizedRect, headAngleH2L, C): origin at the foot of the
//   camera on the background plane, z along the plane normal towards the camera, x along the
//   camera's x axis projected onto the plane. C is the camera-to-plane transform. scaleXY is the
//   mm per pixel of the plane on the optical axis; "Proj" points are plane coordinates / scaleXY.
// - pixelPoints are the rectangle corners in depth pixels, pixelPointsRGB the same scaled to the
//   colour image, safeDistance the gaps (left, top, right, bottom) in pixels between the
//   rectangle's bounds and the Roi, topCenter the 3D centre of the top face (camera frame, mm).
// - Result_C hands out new image handles (frontDepthMask 8-bit, frontDepthImage 16-bit) that
//   packageMeasure_clearResult deletes, and a native vector of results that the managed side
//   owns and deletes. Every other parameter is stored and returned, nothing more.
// - compute returns 0, or a negative code (no camera info, not a depth image, no background
//   plane) with an empty result.
#include "common.h"

#include <opencv2/imgproc.hpp>

#include <algorithm>

namespace {

#define PM_SCALARS(X) \
  X(bool, AlwaysBox, false) \
  X(float, BasePlaneOffset, 0) \
  X(uint8_t, BgColorDiff, 50) \
  X(int32_t, BottomIndent, 0) \
  X(int32_t, BoxCuttingMethod, 0) \
  X(bool, CalcHeadOri, false) \
  X(bool, CutOutOfProjectedSafeRect, false) \
  X(float, DrawIrregHeightCoef, 0) \
  X(float, EdgeCuttingCoef, 0.8f) \
  X(int32_t, EdgeSensitive, 0) \
  X(bool, ErodeToSeparate, false) \
  X(float, ErodeToSeparateLenMm, 0) \
  X(int32_t, Exposure, 0) \
  X(int32_t, FrontImageSpeckleFilterArea, 0) \
  X(int32_t, FrontImageSpeckleFilterDiff, 0) \
  X(bool, GradientToSeparate, false) \
  X(float, GradientToSeparateThresh, 0) \
  X(bool, GroundAsBg, false) \
  X(int32_t, HeadDivCoef, 0) \
  X(float, HeadReduceCoefH, 0) \
  X(float, HeadReduceCoefW, 0) \
  X(bool, IntegeralReal, false) \
  X(float, IrregIvolCoef, 0) \
  X(bool, IsThinObj, false) \
  X(uint32_t, LeastHeight, 20) \
  X(int32_t, LeftIndent, 0) \
  X(bool, MaskBlack, false) \
  X(bool, MaskBlackToHighest, false) \
  X(float, MaxFrontPlaneSd, 15) \
  X(float, MaxShrinkedCoef, 0.8f) \
  X(bool, MeasureTotal, true) \
  X(int32_t, MinArea, 100) \
  X(bool, MultiObj, false) \
  X(bool, NeverBox, false) \
  X(bool, OnlyAllInSafeArea, false) \
  X(bool, OnlySafeAreaOnDepth, false) \
  X(bool, OptimizeBox, true) \
  X(bool, PixelsCutForPlane, false) \
  X(bool, PrefilterOutOfSafeRect, false) \
  X(bool, RemoveColorOf0Height, false) \
  X(bool, RemoveFullyContained, false) \
  X(float, RemoveGradThresh, 0) \
  X(bool, RemoveSmallArea, false) \
  X(float, RemoveSmallAreaSize, 0) \
  X(bool, RemoveSmallSafeRectInside, false) \
  X(float, RemoveSmallSafeRectInsideCoef, 0) \
  X(bool, RgbdRegister, false) \
  X(int32_t, RightIndent, 0) \
  X(float, RotateFix, 0) \
  X(float, SafeRectCoeff, 0) \
  X(bool, ShrinkIrregular, false) \
  X(float, SideEffectBias, 0) \
  X(float, SideEffectCoef, 0) \
  X(int32_t, StrategyOfPick, 0) \
  X(int32_t, ThinObjType, 0) \
  X(int32_t, ThinThred, 20) \
  X(int32_t, TopIndent, 0) \
  X(bool, UseBgColor, false) \
  X(bool, UseMoveFix, false) \
  X(bool, UseRectBounding, false) \
  X(bool, UseSpeedFix, false) \
  X(bool, ValidAreaCheck, false) \
  X(float, ValidInSafe, 0)

#define PM_STRUCTS(X) \
  X(VisionVec2f, BoxCuttingCoef, VisionVec2f{}) \
  X(VisionVec2i, BoxCuttingThresh, (VisionVec2i{10, 10})) \
  X(VisionVec3f, BoxFix, VisionVec3f{}) \
  X(VisionVec3f, BoxFix1000, VisionVec3f{}) \
  X(VisionVec3f, IrregFix, VisionVec3f{}) \
  X(VisionVec3f, IrregFix1000, VisionVec3f{}) \
  X(VisionVec2f, MoveFix, VisionVec2f{}) \
  X(VisionRect2i, Roi, VisionRect2i{}) \
  X(VisionVec2f, SpeedFix, VisionVec2f{})

struct PackageMeasure {
#define X(T, N, D) T N = D;
  PM_SCALARS(X)
  PM_STRUCTS(X)
#undef X
  VisionPlane bgPlane{0, 0, 0, 0};
  cv::Mat bgDepth, bgColor;
  bx::CameraInfo bgCamera;
};

PackageMeasure* as(void* p) { return static_cast<PackageMeasure*>(p); }

void* newImage(const cv::Mat& m, const bx::CameraInfo* camera = nullptr) {
  auto* img = new bx::Image();
  img->mat = m.clone();
  if (camera) img->camera = *camera;
  return img;
}

VisionPoint2d vp(double x, double y) { return VisionPoint2d{x, y}; }

VisionRRect vrect(const cv::RotatedRect& r) {
  return VisionRRect{vp(r.center.x, r.center.y), VisionSize2d{r.size.width, r.size.height}, r.angle};
}

// Camera rays and the background plane in the form n . X + d = height (n unit, d >= 0: the camera
// side is positive), with the plane frame e1, e2, n around the camera's foot O.
struct Geometry {
  bx::Projector pr;
  cv::Vec3d n, e1, e2, O;
  double d = 0;

  Geometry(const bx::Image& img, const VisionPlane& p) : pr(img) {
    n = cv::Vec3d(p.A, p.B, p.C);
    double len = cv::norm(n);
    n *= 1.0 / len;
    d = p.D / len;
    if (d < 0) {
      n = -n;
      d = -d;
    }
    O = -d * n;
    cv::Vec3d x(1, 0, 0);
    e1 = x - x.dot(n) * n;
    if (cv::norm(e1) < 1e-9) e1 = cv::Vec3d(0, 1, 0) - n[1] * n;
    e1 *= 1.0 / cv::norm(e1);
    e2 = n.cross(e1);
  }
  // Point of the ray through pixel (u, v) at `height` above the plane.
  cv::Vec3d at(double u, double v, double height) const {
    cv::Vec3d o, r;
    if (pr.perspective()) {
      o = cv::Vec3d(0, 0, 0);
      r = cv::Vec3d((u - pr.cx) / pr.fx, (v - pr.cy) / pr.fy, 1);
    } else {
      o = cv::Vec3d((u - pr.cam->centerX) * pr.cam->scaleX, (v - pr.cam->centerY) * pr.cam->scaleY, 0);
      r = cv::Vec3d(0, 0, 1);
    }
    double den = n.dot(r);
    double t = den == 0 ? 0 : (height - d - n.dot(o)) / den;
    return o + t * r;
  }
  cv::Point2d planeXY(const cv::Vec3d& p) const { return cv::Point2d(e1.dot(p - O), e2.dot(p - O)); }
};

void clear(Result_C* res) {
  std::memset(res, 0, sizeof(Result_C));
  res->vec = new std::vector<VisionPackageMeasureSingleResult>();
  res->frontDepthMask = new bx::Image();
  res->frontDepthImage = new bx::Image();
}

int compute(PackageMeasure& pm, void* depthHandle, void* colorHandle, Result_C* res) {
  PcvlError err{0, nullptr};
  const bx::Image* img = bx::depthInput(depthHandle, &err);
  if (img == nullptr) {
    bx::freeString(err.msg);
    return err.errorCode;
  }
  const VisionPlane& bp = pm.bgPlane;
  if (bp.A == 0 && bp.B == 0 && bp.C == 0) return bx::kBadArgument;
  const cv::Mat& depth = img->mat;
  Geometry g(*img, bp);

  cv::Rect roi(0, 0, depth.cols, depth.rows);
  if (pm.Roi.W > 0 && pm.Roi.H > 0) roi &= cv::Rect(pm.Roi.X, pm.Roi.Y, pm.Roi.W, pm.Roi.H);

  cv::Mat mask = cv::Mat::zeros(depth.size(), CV_8UC1);
  cv::Mat heights = cv::Mat::zeros(depth.size(), CV_64F);
  for (int v = roi.y; v < roi.y + roi.height; ++v)
    for (int u = roi.x; u < roi.x + roi.width; ++u) {
      uint16_t z = depth.at<uint16_t>(v, u);
      if (z == 0) continue;
      double h = g.n.dot(g.pr.point(u, v, z)) + g.d;
      heights.at<double>(v, u) = h;
      if (h > double(pm.LeastHeight)) mask.at<uint8_t>(v, u) = 255;
    }

  cv::Mat labels, stats, centroids;
  int count = cv::connectedComponentsWithStats(mask, labels, stats, centroids, 8, CV_32S);
  std::vector<int> kept;
  for (int i = 1; i < count; ++i)
    if (stats.at<int>(i, cv::CC_STAT_AREA) >= pm.MinArea) kept.push_back(i);
  std::stable_sort(kept.begin(), kept.end(), [&](int a, int b) {
    return stats.at<int>(a, cv::CC_STAT_AREA) > stats.at<int>(b, cv::CC_STAT_AREA);
  });
  if (!pm.MultiObj && kept.size() > 1) kept.resize(1);

  const cv::Mat* color = colorHandle ? &bx::asImage(colorHandle)->mat : nullptr;
  double sx = color && !color->empty() ? double(color->cols) / depth.cols : 1.0;
  double sy = color && !color->empty() ? double(color->rows) / depth.rows : 1.0;
  cv::Vec3d axis = g.at(depth.cols / 2.0, depth.rows / 2.0, 0);
  cv::Vec2d scale = g.pr.pixelSize(axis[2]);
  auto proj = [&](const cv::Point2d& p) { return vp(p.x / scale[0], p.y / scale[1]); };

  auto* results = bx::asVector<VisionPackageMeasureSingleResult>(res->vec);
  cv::Mat front = cv::Mat::zeros(depth.size(), CV_8UC1);
  for (int label : kept) {
    std::vector<double> hs;
    std::vector<cv::Point2f> corners;
    double integral = 0;
    for (int v = roi.y; v < roi.y + roi.height; ++v)
      for (int u = roi.x; u < roi.x + roi.width; ++u) {
        if (labels.at<int>(v, u) != label) continue;
        front.at<uint8_t>(v, u) = 255;
        double h = heights.at<double>(v, u);
        hs.push_back(h);
        cv::Vec2d px = g.pr.pixelSize(depth.at<uint16_t>(v, u));
        integral += px[0] * px[1] * h;
        for (float du : {-0.5f, 0.5f})
          for (float dv : {-0.5f, 0.5f}) corners.emplace_back(u + du, v + dv);
      }
    double mean = 0, sq = 0;
    for (double h : hs) mean += h;
    mean /= hs.size();
    for (double h : hs) sq += (h - mean) * (h - mean);
    std::vector<double> sorted = hs;
    size_t k = size_t(0.95 * (sorted.size() - 1));
    std::nth_element(sorted.begin(), sorted.begin() + k, sorted.end());
    double height = sorted[k];

    cv::RotatedRect rr = cv::minAreaRect(corners);
    cv::Point2f px4[4];
    rr.points(px4);
    VisionPackageMeasureSingleResult r{};
    cv::Point2d real[4];
    cv::Vec3d top[4];
    for (int i = 0; i < 4; ++i) {
      top[i] = g.at(px4[i].x, px4[i].y, height);
      real[i] = g.planeXY(top[i]);
      r.pixelPoints[i] = vp(px4[i].x, px4[i].y);
      r.pixelPointsRGB[i] = vp(px4[i].x * sx, px4[i].y * sy);
      r.realPoints[i] = vp(real[i].x, real[i].y);
      r.verts[i] = r.realPoints[i];
      r.pixelPointsProj[i] = proj(real[i]);
    }
    double side1 = cv::norm(top[1] - top[0]), side2 = cv::norm(top[2] - top[1]);
    cv::Point2d longSide = side1 >= side2 ? real[1] - real[0] : real[2] - real[1];
    double length = std::max(side1, side2), width = std::min(side1, side2);
    double angle = std::atan2(longSide.y, longSide.x) * 180 / CV_PI;
    if (angle > 90) angle -= 180;
    if (angle <= -90) angle += 180;

    double fill = rr.size.area() > 0 ? hs.size() / double(rr.size.area()) : 0;
    r.type = pm.AlwaysBox ? 0 : pm.NeverBox ? 1 : (fill >= 0.85 ? 0 : 1);
    const VisionVec3f& fix = r.type == 0 ? pm.BoxFix : pm.IrregFix;
    r.boundingSize = VisionVec3d{length, width, height};
    r.optimizedSize = VisionVec3d{length + fix.X, width + fix.Y, height + fix.Z};
    r.integeralVolume = r.type == 0 ? r.optimizedSize.X * r.optimizedSize.Y * r.optimizedSize.Z : integral;
    r.frontSd = std::sqrt(sq / hs.size());
    r.headAngleH2L = angle;
    r.rBoundingRect = vrect(rr);
    std::vector<cv::Point2f> realF(real, real + 4);
    r.rOptimizedRect = vrect(cv::minAreaRect(realF));
    cv::Rect2f bounds = rr.boundingRect2f();
    r.safeDistance = VisionVec4d{bounds.x - roi.x, bounds.y - roi.y, roi.x + roi.width - (bounds.x + bounds.width),
                                 roi.y + roi.height - (bounds.y + bounds.height)};
    cv::Vec3d tc = g.at(rr.center.x, rr.center.y, height);
    r.topCenter = VisionPoint3d{tc[0], tc[1], tc[2]};
    results->push_back(r);
  }

  cv::Matx33d R(g.e1[0], g.e1[1], g.e1[2], g.e2[0], g.e2[1], g.e2[2], g.n[0], g.n[1], g.n[2]);
  cv::Vec3d t = -(R * g.O);
  double C[16] = {R(0, 0), R(0, 1), R(0, 2), t[0], R(1, 0), R(1, 1), R(1, 2), t[1],
                  R(2, 0), R(2, 1), R(2, 2), t[2], 0, 0, 0, 1};
  std::memcpy(&res->C, C, sizeof(C));
  res->scaleXY = vp(scale[0], scale[1]);
  cv::Point2d roiCorners[4] = {{double(roi.x), double(roi.y)},
                               {double(roi.x + roi.width), double(roi.y)},
                               {double(roi.x + roi.width), double(roi.y + roi.height)},
                               {double(roi.x), double(roi.y + roi.height)}};
  for (int i = 0; i < 4; ++i) res->projSafeVerts[i] = proj(g.planeXY(g.at(roiCorners[i].x, roiCorners[i].y, 0)));
  res->bgPlane = bp;
  res->depthSize = VisionSize2i{depth.cols, depth.rows};
  bx::asImage(res->frontDepthMask)->mat = front;
  cv::Mat frontDepth = cv::Mat::zeros(depth.size(), CV_16UC1);
  depth.copyTo(frontDepth, front);
  bx::asImage(res->frontDepthImage)->mat = frontDepth;
  bx::asImage(res->frontDepthImage)->camera = img->camera;
  return bx::kOk;
}

}  // namespace

BX_API void* packageMeasure_new1() { return new PackageMeasure(); }
BX_API void packageMeasure_delete(void* p) { delete as(p); }

BX_API int packageMeasure_compute(void* p, void* depth, void* color, Result_C* res) {
  clear(res);
  try {
    return compute(*as(p), depth, color, res);
  } catch (...) {
    return bx::kFailed;
  }
}

// Deletes the two images; the vector belongs to the managed side (VectorOfSingleResult).
BX_API void packageMeasure_clearResult(Result_C* res) {
  delete bx::asImage(res->frontDepthMask);
  delete bx::asImage(res->frontDepthImage);
  res->frontDepthMask = nullptr;
  res->frontDepthImage = nullptr;
}

BX_API void getBg(void* p, VisionBgResult* r) {
  PackageMeasure& pm = *as(p);
  r->bgPlane = pm.bgPlane;
  r->bgDepth = pm.bgDepth.empty() ? nullptr : newImage(pm.bgDepth, &pm.bgCamera);
  r->bgColor = pm.bgColor.empty() ? nullptr : newImage(pm.bgColor);
}

BX_API void setBg(void* p, VisionBgResult v) {
  PackageMeasure& pm = *as(p);
  pm.bgPlane = v.bgPlane;
  const bx::Image* depth = bx::asImage(v.bgDepth);
  pm.bgDepth = depth ? depth->mat.clone() : cv::Mat();
  pm.bgCamera = depth ? depth->camera : bx::CameraInfo();
  pm.bgColor = v.bgColor ? bx::asImage(v.bgColor)->mat.clone() : cv::Mat();
}

// Background from one depth image: the floor (bx::floorPlane, pixels within LeastHeight mm of
// it) inside roi (empty = whole image) becomes the tool's background plane, the images its
// background images, and groundMask (an image handle) the floor pixels.
BX_API int genBgDepthFromSingleImage(void* p, void* depth, void* color, VisionRect2i roi, void* groundMask) {
  PackageMeasure& pm = *as(p);
  PcvlError err{0, nullptr};
  const bx::Image* img = bx::depthInput(depth, &err);
  if (img == nullptr) {
    bx::freeString(err.msg);
    return err.errorCode;
  }
  cv::Mat mask = cv::Mat::zeros(img->mat.size(), CV_8UC1);
  cv::Rect r(0, 0, mask.cols, mask.rows);
  if (roi.W > 0 && roi.H > 0) r &= cv::Rect(roi.X, roi.Y, roi.W, roi.H);
  mask(r).setTo(cv::Scalar(255));
  bx::Plane plane;
  double rmse = 0;
  cv::Mat floor;
  if (!bx::floorPlane(*img, mask, pm.LeastHeight, &plane, &rmse, &floor)) return bx::kFailed;
  pm.bgPlane = plane.vision();
  pm.bgDepth = img->mat.clone();
  pm.bgCamera = img->camera;
  pm.bgColor = color ? bx::asImage(color)->mat.clone() : cv::Mat();
  if (bx::Image* out = bx::asImage(groundMask)) {
    out->mat = floor;
    out->camera = img->camera;
  }
  return bx::kOk;
}

// ---------------------------------------------------------------- parameters (stored, returned)
#define X(T, N, D)                                                  \
  BX_API T get##N(void* p) { return as(p)->N; }                     \
  BX_API void set##N(void* p, T v) { as(p)->N = v; }
PM_SCALARS(X)
#undef X
#define X(T, N, D)                                                  \
  BX_API void get##N(void* p, T* v) { *v = as(p)->N; }              \
  BX_API void set##N(void* p, T v) { as(p)->N = v; }
PM_STRUCTS(X)
#undef X
