// Stand-in for the native vision library "BasaltExtern": caliper, find line and find circle
// (CaliperTool_*, FindLine_*, FindCircle_*).
//
// A caliper resamples a rotated rectangle of the image (cv::remap, bilinear), projects its pixels
// onto the search direction (mean per position), smooths that profile with a Gaussian of size
// 2 * filterSize + 1 and takes the difference s[i + k] - s[i - k] (k = filterSize + 1) as the
// gradient, so a step of height h gives a contrast of about h. Peaks of the gradient at or above
// the contrast threshold with the asked polarity are edges, placed to a fraction of a pixel by a
// parabola through the peak and its neighbours. Polarity: 0 dark to light, 1 light to dark, 2 any
// (along the search direction). Score of an edge: contrast / full scale of the pixel type (255,
// 65535 ...; the profile's range for float images), at most 1. Edge pairs (singleEdge false):
// an edge of polarity1 followed by one of polarity2; score = mean contrast score times
// 1 - |width - expected| / expected, expected = |position2 - position1| (no width term when 0).
// Edges below the score threshold are dropped; the rest are sorted by score, best first.
// Find line and find circle place calipers along a segment or an arc, keep the best edge of each
// caliper and fit a line (cv::fitLine, least squares) or a circle (algebraic least squares).
#include "common.h"

#include <algorithm>
#include <cmath>

#include <opencv2/imgproc.hpp>

