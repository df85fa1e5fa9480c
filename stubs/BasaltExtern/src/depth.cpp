// Stand-in for the native vision library "BasaltExtern": the depth-image tools (App/DepthRender.cs,
// DepthSpeckleFilter.cs, DepthImageHeightCalculator.cs, DepthImagePlaneEstimator.cs,
// DepthImageVolumeCalculator.cs, SetupHelper.cs), computed plainly from the pixels.
// - A depth image is CV_16UC1 in mm, 0 = no depth. A pixel (u, v) with depth z is back-projected
//   with the image's camera info: perspective x = (u - cx) z / fx, y = (v - cy) z / fy (intrinsics
//   scaled to the image size), orthographic x = (u - centerX) scaleX, y = (v - centerY) scaleY.
// - Height above a base plane A x + B y + C z + D = 0 is the point's distance to the plane, positive
//   on the camera's side of it.
// - A fitted plane is the least-squares (PCA) plane of the back-projected points, its normal turned
//   so that C >= 0 (pointing away from the camera), |normal| = 1. Its result also gives the RMS
//   distance (sd), the distance of the camera from the plane (offSet = -D), the tilt of the normal
//   from the optical axis and the direction of that tilt in the image plane (rotation), in degrees.
// - ROI modes 0..5: whole image, rectangle, rotated rectangle, polygon, circle, ellipse. In the
//   height calculator, region mode 1 uses the ROI's bounding box, 2 the ROI itself.
// - Rendering maps depth linearly (range mode 0: [min, max] distance, 1: the image's own depth
//   range) onto colour type 0 rainbow, 1 blue-red, 2 grey; no depth stays black.
// - Speckles are 4-connected regions of valid pixels whose neighbours differ by at most maxDiff
//   (maxDistance in 3D for point images); regions of at most maxSpeckleSize pixels are replaced.
// - A pixel belongs to a rotated rectangle, circle or ellipse ROI when its centre lies inside it.
#include "common.h"

#include <opencv2/imgproc.hpp>

#include <algorithm>
#include <cfloat>
#include <cmath>
#include <numeric>
#include <stdexcept>

namespace {

static_assert(sizeof(VisionPlane) == 4 * sizeof(double), "VisionPlane is A, B, C, D");
static_assert(sizeof(VisionRRect) == 5 * sizeof(double), "VisionRRect is centre, size, angle");

// ---------------------------------------------------------------- shared helpers

// Projector, depthInput, Plane and fitPlane live in common.h (shared with package measuring).
using bx::Projector;
using bx::depthInput;
using bx::Plane;
using bx::fitPlane;

// Settings shared by the height calculator and the plane estimator: the ROI shape.
struct Roi {
  int mode = 0;
  VisionRect2i rect{0, 0, 0, 0};
  VisionRRect rrect{};
  std::vector<VisionPoint2i> polygon;
  VisionCircle circle{};
  VisionEllipse ellipse{};

  // Sets to 255 the pixels whose centre lies in the rotated rectangle (or its inscribed ellipse).
  static void inside(cv::Mat& m, VisionPoint2d c, VisionSize2d s, double angleDeg, bool ellipse) {
    double a = angleDeg * CV_PI / 180, co = std::cos(a), si = std::sin(a);
    double hw = s.Width / 2, hh = s.Height / 2;
    if (hw <= 0 || hh <= 0) return;
    for (int v = 0; v < m.rows; ++v)
      for (int u = 0; u < m.cols; ++u) {
        double x = (u - c.X) * co + (v - c.Y) * si, y = -(u - c.X) * si + (v - c.Y) * co;
        bool in = ellipse ? (x * x) / (hw * hw) + (y * y) / (hh * hh) <= 1 : std::abs(x) < hw && std::abs(y) < hh;
        if (in) m.at<uint8_t>(v, u) = 255;
      }
  }

