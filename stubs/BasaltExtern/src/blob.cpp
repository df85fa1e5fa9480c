// Stand-in for the native vision library "BasaltExtern": blob analysis (BlobAnalysis_*), behind
// BraviLio.App.Blob. The image is segmented under one of seven threshold modes, cleaned with the
// chosen morphology, cut to the ROI, split into 8-connected regions (connectedComponentsWithStats)
// and measured from each region's pixels and contours (findContours, contourArea, arcLength,
// convexHull, minAreaRect, minEnclosingCircle, fitEllipse).
//
// Conventions read from the callers: a Polar_* flag false means light blobs on a dark background,
// true dark blobs on a light one (the tool UI's polarity list). Shape: 0 whole image, 1 rectangle,
// 2 rotated rectangle, 3 polygon, 4 circle, 5 ellipse (the ROI order of the other BraviLio region
// tools). Morph codes 1..16 follow the tool UI's list: erode, dilate, open, close, each with a
// horizontal 3x1, square 3x3 and vertical 1x3 element (1..12), then the same four with a 3x3 disk
// (13..16). A filter key is a FilterBlobStdType code, its range (Width, Height) = (min, max),
// both inclusive.
#include "common.h"

#include <algorithm>
#include <cmath>
#include <stdexcept>

#include <opencv2/imgproc.hpp>

namespace {

const std::string kHard = "HardThresholding";
const std::string kSoft = "SoftThresholding";
const std::string kRelativeHard = "RelativeHardThresholding";
const std::string kHardDynamic = "HardDynamicThresholding";
const std::string kRelativeSoft = "RelativeSoftThresholding";
const std::string kPixelMapping = "PixelMappingThresholding";
const std::string kSubtractImage = "SubtractImageThresholding";

struct BlobAnalysis {
  std::string segMode = kHard;
  int hardThreshold = 128;
  bool polarHard = false;
  int softLow = 100, softHigh = 128;
  bool polarSoft = false;
  double rhLowTail = 0, rhHighTail = 0, rhRatio = 0.5;
  bool polarRelativeHard = false;
  bool polarHardDynamic = false;
  double rsLowTail = 0, rsHighTail = 0, rsLowRatio = 0.4, rsHighRatio = 0.6;
  bool polarRelativeSoft = false;
  int mapLow = 0, mapHigh = 255;
  bool polarPixelMapping = false;
  bx::Image standard;
  int subtractThreshold = 30;
  bool polarSubtractImage = false;

  int shape = 0;
  VisionRect2i rectRoi{0, 0, 0, 0};
  VisionRRect rrectRoi{};
  std::vector<VisionPoint2i> polygonRoi;
  VisionCircle circleRoi{};
  VisionEllipse ellipseRoi1{}, ellipseRoi2{};
  VisionSize2d angle2f{};  // sector of the ellipse ROI: start, end angle in degrees (equal: whole)

  bool enableMorph = false;
  std::vector<int32_t> morphs;
  bool readLabels = false, readColors = false;