namespace {

constexpr double kD2R = CV_PI / 180.0;
constexpr double kR2D = 180.0 / CV_PI;

enum Polarity : int { kDarkToLight = 0, kLightToDark = 1, kAny = 2 };

struct CaliperParams {
  int filterSize = 2;
  double contrastThreshold = 10;
  double scoreThreshold = 0.1;
  VisionCaliperToolEdgePattern pattern{true, 0, kDarkToLight, 0, kDarkToLight};
};

struct CaliperTool {
  CaliperParams params;
  VisionCaliperToolProjectionRegion region{0, VisionRRect{{50, 50}, {100, 50}, 0}};
};

struct FindLine {
  CaliperParams params;
  int caliperNum = 10;
  double caliperLen = 20;    // projection length (along the segment)
  double caliperWidth = 50;  // search length (across the segment)
  int searchDirection = 0;   // 0: segment direction + 90 degrees, otherwise - 90 degrees
  VisionPoint2d start{100, 100}, end{300, 100};
};

struct FindCircle {
  CaliperParams params;
  VisionPoint2f center{100, 100};
  double radius = 50;
  double beginAngle = 0, endAngle = 360;
  int caliperNumber = 10;
  VisionSize2d caliperSize{20, 50};  // Width: projection length, Height: search length
  int caliperDirection = 0;          // 0: inward (towards the centre), otherwise outward
};

// Projection profile of one caliper: bin b lies at image point origin + b * axis.
struct Profile {
  std::vector<float> raw, smooth;
  cv::Mat patch;  // the region resampled, CV_32F
  cv::Point2d origin, axis;
  double fullScale = 255;
};

struct Edge {
  double pos;  // in bins
  int polarity;
  double contrast, score;
};

cv::Mat grayFloat(const cv::Mat& src) {
  cv::Mat gray;
  if (src.channels() == 3)
    cv::cvtColor(src, gray, cv::COLOR_BGR2GRAY);
  else if (src.channels() == 4)
    cv::cvtColor(src, gray, cv::COLOR_BGRA2GRAY);
  else if (src.channels() == 1)
    gray = src;
  else
    cv::extractChannel(src, gray, 0);
  cv::Mat out;
  gray.convertTo(out, CV_32F);
  return out;
}

double fullScaleOf(int depth) {
  switch (depth) {
    case CV_8U: return 255;
    case CV_8S: return 127;
    case CV_16U: return 65535;
    case CV_16S: return 32767;
    default: return 0;  // float images: the profile's range
  }
}

// Rotated rectangle (centre, full size, angle in degrees) projected onto the direction at
// `direction` degrees from the rectangle's width axis.
Profile project(const cv::Mat& gray, int depth, const VisionRRect& r, double direction) {
  int w = std::max(1, (int)std::lround(r.size.Width)), h = std::max(1, (int)std::lround(r.size.Height));
  double a = r.angle * kD2R, d = direction * kD2R;
  cv::Point2d ax(std::cos(a), std::sin(a)), ay(-std::sin(a), std::cos(a)), c(r.center.X, r.center.Y);
  cv::Mat mapX(h, w, CV_32F), mapY(h, w, CV_32F);
  for (int j = 0; j < h; ++j)
    for (int i = 0; i < w; ++i) {
      cv::Point2d p = c + (i - (w - 1) / 2.0) * ax + (j - (h - 1) / 2.0) * ay;
      mapX.at<float>(j, i) = (float)p.x;
      mapY.at<float>(j, i) = (float)p.y;
    }
  Profile pr;
  cv::remap(gray, pr.patch, mapX, mapY, cv::INTER_LINEAR, cv::BORDER_REPLICATE);

  double cd = std::cos(d), sd = std::sin(d);
  int n = (int)std::lround(std::fabs((w - 1) * cd) + std::fabs((h - 1) * sd)) + 1;
  std::vector<double> sum(n, 0);
  std::vector<int> count(n, 0);
  for (int j = 0; j < h; ++j)
    for (int i = 0; i < w; ++i) {
      double t = (i - (w - 1) / 2.0) * cd + (j - (h - 1) / 2.0) * sd;
      int b = std::clamp((int)std::lround(t + (n - 1) / 2.0), 0, n - 1);
      sum[b] += pr.patch.at<float>(j, i);
      ++count[b];
    }
  pr.raw.resize(n);
  for (int b = 0; b < n; ++b)
    pr.raw[b] = count[b] > 0 ? float(sum[b] / count[b]) : (b > 0 ? pr.raw[b - 1] : 0.f);
  pr.axis = cd * ax + sd * ay;
  pr.origin = c - ((n - 1) / 2.0) * pr.axis;
  pr.fullScale = fullScaleOf(depth);
  if (pr.fullScale <= 0) {
    auto mm = std::minmax_element(pr.raw.begin(), pr.raw.end());
    pr.fullScale = *mm.second - *mm.first > 0 ? *mm.second - *mm.first : 1;
  }
  return pr;
}

void smoothProfile(Profile& pr, int filterSize) {
  if (filterSize <= 0) {
    pr.smooth = pr.raw;
    return;
  }
  cv::Mat in(1, (int)pr.raw.size(), CV_32F, pr.raw.data()), out;
  cv::GaussianBlur(in, out, cv::Size(2 * filterSize + 1, 1), 0, 0, cv::BORDER_REPLICATE);
  pr.smooth.assign(out.ptr<float>(0), out.ptr<float>(0) + out.cols);
}

bool polarityMatches(int wanted, int found) { return wanted == kAny || wanted == found; }

// Gradient peaks of one sign at or above the contrast threshold (score still to be applied).
std::vector<Edge> findEdges(const Profile& pr, const CaliperParams& p) {
  int n = (int)pr.smooth.size(), k = std::max(0, p.filterSize) + 1;
  std::vector<double> g(n);
  for (int i = 0; i < n; ++i) g[i] = pr.smooth[std::min(i + k, n - 1)] - pr.smooth[std::max(i - k, 0)];
  std::vector<Edge> edges;
  for (int sign : {1, -1}) {
    int polarity = sign > 0 ? kDarkToLight : kLightToDark;
    for (int i = 0; i < n; ++i) {
      double v = sign * g[i], prev = i > 0 ? sign * g[i - 1] : 0, next = i + 1 < n ? sign * g[i + 1] : 0;
      if (v < p.contrastThreshold || v <= 0 || v < prev || v <= next) continue;
      double offset = 0, den = prev - 2 * v + next;
      if (i > 0 && i + 1 < n && den != 0) offset = std::clamp(0.5 * (prev - next) / den, -0.5, 0.5);
      edges.push_back({i + offset, polarity, v, std::min(1.0, v / pr.fullScale)});
    }
  }
  std::sort(edges.begin(), edges.end(), [](const Edge& a, const Edge& b) { return a.pos < b.pos; });
  return edges;
}

VisionCaliperToolEdgeResult makeResult(const Profile& pr, double pos, int polarity, double contrast, double score,
                                       double width, double contrastE1,
                                       const std::vector<std::pair<std::string, double>>& scores) {
  cv::Point2d at = pr.origin + pos * pr.axis;
  auto* keys = new std::vector<std::string>();
  auto* values = new std::vector<double>();
  for (const auto& s : scores) {
    keys->push_back(s.first);
    values->push_back(s.second);
  }
  return VisionCaliperToolEdgeResult{{at.x, at.y}, polarity, contrast, score, width, contrastE1, keys, values};
}

struct Scored {
  double score;
  double pos;
  VisionCaliperToolEdgeResult result;
};

// Edges (or edge pairs) of one profile that pass the pattern and the thresholds, best first.
std::vector<VisionCaliperToolEdgeResult> measure(Profile& pr, const CaliperParams& p) {
  smoothProfile(pr, p.filterSize);
  std::vector<Edge> edges = findEdges(pr, p);
  std::vector<Scored> found;
  const auto& m = p.pattern;
  if (m.singleEdge) {
    for (const Edge& e : edges)
      if (polarityMatches(m.polarity1, e.polarity) && e.score >= p.scoreThreshold)
        found.push_back({e.score, e.pos,
                         makeResult(pr, e.pos, e.polarity, e.contrast, e.score, 0, e.contrast, {{"contrast", e.score}})});
  } else {
    double expected = std::abs(m.position2 - m.position1);
    for (size_t i = 0; i < edges.size(); ++i)
      for (size_t j = i + 1; j < edges.size(); ++j) {
        const Edge &a = edges[i], &b = edges[j];
        if (!polarityMatches(m.polarity1, a.polarity) || !polarityMatches(m.polarity2, b.polarity)) continue;
        double width = b.pos - a.pos;
        double contrastScore = (a.score + b.score) / 2;
        double widthScore = expected > 0 ? std::max(0.0, 1 - std::fabs(width - expected) / expected) : 1;
        double score = contrastScore * widthScore;
        if (score < p.scoreThreshold) continue;
        double mid = (a.pos + b.pos) / 2;
        found.push_back({score, mid,
                         makeResult(pr, mid, a.polarity, (a.contrast + b.contrast) / 2, score, width, a.contrast,
                                    {{"contrast", contrastScore}, {"width", widthScore}})});
      }
  }
  std::stable_sort(found.begin(), found.end(), [](const Scored& a, const Scored& b) { return a.score > b.score; });
  std::vector<VisionCaliperToolEdgeResult> out;
  for (const auto& s : found) out.push_back(s.result);
  return out;
}

bool checkImage(void* image, PcvlError* error, const char* who) {
  if (image == nullptr || bx::asImage(image)->mat.empty()) {
    bx::setError(error, bx::kBadArgument, std::string(who) + ": empty image");
    return false;
  }
  return true;
}

// Runs one caliper on a rotated rectangle searching along its width axis; appends the edges to
// `all` and returns the best one's position (false when none).
bool caliperAt(const cv::Mat& gray, int depth, const CaliperParams& p, const VisionRRect& r,
               std::vector<VisionCaliperToolEdgeResult>& all, std::vector<int32_t>& counts, cv::Point2d& best) {
  Profile pr = project(gray, depth, r, 0);
  std::vector<VisionCaliperToolEdgeResult> edges = measure(pr, p);
  counts.push_back((int32_t)edges.size());
  all.insert(all.end(), edges.begin(), edges.end());
  if (edges.empty()) return false;
  best = cv::Point2d(edges[0].position.X, edges[0].position.Y);
  return true;
}

}  // namespace

