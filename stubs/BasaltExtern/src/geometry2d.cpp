// Stand-in for the native vision library "BasaltExtern": 2D geometry (distances with their closest
// points, intersections, angles, projections, line/circle/ellipse fits). Angles of lines are in
// degrees, a line runs through its point in the direction (cos a, sin a). Fits go to OpenCV
// (fitLine, fitEllipse); the circle is fitted by linear least squares.
#include "common.h"

#include <cmath>
#include <limits>

#include <opencv2/imgproc.hpp>

namespace {

using P = cv::Point2d;
const double kNaN = std::numeric_limits<double>::quiet_NaN();
const double kEps = 1e-9;
const double kR2D = 180.0 / CV_PI;

P pt(const VisionPoint2d& p) { return P(p.X, p.Y); }
VisionPoint2d vp(const P& p) { return VisionPoint2d{p.x, p.y}; }
const VisionPoint2d kNaNPoint{kNaN, kNaN};
void put(VisionPoint2d* out, const P& p) { if (out != nullptr) *out = vp(p); }

double cross(const P& a, const P& b) { return a.x * b.y - a.y * b.x; }
double len(const P& a) { return std::sqrt(a.dot(a)); }

struct Line { P p, d; };  // point and unit direction
Line line(const VisionLine& l) {
  double a = l.Angle / kR2D;
  return Line{pt(l.Point), P(std::cos(a), std::sin(a))};
}
struct Seg { P a, b; };
Seg seg(const VisionLineSegment& s) { return Seg{pt(s.StartPoint), pt(s.EndPoint)}; }
struct Circle { P c; double r; };
Circle circle(const VisionCircle& c) { return Circle{pt(c.Center), c.Radius}; }

P foot(const P& q, const Line& l) { return l.p + l.d * (q - l.p).dot(l.d); }

// Closest point of segment s to q.
P closestOnSeg(const P& q, const Seg& s) {
  P d = s.b - s.a;
  double dd = d.dot(d);
  double t = dd > 0 ? (q - s.a).dot(d) / dd : 0;
  t = std::min(1.0, std::max(0.0, t));
  return s.a + d * t;
}

// Point of the circle nearest to q (for q at the centre: the point at angle 0).
P rimPoint(const P& q, const Circle& c) {
  P v = q - c.c;
  double n = len(v);
  return n > kEps ? c.c + v * (c.r / n) : c.c + P(c.r, 0);
}

// Crossings of line l with circle c as parameters along l (0, 1 or 2 of them).
int lineCircleParams(const Line& l, const Circle& c, double t[2]) {
  P f = foot(c.c, l);
  double h = len(f - c.c);
  double tf = (f - l.p).dot(l.d);
  if (h > c.r + kEps) return 0;
  if (std::fabs(h - c.r) <= kEps) { t[0] = tf; return 1; }
  double k = std::sqrt(c.r * c.r - h * h);
  t[0] = tf - k;
  t[1] = tf + k;
  return 2;
}

// Crossing of two segments (false when they do not meet; collinear overlaps set *overlap).
bool segSeg(const Seg& s1, const Seg& s2, P* hit, bool* overlap) {
  P d1 = s1.b - s1.a, d2 = s2.b - s2.a, w = s2.a - s1.a;
  double den = cross(d1, d2);
  *overlap = false;
  if (std::fabs(den) <= kEps * len(d1) * len(d2)) {
    if (std::fabs(cross(w, d1)) > kEps * len(d1)) return false;  // parallel, apart
    double dd = d1.dot(d1);
    double t0 = w.dot(d1) / dd, t1 = (s2.b - s1.a).dot(d1) / dd;
    if (std::max(t0, t1) < -kEps || std::min(t0, t1) > 1 + kEps) return false;
    *overlap = true;
    return true;
  }
  double t = cross(w, d2) / den, u = cross(w, d1) / den;
  if (t < -kEps || t > 1 + kEps || u < -kEps || u > 1 + kEps) return false;
  *hit = s1.a + d1 * t;
  return true;
}

// Distance from a set of points spanning [dmin, dmax] from the centre to the circle's rim: zero
// when the rim lies in between.
double rimGap(double dmin, double dmax, double r) {
  if (dmin > r) return dmin - r;
  if (dmax < r) return r - dmax;
  return 0;
}

bool badCircle(const Circle& c) { return !(c.r > 0) || std::isnan(c.c.x) || std::isnan(c.c.y); }

}  // namespace