  // Outer contours of the last compute; the results' _outContour point into them.
  std::vector<std::vector<VisionPoint2i>> outContours;
};

BlobAnalysis* asBlob(void* p) { return static_cast<BlobAnalysis*>(p); }

// Single-channel float copy of the image (colour images go to grey first).
cv::Mat toGrayF(const cv::Mat& m) {
  cv::Mat f, g;
  m.convertTo(f, CV_MAKETYPE(CV_32F, m.channels()));
  if (m.channels() == 3) cv::cvtColor(f, g, cv::COLOR_BGR2GRAY);
  else if (m.channels() == 4) cv::cvtColor(f, g, cv::COLOR_BGRA2GRAY);
  else if (m.channels() == 1) g = f;
  else cv::extractChannel(f, g, 0);
  return g;
}

cv::Mat roiMask(const BlobAnalysis& b, cv::Size sz) {
  cv::Mat mask = cv::Mat::zeros(sz, CV_8U);
  switch (b.shape) {
    case 0:
      mask.setTo(255);
      break;
    case 1: {
      cv::Rect r = cv::Rect(b.rectRoi.X, b.rectRoi.Y, b.rectRoi.W, b.rectRoi.H) & cv::Rect(0, 0, sz.width, sz.height);
      if (r.area() > 0) mask(r).setTo(255);
      break;
    }
    case 2: {
      cv::RotatedRect rr(cv::Point2f(float(b.rrectRoi.center.X), float(b.rrectRoi.center.Y)),
                         cv::Size2f(float(b.rrectRoi.size.Width), float(b.rrectRoi.size.Height)), float(b.rrectRoi.angle));
      cv::Point2f c[4];
      rr.points(c);
      std::vector<cv::Point> poly;
      for (auto& p : c) poly.emplace_back(cvRound(p.x), cvRound(p.y));
      cv::fillConvexPoly(mask, poly, 255);
      break;
    }
    case 3: {
      if (b.polygonRoi.size() < 3) break;
      std::vector<cv::Point> poly;
      for (auto& p : b.polygonRoi) poly.emplace_back(p.X, p.Y);
      cv::fillPoly(mask, std::vector<std::vector<cv::Point>>{poly}, 255);
      break;
    }
    case 4: {
      double cx = b.circleRoi.Center.X, cy = b.circleRoi.Center.Y, r2 = b.circleRoi.Radius * b.circleRoi.Radius;
      for (int y = 0; y < sz.height; ++y)
        for (int x = 0; x < sz.width; ++x)
          if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= r2) mask.at<uint8_t>(y, x) = 255;
      break;
    }
    case 5: {
      // Inside ellipse 1 (its sector from Angle2f when the two angles differ), outside ellipse 2.
      const VisionEllipse& e1 = b.ellipseRoi1;
      double a0 = 0, a1 = 360;
      if (b.angle2f.Width != b.angle2f.Height) a0 = b.angle2f.Width, a1 = b.angle2f.Height;
      cv::ellipse(mask, cv::Point(cvRound(e1.Center.X), cvRound(e1.Center.Y)),
                  cv::Size(cvRound(e1.Size.Width / 2), cvRound(e1.Size.Height / 2)), e1.Angle, a0, a1, 255, cv::FILLED);
      const VisionEllipse& e2 = b.ellipseRoi2;
      if (e2.Size.Width > 0 && e2.Size.Height > 0)
        cv::ellipse(mask, cv::Point(cvRound(e2.Center.X), cvRound(e2.Center.Y)),
                    cv::Size(cvRound(e2.Size.Width / 2), cvRound(e2.Size.Height / 2)), e2.Angle, 0, 360, 0, cv::FILLED);
      break;
    }
    default:
      throw std::invalid_argument("BlobAnalysis: unknown ROI shape " + std::to_string(b.shape));
  }
  return mask;
}

// Light blobs: g > t; dark blobs: g <= t (cv::threshold BINARY / BINARY_INV).
cv::Mat hardSeg(const cv::Mat& g, double t, bool dark) {
  cv::Mat out;
  cv::threshold(g, out, t, 255, dark ? cv::THRESH_BINARY_INV : cv::THRESH_BINARY);
  out.convertTo(out, CV_8U);
  return out;
}

// Hysteresis between two thresholds: pixels past the high (light) or low (dark) threshold seed
// the blobs, which grow over the connected pixels past the other threshold.
cv::Mat softSeg(const cv::Mat& g, double lo, double hi, bool dark) {
  cv::Mat strong = dark ? (g <= lo) : (g > hi);
  cv::Mat weak = dark ? (g <= hi) : (g > lo);
  weak |= strong;
  cv::Mat labels;
  int n = cv::connectedComponents(weak, labels, 8, CV_32S);
  std::vector<uint8_t> keep(size_t(n), 0);
  for (int y = 0; y < g.rows; ++y)
    for (int x = 0; x < g.cols; ++x)
      if (strong.at<uint8_t>(y, x)) keep[size_t(labels.at<int>(y, x))] = 1;
  cv::Mat out = cv::Mat::zeros(g.size(), CV_8U);
  for (int y = 0; y < g.rows; ++y)
    for (int x = 0; x < g.cols; ++x) {
      int l = labels.at<int>(y, x);
      if (l > 0 && keep[size_t(l)]) out.at<uint8_t>(y, x) = 255;
    }
  return out;
}