// ------------------------------------------------------------------ CaliperTool

BX_API void* CaliperTool_New1() { return new CaliperTool(); }
BX_API void CaliperTool_delete(void* p) { delete static_cast<CaliperTool*>(p); }

BX_API int CaliperTool_getFilterSize(void* p) { return static_cast<CaliperTool*>(p)->params.filterSize; }
BX_API void CaliperTool_setFilterSize(void* p, int v) { static_cast<CaliperTool*>(p)->params.filterSize = v; }
BX_API double CaliperTool_getContrastThreshold(void* p) { return static_cast<CaliperTool*>(p)->params.contrastThreshold; }
BX_API void CaliperTool_setContrastThreshold(void* p, double v) { static_cast<CaliperTool*>(p)->params.contrastThreshold = v; }
BX_API double CaliperTool_getScoreThreshold(void* p) { return static_cast<CaliperTool*>(p)->params.scoreThreshold; }
BX_API void CaliperTool_setScoreThreshold(void* p, double v) { static_cast<CaliperTool*>(p)->params.scoreThreshold = v; }

BX_API void CaliperTool_getRegion(void* p, VisionCaliperToolProjectionRegion* out) {
  *out = static_cast<CaliperTool*>(p)->region;
}
BX_API void CaliperTool_setRegion(void* p, VisionCaliperToolProjectionRegion v) { static_cast<CaliperTool*>(p)->region = v; }

