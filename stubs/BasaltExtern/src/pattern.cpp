// Stand-in for the native vision library "BasaltExtern": 2D pattern matching (pm2d_*) and pattern
// alignment (PMAlign_*). A trained pattern is a grey template; matching is OpenCV's matchTemplate
// with normalised correlation (TM_CCOEFF_NORMED), searched over the asked angles and scales by
// turning the scene (warpAffine) and scaling the template (resize): a coarse grid first, then a
// finer grid around each candidate and a parabola through the peak scores. Angles are in degrees,
// turning x towards y (as cv::RotatedRect); a match's centre is where the template's centre lands,
// its fineCoef the score at the sub-pixel top of the correlation peak.
#include "common.h"

#include <algorithm>
#include <cmath>

#include <opencv2/imgproc.hpp>

namespace {

const double kD2R = CV_PI / 180.0;

struct Match {
  cv::Point2d center;  // where the template's centre lies, in the searched image
  double angle, scale, score, fine;
};

// Grey float copy of an image (1, 3 or 4 channels).
cv::Mat grayFloat(const cv::Mat& m) {
  cv::Mat g = m, f;
  if (m.channels() == 3) cv::cvtColor(m, g, cv::COLOR_BGR2GRAY);
  if (m.channels() == 4) cv::cvtColor(m, g, cv::COLOR_BGRA2GRAY);
  g.convertTo(f, CV_32F);
  return f;
}

bool hasContrast(const cv::Mat& t) {
  cv::Scalar mean, dev;
  cv::meanStdDev(t, mean, dev);
  return dev[0] > 1e-6;
}

// Offset of a parabola's top through (-1, a), (0, b), (1, c) and its value there.
double peak(double a, double b, double c, double* value) {
  double d = a - 2 * b + c, off = d < 0 ? std::clamp(0.5 * (a - c) / d, -0.5, 0.5) : 0.0;
  *value = b - 0.25 * (a - c) * off;
  return off;
}

// Correlates templ, scaled by each of scales, with img turned by -theta about its centre (so that
// an instance turned by theta stands upright) and adds, per scale, up to n peaks scoring at least
// minScore, mapped back into img coordinates.
void correlate(const cv::Mat& img, const cv::Mat& templ, double theta, const std::vector<double>& scales,
               double minScore, int n, bool subPixel, std::vector<Match>& out) {
  double c = std::cos(theta * kD2R), sn = std::sin(theta * kD2R);
  // turned size, changed by whole pixels a side so that the centre keeps its sub-pixel place
  auto fit = [](double need, int side) { return side + 2 * int(std::ceil((need - side) / 2 - 1e-6)); };
  int W = fit(std::abs(img.cols * c) + std::abs(img.rows * sn), img.cols);
  int H = fit(std::abs(img.cols * sn) + std::abs(img.rows * c), img.rows);
  cv::Point2d ci((img.cols - 1) / 2.0, (img.rows - 1) / 2.0), cw((W - 1) / 2.0, (H - 1) / 2.0);
  cv::Matx23d m(c, sn, cw.x - (c * ci.x + sn * ci.y), -sn, c, cw.y - (-sn * ci.x + c * ci.y));
  cv::Mat warped, res;
  cv::warpAffine(img, warped, m, cv::Size(W, H), cv::INTER_LINEAR, cv::BORDER_CONSTANT, 0);
  for (double s : scales) {
    int tw = std::max(1, int(std::lround(templ.cols * s))), th = std::max(1, int(std::lround(templ.rows * s)));
    if (W < tw || H < th) continue;
    cv::Mat t = templ;
    if (tw != templ.cols || th != templ.rows) cv::resize(templ, t, cv::Size(tw, th), 0, 0, cv::INTER_LINEAR);
    cv::matchTemplate(warped, t, res, cv::TM_CCOEFF_NORMED);
    cv::patchNaNs(res, -1);
    for (int k = 0; k < n; ++k) {
      double best;
      cv::Point loc;
      cv::minMaxLoc(res, nullptr, &best, nullptr, &loc);
      if (best < minScore) break;
      double dx = 0, dy = 0, fx = best, fy = best;
      if (subPixel && loc.x > 0 && loc.x + 1 < res.cols)
        dx = peak(res.at<float>(loc.y, loc.x - 1), best, res.at<float>(loc.y, loc.x + 1), &fx);
      if (subPixel && loc.y > 0 && loc.y + 1 < res.rows)
        dy = peak(res.at<float>(loc.y - 1, loc.x), best, res.at<float>(loc.y + 1, loc.x), &fy);
      cv::Point2d d = cv::Point2d(loc.x + dx + (tw - 1) / 2.0, loc.y + dy + (th - 1) / 2.0) - cw;
      out.push_back({ci + cv::Point2d(c * d.x - sn * d.y, sn * d.x + c * d.y), theta, s, best, fx + fy - best});
      res(cv::Rect(loc.x - tw / 2, loc.y - th / 2, tw, th) & cv::Rect(0, 0, res.cols, res.rows)).setTo(-1);
    }
  }
}

// Values from lo to hi (inclusive) no further apart than step.
std::vector<double> grid(double lo, double hi, double step) {
  int n = std::max(1, int(std::ceil((hi - lo) / step - 1e-9)));
  std::vector<double> v;
  for (int i = 0; i <= n; ++i) v.push_back(lo + (hi - lo) * i / n);
  if (hi - lo < 1e-12) v.resize(1);
  return v;
}

// Drops every match whose centre lies within frac * (smaller scaled template side) of a better one.
std::vector<Match> nearSuppress(std::vector<Match> v, const cv::Size& t, double frac) {
  std::sort(v.begin(), v.end(), [](const Match& a, const Match& b) { return a.score > b.score; });
  std::vector<Match> kept;
  for (const auto& m : v) {
    bool near = false;
    for (const auto& k : kept)
      near = near || cv::norm(m.center - k.center) < frac * std::min(t.width, t.height) * k.scale;
    if (!near) kept.push_back(m);
  }
  return kept;
}

// Best match near m on a finer grid (angle +-aStep, scale +-sStep, 2 steps a side) in a window
// around it, moved to the top of a parabola through the best scores; m itself when none. Scores
// are compared at the sub-pixel top of each correlation peak (fine), so that where an instance
// falls between pixels does not pull the angle.
Match refine(const cv::Mat& img, const cv::Mat& templ, const Match& m, double aStep, double sStep,
             double a0, double a1, double s0, double s1, bool subPixel) {
  int r = int(std::ceil(0.5 * std::hypot(templ.cols, templ.rows) * (m.scale + sStep))) + 4;
  cv::Rect win = cv::Rect(int(m.center.x) - r, int(m.center.y) - r, 2 * r + 1, 2 * r + 1) &
                 cv::Rect(0, 0, img.cols, img.rows);
  cv::Mat local = img(win);
  const int K = 2;
  double as[2 * K + 1], ss[2 * K + 1], sc[2 * K + 1][2 * K + 1];
  int bi = K, bj = K;
  Match best = m;
  best.fine = -2;
  for (int j = 0; j <= 2 * K; ++j) ss[j] = std::clamp(m.scale + (j - K) * sStep / K, s0, s1);
  for (int i = 0; i <= 2 * K; ++i) {
    as[i] = std::clamp(m.angle + (i - K) * aStep / K, a0, a1);
    for (int j = 0; j <= 2 * K; ++j) {
      std::vector<Match> one;
      correlate(local, templ, as[i], {ss[j]}, -1, 1, subPixel, one);
      sc[i][j] = one.empty() ? -2 : one[0].fine;
      if (sc[i][j] > best.fine) best = one[0], bi = i, bj = j;
    }
  }
  if (best.fine < -1) return m;
  double v, a = best.angle, s = best.scale;
  if (bi > 0 && bi < 2 * K && as[bi - 1] < as[bi] && as[bi] < as[bi + 1])
    a += peak(sc[bi - 1][bj], sc[bi][bj], sc[bi + 1][bj], &v) * (as[bi + 1] - as[bi - 1]) / 2;
  if (bj > 0 && bj < 2 * K && ss[bj - 1] < ss[bj] && ss[bj] < ss[bj + 1])
    s += peak(sc[bi][bj - 1], sc[bi][bj], sc[bi][bj + 1], &v) * (ss[bj + 1] - ss[bj - 1]) / 2;
  std::vector<Match> one;
  correlate(local, templ, a, {s}, -1, 1, subPixel, one);
  if (!one.empty() && one[0].fine >= best.fine) best = one[0];
  best.center += cv::Point2d(win.x, win.y);
  return best;
}

// Finds up to count instances of templ in img with angle in [a0, a1] and scale in [s0, s1],
// best first, each scoring at least minScore. The coarse grid runs on images shrunk by f (while
// the template's smaller side stays 6 pixels or more), then two finer grids at full size.
std::vector<Match> search(const cv::Mat& img, const cv::Mat& templ, double a0, double a1, double s0,
                          double s1, double minScore, int count, bool subPixel) {
  count = std::max(1, count);
  if (a1 < a0) std::swap(a0, a1);
  if (s1 < s0) std::swap(s0, s1);
  int f = 1;
  while (f < 8 && std::min(templ.cols, templ.rows) * s0 / (2 * f) >= 6) f *= 2;
  cv::Mat imgF = img, templF = templ;
  if (f > 1) {
    cv::resize(img, imgF, cv::Size(), 1.0 / f, 1.0 / f, cv::INTER_AREA);
    cv::resize(templ, templF, cv::Size(), 1.0 / f, 1.0 / f, cv::INTER_AREA);
  }
  // steps that move the (shrunk) template's corners by about 1.5 pixels
  double radius = 0.5 * std::hypot(templF.cols, templF.rows) * std::max(s1, 1e-3);
  double aStep = std::max(0.25, std::asin(std::min(1.0, 1.5 / radius)) / kD2R);
  double sStep = 1.5 / radius * s1;
  std::vector<double> angles = grid(a0, a1, aStep), scales = grid(s0, s1, sStep);
  std::vector<std::vector<Match>> perAngle(angles.size());
  cv::parallel_for_(cv::Range(0, int(angles.size())), [&](const cv::Range& r) {
    for (int i = r.start; i < r.end; ++i)
      correlate(imgF, templF, angles[i], scales, 0.75 * minScore, count, false, perAngle[i]);
  });
  std::vector<Match> coarse, found;
  for (const auto& v : perAngle) coarse.insert(coarse.end(), v.begin(), v.end());
  for (Match& m : coarse) m.center = (m.center + cv::Point2d(0.5, 0.5)) * f - cv::Point2d(0.5, 0.5);
  coarse = nearSuppress(coarse, templ.size(), 0.25);
  if (coarse.size() > size_t(count + 2)) coarse.resize(count + 2);
  for (const Match& m : coarse) {
    Match best = refine(img, templ, m, aStep, sStep, a0, a1, s0, s1, subPixel);
    best = refine(img, templ, best, aStep / 2, sStep / 2, a0, a1, s0, s1, subPixel);
    best = refine(img, templ, best, aStep / 8, sStep / 8, a0, a1, s0, s1, subPixel);
    if (best.score >= minScore) found.push_back(best);
  }
  return nearSuppress(found, templ.size(), 0.5);
}

cv::Rect clipRect(const VisionRect2i& r, const cv::Mat& m) {
  cv::Rect all(0, 0, m.cols, m.rows);
  return (r.W <= 0 || r.H <= 0) ? all : cv::Rect(r.X, r.Y, r.W, r.H) & all;
}

bool checkImage(void* p, void* img, PcvlError* error, const char* what) {
  if (p != nullptr && img != nullptr && !bx::asImage(img)->mat.empty()) return true;
  bx::setError(error, bx::kBadArgument, std::string(what) + ": null handle or empty image");
  return false;
}

// ------------------------------------------------------------------------------------- PM2d

struct Pm2d {
  VisionRect2i trainRoi{0, 0, 0, 0};
  VisionPoint2d anchor{0, 0};
  double minMag = 8;
  VisionRect2i matchRoi{0, 0, 0, 0};
  double minScore = 0.5;
  int count = 1;
  VisionVec2d angleRange{-180, 180}, scaleRange{0.6, 1.6};
  cv::Mat templ;           // CV_32F grey template
  cv::Point2d templAnchor;  // anchor in template pixels
};

Pm2d* pm(void* p) { return static_cast<Pm2d*>(p); }

const char kMagic[4] = {'P', 'M', '2', 'D'};

}  // namespace

