// Stand-in for the native vision library "BasaltExtern": 3D geometry (distances, angles,
// intersections, Euler angles <-> rotation). Euler angles are in degrees with R = Rz * Ry * Rx; a
// pose turns a shape's own axes by R and moves its centre to the translation. A circle and a
// cylinder have their axis along their own z, a cylinder and an oriented box are centred on the
// pose. Distances to a sphere, cylinder or box are distances to its surface; angles are in degrees.
#include "common.h"

#include <algorithm>
#include <cmath>
#include <limits>

namespace {

using V = cv::Vec3d;
const double kNaN = std::numeric_limits<double>::quiet_NaN();
const double kEps = 1e-9;
const double kR2D = 180.0 / CV_PI;

V v(const VisionPoint3d& p) { return V(p.X, p.Y, p.Z); }
V v(const VisionVec3d& p) { return V(p.X, p.Y, p.Z); }
VisionPoint3d point(const V& p) { return VisionPoint3d{p[0], p[1], p[2]}; }
VisionVec3d vec(const V& p) { return VisionVec3d{p[0], p[1], p[2]}; }
const V kNaNV(kNaN, kNaN, kNaN);

double len(const V& a) { return cv::norm(a); }
V unit(const V& a) { return a * (1.0 / len(a)); }

cv::Matx33d rotation(const VisionPose3d& p) { return bx::eulerDegToRotation(p.euler.X, p.euler.Y, p.euler.Z); }

// Point of p in a pose's own frame.
V local(const V& p, const VisionPose3d& pose) { return rotation(pose).t() * (p - v(pose.translation)); }

struct Plane { V n; double d; };  // unit normal, n.x + d = 0
Plane plane(const VisionPlane& p) {
  V n(p.A, p.B, p.C);
  double k = len(n);
  return Plane{n * (1.0 / k), p.D / k};
}
double signedDist(const V& p, const Plane& pl) { return pl.n.dot(p) + pl.d; }

double pointLine(const V& p, const VisionLine3d& l) {
  V d = unit(v(l.vector));
  V w = p - v(l.point);
  return len(w - d * w.dot(d));
}

V closestOnSegment(const V& p, const VisionLineSegment3d& s) {
  V a = v(s.startPoint), d = v(s.endPoint) - a;
  double t = std::clamp((p - a).dot(d) / d.dot(d), 0.0, 1.0);
  return a + d * t;
}

// Gap between a set of points spanning [dmin, dmax] from a centre and the sphere of radius r
// about it: zero when the sphere's surface lies in between.
double shellGap(double dmin, double dmax, double r) {
  if (dmin > r) return dmin - r;
  if (dmax < r) return r - dmax;
  return 0;
}

// Distance from a point given in a box's own frame (half sizes h) to the box surface.
double boxSurface(const V& q, const V& h) {
  V out(std::max(std::fabs(q[0]) - h[0], 0.0), std::max(std::fabs(q[1]) - h[1], 0.0),
        std::max(std::fabs(q[2]) - h[2], 0.0));
  if (len(out) > 0) return len(out);
  return std::min({h[0] - std::fabs(q[0]), h[1] - std::fabs(q[1]), h[2] - std::fabs(q[2])});
}

// Pose whose own z axis is the unit vector n, centred at c.
VisionPose3d poseAlong(const V& n, const V& c) {
  V z(0, 0, 1), axis = z.cross(n);
  double s = len(axis), cs = z.dot(n);
  cv::Matx33d r = cv::Matx33d::eye();
  if (s > kEps) {
    V k = axis * (1.0 / s);
    cv::Matx33d kx(0, -k[2], k[1], k[2], 0, -k[0], -k[1], k[0], 0);
    r = cv::Matx33d::eye() + kx * s + kx * kx * (1 - cs);
  } else if (cs < 0) {
    r = cv::Matx33d(1, 0, 0, 0, -1, 0, 0, 0, -1);
  }
  cv::Vec3d e = bx::rotationToEulerDeg(r);
  return VisionPose3d{VisionVec3d{e[0], e[1], e[2]}, vec(c)};
}

VisionCircle3d nanCircle() { return VisionCircle3d{VisionPose3d{vec(kNaNV), vec(kNaNV)}, kNaN}; }

}  // namespace