BX_API VisionCaliperToolEdgePattern CaliperTool_getExpectedEdgeModel(void* p, VisionCaliperToolEdgePattern* out) {
  *out = static_cast<CaliperTool*>(p)->params.pattern;
  return *out;
}
BX_API void CaliperTool_setExpectedEdgeModel(void* p, VisionCaliperToolEdgePattern v) {
  static_cast<CaliperTool*>(p)->params.pattern = v;
}

// Edges into vecEdge, the resampled region as a new image in *outImg, the projection profile in
// vecScore and the smoothed profile in vecGaussian.
BX_API void CaliperTool_run(void* p, void* image, void* vecEdge, void** outImg, void* vecScore, void* vecGaussian,
                            PcvlError* error) {
  if (p == nullptr || !checkImage(image, error, "CaliperTool_run")) return;
  auto* tool = static_cast<CaliperTool*>(p);
  const VisionRRect& r = tool->region.region;
  if (r.size.Width <= 0 || r.size.Height <= 0) {
    bx::setError(error, bx::kBadArgument, "CaliperTool_run: empty projection region");
    return;
  }
  bx::guarded(error, [&] {
    const cv::Mat& src = bx::asImage(image)->mat;
    Profile pr = project(grayFloat(src), src.depth(), r, tool->region.direction);
    std::vector<VisionCaliperToolEdgeResult> edges = measure(pr, tool->params);
    if (vecEdge) bx::asVector<VisionCaliperToolEdgeResult>(vecEdge)->assign(edges.begin(), edges.end());
    if (vecScore) bx::asVector<float>(vecScore)->assign(pr.raw.begin(), pr.raw.end());
    if (vecGaussian) bx::asVector<float>(vecGaussian)->assign(pr.smooth.begin(), pr.smooth.end());
    if (outImg) {
      auto* img = new bx::Image();
      pr.patch.convertTo(img->mat, CV_MAKETYPE(src.depth(), 1));
      *outImg = img;
    }
  });
}

// ------------------------------------------------------------------ FindLine

BX_API void* FindLine_New1() { return new FindLine(); }
BX_API void FindLine_delete(void* p) { delete static_cast<FindLine*>(p); }