std::vector<float> roiValues(const cv::Mat& g, const cv::Mat& roi) {
  std::vector<float> v;
  for (int y = 0; y < g.rows; ++y)
    for (int x = 0; x < g.cols; ++x)
      if (roi.at<uint8_t>(y, x)) v.push_back(g.at<float>(y, x));
  return v;
}

// Grey range of the ROI once the darkest lowTail and the brightest highTail fractions of its
// pixels are set aside.
void tailRange(const cv::Mat& g, const cv::Mat& roi, double lowTail, double highTail, double& lo, double& hi) {
  std::vector<float> v = roiValues(g, roi);
  lo = hi = 0;
  if (v.empty()) return;
  std::sort(v.begin(), v.end());
  size_t n = v.size();
  size_t i = std::min(n - 1, size_t(std::max(0.0, lowTail) * double(n)));
  size_t j = n - 1 - std::min(n - 1, size_t(std::max(0.0, highTail) * double(n)));
  lo = v[i];
  hi = v[std::max(i, j)];
}

// Otsu threshold of the ROI pixels (cv::threshold THRESH_OTSU on their 8-bit scaling).
double otsuThreshold(const cv::Mat& g, const cv::Mat& roi, bool is8u) {
  std::vector<float> v = roiValues(g, roi);
  if (v.empty()) return 0;
  double mn = 0, mx = 255;
  if (!is8u) {
    mn = *std::min_element(v.begin(), v.end());
    mx = *std::max_element(v.begin(), v.end());
  }
  double scale = mx > mn ? 255.0 / (mx - mn) : 1.0;
  cv::Mat row(1, int(v.size()), CV_32F, v.data()), row8, dummy;
  row.convertTo(row8, CV_8U, scale, -mn * scale);
  double t8 = cv::threshold(row8, dummy, 0, 255, cv::THRESH_BINARY | cv::THRESH_OTSU);
  return mn + t8 / scale;
}

cv::Mat segment(const BlobAnalysis& b, const cv::Mat& src, const cv::Mat& roi) {
  cv::Mat g = toGrayF(src);
  const std::string& m = b.segMode;
  if (m == kHard) return hardSeg(g, b.hardThreshold, b.polarHard);
  if (m == kSoft) return softSeg(g, b.softLow, b.softHigh, b.polarSoft);
  if (m == kRelativeHard) {
    double lo, hi;
    tailRange(g, roi, b.rhLowTail, b.rhHighTail, lo, hi);
    return hardSeg(g, lo + b.rhRatio * (hi - lo), b.polarRelativeHard);
  }
  if (m == kHardDynamic) return hardSeg(g, otsuThreshold(g, roi, src.depth() == CV_8U), b.polarHardDynamic);
  if (m == kRelativeSoft) {
    double lo, hi;
    tailRange(g, roi, b.rsLowTail, b.rsHighTail, lo, hi);
    return softSeg(g, lo + b.rsLowRatio * (hi - lo), lo + b.rsHighRatio * (hi - lo), b.polarRelativeSoft);
  }
  if (m == kPixelMapping) {
    // Light blobs: the pixels inside [MapLow, MapHigh]; dark blobs: the pixels outside it.
    cv::Mat in;
    cv::inRange(g, double(b.mapLow), double(b.mapHigh), in);
    if (b.polarPixelMapping) cv::bitwise_not(in, in);
    return in;
  }
  if (m == kSubtractImage) {
    if (b.standard.mat.empty()) throw std::invalid_argument("BlobAnalysis: no standard image set");
    if (b.standard.mat.size() != src.size()) throw std::invalid_argument("BlobAnalysis: standard image size differs from the input");
    cv::Mat diff = g - toGrayF(b.standard.mat);
    // Light blobs: brighter than the standard by more than the threshold; dark: darker.
    cv::Mat out = b.polarSubtractImage ? (diff < -b.subtractThreshold) : (diff > b.subtractThreshold);
    return out;
  }
  throw std::invalid_argument("BlobAnalysis: unknown segmentation mode '" + m + "'");
}