BX_API double DistancePointPoint(VisionPoint2d a, VisionPoint2d b, double* angle, PcvlError* error) {
  P d = pt(b) - pt(a);
  if (std::isnan(d.x) || std::isnan(d.y)) {
    bx::setError(error, bx::kBadArgument, "DistancePointPoint: a point is NaN");
    return kNaN;
  }
  if (angle != nullptr) *angle = std::atan2(d.y, d.x) * kR2D;
  return len(d);
}

BX_API double DistancePointLine(VisionPoint2d p, VisionLine l, VisionPoint2d* onLine) {
  Line ln = line(l);
  P f = foot(pt(p), ln);
  put(onLine, f);
  return len(pt(p) - f);
}

BX_API double DistancePointSegment(VisionPoint2d p, VisionLineSegment s, VisionPoint2d* onSeg) {
  P c = closestOnSeg(pt(p), seg(s));
  put(onSeg, c);
  return len(pt(p) - c);
}

BX_API double DistancePointCircle(VisionPoint2d p, VisionCircle c, VisionPoint2d* onCircle) {
  Circle ci = circle(c);
  P q = rimPoint(pt(p), ci);
  put(onCircle, q);
  return len(pt(p) - q);
}

BX_API double DistanceLineCircle(VisionLine l, VisionCircle c, VisionPoint2d* onLine, VisionPoint2d* onCircle) {
  Line ln = line(l);
  Circle ci = circle(c);
  double t[2];
  if (lineCircleParams(ln, ci, t) > 0) {  // they meet: distance 0 at the first crossing
    P x = ln.p + ln.d * t[0];
    put(onLine, x);
    put(onCircle, x);
    return 0;
  }
  P f = foot(ci.c, ln);
  P q = rimPoint(f, ci);
  put(onLine, f);
  put(onCircle, q);
  return len(f - q);
}

BX_API double DistanceSegmentLine(VisionLineSegment s, VisionLine l, VisionPoint2d* onSeg, VisionPoint2d* onLine) {
  Seg sg = seg(s);
  Line ln = line(l);
  double da = cross(ln.d, sg.a - ln.p), db = cross(ln.d, sg.b - ln.p);  // signed distances
  if (da * db <= 0 && da != db) {  // the segment reaches across the line
    P x = sg.a + (sg.b - sg.a) * (da / (da - db));
    put(onSeg, x);
    put(onLine, x);
    return 0;
  }
  P e = std::fabs(da) <= std::fabs(db) ? sg.a : sg.b;
  put(onSeg, e);
  put(onLine, foot(e, ln));
  return std::min(std::fabs(da), std::fabs(db));
}

BX_API double DistanceSegmentSegment(VisionLineSegment s1, VisionLineSegment s2, VisionPoint2d* on1, VisionPoint2d* on2) {
  Seg a = seg(s1), b = seg(s2);
  P hit;
  bool overlap;
  if (segSeg(a, b, &hit, &overlap)) {
    if (overlap) hit = closestOnSeg(b.a, a);
    put(on1, hit);
    put(on2, hit);
    return 0;
  }
  // Apart: the closest pair has an end point of one segment.
  P best1 = a.a, best2 = closestOnSeg(a.a, b);
  double best = len(best1 - best2);
  auto tryPair = [&](const P& p1, const P& p2) {
    double d = len(p1 - p2);
    if (d < best) { best = d; best1 = p1; best2 = p2; }
  };
  tryPair(a.b, closestOnSeg(a.b, b));
  tryPair(closestOnSeg(b.a, a), b.a);
  tryPair(closestOnSeg(b.b, a), b.b);
  put(on1, best1);
  put(on2, best2);
  return best;
}