BX_API int FindLine_getCaliperNum(void* p) { return static_cast<FindLine*>(p)->caliperNum; }
BX_API void FindLine_setCaliperNum(void* p, int v) { static_cast<FindLine*>(p)->caliperNum = v; }
BX_API double FindLine_getCaliperLen(void* p) { return static_cast<FindLine*>(p)->caliperLen; }
BX_API void FindLine_setCaliperLen(void* p, double v) { static_cast<FindLine*>(p)->caliperLen = v; }
BX_API double FindLine_getCaliperWidth(void* p) { return static_cast<FindLine*>(p)->caliperWidth; }
BX_API void FindLine_setCaliperWidth(void* p, double v) { static_cast<FindLine*>(p)->caliperWidth = v; }
BX_API int FindLine_getSearchDirection(void* p) { return static_cast<FindLine*>(p)->searchDirection; }
BX_API void FindLine_setSearchDirection(void* p, int v) { static_cast<FindLine*>(p)->searchDirection = v; }
BX_API void FindLine_getStartPoint(void* p, VisionPoint2d* out) { *out = static_cast<FindLine*>(p)->start; }
BX_API void FindLine_setStartPoint(void* p, VisionPoint2d v) { static_cast<FindLine*>(p)->start = v; }
BX_API void FindLine_getEndPoint(void* p, VisionPoint2d* out) { *out = static_cast<FindLine*>(p)->end; }
BX_API void FindLine_setEndPoint(void* p, VisionPoint2d v) { static_cast<FindLine*>(p)->end = v; }
BX_API int FindLine_getFilterSize(void* p) { return static_cast<FindLine*>(p)->params.filterSize; }
BX_API void FindLine_setFilterSize(void* p, int v) { static_cast<FindLine*>(p)->params.filterSize = v; }
BX_API double FindLine_getContrastThreshold(void* p) { return static_cast<FindLine*>(p)->params.contrastThreshold; }
BX_API void FindLine_setContrastThreshold(void* p, double v) { static_cast<FindLine*>(p)->params.contrastThreshold = v; }
BX_API double FindLine_getScoreThreshold(void* p) { return static_cast<FindLine*>(p)->params.scoreThreshold; }
BX_API void FindLine_setScoreThreshold(void* p, double v) { static_cast<FindLine*>(p)->params.scoreThreshold = v; }
BX_API VisionCaliperToolEdgePattern FindLine_getExpectedEdgeModel(void* p, VisionCaliperToolEdgePattern* out) {
  *out = static_cast<FindLine*>(p)->params.pattern;
  return *out;
}
BX_API void FindLine_setExpectedEdgeModel(void* p, VisionCaliperToolEdgePattern v) {
  static_cast<FindLine*>(p)->params.pattern = v;
}