BX_API void* pm2d_new() { return new Pm2d(); }

BX_API void pm2d_delete(void* p) { delete pm(p); }

BX_API void pm2d_update_param(void* p, VisionRect2i trainRoi, VisionPoint2d anchor, double minMag,
                              VisionRect2i matchRoi, double minScore, int count, VisionVec2d angleRange,
                              VisionVec2d scaleRange, PcvlError* error) {
  if (p == nullptr) return bx::setError(error, bx::kBadArgument, "pm2d_update_param: null handle");
  *pm(p) = Pm2d{trainRoi, anchor, minMag, matchRoi, minScore, count, angleRange, scaleRange,
                pm(p)->templ, pm(p)->templAnchor};
}

// Keeps the train region of img as the template and returns the template's feature image: 255
// where the gradient magnitude (Sobel) exceeds the minimum magnitude, 0 elsewhere.
BX_API void* pm2d_train(void* p, void* img, PcvlError* error) {
  if (!checkImage(p, img, error, "pm2d_train")) return nullptr;
  void* out = nullptr;
  bx::guarded(error, [&] {
    const cv::Mat& m = bx::asImage(img)->mat;
    cv::Rect roi = clipRect(pm(p)->trainRoi, m);
    if (roi.empty()) return bx::setError(error, bx::kBadArgument, "pm2d_train: train region lies outside the image");
    cv::Mat t = grayFloat(m(roi)).clone();
    if (!hasContrast(t)) return bx::setError(error, bx::kFailed, "pm2d_train: train region has no contrast");
    cv::Mat dx, dy, mag, features;
    cv::Sobel(t, dx, CV_32F, 1, 0);
    cv::Sobel(t, dy, CV_32F, 0, 1);
    cv::magnitude(dx, dy, mag);
    cv::compare(mag, pm(p)->minMag, features, cv::CMP_GT);
    pm(p)->templ = t;
    pm(p)->templAnchor = cv::Point2d(pm(p)->anchor.X - roi.x, pm(p)->anchor.Y - roi.y);
    out = new bx::Image{features, {}};
  });
  return out;
}