void applyMorphs(cv::Mat& bin, const std::vector<int32_t>& morphs) {
  for (int code : morphs) {
    if (code < 1 || code > 16) continue;
    int op;
    cv::Mat element;
    if (code <= 12) {
      op = (code - 1) / 3;  // 0 erode, 1 dilate, 2 open, 3 close
      int e = (code - 1) % 3;
      cv::Size s = e == 0 ? cv::Size(3, 1) : e == 1 ? cv::Size(3, 3) : cv::Size(1, 3);
      element = cv::getStructuringElement(cv::MORPH_RECT, s);
    } else {
      op = code - 13;
      element = cv::getStructuringElement(cv::MORPH_ELLIPSE, cv::Size(3, 3));
    }
    static const int ops[4] = {cv::MORPH_ERODE, cv::MORPH_DILATE, cv::MORPH_OPEN, cv::MORPH_CLOSE};
    cv::morphologyEx(bin, bin, ops[op], element);
  }
}

double dist(const cv::Point2d& a, const cv::Point2d& b) { return std::hypot(a.x - b.x, a.y - b.y); }

// Feret diameters of a convex hull: the largest point distance (with its end points), the hull's
// extent across that direction, and the smallest width over the hull's edge directions.
void feret(const std::vector<cv::Point>& hull, VisionBlobResult& r) {
  size_t n = hull.size();
  double best = 0;
  size_t bi = 0, bj = 0;
  for (size_t i = 0; i < n; ++i)
    for (size_t j = i + 1; j < n; ++j) {
      double d = dist(hull[i], hull[j]);
      if (d > best) best = d, bi = i, bj = j;
    }
  r.feretDisVec.X = best;
  r.feretPts[0] = {hull.empty() ? 0 : hull[bi].x, hull.empty() ? 0 : hull[bi].y};
  r.feretPts[1] = {hull.empty() ? 0 : hull[bj].x, hull.empty() ? 0 : hull[bj].y};
  double ortho = 0;
  if (best > 0) {
    double nx = -(hull[bj].y - hull[bi].y) / best, ny = (hull[bj].x - hull[bi].x) / best;
    double lo = 1e300, hi = -1e300;
    for (auto& p : hull) lo = std::min(lo, nx * p.x + ny * p.y), hi = std::max(hi, nx * p.x + ny * p.y);
    ortho = hi - lo;
  }
  r.feretDisVec.Y = ortho;
  double minWidth = 0;
  if (n >= 3) {
    minWidth = 1e300;
    for (size_t i = 0; i < n; ++i) {
      cv::Point2d a = hull[i], b = hull[(i + 1) % n];
      double len = dist(a, b);
      if (len == 0) continue;
      double w = 0;
      for (auto& p : hull) w = std::max(w, std::abs((b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x)) / len);
      minWidth = std::min(minWidth, w);
    }
  }
  r.feretDisVec.Z = minWidth;
}

struct Found {
  VisionBlobResult r;
  std::vector<VisionPoint2i> inner;     // hole contours back to back
  std::vector<int32_t> innerCounts;     // points of each hole contour
};