BX_API double distancePoint3dPoint3d(VisionPoint3d a, VisionPoint3d b) { return len(v(a) - v(b)); }

BX_API double distancePoint3dLine3(VisionPoint3d p, VisionLine3d l) { return pointLine(v(p), l); }

BX_API double distancePoint3dSegment3(VisionPoint3d p, VisionLineSegment3d s) {
  return len(v(p) - closestOnSegment(v(p), s));
}

BX_API double distancePoint3dPlane(VisionPoint3d p, VisionPlane pl) { return std::fabs(signedDist(v(p), plane(pl))); }

BX_API double distancePoint3dSphere(VisionPoint3d p, VisionSphere3d s) {
  return std::fabs(len(v(p) - v(s.center)) - s.radius);
}

BX_API double distanceLine3Sphere(VisionLine3d l, VisionSphere3d s) {
  return std::max(0.0, pointLine(v(s.center), l) - s.radius);
}

BX_API double distanceSegment3Sphere(VisionLineSegment3d seg, VisionSphere3d s) {
  V c = v(s.center);
  double dmin = len(closestOnSegment(c, seg) - c);
  double dmax = std::max(len(v(seg.startPoint) - c), len(v(seg.endPoint) - c));
  return shellGap(dmin, dmax, s.radius);
}

BX_API double distancePlaneSphere(VisionPlane pl, VisionSphere3d s) {
  return std::max(0.0, std::fabs(signedDist(v(s.center), plane(pl))) - s.radius);
}

BX_API double distanceSphereSphere(VisionSphere3d a, VisionSphere3d b) {
  double d = len(v(a.center) - v(b.center));
  return std::max({0.0, d - a.radius - b.radius, std::fabs(a.radius - b.radius) - d});  // apart, nested, crossing
}

BX_API double distancePoint3dCylinder(VisionPoint3d p, VisionCylinder3d c) {
  V q = local(v(p), c.pose);
  double rho = std::hypot(q[0], q[1]), h = std::fabs(q[2]), half = c.height / 2;
  if (rho <= c.radius && h <= half) return std::min(c.radius - rho, half - h);  // inside
  return std::hypot(std::max(rho - c.radius, 0.0), std::max(h - half, 0.0));
}

BX_API double distancePoint3dBoundingBox(VisionPoint3d p, VisionBoundingBox3d b) {
  V lo = v(b.minBound), hi = v(b.maxBound);
  return boxSurface(v(p) - (lo + hi) * 0.5, (hi - lo) * 0.5);
}

BX_API double distancePoint3dOrientedBoundingBox(VisionPoint3d p, VisionOrientedBoundingBox3d b) {
  return boxSurface(local(v(p), b.pose), V(b.size.Width, b.size.Height, b.size.Depth) * 0.5);
}

BX_API double angleLine3Line3(VisionLine3d a, VisionLine3d b) {
  double c = std::fabs(unit(v(a.vector)).dot(unit(v(b.vector))));
  return std::acos(std::min(1.0, c)) * kR2D;
}

BX_API double angleLine3Plane(VisionLine3d l, VisionPlane pl) {
  double s = std::fabs(unit(v(l.vector)).dot(plane(pl).n));
  return std::asin(std::min(1.0, s)) * kR2D;
}

BX_API double anglePlanePlane(VisionPlane a, VisionPlane b) {
  double c = std::fabs(plane(a).n.dot(plane(b).n));
  return std::acos(std::min(1.0, c)) * kR2D;
}

BX_API VisionPoint3d intersectionLine3Line3(VisionLine3d a, VisionLine3d b, bool* ok) {
  V p = v(a.point), d = unit(v(a.vector)), q = v(b.point), e = unit(v(b.vector)), w = p - q;
  double de = d.dot(e), den = 1 - de * de;
  *ok = false;
  if (den <= kEps) return point(kNaNV);  // parallel
  double s = (de * e.dot(w) - d.dot(w)) / den, t = (e.dot(w) - de * d.dot(w)) / den;
  V x = p + d * s, y = q + e * t;
  if (len(x - y) > 1e-6 * std::max(1.0, len(x))) return point(kNaNV);  // skew
  *ok = true;
  return point((x + y) * 0.5);
}