// Byte vector: "PM2D", int32 cols, rows, double anchor x, y, then cols*rows float pixels. Empty
// when nothing is trained.
BX_API void* pm2d_get_serialize_buffer(void* p, int* numBuf) {
  auto* v = new std::vector<uint8_t>();
  if (p != nullptr && !pm(p)->templ.empty()) {
    const Pm2d& s = *pm(p);
    int32_t dims[2] = {s.templ.cols, s.templ.rows};
    double anchor[2] = {s.templAnchor.x, s.templAnchor.y};
    auto put = [&](const void* d, size_t n) { v->insert(v->end(), (const uint8_t*)d, (const uint8_t*)d + n); };
    put(kMagic, 4);
    put(dims, sizeof dims);
    put(anchor, sizeof anchor);
    for (int r = 0; r < s.templ.rows; ++r) put(s.templ.ptr<float>(r), s.templ.cols * sizeof(float));
  }
  if (numBuf != nullptr) *numBuf = int(v->size());
  return v;
}

BX_API void pm2d_deserialize(void* p, const uint8_t* data, int length, PcvlError* error) {
  const size_t head = 4 + 2 * sizeof(int32_t) + 2 * sizeof(double);
  int32_t dims[2] = {0, 0};
  if (data != nullptr && length >= int(head)) std::memcpy(dims, data + 4, sizeof dims);
  if (p == nullptr || data == nullptr || length < int(head) || std::memcmp(data, kMagic, 4) != 0 ||
      dims[0] <= 0 || dims[1] <= 0 || size_t(length) != head + size_t(dims[0]) * dims[1] * sizeof(float))
    return bx::setError(error, bx::kBadArgument, "pm2d_deserialize: not a trained pattern buffer");
  double anchor[2];
  std::memcpy(anchor, data + 4 + sizeof dims, sizeof anchor);
  pm(p)->templ = cv::Mat(dims[1], dims[0], CV_32F, (void*)(data + head)).clone();
  pm(p)->templAnchor = cv::Point2d(anchor[0], anchor[1]);
}