BX_API double DistanceSegmentCircle(VisionLineSegment s, VisionCircle c, VisionPoint2d* onSeg, VisionPoint2d* onCircle) {
  Seg sg = seg(s);
  Circle ci = circle(c);
  P nearest = closestOnSeg(ci.c, sg);
  double dmin = len(nearest - ci.c);
  double da = len(sg.a - ci.c), db = len(sg.b - ci.c);
  P farthest = da >= db ? sg.a : sg.b;
  double gap = rimGap(dmin, std::max(da, db), ci.r);
  P p = dmin > ci.r ? nearest : farthest;
  if (gap == 0) {  // the segment crosses the rim: the crossing nearest its start
    double t[2];
    P d = sg.b - sg.a;
    double L = len(d);
    Line ln{sg.a, d * (1.0 / L)};
    int n = lineCircleParams(ln, ci, t);
    for (int i = 0; i < n; ++i)
      if (t[i] >= -kEps && t[i] <= L + kEps) { p = ln.p + ln.d * t[i]; break; }
  }
  put(onSeg, p);
  put(onCircle, gap == 0 ? p : rimPoint(p, ci));
  return gap;
}

BX_API double DistanceCircleCircle(VisionCircle c1, VisionCircle c2, VisionPoint2d* on1, VisionPoint2d* on2, PcvlError* error) {
  Circle a = circle(c1), b = circle(c2);
  if (badCircle(a) || badCircle(b)) {
    bx::setError(error, bx::kBadArgument, "DistanceCircleCircle: a circle has no positive radius");
    return kNaN;
  }
  P v = b.c - a.c;
  double d = len(v);
  P u = d > kEps ? v * (1.0 / d) : P(1, 0);
  P pa, pb;
  if (d >= a.r + b.r) {  // apart
    pa = a.c + u * a.r;
    pb = b.c - u * b.r;
  } else if (d <= std::fabs(a.r - b.r)) {  // nested: the closest points look the same way
    P w = a.r >= b.r ? u : -u;
    pa = a.c + w * a.r;
    pb = b.c + w * b.r;
  } else {  // the rims cross: distance 0 at a crossing
    double x = (d * d + a.r * a.r - b.r * b.r) / (2 * d);
    pa = pb = a.c + u * x + P(-u.y, u.x) * std::sqrt(std::max(0.0, a.r * a.r - x * x));
  }
  put(on1, pa);
  put(on2, pb);
  return len(pa - pb);
}

BX_API double AngleLineLine(VisionLine a, VisionLine b) {
  Line la = line(a), lb = line(b);
  return std::atan2(cross(la.d, lb.d), la.d.dot(lb.d)) * kR2D;
}

BX_API double IntersectionLineLine(VisionLine a, VisionLine b, VisionPoint2d* hit, bool* intersect) {
  Line la = line(a), lb = line(b);
  double den = cross(la.d, lb.d);
  if (std::fabs(den) <= kEps) {  // parallel: they share points only when they coincide
    *hit = kNaNPoint;
    *intersect = std::fabs(cross(la.d, lb.p - la.p)) <= kEps;
  } else {
    put(hit, la.p + la.d * (cross(lb.p - la.p, lb.d) / den));
    *intersect = true;
  }
  return std::atan2(den, la.d.dot(lb.d)) * kR2D;
}

BX_API int IntersectionLineCircle(VisionLine l, VisionCircle c, VisionPoint2d* p1, VisionPoint2d* p2) {
  Line ln = line(l);
  double t[2];
  int n = lineCircleParams(ln, circle(c), t);
  *p1 = n > 0 ? vp(ln.p + ln.d * t[0]) : kNaNPoint;
  *p2 = n > 1 ? vp(ln.p + ln.d * t[1]) : kNaNPoint;
  return n;
}

BX_API int IntersectionLineRectangle(VisionLine l, VisionRect2f r, VisionPoint2d* p1, VisionPoint2d* p2) {
  Line ln = line(l);
  P c[4] = {P(r.X, r.Y), P(r.X + r.W, r.Y), P(r.X + r.W, r.Y + r.H), P(r.X, r.Y + r.H)};
  P hits[2];
  int n = 0;
  for (int i = 0; i < 4 && n < 2; ++i) {
    Seg side{c[i], c[(i + 1) % 4]};
    double da = cross(ln.d, side.a - ln.p), db = cross(ln.d, side.b - ln.p);
    if (da * db > 0 || da == db) continue;
    P x = side.a + (side.b - side.a) * (da / (da - db));
    if (n == 1 && len(x - hits[0]) <= kEps) continue;  // a corner shared by two sides
    hits[n++] = x;
  }
  *p1 = n > 0 ? vp(hits[0]) : kNaNPoint;
  *p2 = n > 1 ? vp(hits[1]) : kNaNPoint;
  return n;
}