  // 255 where the ROI is (whole image for mode 0).
  cv::Mat mask(cv::Size size) const {
    cv::Mat m(size, CV_8UC1, cv::Scalar(0));
    switch (mode) {
      case 1:
        cv::rectangle(m, cv::Rect(rect.X, rect.Y, rect.W, rect.H), cv::Scalar(255), cv::FILLED);
        break;
      case 2:
        inside(m, rrect.center, rrect.size, rrect.angle, false);
        break;
      case 3: {
        std::vector<std::vector<cv::Point>> p(1);
        for (const auto& q : polygon) p[0].emplace_back(q.X, q.Y);
        if (!p[0].empty()) cv::fillPoly(m, p, cv::Scalar(255));
        break;
      }
      case 4:
        inside(m, circle.Center, VisionSize2d{2 * circle.Radius, 2 * circle.Radius}, 0, true);
        break;
      case 5:
        inside(m, ellipse.Center, ellipse.Size, ellipse.Angle, true);
        break;
      default:
        m.setTo(cv::Scalar(255));
    }
    return m;
  }
  void setPolygon(const VisionPolygonInt& p) {
    polygon.assign(p.points, p.points + (p.points ? std::max(p.size, 0) : 0));
  }
  void getPolygon(VisionPolygonInt* p) const {
    p->points = const_cast<VisionPoint2i*>(polygon.data());
    p->size = int32_t(polygon.size());
  }
};

// Back-projected valid pixels under mask.
std::vector<cv::Vec3d> maskedPoints(const bx::Image& img, const cv::Mat& mask) {
  Projector pr(img);
  std::vector<cv::Vec3d> pts;
  for (int v = 0; v < img.mat.rows; ++v)
    for (int u = 0; u < img.mat.cols; ++u) {
      uint16_t z = img.mat.at<uint16_t>(v, u);
      if (z != 0 && mask.at<uint8_t>(v, u)) pts.push_back(pr.point(u, v, z));
    }
  return pts;
}

// ---------------------------------------------------------------- render

struct DepthRender {
  int colorType = 0;
  int rangeMode = 1;
  int minDistance = 0;
  int maxDistance = 5000;
};

cv::Mat renderDepth(const cv::Mat& depth, int colorType, int rangeMode, double lo, double hi) {
  cv::Mat d;
  depth.convertTo(d, CV_64F);
  cv::Mat valid = (d > 0) & (d == d);
  if (rangeMode == 1 && cv::countNonZero(valid) > 0) cv::minMaxLoc(d, &lo, &hi, nullptr, nullptr, valid);
  if (hi <= lo) hi = lo + 1;
  cv::Mat t;
  d.convertTo(t, CV_8U, 255.0 / (hi - lo), -lo * 255.0 / (hi - lo));  // saturates outside the range
  cv::Mat out;
  if (colorType == 0) {
    cv::applyColorMap(t, out, cv::COLORMAP_RAINBOW);
  } else if (colorType == 1) {
    cv::applyColorMap(t, out, cv::COLORMAP_JET);
  } else {
    cv::cvtColor(t, out, cv::COLOR_GRAY2BGR);
  }
  out.setTo(cv::Scalar::all(0), ~valid);
  return out;
}

// ---------------------------------------------------------------- speckle filter

struct DepthSpeckleFilter {
  int newVal = 0;
  int maxSpeckleSize = 100;
  int maxDiff = 10;
  double maxDistance = 10;
};

// Replaces by `replace` every 4-connected region of at most maxSize valid pixels, where
// similar(a, b) links neighbours.
template <class Valid, class Similar, class Replace>
void removeSpeckles(cv::Mat& img, int maxSize, Valid valid, Similar similar, Replace replace) {
  cv::Mat seen(img.size(), CV_8UC1, cv::Scalar(0));
  std::vector<cv::Point> region, stack;
  const cv::Point steps[4] = {{1, 0}, {-1, 0}, {0, 1}, {0, -1}};
  for (int y = 0; y < img.rows; ++y)
    for (int x = 0; x < img.cols; ++x) {
      if (seen.at<uint8_t>(y, x) || !valid(img, cv::Point(x, y))) continue;
      region.clear();
      stack.assign(1, cv::Point(x, y));
      seen.at<uint8_t>(y, x) = 1;
      while (!stack.empty()) {
        cv::Point p = stack.back();
        stack.pop_back();
        region.push_back(p);
        for (const auto& s : steps) {
          cv::Point q = p + s;
          if (q.x < 0 || q.y < 0 || q.x >= img.cols || q.y >= img.rows || seen.at<uint8_t>(q)) continue;
          if (!valid(img, q) || !similar(img, p, q)) continue;
          seen.at<uint8_t>(q) = 1;
          stack.push_back(q);
        }
      }
      if (int(region.size()) <= maxSize)
        for (const auto& p : region) replace(img, p);
    }
}

// ---------------------------------------------------------------- height calculator

struct HeightCalculator {
  Roi roi;
  int regionMode = 2;
  VisionPlane basePlane{0, 0, 1, -1000};
  double lowTailFrac = 0.01, highTailFrac = 0.01, stdDevMult = 0;
  bool rangeFilterEnabled = false;
  double rangeLow = 10, rangeHigh = 100;
  int rangeMode = 1;
  bool includeHistogram = false;
};

cv::Mat histogramImage(const std::vector<double>& sorted) {
  const int bins = 256, h = 200;
  cv::Mat img(h, bins, CV_8UC3, cv::Scalar::all(255));
  if (sorted.empty()) return img;
  double lo = sorted.front(), hi = sorted.back();
  std::vector<int> count(bins, 0);
  for (double v : sorted) count[std::min(bins - 1, int((v - lo) / (hi - lo + 1e-12) * bins))]++;
  int top = *std::max_element(count.begin(), count.end());
  for (int i = 0; i < bins; ++i)
    if (count[i] > 0) cv::line(img, {i, h - 1}, {i, h - 1 - count[i] * (h - 1) / top}, cv::Scalar(255, 0, 0));
  return img;
}

// ---------------------------------------------------------------- volume, setup

struct VolumeCalculator {
  VisionPlane basePlane{0, 0, 1, -1000};
  uint32_t leastHeight = 1;
  VisionRect2i roi{0, 0, 0, 0};
};

struct SetupHelper {
  double wCoef = 0.5, hCoef = 0.5;
};

template <class T>
T* as(void* p) { return static_cast<T*>(p); }

bx::Image* newImage(cv::Mat mat) {
  auto* out = new bx::Image();
  out->mat = mat;
  return out;
}

}  // namespace