// Searches the match region for the template; returns a result list (pm2d_copy_result,
// pm2d_delete_results), best first, and its length in *count.
BX_API void* pm2d_compute(void* p, void* img, int* count, PcvlError* error) {
  if (count != nullptr) *count = 0;
  if (!checkImage(p, img, error, "pm2d_compute")) return nullptr;
  const Pm2d& s = *pm(p);
  if (s.templ.empty()) {
    bx::setError(error, bx::kBadArgument, "pm2d_compute: no trained template");
    return nullptr;
  }
  auto* results = new std::vector<VisionPM2dResult>();
  bool ok = bx::guarded(error, [&] {
    const cv::Mat& m = bx::asImage(img)->mat;
    cv::Rect roi = clipRect(s.matchRoi, m);
    if (roi.empty()) return bx::setError(error, bx::kBadArgument, "pm2d_compute: match region lies outside the image");
    auto found = search(grayFloat(m(roi)), s.templ, s.angleRange.X, s.angleRange.Y, s.scaleRange.X,
                        s.scaleRange.Y, s.minScore, s.count, true);
    cv::Point2d tc((s.templ.cols - 1) / 2.0, (s.templ.rows - 1) / 2.0), d = s.templAnchor - tc;
    for (size_t i = 0; i < found.size() && int(i) < std::max(1, s.count); ++i) {
      const Match& f = found[i];
      double c = std::cos(f.angle * kD2R), sn = std::sin(f.angle * kD2R);
      cv::Point2d center = f.center + cv::Point2d(roi.x, roi.y);
      cv::Point2d anchor = center + f.scale * cv::Point2d(c * d.x - sn * d.y, sn * d.x + c * d.y);
      results->push_back(VisionPM2dResult{
          VisionRRect{{center.x, center.y}, {s.templ.cols * f.scale, s.templ.rows * f.scale}, f.angle},
          {anchor.x, anchor.y}, f.scale, f.angle, f.score, f.fine});
    }
  });
  if (!ok || (error != nullptr && error->errorCode != 0)) {
    delete results;
    return nullptr;
  }
  if (count != nullptr) *count = int(results->size());
  return results;
}