// caliperNum calipers centred at (i + 0.5) / caliperNum along start -> end, each searching across
// the segment; the line through the best edge of each caliper, directed like the segment.
BX_API void FindLine_findLine(void* p, void* image, VisionLine* line, void* vecEdge, void* vecCounts, PcvlError* error) {
  if (p == nullptr || !checkImage(image, error, "FindLine_findLine")) return;
  auto* f = static_cast<FindLine*>(p);
  cv::Point2d s(f->start.X, f->start.Y), d = cv::Point2d(f->end.X, f->end.Y) - s;
  if (cv::norm(d) <= 1e-9 || f->caliperNum < 1 || f->caliperLen <= 0 || f->caliperWidth <= 0) {
    bx::setError(error, bx::kBadArgument, "FindLine_findLine: empty segment or caliper");
    return;
  }
  bx::guarded(error, [&] {
    const cv::Mat& src = bx::asImage(image)->mat;
    cv::Mat gray = grayFloat(src);
    double searchAngle = std::atan2(d.y, d.x) * kR2D + (f->searchDirection == 0 ? 90 : -90);
    std::vector<VisionCaliperToolEdgeResult> all;
    std::vector<int32_t> counts;
    std::vector<cv::Point2f> points;
    for (int i = 0; i < f->caliperNum; ++i) {
      cv::Point2d c = s + d * ((i + 0.5) / f->caliperNum), best;
      VisionRRect r{{c.x, c.y}, {f->caliperWidth, f->caliperLen}, searchAngle};
      if (caliperAt(gray, src.depth(), f->params, r, all, counts, best)) points.emplace_back((float)best.x, (float)best.y);
    }
    if (vecEdge) bx::asVector<VisionCaliperToolEdgeResult>(vecEdge)->assign(all.begin(), all.end());
    if (vecCounts) bx::asVector<int32_t>(vecCounts)->assign(counts.begin(), counts.end());
    if (points.size() < 2) {
      bx::setError(error, bx::kFailed, "FindLine_findLine: edges found in fewer than 2 calipers");
      return;
    }
    cv::Vec4f fit;
    cv::fitLine(points, fit, cv::DIST_L2, 0, 0.01, 0.01);
    double vx = fit[0], vy = fit[1];
    if (vx * d.x + vy * d.y < 0) vx = -vx, vy = -vy;
    line->Point = VisionPoint2d{fit[2], fit[3]};
    line->Angle = std::atan2(vy, vx) * kR2D;
  });
}

// ------------------------------------------------------------------ FindCircle

BX_API void* FindCircle_new() { return new FindCircle(); }
BX_API void FindCircle_delete(void* p) { delete static_cast<FindCircle*>(p); }

BX_API double FindCircle_getExpectedRadius(void* p) { return static_cast<FindCircle*>(p)->radius; }
BX_API void FindCircle_setExpectedRadius(void* p, double v) { static_cast<FindCircle*>(p)->radius = v; }
BX_API void FindCircle_getExpectedCenter(void* p, VisionPoint2f* out) { *out = static_cast<FindCircle*>(p)->center; }
BX_API void FindCircle_setExpectedCenter(void* p, VisionPoint2f v) { static_cast<FindCircle*>(p)->center = v; }
BX_API double FindCircle_getBeginAngle(void* p) { return static_cast<FindCircle*>(p)->beginAngle; }
BX_API void FindCircle_setBeginAngle(void* p, double v) { static_cast<FindCircle*>(p)->beginAngle = v; }
BX_API double FindCircle_getEndAngle(void* p) { return static_cast<FindCircle*>(p)->endAngle; }
BX_API void FindCircle_setEndAngle(void* p, double v) { static_cast<FindCircle*>(p)->endAngle = v; }
BX_API int FindCircle_getCaliperNumber(void* p) { return static_cast<FindCircle*>(p)->caliperNumber; }
BX_API void FindCircle_setCaliperNumber(void* p, int v) { static_cast<FindCircle*>(p)->caliperNumber = v; }
BX_API void FindCircle_getCaliperSize(void* p, VisionSize2d* out) { *out = static_cast<FindCircle*>(p)->caliperSize; }
BX_API void FindCircle_setCaliperSize(void* p, VisionSize2d v) { static_cast<FindCircle*>(p)->caliperSize = v; }
BX_API int FindCircle_getCaliperDirection(void* p) { return static_cast<FindCircle*>(p)->caliperDirection; }
BX_API void FindCircle_setCaliperDirection(void* p, int v) { static_cast<FindCircle*>(p)->caliperDirection = v; }
BX_API void FindCircle_getExpectedEdgePattern(void* p, VisionCaliperToolEdgePattern* out) {
  *out = static_cast<FindCircle*>(p)->params.pattern;
}
BX_API void FindCircle_setExpectedEdgePattern(void* p, VisionCaliperToolEdgePattern v) {
  static_cast<FindCircle*>(p)->params.pattern = v;
}
BX_API int FindCircle_getFilterSize(void* p) { return static_cast<FindCircle*>(p)->params.filterSize; }
BX_API void FindCircle_setFilterSize(void* p, int v) { static_cast<FindCircle*>(p)->params.filterSize = v; }
BX_API double FindCircle_getContrastThreshold(void* p) { return static_cast<FindCircle*>(p)->params.contrastThreshold; }
BX_API void FindCircle_setContrastThreshold(void* p, double v) { static_cast<FindCircle*>(p)->params.contrastThreshold = v; }
BX_API double FindCircle_getScoreThreshold(void* p) { return static_cast<FindCircle*>(p)->params.scoreThreshold; }
BX_API void FindCircle_setScoreThreshold(void* p, double v) { static_cast<FindCircle*>(p)->params.scoreThreshold = v; }