Found measure(const cv::Mat& labels, int label, const cv::Mat& stats, const cv::Mat& cents,
              std::vector<VisionPoint2i>& outStore) {
  Found f;
  VisionBlobResult& r = f.r;
  std::memset(&r, 0, sizeof r);
  cv::Rect box(stats.at<int>(label, cv::CC_STAT_LEFT), stats.at<int>(label, cv::CC_STAT_TOP),
               stats.at<int>(label, cv::CC_STAT_WIDTH), stats.at<int>(label, cv::CC_STAT_HEIGHT));
  cv::Mat comp = labels(box) == label, padded;
  cv::copyMakeBorder(comp, padded, 1, 1, 1, 1, cv::BORDER_CONSTANT, 0);
  std::vector<std::vector<cv::Point>> cs;
  std::vector<cv::Vec4i> h;
  cv::findContours(padded, cs, h, cv::RETR_CCOMP, cv::CHAIN_APPROX_NONE, cv::Point(box.x - 1, box.y - 1));
  int outer = -1;
  for (int i = 0; i < int(cs.size()); ++i)
    if (h[size_t(i)][3] < 0 && (outer < 0 || cs[size_t(i)].size() > cs[size_t(outer)].size())) outer = i;
  const std::vector<cv::Point>& oc = cs[size_t(outer)];
  for (int c = h[size_t(outer)][2]; c >= 0; c = h[size_t(c)][0]) {
    for (auto& p : cs[size_t(c)]) f.inner.push_back({p.x, p.y});
    f.innerCounts.push_back(int32_t(cs[size_t(c)].size()));
  }
  for (auto& p : oc) outStore.push_back({p.x, p.y});

  cv::Point2d centroid(cents.at<double>(label, 0), cents.at<double>(label, 1));
  std::vector<cv::Point> hull;
  cv::convexHull(oc, hull);
  r.label = label;
  r.rectX = box.x;
  r.rectY = box.y;
  r.area = stats.at<int>(label, cv::CC_STAT_AREA);
  r.areaByCrossProduct = cv::contourArea(oc);
  r.areaConvexHull = cv::contourArea(hull);
  r.perimeter = cv::arcLength(oc, true);
  r.perimeterConvexHull = cv::arcLength(hull, true);
  r.centroid = {centroid.x, centroid.y};
  r.holes = int32_t(f.innerCounts.size());
  double dmax = 0, dmin = 1e300, dsum = 0;
  for (auto& p : oc) {
    double d = dist(p, centroid);
    dmax = std::max(dmax, d), dmin = std::min(dmin, d), dsum += d;
  }
  r.centroidDistanceMax = dmax;
  r.centroidDistanceMin = dmin;
  r.centroidDistanceMean = dsum / double(oc.size());
  r.areaToPerimeterRatio = r.perimeter > 0 ? r.area / r.perimeter : 0;
  // Circularity: area over the circle through the farthest contour point; thinness ratio:
  // 4*pi*area / perimeter^2; convexity: contour area over convex hull area.
  r.circularity = dmax > 0 ? r.area / (CV_PI * dmax * dmax) : 0;
  r.thinnessRatio = r.perimeter > 0 ? 4 * CV_PI * r.area / (r.perimeter * r.perimeter) : 0;
  r.convexity = r.areaConvexHull > 0 ? r.areaByCrossProduct / r.areaConvexHull : 0;
  r.rect = {box.x, box.y, box.width, box.height};
  cv::RotatedRect rr = cv::minAreaRect(oc);
  r.rrect = {{rr.center.x, rr.center.y}, {rr.size.width, rr.size.height}, rr.angle};
  cv::Point2f cc;
  float radius = 0;
  cv::minEnclosingCircle(oc, cc, radius);
  r.circle = {{cc.x, cc.y}, radius};
  r.equalAreaCircleRadius = std::sqrt(r.area / CV_PI);
  cv::RotatedRect e = oc.size() >= 5 ? cv::fitEllipse(oc) : rr;
  r.ellipse = {{e.center.x, e.center.y}, {e.size.width, e.size.height}, e.angle};
  r.ellipseMajorAxis = std::max(e.size.width, e.size.height);
  r.ellipseMinorAxis = std::min(e.size.width, e.size.height);
  feret(hull, r);
  return f;
}