// ================================================================ DepthRender_*

BX_API void* DepthRender_New1() { return new DepthRender(); }
BX_API void DepthRender_delete(void* p) { delete as<DepthRender>(p); }
BX_API int DepthRender_GetColorType(void* p) { return as<DepthRender>(p)->colorType; }
BX_API void DepthRender_SetColorType(void* p, int v) { as<DepthRender>(p)->colorType = v; }
BX_API int DepthRender_GetRangeMode(void* p) { return as<DepthRender>(p)->rangeMode; }
BX_API void DepthRender_SetRangeMode(void* p, int v) { as<DepthRender>(p)->rangeMode = v; }
BX_API int DepthRender_GetMinDistance(void* p) { return as<DepthRender>(p)->minDistance; }
BX_API void DepthRender_SetMinDistance(void* p, int v) { as<DepthRender>(p)->minDistance = v; }
BX_API int DepthRender_GetMaxDistance(void* p) { return as<DepthRender>(p)->maxDistance; }
BX_API void DepthRender_SetMaxDistance(void* p, int v) { as<DepthRender>(p)->maxDistance = v; }
BX_API void DepthRender_SetColorRange(void* p, int minDis, int maxDis) {
  as<DepthRender>(p)->minDistance = minDis;
  as<DepthRender>(p)->maxDistance = maxDis;
}

// A new colour image; an empty one when the input is not a one-channel depth image.
BX_API void* DepthRender_Compute(void* p, void* image) {
  const DepthRender* r = as<DepthRender>(p);
  const bx::Image* img = bx::asImage(image);
  if (r == nullptr || img == nullptr || img->mat.empty() || img->mat.channels() != 1 ||
      (img->mat.depth() != CV_16U && img->mat.depth() != CV_32F))
    return new bx::Image();
  return newImage(renderDepth(img->mat, r->colorType, r->rangeMode, r->minDistance, r->maxDistance));
}

// ================================================================ DepthSpeckleFilter_*