BX_API void pm2d_copy_result(void* res, VisionPM2dResult* out, int n, PcvlError* error) {
  auto* v = bx::asVector<VisionPM2dResult>(res);
  if (v == nullptr || out == nullptr || n < 0 || size_t(n) > v->size())
    return bx::setError(error, bx::kBadArgument, "pm2d_copy_result: null list or more results asked for than it holds");
  std::copy(v->begin(), v->begin() + n, out);
}

BX_API void pm2d_delete_results(void* res) { delete bx::asVector<VisionPM2dResult>(res); }

// ----------------------------------------------------------------------------------- PMAlign

namespace {

struct PmAlign {
  double regionX = 0, regionY = 0, lengthX = 0, lengthY = 0, regionRotation = 0;  // train region: centre, size
  double originX = 0, originY = 0, scaleX = 1, aspect = 1, rotation = 0, skew = 0;  // train pose
  VisionRRect searchRegion{{-1, -1}, {-1, -1}, 0};  // size <= 0: the whole image
  double minScore = 0.5;
  int maxNumResult = 1;
  double angleRange = 15;  // +- degrees around the train region's rotation
  double maxOverlap = 0.5, minMatchedArea = 0.5;
  bool subPixel = true;
  std::string dir;
  // frozen by createPattern
  cv::Mat templ;
  cv::Point2d trainCenter;
  double trainRotation = 0, trainScaleX = 1, trainAspect = 1, trainPoseRotation = 0;
  cv::Matx33d trainPose;
};

PmAlign* pa(void* p) { return static_cast<PmAlign*>(p); }

// Train pose: translation to the origin, rotation, skew, scale x and scale x * aspect.
cv::Matx33d pose(const PmAlign& a) {
  double r = a.rotation * kD2R, k = (a.rotation + a.skew) * kD2R, sy = a.scaleX * a.aspect;
  return cv::Matx33d(a.scaleX * std::cos(r), -sy * std::sin(k), a.originX,
                     a.scaleX * std::sin(r), sy * std::cos(k), a.originY, 0, 0, 1);
}

double area(const cv::RotatedRect& a, const cv::RotatedRect& b) {
  std::vector<cv::Point2f> poly;
  if (cv::rotatedRectangleIntersection(a, b, poly) == cv::INTERSECT_NONE || poly.size() < 3) return 0;
  std::vector<cv::Point2f> hull;
  cv::convexHull(poly, hull);
  return cv::contourArea(hull);
}

}  // namespace