// The value of one FilterBlobStdType code, as the managed conversion reads it.
double featureValue(const VisionBlobResult& r, int key) {
  switch (key) {
    case 0: return r.area;
    case 1: return r.areaByCrossProduct;
    case 2: return r.areaConvexHull;
    case 3: return r.perimeter;
    case 4: return r.perimeterConvexHull;
    case 5: return r.centroid.X;
    case 6: return r.centroid.Y;
    case 7: return r.holes;
    case 8: return r.centroidDistanceMax;
    case 9: return r.centroidDistanceMin;
    case 10: return r.centroidDistanceMean;
    case 11: return r.areaToPerimeterRatio;
    case 12: return r.circularity;
    case 13: return r.thinnessRatio;
    case 14: return r.convexity;
    case 15: return r.rect.X;
    case 16: return r.rect.Y;
    case 17: return r.rect.X + r.rect.W / 2;
    case 18: return r.rect.Y + r.rect.H / 2;
    case 19: return r.rect.W;
    case 20: return r.rect.H;
    case 21: return r.rrect.center.X;
    case 22: return r.rrect.center.Y;
    case 23: return r.rrect.size.Width;
    case 24: return r.rrect.size.Height;
    case 25: return r.rrect.angle;
    case 26: return r.circle.Center.X;
    case 27: return r.circle.Center.Y;
    case 28: return r.circle.Radius;
    case 29: return r.equalAreaCircleRadius;
    case 30: return r.ellipse.Center.X;
    case 31: return r.ellipse.Center.Y;
    case 32: return r.ellipseMajorAxis;
    case 33: return r.ellipseMinorAxis;
    case 34: return r.ellipse.Angle;
    case 35: return r.feretDisVec.X;
    case 36: return r.feretDisVec.Y;
    case 37: return r.feretDisVec.Z;
  }
  throw std::invalid_argument("BlobAnalysis: unknown filter key " + std::to_string(key));
}

// A result record for a native result vector; its inner-contour vectors are new each time, since
// the managed side takes them over (VectorOfPoint / VectorOfInt32 delete them).
VisionBlobResult record(const Found& f) {
  VisionBlobResult r = f.r;
  r._innerContours = nullptr;
  r._innerIndexes = nullptr;
  r._innerContoursNum = int32_t(f.innerCounts.size());
  if (!f.innerCounts.empty()) {
    r._innerContours = new std::vector<VisionPoint2i>(f.inner);
    r._innerIndexes = new std::vector<int32_t>(f.innerCounts);
  }
  return r;
}

}  // namespace

BX_API void* BlobAnalysis_New1(const char* mode) {
  auto* b = new BlobAnalysis();
  if (mode != nullptr) b->segMode = mode;
  return b;
}

BX_API void BlobAnalysis_delete(void* p) { delete asBlob(p); }

BX_API char* BlobAnalysis_getSegMode(void* p) { return bx::dupString(asBlob(p)->segMode); }
BX_API void BlobAnalysis_setSegMode(void* p, const char* v) { asBlob(p)->segMode = v ? v : ""; }

#define BX_BLOB_FIELD(NAME, T, FIELD)                                        \
  BX_API T BlobAnalysis_get##NAME(void* p) { return asBlob(p)->FIELD; }     \
  BX_API void BlobAnalysis_set##NAME(void* p, T v) { asBlob(p)->FIELD = v; }