// caliperNumber calipers on the expected circle at angles begin + (end - begin) * (i + 0.5) / n
// (degrees, image axes), searching towards or away from the centre; the least-squares circle
// x^2 + y^2 + D x + E y + F = 0 through the best edge of each caliper.
BX_API void FindCircle_compute(void* p, void* image, VisionCircle* circle, void* vecEdge, void* vecCounts,
                               PcvlError* error) {
  if (p == nullptr || !checkImage(image, error, "FindCircle_compute")) return;
  auto* f = static_cast<FindCircle*>(p);
  if (f->caliperNumber < 1 || f->radius <= 0 || f->caliperSize.Width <= 0 || f->caliperSize.Height <= 0) {
    bx::setError(error, bx::kBadArgument, "FindCircle_compute: empty circle or caliper");
    return;
  }
  bx::guarded(error, [&] {
    const cv::Mat& src = bx::asImage(image)->mat;
    cv::Mat gray = grayFloat(src);
    cv::Point2d c(f->center.X, f->center.Y);
    std::vector<VisionCaliperToolEdgeResult> all;
    std::vector<int32_t> counts;
    std::vector<cv::Point2d> points;
    for (int i = 0; i < f->caliperNumber; ++i) {
      double a = f->beginAngle + (f->endAngle - f->beginAngle) * (i + 0.5) / f->caliperNumber;
      cv::Point2d at = c + f->radius * cv::Point2d(std::cos(a * kD2R), std::sin(a * kD2R)), best;
      VisionRRect r{{at.x, at.y}, {f->caliperSize.Height, f->caliperSize.Width}, f->caliperDirection == 0 ? a + 180 : a};
      if (caliperAt(gray, src.depth(), f->params, r, all, counts, best)) points.push_back(best);
    }
    if (vecEdge) bx::asVector<VisionCaliperToolEdgeResult>(vecEdge)->assign(all.begin(), all.end());
    if (vecCounts) bx::asVector<int32_t>(vecCounts)->assign(counts.begin(), counts.end());
    if (points.size() < 3) {
      bx::setError(error, bx::kFailed, "FindCircle_compute: edges found in fewer than 3 calipers");
      return;
    }
    cv::Mat a((int)points.size(), 3, CV_64F), b((int)points.size(), 1, CV_64F), x;
    for (int i = 0; i < a.rows; ++i) {
      a.at<double>(i, 0) = points[i].x;
      a.at<double>(i, 1) = points[i].y;
      a.at<double>(i, 2) = 1;
      b.at<double>(i) = -(points[i].x * points[i].x + points[i].y * points[i].y);
    }
    cv::solve(a, b, x, cv::DECOMP_SVD);
    double cx = -x.at<double>(0) / 2, cy = -x.at<double>(1) / 2, rr = cx * cx + cy * cy - x.at<double>(2);
    if (!(rr > 0)) {
      bx::setError(error, bx::kFailed, "FindCircle_compute: the edges found lie on no circle");
      return;
    }
    circle->Center = VisionPoint2d{cx, cy};
    circle->Radius = std::sqrt(rr);
  });
}