BX_API void* PMAlign_New1() { return new PmAlign(); }
BX_API void PMAlign_delete(void* p) { delete pa(p); }

#define PMALIGN_PROPERTY(NAME, T, FIELD)                                       \
  BX_API T PMAlign_get##NAME(void* p) { return p ? pa(p)->FIELD : T(); }       \
  BX_API void PMAlign_set##NAME(void* p, T value) { if (p) pa(p)->FIELD = value; }

PMALIGN_PROPERTY(TrainRegionOriginX, double, regionX)
PMALIGN_PROPERTY(TrainRegionOriginY, double, regionY)
PMALIGN_PROPERTY(TrainRegionLengthX, double, lengthX)
PMALIGN_PROPERTY(TrainRegionLengthY, double, lengthY)
PMALIGN_PROPERTY(TrainRegionRotation, double, regionRotation)
PMALIGN_PROPERTY(TrainOriginX, double, originX)
PMALIGN_PROPERTY(TrainOriginY, double, originY)
PMALIGN_PROPERTY(TrainScaleX, double, scaleX)
PMALIGN_PROPERTY(TrainAspect, double, aspect)
PMALIGN_PROPERTY(TrainRotation, double, rotation)
PMALIGN_PROPERTY(TrainSkew, double, skew)
PMALIGN_PROPERTY(MinScore, double, minScore)
PMALIGN_PROPERTY(MaxNumResult, int, maxNumResult)
PMALIGN_PROPERTY(AngleRange, double, angleRange)
PMALIGN_PROPERTY(MaxOverlap, double, maxOverlap)
PMALIGN_PROPERTY(MinMatchedArea, double, minMatchedArea)
PMALIGN_PROPERTY(SubPixelOptimize, bool, subPixel)

BX_API char* PMAlign_getDir(void* p) { return bx::dupString(p ? pa(p)->dir : ""); }
BX_API void PMAlign_setDir(void* p, const char* value) { if (p) pa(p)->dir = value ? value : ""; }

BX_API void PMAlign_getSearchRegion(void* p, VisionRRect* value) { if (p && value) *value = pa(p)->searchRegion; }
BX_API void PMAlign_setSearchRegion(void* p, VisionRRect value) { if (p) pa(p)->searchRegion = value; }

BX_API void PMAlign_getTransformation(void* p, VisionMat33f* value) {
  if (p == nullptr || value == nullptr) return;
  cv::Matx33d t = pose(*pa(p));
  for (int i = 0; i < 9; ++i) value->data[i] = float(t.val[i]);
}

// Cuts the (turned) train region out of img, upright, as the pattern and freezes the train pose.
BX_API void PMAlign_createPattern(void* p, void* img, PcvlError* error) {
  if (!checkImage(p, img, error, "PMAlign_createPattern")) return;
  PmAlign& a = *pa(p);
  int w = int(std::lround(a.lengthX)), h = int(std::lround(a.lengthY));
  if (w <= 0 || h <= 0) return bx::setError(error, bx::kBadArgument, "PMAlign_createPattern: train region has no size");
  bx::guarded(error, [&] {
    double c = std::cos(a.regionRotation * kD2R), s = std::sin(a.regionRotation * kD2R);
    double px = (w - 1) / 2.0, py = (h - 1) / 2.0;
    cv::Matx23d m(c, -s, a.regionX - (c * px - s * py), s, c, a.regionY - (s * px + c * py));
    cv::Mat t;
    cv::warpAffine(grayFloat(bx::asImage(img)->mat), t, m, cv::Size(w, h), cv::INTER_LINEAR | cv::WARP_INVERSE_MAP);
    if (!hasContrast(t)) return bx::setError(error, bx::kFailed, "PMAlign_createPattern: train region has no contrast");
    a.templ = t;
    a.trainCenter = cv::Point2d(a.regionX, a.regionY);
    a.trainRotation = a.regionRotation;
    a.trainScaleX = a.scaleX, a.trainAspect = a.aspect, a.trainPoseRotation = a.rotation;
    a.trainPose = pose(a);
  });
}