BX_API VisionPoint3d intersectionLine3Plane(VisionLine3d l, VisionPlane pl, bool* ok) {
  Plane p = plane(pl);
  V d = unit(v(l.vector));
  double den = p.n.dot(d);
  *ok = std::fabs(den) > kEps;
  if (!*ok) return point(kNaNV);
  return point(v(l.point) - d * (signedDist(v(l.point), p) / den));
}

BX_API VisionLine3d intersectionPlanePlane(VisionPlane a, VisionPlane b, bool* ok) {
  Plane p = plane(a), q = plane(b);
  V dir = p.n.cross(q.n);
  double k = dir.dot(dir);
  *ok = k > kEps;
  if (!*ok) return VisionLine3d{point(kNaNV), vec(kNaNV)};
  // The point of the line nearest the origin.
  V x = (q.n.cross(dir) * p.d + dir.cross(p.n) * q.d) * (-1.0 / k);
  return VisionLine3d{point(x), vec(unit(dir))};
}

// Returns the number of points (0, 1 or 2); the points are NaN where there is none.
BX_API int intersectionLine3Sphere(VisionLine3d l, VisionSphere3d s, VisionPoint3d* p1, VisionPoint3d* p2) {
  V p = v(l.point), d = unit(v(l.vector)), c = v(s.center);
  double tc = (c - p).dot(d);
  double h2 = s.radius * s.radius - std::pow(len(p + d * tc - c), 2);
  *p1 = *p2 = point(kNaNV);
  if (h2 < -kEps) return 0;
  if (h2 <= kEps) {
    *p1 = point(p + d * tc);
    return 1;
  }
  double k = std::sqrt(h2);
  *p1 = point(p + d * (tc - k));
  *p2 = point(p + d * (tc + k));
  return 2;
}

// mode: 0 the plane cuts the sphere, 1 it touches it (radius 0), 2 they are apart (NaN circle).
BX_API VisionCircle3d intersectionPlaneSphere(VisionPlane pl, VisionSphere3d s, int* mode) {
  Plane p = plane(pl);
  V c = v(s.center);
  double d = signedDist(c, p), gap = std::fabs(d) - s.radius;
  if (gap > kEps) {
    *mode = 2;
    return nanCircle();
  }
  *mode = gap >= -kEps ? 1 : 0;
  double r = *mode == 1 ? 0 : std::sqrt(s.radius * s.radius - d * d);
  return VisionCircle3d{poseAlong(p.n, c - p.n * d), r};
}

// The cut is a circle only when the plane stands square to the cylinder's axis and crosses it
// between the end caps; otherwise ok is false and the circle NaN.
BX_API VisionCircle3d intersectionPlaneCylinder(VisionPlane pl, VisionCylinder3d c, bool* ok) {
  Plane p = plane(pl);
  V axis = rotation(c.pose) * V(0, 0, 1), centre = v(c.pose.translation);
  double den = p.n.dot(axis);
  *ok = false;
  if (1 - std::fabs(den) > 1e-9) return nanCircle();
  double t = -signedDist(centre, p) / den;  // along the axis from the centre
  if (std::fabs(t) > c.height / 2 + kEps) return nanCircle();
  *ok = true;
  return VisionCircle3d{poseAlong(p.n, centre + axis * t), c.radius};
}

BX_API VisionVec3d rotationToEuler(VisionMat33d m) {
  cv::Vec3d e = bx::rotationToEulerDeg(cv::Matx33d(m.data));
  return VisionVec3d{e[0], e[1], e[2]};
}

BX_API VisionMat33d eulerToRotation(VisionVec3d e) {
  cv::Matx33d r = bx::eulerDegToRotation(e.X, e.Y, e.Z);
  VisionMat33d m;
  std::copy(r.val, r.val + 9, m.data);
  return m;
}