// mode: 0 the circles coincide, 1 touch from outside, 2 touch from inside, 3 cross in two points,
// 4 lie apart, 5 one lies inside the other. Returns the number of points found.
BX_API int IntersectionCircleCircle(VisionCircle c1, VisionCircle c2, int* mode, VisionPoint2d* p1, VisionPoint2d* p2) {
  Circle a = circle(c1), b = circle(c2);
  *p1 = kNaNPoint;
  *p2 = kNaNPoint;
  P v = b.c - a.c;
  double d = len(v);
  if (d <= kEps && std::fabs(a.r - b.r) <= kEps) { *mode = 0; return 0; }
  if (d > a.r + b.r + kEps) { *mode = 4; return 0; }
  if (d < std::fabs(a.r - b.r) - kEps) { *mode = 5; return 0; }
  P u = v * (1.0 / d);
  double x = (d * d + a.r * a.r - b.r * b.r) / (2 * d);
  double y2 = a.r * a.r - x * x;
  bool touch = std::fabs(d - a.r - b.r) <= kEps || std::fabs(d - std::fabs(a.r - b.r)) <= kEps;
  if (touch) {
    *mode = std::fabs(d - a.r - b.r) <= kEps ? 1 : 2;
    *p1 = vp(a.c + u * x);
    return 1;
  }
  double y = std::sqrt(std::max(0.0, y2));
  P n(-u.y, u.x);
  *mode = 3;
  *p1 = vp(a.c + u * x + n * y);
  *p2 = vp(a.c + u * x - n * y);
  return 2;
}

// True when the line meets the segment; the point is NaN when the segment lies on the line.
BX_API bool IntersectionLineSegment(VisionLine l, VisionLineSegment s, VisionPoint2d* hit) {
  Line ln = line(l);
  Seg sg = seg(s);
  double da = cross(ln.d, sg.a - ln.p), db = cross(ln.d, sg.b - ln.p);
  *hit = kNaNPoint;
  if (std::fabs(da) <= kEps && std::fabs(db) <= kEps) return true;
  if (da * db > 0) return false;
  *hit = vp(sg.a + (sg.b - sg.a) * (da / (da - db)));
  return true;
}

BX_API bool IntersectionSegmentSegment(VisionLineSegment s1, VisionLineSegment s2, VisionPoint2d* hit) {
  P x;
  bool overlap;
  *hit = kNaNPoint;
  if (!segSeg(seg(s1), seg(s2), &x, &overlap)) return false;
  if (!overlap) *hit = vp(x);
  return true;
}

// Info code: 0 no circle (radius not positive), 1 the segment lies outside and misses the circle,
// 2 an end point lies on the circle (point 0; point 1 the other crossing or NaN), 3 the segment
// touches the circle, 4 the segment lies inside the circle, 5 it crosses the circle once, 6 twice.
BX_API int IntersectionSegmentCircle(VisionLineSegment s, VisionCircle c, VisionPoint2d* p1, VisionPoint2d* p2) {
  Seg sg = seg(s);
  Circle ci = circle(c);
  *p1 = kNaNPoint;
  *p2 = kNaNPoint;
  if (badCircle(ci)) return 0;
  P d = sg.b - sg.a;
  double L = len(d);
  Line ln{sg.a, d * (1.0 / L)};
  double t[2], ts[2];
  int n = lineCircleParams(ln, ci, t), k = 0;
  for (int i = 0; i < n; ++i)
    if (t[i] >= -kEps && t[i] <= L + kEps) ts[k++] = t[i];
  auto at = [&](double tt) { return vp(ln.p + ln.d * tt); };
  double ra = len(sg.a - ci.c), rb = len(sg.b - ci.c);
  if (std::fabs(ra - ci.r) <= kEps || std::fabs(rb - ci.r) <= kEps) {
    *p1 = std::fabs(ra - ci.r) <= kEps ? vp(sg.a) : vp(sg.b);
    for (int i = 0; i < k; ++i)
      if (len(pt(at(ts[i])) - pt(*p1)) > kEps) *p2 = at(ts[i]);
    return 2;
  }
  if (k == 0) return ra < ci.r && rb < ci.r ? 4 : 1;
  if (n == 1) { *p1 = at(ts[0]); return 3; }
  *p1 = at(ts[0]);
  if (k == 1) return 5;
  *p2 = at(ts[1]);
  return 6;
}