BX_API void* DepthSpeckleFilter_New1() { return new DepthSpeckleFilter(); }
BX_API void DepthSpeckleFilter_delete(void* p) { delete as<DepthSpeckleFilter>(p); }
BX_API int DepthSpeckleFilter_getNewVal(void* p) { return as<DepthSpeckleFilter>(p)->newVal; }
BX_API void DepthSpeckleFilter_setNewVal(void* p, int v) { as<DepthSpeckleFilter>(p)->newVal = v; }
BX_API int DepthSpeckleFilter_getMaxSpeckleSize(void* p) { return as<DepthSpeckleFilter>(p)->maxSpeckleSize; }
BX_API void DepthSpeckleFilter_setMaxSpeckleSize(void* p, int v) { as<DepthSpeckleFilter>(p)->maxSpeckleSize = v; }
BX_API int DepthSpeckleFilter_getMaxDiff(void* p) { return as<DepthSpeckleFilter>(p)->maxDiff; }
BX_API void DepthSpeckleFilter_setMaxDiff(void* p, int v) { as<DepthSpeckleFilter>(p)->maxDiff = v; }
BX_API double DepthSpeckleFilter_getMaxDistance(void* p) { return as<DepthSpeckleFilter>(p)->maxDistance; }
BX_API void DepthSpeckleFilter_setMaxDistance(void* p, double v) { as<DepthSpeckleFilter>(p)->maxDistance = v; }

// 16-bit depth: pixels equal to 0 or newVal belong to no region; speckles become newVal.
BX_API void* DepthSpeckleFilter_Compute(void*, void* image, int newVal, int maxSpeckleSize, int maxDiff) {
  const bx::Image* img = bx::asImage(image);
  if (img == nullptr || img->mat.type() != CV_16UC1) return new bx::Image();
  auto* out = new bx::Image(*img);
  out->mat = img->mat.clone();
  removeSpeckles(
      out->mat, maxSpeckleSize,
      [&](const cv::Mat& m, cv::Point p) { uint16_t z = m.at<uint16_t>(p); return z != 0 && z != newVal; },
      [&](const cv::Mat& m, cv::Point a, cv::Point b) {
        return std::abs(int(m.at<uint16_t>(a)) - int(m.at<uint16_t>(b))) <= maxDiff;
      },
      [&](cv::Mat& m, cv::Point p) { m.at<uint16_t>(p) = cv::saturate_cast<uint16_t>(newVal); });
  return out;
}

// 32-bit depth (CV_32FC1) or point image (CV_32FC3): a point with z <= 0 or NaN is invalid;
// speckles become 0.
BX_API void* DepthSpeckleFilter_ComputeP3d(void*, void* image, int maxSpeckleSize, int maxDistance) {
  const bx::Image* img = bx::asImage(image);
  if (img == nullptr || (img->mat.type() != CV_32FC1 && img->mat.type() != CV_32FC3)) return new bx::Image();
  auto* out = new bx::Image(*img);
  out->mat = img->mat.clone();
  if (out->mat.channels() == 1) {
    removeSpeckles(
        out->mat, maxSpeckleSize, [](const cv::Mat& m, cv::Point p) { return m.at<float>(p) > 0; },
        [&](const cv::Mat& m, cv::Point a, cv::Point b) {
          return std::abs(m.at<float>(a) - m.at<float>(b)) <= maxDistance;
        },
        [](cv::Mat& m, cv::Point p) { m.at<float>(p) = 0; });
  } else {
    removeSpeckles(
        out->mat, maxSpeckleSize, [](const cv::Mat& m, cv::Point p) { return m.at<cv::Vec3f>(p)[2] > 0; },
        [&](const cv::Mat& m, cv::Point a, cv::Point b) {
          return cv::norm(m.at<cv::Vec3f>(a) - m.at<cv::Vec3f>(b)) <= maxDistance;
        },
        [](cv::Mat& m, cv::Point p) { m.at<cv::Vec3f>(p) = cv::Vec3f(0, 0, 0); });
  }
  return out;
}

// ================================================================ DepthImageHeightCalculator_*