// Searches the search region for the pattern within +-AngleRange of its train rotation and fills
// vec (a vector_PMAlignResult) with the found poses, best first.
BX_API void PMAlign_compute(void* p, void* img, void* vec, PcvlError* error) {
  if (!checkImage(p, img, error, "PMAlign_compute")) return;
  const PmAlign& a = *pa(p);
  auto* out = bx::asVector<VisionPMAlignResult>(vec);
  if (out == nullptr) return bx::setError(error, bx::kBadArgument, "PMAlign_compute: null result vector");
  out->clear();
  if (a.templ.empty()) return bx::setError(error, bx::kBadArgument, "PMAlign_compute: no pattern created");
  bx::guarded(error, [&] {
    const cv::Mat& m = bx::asImage(img)->mat;
    const VisionRRect& sr = a.searchRegion;
    cv::RotatedRect whole(cv::Point2f((m.cols - 1) / 2.f, (m.rows - 1) / 2.f), cv::Size2f(m.cols, m.rows), 0);
    bool all = sr.size.Width <= 0 || sr.size.Height <= 0;
    cv::RotatedRect region = all ? whole : cv::RotatedRect(cv::Point2f(sr.center.X, sr.center.Y),
                                                           cv::Size2f(sr.size.Width, sr.size.Height), float(sr.angle));
    cv::Rect box = region.boundingRect() & cv::Rect(0, 0, m.cols, m.rows);
    if (box.empty()) return bx::setError(error, bx::kBadArgument, "PMAlign_compute: search region lies outside the image");
    std::vector<cv::Point2f> corners(4);
    region.points(corners.data());
    double ar = std::abs(a.angleRange);
    auto found = search(grayFloat(m(box)), a.templ, a.trainRotation - ar, a.trainRotation + ar, 1, 1,
                        a.minScore, std::max(1, a.maxNumResult) + 4, a.subPixel);
    std::vector<cv::RotatedRect> kept;
    double full = double(a.templ.cols) * a.templ.rows;
    for (const Match& f : found) {
      if (int(out->size()) >= std::max(1, a.maxNumResult)) break;
      cv::Point2d c = f.center + cv::Point2d(box.x, box.y);
      cv::RotatedRect inst(cv::Point2f(c), cv::Size2f(a.templ.cols, a.templ.rows), float(f.angle));
      if (!all && cv::pointPolygonTest(corners, cv::Point2f(c), false) < 0) continue;
      if (std::min(area(inst, whole), area(inst, region)) < a.minMatchedArea * full) continue;
      bool overlaps = false;
      for (const auto& k : kept) overlaps = overlaps || area(inst, k) > a.maxOverlap * full;
      if (overlaps) continue;
      kept.push_back(inst);
      double d = f.angle - a.trainRotation, cd = std::cos(d * kD2R), sd = std::sin(d * kD2R);
      cv::Point2d t = c - cv::Point2d(cd * a.trainCenter.x - sd * a.trainCenter.y, sd * a.trainCenter.x + cd * a.trainCenter.y);
      cv::Matx33d instPose = cv::Matx33d(cd, -sd, t.x, sd, cd, t.y, 0, 0, 1) * a.trainPose;
      VisionPMAlignResult r{f.score, instPose(0, 2), instPose(1, 2), a.trainScaleX, a.trainScaleX * a.trainAspect,
                            std::remainder(a.trainPoseRotation + d, 360.0),
                            VisionRRect{{c.x, c.y}, {double(a.templ.cols), double(a.templ.rows)}, f.angle}, {}};
      std::copy(instPose.val, instPose.val + 9, r.pose.data);
      out->push_back(r);
    }
  });
}