BX_BLOB_FIELD(HardThreshold, int, hardThreshold)
BX_BLOB_FIELD(Polar_Hard, bool, polarHard)
BX_BLOB_FIELD(SoftLowThreshold, int, softLow)
BX_BLOB_FIELD(SoftHighThreshold, int, softHigh)
BX_BLOB_FIELD(Polar_Soft, bool, polarSoft)
BX_BLOB_FIELD(RelativeHardLowTail, double, rhLowTail)
BX_BLOB_FIELD(RelativeHardHighTail, double, rhHighTail)
BX_BLOB_FIELD(RelativeHardRatio, double, rhRatio)
BX_BLOB_FIELD(Polar_RelativeHard, bool, polarRelativeHard)
BX_BLOB_FIELD(Polar_HardDynamic, bool, polarHardDynamic)
BX_BLOB_FIELD(RelativeSoftLowTail, double, rsLowTail)
BX_BLOB_FIELD(RelativeSoftHighTail, double, rsHighTail)
BX_BLOB_FIELD(RelativeSoftLowRatio, double, rsLowRatio)
BX_BLOB_FIELD(RelativeSoftHighRatio, double, rsHighRatio)
BX_BLOB_FIELD(Polar_RelativeSoft, bool, polarRelativeSoft)
BX_BLOB_FIELD(MapLowThreshold, int, mapLow)
BX_BLOB_FIELD(MapHighThreshold, int, mapHigh)
BX_BLOB_FIELD(Polar_PixelMapping, bool, polarPixelMapping)
BX_BLOB_FIELD(SubtractThreshold, int, subtractThreshold)
BX_BLOB_FIELD(Polar_SubtractImage, bool, polarSubtractImage)
BX_BLOB_FIELD(Shape, int, shape)
BX_BLOB_FIELD(EnableMorph, bool, enableMorph)
BX_BLOB_FIELD(ReadLabelsMat, bool, readLabels)
BX_BLOB_FIELD(ReadColorsMat, bool, readColors)

#define BX_BLOB_STRUCT(NAME, T, FIELD)                                              \
  BX_API void BlobAnalysis_get##NAME(void* p, T* v) { if (v) *v = asBlob(p)->FIELD; } \
  BX_API void BlobAnalysis_set##NAME(void* p, T v) { asBlob(p)->FIELD = v; }

BX_BLOB_STRUCT(RectRoi, VisionRect2i, rectRoi)
BX_BLOB_STRUCT(RRectRoi, VisionRRect, rrectRoi)
BX_BLOB_STRUCT(CircleRoi, VisionCircle, circleRoi)
BX_BLOB_STRUCT(EllipseRoi1, VisionEllipse, ellipseRoi1)
BX_BLOB_STRUCT(EllipseRoi2, VisionEllipse, ellipseRoi2)
BX_BLOB_STRUCT(Angle2f, VisionSize2d, angle2f)

// The returned points stay owned by the blob object (valid until the polygon is set again).
BX_API void BlobAnalysis_getPolygonRoi(void* p, VisionPolygonInt* v) {
  if (v == nullptr) return;
  auto& poly = asBlob(p)->polygonRoi;
  v->points = poly.empty() ? nullptr : poly.data();
  v->size = int32_t(poly.size());
}

BX_API void BlobAnalysis_setPolygonRoi(void* p, VisionPolygonInt v) {
  auto& poly = asBlob(p)->polygonRoi;
  poly.clear();
  if (v.points != nullptr && v.size > 0) poly.assign(v.points, v.points + v.size);
}

// A new image handle each call: the managed wrapper adopts and later deletes it.
BX_API void* BlobAnalysis_getStandardImage(void* p) {
  auto* img = new bx::Image();
  img->mat = asBlob(p)->standard.mat.clone();
  img->camera = asBlob(p)->standard.camera;
  return img;
}

BX_API void BlobAnalysis_setStandardImage(void* p, void* image) {
  auto& s = asBlob(p)->standard;
  s = bx::Image();
  if (bx::Image* src = bx::asImage(image)) {
    s.mat = src->mat.clone();
    s.camera = src->camera;
  }
}

BX_API void BlobAnalysis_getMorphs(void* p, void* vec) {
  if (vec != nullptr) *bx::asVector<int32_t>(vec) = asBlob(p)->morphs;
}

BX_API void BlobAnalysis_setMorphs(void* p, void* vec) {
  auto& m = asBlob(p)->morphs;
  m.clear();
  if (vec != nullptr) m = *bx::asVector<int32_t>(vec);
}