#define HC as<HeightCalculator>(p)
BX_API void* DepthImageHeightCalculator_New1() { return new HeightCalculator(); }
BX_API void DepthImageHeightCalculator_delete(void* p) { delete HC; }
BX_API int DepthImageHeightCalculator_getRoiMode(void* p) { return HC->roi.mode; }
BX_API void DepthImageHeightCalculator_setRoiMode(void* p, int v) { HC->roi.mode = v; }
BX_API void DepthImageHeightCalculator_getRoiRect(void* p, VisionRect2i* v) { *v = HC->roi.rect; }
BX_API void DepthImageHeightCalculator_setRoiRect(void* p, VisionRect2i v) { HC->roi.rect = v; }
BX_API void DepthImageHeightCalculator_getRoiRRect(void* p, VisionRRect* v) { *v = HC->roi.rrect; }
BX_API void DepthImageHeightCalculator_setRoiRRect(void* p, VisionRRect v) { HC->roi.rrect = v; }
BX_API void DepthImageHeightCalculator_getRoiPolygon(void* p, VisionPolygonInt* v) { HC->roi.getPolygon(v); }
BX_API void DepthImageHeightCalculator_setRoiPolygon(void* p, VisionPolygonInt v) { HC->roi.setPolygon(v); }
BX_API void DepthImageHeightCalculator_getRoiCircle(void* p, VisionCircle* v) { *v = HC->roi.circle; }
BX_API void DepthImageHeightCalculator_setRoiCircle(void* p, VisionCircle v) { HC->roi.circle = v; }
BX_API void DepthImageHeightCalculator_getRoiEllipse(void* p, VisionEllipse* v) { *v = HC->roi.ellipse; }
BX_API void DepthImageHeightCalculator_setRoiEllipse(void* p, VisionEllipse v) { HC->roi.ellipse = v; }
BX_API void DepthImageHeightCalculator_addPoint(void* p, VisionPoint2i v) { HC->roi.polygon.push_back(v); }
BX_API void DepthImageHeightCalculator_delPoint(void* p, int index) {
  auto& poly = HC->roi.polygon;
  if (index >= 0 && index < int(poly.size())) poly.erase(poly.begin() + index);
}
BX_API int DepthImageHeightCalculator_getRegionMode(void* p) { return HC->regionMode; }
BX_API void DepthImageHeightCalculator_setRegionMode(void* p, int v) { HC->regionMode = v; }
BX_API void DepthImageHeightCalculator_getBasePlane(void* p, VisionPlane* v) { *v = HC->basePlane; }
BX_API void DepthImageHeightCalculator_setBasePlane(void* p, VisionPlane v) { HC->basePlane = v; }
BX_API double DepthImageHeightCalculator_getLowTailFrac(void* p) { return HC->lowTailFrac; }
BX_API void DepthImageHeightCalculator_setLowTailFrac(void* p, double v) { HC->lowTailFrac = v; }
BX_API double DepthImageHeightCalculator_getHighTailFrac(void* p) { return HC->highTailFrac; }
BX_API void DepthImageHeightCalculator_setHighTailFrac(void* p, double v) { HC->highTailFrac = v; }
BX_API double DepthImageHeightCalculator_getStdDevMult(void* p) { return HC->stdDevMult; }
BX_API void DepthImageHeightCalculator_setStdDevMult(void* p, double v) { HC->stdDevMult = v; }
BX_API bool DepthImageHeightCalculator_getHeightRangeFilterEnabled(void* p) { return HC->rangeFilterEnabled; }
BX_API void DepthImageHeightCalculator_setHeightRangeFilterEnabled(void* p, bool v) { HC->rangeFilterEnabled = v; }
BX_API double DepthImageHeightCalculator_getHeightRangeFilterLow(void* p) { return HC->rangeLow; }
BX_API void DepthImageHeightCalculator_setHeightRangeFilterLow(void* p, double v) { HC->rangeLow = v; }
BX_API double DepthImageHeightCalculator_getHeightRangeFilterHigh(void* p) { return HC->rangeHigh; }
BX_API void DepthImageHeightCalculator_setHeightRangeFilterHigh(void* p, double v) { HC->rangeHigh = v; }
BX_API int DepthImageHeightCalculator_getHeightRangeFilterMode(void* p) { return HC->rangeMode; }
BX_API void DepthImageHeightCalculator_setHeightRangeFilterMode(void* p, int v) { HC->rangeMode = v; }
BX_API bool DepthImageHeightCalculator_getIncludeHistogramInResult(void* p) { return HC->includeHistogram; }
BX_API void DepthImageHeightCalculator_setIncludeHistogramInResult(void* p, bool v) { HC->includeHistogram = v; }