BX_API VisionPoint2d Projection(VisionPoint2d p, VisionLine l) { return vp(foot(pt(p), line(l))); }

BX_API void ProjectionPoint_Line(VisionPoint2d p, VisionLine l, VisionPoint2d* out) { put(out, foot(pt(p), line(l))); }

BX_API void RotatePoint(VisionPoint2d p, double radian, VisionPoint2d* out, VisionPoint2d center, PcvlError* error) {
  if (error != nullptr) *error = PcvlError{0, nullptr};
  P v = pt(p) - pt(center);
  double c = std::cos(radian), s = std::sin(radian);
  put(out, pt(center) + P(v.x * c - v.y * s, v.x * s + v.y * c));
}

BX_API void FitLine(const VisionPoint2d* points, int count, int distType, double param, double reps, double aeps,
                    VisionLine* result, PcvlError* error) {
  if (points == nullptr || count < 2) {
    bx::setError(error, bx::kBadArgument, "FitLine: needs at least 2 points");
    return;
  }
  bx::guarded(error, [&] {
    std::vector<cv::Point2f> pts;
    for (int i = 0; i < count; ++i) pts.emplace_back((float)points[i].X, (float)points[i].Y);
    cv::Vec4f fit;
    cv::fitLine(pts, fit, distType, param, reps > 0 ? reps : 0.01, aeps > 0 ? aeps : 0.01);
    result->Point = VisionPoint2d{fit[2], fit[3]};
    result->Angle = std::atan2(fit[1], fit[0]) * kR2D;
  });
}

// Least squares on x^2 + y^2 + D x + E y + F = 0; collinear points give a NaN circle.
BX_API void FitCircle(const VisionPoint2d* points, int count, VisionCircle* result, PcvlError* error) {
  if (points == nullptr || count < 3) {
    bx::setError(error, bx::kBadArgument, "FitCircle: needs at least 3 points");
    return;
  }
  cv::Mat a(count, 3, CV_64F), b(count, 1, CV_64F), x;
  for (int i = 0; i < count; ++i) {
    a.at<double>(i, 0) = points[i].X;
    a.at<double>(i, 1) = points[i].Y;
    a.at<double>(i, 2) = 1;
    b.at<double>(i) = -(points[i].X * points[i].X + points[i].Y * points[i].Y);
  }
  cv::Mat w;
  cv::SVD::compute(a, w);
  if (w.at<double>(2) <= 1e-12 * w.at<double>(0) || !cv::solve(a, b, x, cv::DECOMP_SVD)) {
    *result = VisionCircle{kNaNPoint, kNaN};
    return;
  }
  double cx = -x.at<double>(0) / 2, cy = -x.at<double>(1) / 2;
  result->Center = VisionPoint2d{cx, cy};
  result->Radius = std::sqrt(std::max(0.0, cx * cx + cy * cy - x.at<double>(2)));
}

BX_API void FitEllipse(const VisionPoint2d* points, int count, VisionEllipse* result, PcvlError* error) {
  if (points == nullptr || count < 5) {
    bx::setError(error, bx::kBadArgument, "FitEllipse: needs at least 5 points");
    return;
  }
  bx::guarded(error, [&] {
    std::vector<cv::Point2f> pts;
    for (int i = 0; i < count; ++i) pts.emplace_back((float)points[i].X, (float)points[i].Y);
    cv::RotatedRect e = cv::fitEllipse(pts);
    result->Center = VisionPoint2d{e.center.x, e.center.y};
    result->Size = VisionSize2d{e.size.width, e.size.height};
    result->Angle = e.angle;
  });
}