// vecOutputs names the statistics the caller reads; every statistic is measured, so it is not
// consulted here. vecAll gets every blob (filtered = 1 for one the filter removes); with isFilter,
// vecFilter gets the blobs whose every keyed value lies in its range. The label image (CV_32S,
// 0 = background) and the colour image (CV_8UC3, one colour per output blob) are made only when
// ReadLabelsMat / ReadColorsMat are set.
BX_API void BlobAnalysis_compute(void* p, void* image, void* vecOutputs, void* vecAll, void** labelImg, void** colorImg,
                                 bool isFilter, void* vecFilter, void* vecKeys, void* vecRanges, PcvlError* error) {
  (void)vecOutputs;
  BlobAnalysis* b = asBlob(p);
  bx::Image* img = bx::asImage(image);
  if (b == nullptr || img == nullptr || img->mat.empty()) {
    bx::setError(error, bx::kBadArgument, "BlobAnalysis_compute: empty input image");
    return;
  }
  if (vecAll == nullptr || (isFilter && (vecFilter == nullptr || vecKeys == nullptr || vecRanges == nullptr))) {
    bx::setError(error, bx::kBadArgument, "BlobAnalysis_compute: missing result or filter vector");
    return;
  }
  std::vector<int32_t> keys;
  std::vector<VisionSize2f> ranges;
  if (isFilter) {
    keys = *bx::asVector<int32_t>(vecKeys);
    ranges = *bx::asVector<VisionSize2f>(vecRanges);
    if (keys.size() != ranges.size()) {
      bx::setError(error, bx::kBadArgument, "BlobAnalysis_compute: filter keys and ranges differ in count");
      return;
    }
  }
  bx::guarded(error, [&] {
    const cv::Mat& src = img->mat;
    cv::Mat roi = roiMask(*b, src.size());
    cv::Mat bin = segment(*b, src, roi);
    if (b->enableMorph) applyMorphs(bin, b->morphs);
    bin &= roi;

    cv::Mat labels, stats, cents;
    int n = cv::connectedComponentsWithStats(bin, labels, stats, cents, 8, CV_32S);
    std::vector<Found> found;
    std::vector<std::vector<VisionPoint2i>> store(size_t(std::max(0, n - 1)));
    for (int l = 1; l < n; ++l) found.push_back(measure(labels, l, stats, cents, store[size_t(l - 1)]));
    std::vector<uint8_t> pass(found.size(), 1);
    for (size_t i = 0; i < found.size(); ++i) {
      found[i].r.blobId = int32_t(i);
      for (size_t k = 0; k < keys.size(); ++k) {
        double v = featureValue(found[i].r, keys[k]);
        if (v < ranges[k].Width || v > ranges[k].Height) pass[i] = 0;
      }
      found[i].r.filtered = isFilter && !pass[i] ? 1 : 0;
    }

    b->outContours = std::move(store);
    auto* all = bx::asVector<VisionBlobResult>(vecAll);
    for (size_t i = 0; i < found.size(); ++i) {
      found[i].r._outContour = {b->outContours[i].data(), int32_t(b->outContours[i].size())};
      all->push_back(record(found[i]));
    }
    if (isFilter) {
      auto* kept = bx::asVector<VisionBlobResult>(vecFilter);
      for (size_t i = 0; i < found.size(); ++i)
        if (pass[i]) kept->push_back(record(found[i]));
    }
    if (b->readLabels && labelImg != nullptr) {
      auto* out = new bx::Image();
      out->mat = labels;
      *labelImg = out;
    }
    if (b->readColors && colorImg != nullptr) {
      cv::Mat hsv(src.size(), CV_8UC3, cv::Scalar::all(0));
      for (int y = 0; y < src.rows; ++y)
        for (int x = 0; x < src.cols; ++x) {
          int l = labels.at<int>(y, x);
          if (l > 0 && pass[size_t(l - 1)]) hsv.at<cv::Vec3b>(y, x) = cv::Vec3b(uint8_t(l * 47 % 180), 255, 255);
        }
      auto* out = new bx::Image();
      cv::cvtColor(hsv, out->mat, cv::COLOR_HSV2BGR);
      *colorImg = out;
    }
  });
}