// Height statistics of the valid pixels in the region (range filter 1: keep heights in
// [low, high], 2: keep those outside). Tails are the heights at the lowTailFrac and
// 1 - highTailFrac quantiles. *hist gets a new histogram image when genHist is set.
BX_API void DepthImageHeightCalculator_compute(void* p, void* image, VisionDepthImageHeightCalculatorResult* result,
                                               bool genHist, PcvlError* error, void** hist) {
  const HeightCalculator* hc = HC;
  const bx::Image* img = depthInput(image, error);
  if (img == nullptr) return;
  bx::guarded(error, [&] {
    cv::Mat mask = hc->roi.mask(img->mat.size());
    cv::Rect box = cv::boundingRect(mask);
    if (hc->regionMode == 1) mask(box).setTo(cv::Scalar(255));
    Plane base(hc->basePlane);
    Projector pr(*img);
    std::vector<double> h;
    for (int v = 0; v < img->mat.rows; ++v)
      for (int u = 0; u < img->mat.cols; ++u) {
        uint16_t z = img->mat.at<uint16_t>(v, u);
        if (z == 0 || !mask.at<uint8_t>(v, u)) continue;
        double hv = base.height(pr.point(u, v, z));
        bool in = hv >= hc->rangeLow && hv <= hc->rangeHigh;
        if (hc->rangeFilterEnabled && (hc->rangeMode == 2 ? in : !in)) continue;
        h.push_back(hv);
      }
    result->NumRegionBoundingBoxPixels = box.area();
    result->NumCarePixels = cv::countNonZero(mask);
    result->NumUsedPixels = int32_t(h.size());
    if (h.empty()) {
      bx::setError(error, bx::kFailed, "no valid depth in the region");
      return;
    }
    std::sort(h.begin(), h.end());
    size_t n = h.size();
    auto quantile = [&](double f) { return h[std::min(n - 1, size_t(std::max(0.0, f) * (n - 1) + 0.5))]; };
    double mean = std::accumulate(h.begin(), h.end(), 0.0) / n, var = 0;
    for (double x : h) var += (x - mean) * (x - mean);
    result->Mean = mean;
    result->Median = n % 2 ? h[n / 2] : (h[n / 2 - 1] + h[n / 2]) / 2;
    result->Minimum = h.front();
    result->Maximum = h.back();
    result->LowTail = quantile(hc->lowTailFrac);
    result->HighTail = quantile(1.0 - hc->highTailFrac);
    result->MeanPlusStdDevMult = mean + hc->stdDevMult * std::sqrt(var / n);
    if (genHist && hist != nullptr) *hist = newImage(histogramImage(h));
  });
}
#undef HC

// ================================================================ DepthImagePlaneEstimator_*

#define PE as<Roi>(p)
BX_API void* DepthImagePlaneEstimator_New1() { return new Roi(); }
BX_API void DepthImagePlaneEstimator_delete(void* p) { delete PE; }
BX_API int DepthImagePlaneEstimator_getRoiMask(void* p) { return PE->mode; }
BX_API void DepthImagePlaneEstimator_setRoiMask(void* p, int v) { PE->mode = v; }
BX_API void DepthImagePlaneEstimator_getRoiRect(void* p, VisionRect2i* v) { *v = PE->rect; }
BX_API void DepthImagePlaneEstimator_setRoiRect(void* p, VisionRect2i v) { PE->rect = v; }
BX_API void DepthImagePlaneEstimator_getRoiRRect(void* p, VisionRRect* v) { *v = PE->rrect; }
BX_API void DepthImagePlaneEstimator_setRoiRRect(void* p, VisionRRect v) { PE->rrect = v; }
BX_API void DepthImagePlaneEstimator_getRoiPolygon(void* p, VisionPolygonInt* v) { PE->getPolygon(v); }
BX_API void DepthImagePlaneEstimator_setRoiPolygon(void* p, VisionPolygonInt v) { PE->setPolygon(v); }
BX_API void DepthImagePlaneEstimator_getRoiCircle(void* p, VisionCircle* v) { *v = PE->circle; }
BX_API void DepthImagePlaneEstimator_setRoiCircle(void* p, VisionCircle v) { PE->circle = v; }
BX_API void DepthImagePlaneEstimator_getRoiEllipse(void* p, VisionEllipse* v) { *v = PE->ellipse; }
BX_API void DepthImagePlaneEstimator_setRoiEllipse(void* p, VisionEllipse v) { PE->ellipse = v; }

BX_API void DepthImagePlaneEstimator_compute(void* p, void* image, VisionDepthImagePlaneEstimatorResult* result,
                                             PcvlError* error) {
  const Roi* roi = PE;
  const bx::Image* img = depthInput(image, error);
  if (img == nullptr) return;
  bx::guarded(error, [&] {
    std::vector<cv::Vec3d> pts = maskedPoints(*img, roi->mask(img->mat.size()));
    if (pts.size() < 3) {
      bx::setError(error, bx::kFailed, "fewer than 3 valid depth pixels in the region");
      return;
    }
    double rmse = 0;
    Plane pl = fitPlane(pts, &rmse);
    result->num = int32_t(pts.size());
    result->sd = rmse;
    result->offSet = -pl.d;
    result->tilt = std::acos(std::min(1.0, pl.c)) * 180.0 / CV_PI;
    result->rotation = std::atan2(pl.b, pl.a) * 180.0 / CV_PI;
    result->normal = VisionVec3d{pl.a, pl.b, pl.c};
    result->plane = pl.vision();
  });
}
#undef PE

// ================================================================ DepthImageVolumeCalculatorTool_*

#define VC as<VolumeCalculator>(p)
BX_API void* DepthImageVolumeCalculatorTool_New1() { return new VolumeCalculator(); }
BX_API void DepthImageVolumeCalculatorTool_delete(void* p) { delete VC; }
BX_API void DepthImageVolumeCalculatorTool_getBasePlane(void* p, VisionPlane* v) { *v = VC->basePlane; }
BX_API void DepthImageVolumeCalculatorTool_setBasePlane(void* p, VisionPlane v) { VC->basePlane = v; }
BX_API uint32_t DepthImageVolumeCalculatorTool_getLeastHeight(void* p) { return VC->leastHeight; }
BX_API void DepthImageVolumeCalculatorTool_setLeastHeight(void* p, uint32_t v) { VC->leastHeight = v; }
BX_API void DepthImageVolumeCalculatorTool_getRoi(void* p, VisionRect2i* v) { *v = VC->roi; }
BX_API void DepthImageVolumeCalculatorTool_setRoi(void* p, VisionRect2i v) { VC->roi = v; }

// Sum over the pixels of the rectangle (an empty one: the whole image) whose height above the base
// plane is at least leastHeight of height x the area the pixel covers. boundingBox is the x and y
// extent of the ground those pixels cover and their largest height.
BX_API void DepthImageVolumeCalculatorTool_compute(void* p, void* image,
                                                   VisionDepthImageVolumeCalculatorToolResult* result,
                                                   PcvlError* error) {
  const VolumeCalculator* vc = VC;
  const bx::Image* img = depthInput(image, error);
  if (img == nullptr) return;
  cv::Rect all(0, 0, img->mat.cols, img->mat.rows);
  cv::Rect r = vc->roi.W > 0 && vc->roi.H > 0 ? cv::Rect(vc->roi.X, vc->roi.Y, vc->roi.W, vc->roi.H) & all : all;
  Plane base(vc->basePlane);
  Projector pr(*img);
  double volume = 0, hmax = 0;
  cv::Vec3d lo(DBL_MAX, DBL_MAX, 0), hi(-DBL_MAX, -DBL_MAX, 0);
  for (int v = r.y; v < r.br().y; ++v)
    for (int u = r.x; u < r.br().x; ++u) {
      uint16_t z = img->mat.at<uint16_t>(v, u);
      if (z == 0) continue;
      cv::Vec3d pt = pr.point(u, v, z);
      double h = base.height(pt);
      if (h <= 0 || h < vc->leastHeight) continue;
      cv::Vec2d px = pr.pixelSize(z);
      volume += h * px[0] * px[1];
      hmax = std::max(hmax, h);
      for (int k = 0; k < 2; ++k) {
        lo[k] = std::min(lo[k], pt[k] - px[k] / 2);
        hi[k] = std::max(hi[k], pt[k] + px[k] / 2);
      }
    }
  result->volume = volume;
  result->boundingBox = hmax > 0 ? VisionVec3d{hi[0] - lo[0], hi[1] - lo[1], hmax} : VisionVec3d{0, 0, 0};
}
#undef VC

// ================================================================ SetupHelper_*

BX_API void* SetupHelper_New1() { return new SetupHelper(); }
BX_API void SetupHelper_delete(void* p) { delete as<SetupHelper>(p); }
BX_API double SetupHelper_getWcoef(void* p) { return as<SetupHelper>(p)->wCoef; }
BX_API void SetupHelper_setWcoef(void* p, double v) { as<SetupHelper>(p)->wCoef = v; }
BX_API double SetupHelper_getHcoef(void* p) { return as<SetupHelper>(p)->hCoef; }
BX_API void SetupHelper_setHcoef(void* p, double v) { as<SetupHelper>(p)->hCoef = v; }

// Fits the plane under the central wCoef x hCoef share of the image; projCenter is the pixel the
// camera's foot point on that plane projects to (the image centre when the camera looks straight
// at it), centerDepth the depth at the image centre. Returns the rendered depth image with the
// region, the image centre and projCenter drawn on it (null on error).
BX_API void* SetupHelper_Compute(void* p, void* image, VisionPlane* plane, VisionPoint2i* projCenter,
                                 uint16_t* centerDepth, PcvlError* error) {
  const SetupHelper* sh = as<SetupHelper>(p);
  const bx::Image* img = depthInput(image, error);
  if (img == nullptr) return nullptr;
  auto* out = new bx::Image();
  bool ok = bx::guarded(error, [&] {
    const cv::Mat& d = img->mat;
    int w = cvRound(d.cols * sh->wCoef), h = cvRound(d.rows * sh->hCoef);
    cv::Rect region = cv::Rect((d.cols - w) / 2, (d.rows - h) / 2, w, h) & cv::Rect(0, 0, d.cols, d.rows);
    cv::Mat mask(d.size(), CV_8UC1, cv::Scalar(0));
    mask(region).setTo(cv::Scalar(255));
    std::vector<cv::Vec3d> pts = maskedPoints(*img, mask);
    if (pts.size() < 3) throw std::runtime_error("fewer than 3 valid depth pixels in the centre region");
    double rmse = 0;
    Plane pl = fitPlane(pts, &rmse);
    *plane = pl.vision();
    cv::Point centre(d.cols / 2, d.rows / 2);
    *centerDepth = d.at<uint16_t>(centre);
    cv::Vec3d foot = -pl.d * cv::Vec3d(pl.a, pl.b, pl.c);
    Projector pr(*img);
    cv::Point pc = centre;
    if (pr.perspective() && foot[2] > 0)
      pc = cv::Point(cvRound(pr.fx * foot[0] / foot[2] + pr.cx), cvRound(pr.fy * foot[1] / foot[2] + pr.cy));
    else if (!pr.perspective())
      pc = cv::Point(cvRound(img->camera.centerX), cvRound(img->camera.centerY));
    projCenter->X = pc.x;
    projCenter->Y = pc.y;
    cv::Mat view = renderDepth(d, 0, 1, 0, 0);
    cv::rectangle(view, region, cv::Scalar(0, 255, 0), 1);
    cv::drawMarker(view, centre, cv::Scalar(255, 255, 255), cv::MARKER_CROSS, 10);
    cv::circle(view, pc, 4, cv::Scalar(0, 0, 255), 1);
    out->mat = view;
  });
  if (ok) return out;
  delete out;
  return nullptr;
}
