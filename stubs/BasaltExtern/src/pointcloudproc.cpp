// Stand-in for the native vision library "BasaltExtern": point-cloud processing computed plainly
// from the input (App/PointCloudDownSampler.cs, PointCloudPointRemover.cs, PointCloudExtractor.cs)
// and the depth mapping of App/CoordinateMapper.cs.
// - down-sampling: voxel grid (points and colours averaged per voxel), every k-th point, a random
//   share (fixed seed, order kept), farthest-point sampling from the first point;
// - removal: exact duplicates, NaN / infinite coordinates, points with fewer than n neighbours in a
//   radius, points whose mean distance to their k nearest neighbours exceeds mean + ratio * std;
// - fits: least squares (PCA plane; Gauss-Newton sphere; cylinder by searching the axis direction
//   for the best circle fit of the projected points) and RANSAC around them: maxDistance is the
//   consensus band, the consensus set is refitted and then refined once more with the points
//   within maxError. ExtractBestPlane is least-median-of-squares, needing no band. A non-zero
//   fixed normal fixes the plane's normal, a positive fixed radius fixes the radius. A plane's
//   normal and a cylinder's axis are turned so that their z (else y, else x) is positive. sd is
//   the root mean square distance of the fitted points to the plane.
// - depth: pinhole back-projection with the image's perspective camera info (intrinsics scaled to
//   the image size; no depth gives a NaN point so the cloud keeps one point per pixel), and
//   orthographic projection u = x / scaleX + centerX, v = y / scaleY + centerY (scale in mm per
//   pixel), nearest depth winning.
// A processing function with an empty input cloud or a bad parameter sets the error and returns
// null.
#include "common.h"

#include <algorithm>
#include <array>
#include <cmath>
#include <limits>
#include <numeric>
#include <queue>
#include <random>
#include <unordered_map>
#include <unordered_set>

namespace {

using P3 = cv::Point3f;
using V3 = cv::Vec3d;

static_assert(sizeof(VisionVec3f) == 3 * sizeof(float), "VisionVec3f is 3 floats");
static_assert(sizeof(VisionPlane) == 4 * sizeof(double), "VisionPlane is a, b, c, d");
static_assert(sizeof(VisionSphere3d) == 4 * sizeof(double), "VisionSphere3d is centre, radius");
static_assert(sizeof(VisionCylinder3d) == 8 * sizeof(double), "VisionCylinder3d is pose, radius, height");
static_assert(sizeof(VisionRect2i) == 4 * sizeof(int), "VisionRect2i is x, y, w, h ints");
static_assert(sizeof(VisionSize2i) == 2 * sizeof(int), "VisionSize2i is width, height ints");

bool isFinite(const P3& p) { return std::isfinite(p.x) && std::isfinite(p.y) && std::isfinite(p.z); }
V3 vec(const P3& p) { return V3(p.x, p.y, p.z); }

// The cloud behind handle, or null after setting the error when there is none or it is empty.
const bx::PointCloud* input(void* handle, PcvlError* error, const char* fn) {
  const bx::PointCloud* c = bx::asCloud(handle);
  if (c == nullptr || c->points.empty()) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": the point cloud is empty");
    return nullptr;
  }
  return c;
}

void* fail(PcvlError* error, const char* fn, const std::string& what) {
  bx::setError(error, bx::kBadArgument, std::string(fn) + ": " + what);
  return nullptr;
}

bool hasColors(const bx::PointCloud& c) { return c.colors.size() == c.points.size(); }

// A new cloud with the points (and colours, when there is one per point) at idx.
bx::PointCloud* subset(const bx::PointCloud& c, const std::vector<size_t>& idx) {
  auto* out = new bx::PointCloud();
  out->points.reserve(idx.size());
  for (size_t i : idx) out->points.push_back(c.points[i]);
  if (hasColors(c)) {
    out->colors.reserve(idx.size());
    for (size_t i : idx) out->colors.push_back(c.colors[i]);
  }
  return out;
}

std::vector<size_t> finiteIndices(const bx::PointCloud& c) {
  std::vector<size_t> idx;
  for (size_t i = 0; i < c.points.size(); ++i)
    if (isFinite(c.points[i])) idx.push_back(i);
  return idx;
}

// Uniform grid of cubic cells over the finite points, for neighbour searches.
struct Grid {
  double cell;
  std::unordered_map<long long, std::vector<size_t>> cells;
  const std::vector<P3>& pts;

  Grid(const std::vector<P3>& points, const std::vector<size_t>& idx, double cellSize)
      : cell(cellSize), pts(points) {
    for (size_t i : idx) cells[key(index(points[i]))].push_back(i);
  }
  cv::Vec3i index(const P3& p) const {
    return cv::Vec3i(int(std::floor(p.x / cell)), int(std::floor(p.y / cell)), int(std::floor(p.z / cell)));
  }
  static long long key(const cv::Vec3i& i) {
    const long long m = (1LL << 21) - 1;
    return ((i[0] & m) << 42) | ((i[1] & m) << 21) | (i[2] & m);
  }
  const std::vector<size_t>* at(const cv::Vec3i& i) const {
    auto it = cells.find(key(i));
    return it == cells.end() ? nullptr : &it->second;
  }
};

// Number of other points within radius of point i.
size_t countWithin(const Grid& g, size_t i, double radius) {
  const P3& p = g.pts[i];
  cv::Vec3i c = g.index(p);
  size_t n = 0;
  double r2 = radius * radius;
  for (int dx = -1; dx <= 1; ++dx)
    for (int dy = -1; dy <= 1; ++dy)
      for (int dz = -1; dz <= 1; ++dz)
        if (const auto* cell = g.at(c + cv::Vec3i(dx, dy, dz)))
          for (size_t j : *cell) {
            if (j == i) continue;
            V3 d = vec(g.pts[j]) - vec(p);
            if (d.dot(d) <= r2) ++n;
          }
  return n;
}

// Distances from point i to its k nearest other points (fewer when the cloud has fewer), searched
// ring by ring of cells until no closer point can remain.
std::vector<double> nearest(const Grid& g, size_t i, size_t k, int maxRing) {
  const P3& p = g.pts[i];
  cv::Vec3i c = g.index(p);
  std::priority_queue<double> best;  // largest of the k best on top
  for (int r = 0; r <= maxRing; ++r) {
    for (int dx = -r; dx <= r; ++dx)
      for (int dy = -r; dy <= r; ++dy)
        for (int dz = -r; dz <= r; ++dz) {
          if (std::max({std::abs(dx), std::abs(dy), std::abs(dz)}) != r) continue;
          const auto* cell = g.at(c + cv::Vec3i(dx, dy, dz));
          if (cell == nullptr) continue;
          for (size_t j : *cell) {
            if (j == i) continue;
            V3 d = vec(g.pts[j]) - vec(p);
            double dist = std::sqrt(d.dot(d));
            if (best.size() < k) best.push(dist);
            else if (dist < best.top()) { best.pop(); best.push(dist); }
          }
        }
    if (best.size() == k && best.top() <= r * g.cell) break;
  }
  std::vector<double> out;
  while (!best.empty()) { out.push_back(best.top()); best.pop(); }
  return out;
}

// Bounding box of the points at idx.
void bounds(const std::vector<P3>& pts, const std::vector<size_t>& idx, V3& lo, V3& hi) {
  lo = V3::all(std::numeric_limits<double>::max());
  hi = V3::all(std::numeric_limits<double>::lowest());
  for (size_t i : idx) {
    V3 p = vec(pts[i]);
    for (int a = 0; a < 3; ++a) {
      lo[a] = std::min(lo[a], p[a]);
      hi[a] = std::max(hi[a], p[a]);
    }
  }
}

// Turns v so that its z (else y, else x) component is positive.
V3 oriented(V3 v) {
  for (int a = 2; a >= 0; --a) {
    if (std::abs(v[a]) > 1e-12) return v[a] < 0 ? -v : v;
  }
  return v;
}

// ---- fits -------------------------------------------------------------------------------------

std::vector<V3> gather(const bx::PointCloud& c, const std::vector<size_t>& idx) {
  std::vector<V3> out;
  out.reserve(idx.size());
  for (size_t i : idx) out.push_back(vec(c.points[i]));
  return out;
}

std::vector<size_t> allIndices(size_t n) {
  std::vector<size_t> idx(n);
  std::iota(idx.begin(), idx.end(), 0);
  return idx;
}

std::vector<V3> pick(const std::vector<V3>& pts, const std::vector<size_t>& idx) {
  std::vector<V3> out;
  out.reserve(idx.size());
  for (size_t i : idx) out.push_back(pts[i]);
  return out;
}

// Indices of distinct random points.
std::vector<size_t> sample(std::mt19937& rng, size_t n, size_t k) {
  std::vector<size_t> out;
  std::uniform_int_distribution<size_t> dist(0, n - 1);
  while (out.size() < k) {
    size_t i = dist(rng);
    if (std::find(out.begin(), out.end(), i) == out.end()) out.push_back(i);
  }
  return out;
}

struct Plane { V3 n; double d; bool ok; };

double distance(const Plane& pl, const V3& p) { return pl.n.dot(p) + pl.d; }

V3 centroid(const std::vector<V3>& pts) {
  V3 c(0, 0, 0);
  for (const V3& p : pts) c += p;
  return c * (1.0 / double(pts.size()));
}

// Least squares plane (smallest principal axis), or with the given unit normal fixed.
Plane fitPlane(const std::vector<V3>& pts, const V3& fixedNormal) {
  if (pts.empty()) return {V3(), 0, false};
  V3 c = centroid(pts);
  V3 n = fixedNormal;
  if (cv::norm(n) == 0) {
    if (pts.size() < 3) return {V3(), 0, false};
    cv::Matx33d cov = cv::Matx33d::zeros();
    for (const V3& p : pts) {
      V3 d = p - c;
      cov += d * d.t();
    }
    cv::Mat values, vectors;
    cv::eigen(cv::Mat(cov), values, vectors);  // descending eigenvalues
    n = V3(vectors.at<double>(2, 0), vectors.at<double>(2, 1), vectors.at<double>(2, 2));
  }
  n = oriented(n * (1.0 / cv::norm(n)));
  return {n, -n.dot(c), true};
}

double rmsDistance(const Plane& pl, const std::vector<V3>& pts) {
  double s = 0;
  for (const V3& p : pts) s += distance(pl, p) * distance(pl, p);
  return pts.empty() ? 0 : std::sqrt(s / double(pts.size()));
}

std::vector<size_t> planeBand(const Plane& pl, const std::vector<V3>& pts, double band) {
  std::vector<size_t> idx;
  for (size_t i = 0; i < pts.size(); ++i)
    if (std::abs(distance(pl, pts[i])) <= band) idx.push_back(i);
  return idx;
}

Plane planeThrough(const V3& a, const V3& b, const V3& c) {
  V3 n = (b - a).cross(c - a);
  double len = cv::norm(n);
  if (len < 1e-12) return {V3(), 0, false};
  n *= 1.0 / len;
  return {n, -n.dot(a), true};
}

struct Sphere { V3 c; double r; bool ok; };

// Algebraic sphere x^2+y^2+z^2 + a x + b y + c z + d = 0 through the points (least squares).
Sphere algebraicSphere(const std::vector<V3>& pts) {
  if (pts.size() < 4) return {V3(), 0, false};
  cv::Mat A(int(pts.size()), 4, CV_64F), B(int(pts.size()), 1, CV_64F);
  for (int i = 0; i < int(pts.size()); ++i) {
    const V3& p = pts[i];
    A.at<double>(i, 0) = p[0];
    A.at<double>(i, 1) = p[1];
    A.at<double>(i, 2) = p[2];
    A.at<double>(i, 3) = 1;
    B.at<double>(i, 0) = -p.dot(p);
  }
  cv::Mat x;
  if (!cv::solve(A, B, x, cv::DECOMP_SVD)) return {V3(), 0, false};
  cv::Mat s;
  cv::SVD::compute(A, s);
  if (s.at<double>(3) < 1e-9 * s.at<double>(0)) return {V3(), 0, false};  // coplanar points
  V3 c(-x.at<double>(0) / 2, -x.at<double>(1) / 2, -x.at<double>(2) / 2);
  double r2 = c.dot(c) - x.at<double>(3);
  if (!(r2 > 0)) return {V3(), 0, false};
  return {c, std::sqrt(r2), true};
}

// Geometric least squares sphere (Gauss-Newton from the algebraic fit); radius fixed when > 0.
Sphere fitSphere(const std::vector<V3>& pts, double fixedR) {
  Sphere s = algebraicSphere(pts);
  if (!s.ok) return s;
  bool fixed = fixedR > 0;
  if (fixed) s.r = fixedR;
  int np = fixed ? 3 : 4;
  for (int it = 0; it < 30; ++it) {
    cv::Mat JtJ = cv::Mat::zeros(np, np, CV_64F), Jtr = cv::Mat::zeros(np, 1, CV_64F);
    for (const V3& p : pts) {
      V3 d = p - s.c;
      double len = cv::norm(d);
      if (len < 1e-12) continue;
      double res = len - s.r;
      double J[4] = {-d[0] / len, -d[1] / len, -d[2] / len, -1};
      for (int a = 0; a < np; ++a) {
        Jtr.at<double>(a) += J[a] * res;
        for (int b = 0; b < np; ++b) JtJ.at<double>(a, b) += J[a] * J[b];
      }
    }
    cv::Mat step;
    if (!cv::solve(JtJ, -Jtr, step, cv::DECOMP_SVD)) break;
    s.c += V3(step.at<double>(0), step.at<double>(1), step.at<double>(2));
    if (!fixed) s.r += step.at<double>(3);
    if (cv::norm(step) < 1e-10 * (1 + s.r)) break;
  }
  s.r = std::abs(s.r);
  return s;
}

std::vector<size_t> sphereBand(const Sphere& s, const std::vector<V3>& pts, double band) {
  std::vector<size_t> idx;
  for (size_t i = 0; i < pts.size(); ++i)
    if (std::abs(cv::norm(pts[i] - s.c) - s.r) <= band) idx.push_back(i);
  return idx;
}

struct Cylinder { V3 axis; V3 point; double r; double cost; bool ok; };

// Two unit vectors completing d to a right-handed frame (u, v, d).
void basis(const V3& d, V3& u, V3& v) {
  V3 a = std::abs(d[0]) < 0.9 ? V3(1, 0, 0) : V3(0, 1, 0);
  u = d.cross(a);
  u *= 1.0 / cv::norm(u);
  v = d.cross(u);
}

// Circle fit of the points projected along direction d: Kasa's algebraic fit, then a few
// Gauss-Newton steps on the geometric distance (radius fixed when fixedR > 0).
Cylinder circleAlong(const std::vector<V3>& pts, const V3& d, double fixedR) {
  V3 u, v;
  basis(d, u, v);
  int n = int(pts.size());
  std::vector<cv::Point2d> q(n);
  for (int i = 0; i < n; ++i) q[i] = cv::Point2d(pts[i].dot(u), pts[i].dot(v));
  cv::Matx33d A = cv::Matx33d::zeros();
  cv::Vec3d B(0, 0, 0);
  for (const auto& p : q) {
    cv::Vec3d row(p.x, p.y, 1);
    double rhs = -(p.x * p.x + p.y * p.y);
    A += row * row.t();
    B += row * rhs;
  }
  cv::Vec3d x;
  if (!cv::solve(A, B, x, cv::DECOMP_SVD)) return {d, V3(), 0, 0, false};
  cv::Point2d c(-x[0] / 2, -x[1] / 2);
  double r2 = c.dot(c) - x[2];
  if (!(r2 > 0)) return {d, V3(), 0, std::numeric_limits<double>::max(), false};
  double r = fixedR > 0 ? fixedR : std::sqrt(r2);
  int np = fixedR > 0 ? 2 : 3;
  for (int it = 0; it < 10; ++it) {
    cv::Matx33d JtJ = cv::Matx33d::zeros();
    cv::Vec3d Jtr(0, 0, 0);
    for (const auto& p : q) {
      cv::Point2d e = p - c;
      double len = std::sqrt(e.dot(e));
      if (len < 1e-12) continue;
      cv::Vec3d J(-e.x / len, -e.y / len, np == 3 ? -1 : 0);
      JtJ += J * J.t();
      Jtr += J * (len - r);
    }
    if (np == 2) JtJ(2, 2) = 1;
    cv::Vec3d step;
    if (!cv::solve(JtJ, -Jtr, step, cv::DECOMP_SVD)) break;
    c += cv::Point2d(step[0], step[1]);
    if (np == 3) r += step[2];
    if (cv::norm(step) < 1e-10 * (1 + std::abs(r))) break;
  }
  r = std::abs(r);
  double cost = 0;
  for (const auto& p : q) {
    cv::Point2d e = p - c;
    double res = std::sqrt(e.dot(e)) - r;
    cost += res * res;
  }
  return {d, u * c.x + v * c.y, r, cost, true};
}

V3 direction(double theta, double phi) {
  return V3(std::sin(theta) * std::cos(phi), std::sin(theta) * std::sin(phi), std::cos(theta));
}

// Least squares cylinder: the axis direction whose projected circle fits best, found on a 5 degree
// grid of the half sphere and then refined by halving the step. The direction is searched on at
// most about 2000 evenly spread points; the circle along it is then fitted to all of them.
Cylinder fitCylinder(const std::vector<V3>& all, double fixedR) {
  Cylinder best{V3(), V3(), 0, std::numeric_limits<double>::max(), false};
  if (all.size() < 5) return best;
  size_t stride = all.size() / 2000 + 1;
  std::vector<V3> pts;
  for (size_t i = 0; i < all.size(); i += stride) pts.push_back(all[i]);
  double bt = 0, bp = 0;
  const double step0 = 5.0 * CV_PI / 180.0;
  for (double t = 0; t <= CV_PI / 2 + 1e-9; t += step0)
    for (double p = 0; p < 2 * CV_PI - 1e-9; p += step0) {
      Cylinder c = circleAlong(pts, direction(t, p), fixedR);
      if (c.ok && c.cost < best.cost) { best = c; bt = t; bp = p; }
      if (t == 0) break;
    }
  for (double s = step0 / 2; s > 1e-5; s /= 2) {
    bool moved = true;
    while (moved) {
      moved = false;
      for (int a = -1; a <= 1; ++a)
        for (int b = -1; b <= 1; ++b) {
          if (a == 0 && b == 0) continue;
          Cylinder c = circleAlong(pts, direction(bt + a * s, bp + b * s), fixedR);
          if (c.ok && c.cost < best.cost - 1e-15) { best = c; bt += a * s; bp += b * s; moved = true; }
        }
    }
  }
  if (best.ok && stride > 1) best = circleAlong(all, best.axis, fixedR);
  return best;
}

double cylinderDistance(const Cylinder& c, const V3& p) {
  V3 d = p - c.point;
  V3 radial = d - c.axis * d.dot(c.axis);
  return std::abs(cv::norm(radial) - c.r);
}

std::vector<size_t> cylinderBand(const Cylinder& c, const std::vector<V3>& pts, double band) {
  std::vector<size_t> idx;
  for (size_t i = 0; i < pts.size(); ++i)
    if (cylinderDistance(c, pts[i]) <= band) idx.push_back(i);
  return idx;
}

VisionPlane toVision(const Plane& pl) {
  double v[4] = {pl.n[0], pl.n[1], pl.n[2], pl.d};
  VisionPlane out;
  std::memcpy(&out, v, sizeof(v));
  return out;
}

VisionSphere3d toVision(const Sphere& s) {
  double v[4] = {s.c[0], s.c[1], s.c[2], s.r};
  VisionSphere3d out;
  std::memcpy(&out, v, sizeof(v));
  return out;
}

// Pose: z axis along the (turned) axis, origin at the middle of the points' extent along it.
VisionCylinder3d toVision(Cylinder c, const std::vector<V3>& pts) {
  V3 axis = oriented(c.axis);
  double lo = pts.empty() ? 0 : std::numeric_limits<double>::max();
  double hi = pts.empty() ? 0 : std::numeric_limits<double>::lowest();
  for (const V3& p : pts) {
    double t = (p - c.point).dot(axis);
    lo = std::min(lo, t);
    hi = std::max(hi, t);
  }
  V3 centre = c.point + axis * ((lo + hi) / 2);
  V3 u, v;
  basis(axis, u, v);
  cv::Matx33d R(u[0], v[0], axis[0], u[1], v[1], axis[1], u[2], v[2], axis[2]);
  cv::Vec3d e = bx::rotationToEulerDeg(R);
  double out[8] = {e[0], e[1], e[2], centre[0], centre[1], centre[2], c.r, hi - lo};
  VisionCylinder3d result;
  std::memcpy(&result, out, sizeof(out));
  return result;
}

V3 readVec3f(const VisionVec3f& v) {
  float f[3];
  std::memcpy(f, &v, sizeof(f));
  return V3(f[0], f[1], f[2]);
}

// The finite points of the cloud behind handle as doubles; empty (error set) when there are none.
std::vector<V3> finitePoints(void* handle, PcvlError* error, const char* fn) {
  const bx::PointCloud* c = input(handle, error, fn);
  if (c == nullptr) return {};
  std::vector<V3> pts = gather(*c, finiteIndices(*c));
  if (pts.empty()) bx::setError(error, bx::kBadArgument, std::string(fn) + ": the point cloud has no finite point");
  return pts;
}

}  // namespace

// ---- down-sampling ----------------------------------------------------------------------------

BX_API void* DownSampleWithVoxelMode(void* cloud, double voxelSize, PcvlError* error) {
  const char* fn = "DownSampleWithVoxelMode";
  const bx::PointCloud* c = input(cloud, error, fn);
  if (c == nullptr) return nullptr;
  if (!(voxelSize > 0)) return fail(error, fn, "the voxel size must be positive");
  std::vector<size_t> idx = finiteIndices(*c);
  V3 lo, hi;
  bounds(c->points, idx, lo, hi);
  struct Acc { V3 p; cv::Vec3d col; size_t n; };
  std::unordered_map<long long, size_t> slot;
  std::vector<Acc> acc;
  bool colors = hasColors(*c);
  for (size_t i : idx) {
    V3 q = (vec(c->points[i]) - lo) * (1.0 / voxelSize);
    cv::Vec3i v(int(std::floor(q[0])), int(std::floor(q[1])), int(std::floor(q[2])));
    long long key = Grid::key(v);
    auto it = slot.find(key);
    if (it == slot.end()) {
      it = slot.emplace(key, acc.size()).first;
      acc.push_back({V3(0, 0, 0), cv::Vec3d(0, 0, 0), 0});
    }
    Acc& a = acc[it->second];
    a.p += vec(c->points[i]);
    if (colors) a.col += cv::Vec3d(c->colors[i][0], c->colors[i][1], c->colors[i][2]);
    ++a.n;
  }
  auto* out = new bx::PointCloud();
  for (const Acc& a : acc) {
    V3 p = a.p * (1.0 / double(a.n));
    out->points.emplace_back(float(p[0]), float(p[1]), float(p[2]));
    if (colors) {
      cv::Vec3d col = a.col * (1.0 / double(a.n));
      out->colors.emplace_back(cv::saturate_cast<uchar>(col[0]), cv::saturate_cast<uchar>(col[1]),
                               cv::saturate_cast<uchar>(col[2]));
    }
  }
  return out;
}

// Keeps the points 0, k, 2k, ...
BX_API void* DownSampleWithUniformMode(void* cloud, int everyPoints, PcvlError* error) {
  const char* fn = "DownSampleWithUniformMode";
  const bx::PointCloud* c = input(cloud, error, fn);
  if (c == nullptr) return nullptr;
  if (everyPoints < 1) return fail(error, fn, "every k points must be at least 1");
  std::vector<size_t> idx;
  for (size_t i = 0; i < c->points.size(); i += size_t(everyPoints)) idx.push_back(i);
  return subset(*c, idx);
}

// Keeps floor(ratio * count) points chosen at random, in their original order.
BX_API void* DownSampleWithRandomMode(void* cloud, double samplingRatio, PcvlError* error) {
  const char* fn = "DownSampleWithRandomMode";
  const bx::PointCloud* c = input(cloud, error, fn);
  if (c == nullptr) return nullptr;
  if (!(samplingRatio > 0 && samplingRatio <= 1)) return fail(error, fn, "the sampling ratio must be in (0, 1]");
  std::vector<size_t> idx = allIndices(c->points.size());
  std::mt19937 rng(5489u);
  std::shuffle(idx.begin(), idx.end(), rng);
  idx.resize(size_t(samplingRatio * double(c->points.size())));
  std::sort(idx.begin(), idx.end());
  return subset(*c, idx);
}

// Farthest point sampling from the first finite point.
BX_API void* DownSampleWithFarthestPointMode(void* cloud, int numSamples, PcvlError* error) {
  const char* fn = "DownSampleWithFarthestPointMode";
  const bx::PointCloud* c = input(cloud, error, fn);
  if (c == nullptr) return nullptr;
  std::vector<size_t> idx = finiteIndices(*c);
  if (numSamples < 1 || size_t(numSamples) > idx.size())
    return fail(error, fn, "the number of samples must be between 1 and the number of points");
  std::vector<double> dist(idx.size(), std::numeric_limits<double>::max());
  std::vector<size_t> chosen;
  size_t cur = 0;
  for (int s = 0; s < numSamples; ++s) {
    chosen.push_back(idx[cur]);
    V3 p = vec(c->points[idx[cur]]);
    size_t next = 0;
    double far = -1;
    for (size_t j = 0; j < idx.size(); ++j) {
      V3 d = vec(c->points[idx[j]]) - p;
      dist[j] = std::min(dist[j], d.dot(d));
      if (dist[j] > far) { far = dist[j]; next = j; }
    }
    cur = next;
  }
  return subset(*c, chosen);
}

// ---- point removal ----------------------------------------------------------------------------

BX_API void* RemovePointWithDuplicateMode(void* cloud, PcvlError* error) {
  const bx::PointCloud* c = input(cloud, error, "RemovePointWithDuplicateMode");
  if (c == nullptr) return nullptr;
  struct Hash {
    size_t operator()(const std::array<float, 3>& k) const {
      size_t h = 0;
      for (float f : k) h = h * 1000003u ^ std::hash<float>()(f);
      return h;
    }
  };
  std::unordered_set<std::array<float, 3>, Hash> seen;
  std::vector<size_t> idx;
  for (size_t i = 0; i < c->points.size(); ++i) {
    const P3& p = c->points[i];
    // + 0.0f makes -0 and 0 the same key.
    if (seen.insert({p.x + 0.0f, p.y + 0.0f, p.z + 0.0f}).second) idx.push_back(i);
  }
  return subset(*c, idx);
}

BX_API void* RemovePointWithNonFiniteMode(void* cloud, bool removeNaN, bool removeInfinite, PcvlError* error) {
  const bx::PointCloud* c = input(cloud, error, "RemovePointWithNonFiniteMode");
  if (c == nullptr) return nullptr;
  std::vector<size_t> idx;
  for (size_t i = 0; i < c->points.size(); ++i) {
    const P3& p = c->points[i];
    bool nan = std::isnan(p.x) || std::isnan(p.y) || std::isnan(p.z);
    bool inf = std::isinf(p.x) || std::isinf(p.y) || std::isinf(p.z);
    if (!(removeNaN && nan) && !(removeInfinite && inf)) idx.push_back(i);
  }
  return subset(*c, idx);
}

// Keeps the points that have at least nbPoints other points within searchRadius.
BX_API void* RemovePointWithRadiusOutlierMode(void* cloud, int nbPoints, double searchRadius, PcvlError* error) {
  const char* fn = "RemovePointWithRadiusOutlierMode";
  const bx::PointCloud* c = input(cloud, error, fn);
  if (c == nullptr) return nullptr;
  if (nbPoints < 1 || !(searchRadius > 0)) return fail(error, fn, "the point count and radius must be positive");
  std::vector<size_t> fin = finiteIndices(*c);
  Grid g(c->points, fin, searchRadius);
  std::vector<size_t> idx;
  for (size_t i : fin)
    if (countWithin(g, i, searchRadius) >= size_t(nbPoints)) idx.push_back(i);
  return subset(*c, idx);
}

// Keeps the points whose mean distance to their nbNeighbors nearest points is at most
// mean + stdRatio * std of those mean distances over the cloud.
BX_API void* RemovePointWithStaticsticalOutlierMode(void* cloud, int nbNeighbors, double stdRatio, PcvlError* error) {
  const char* fn = "RemovePointWithStaticsticalOutlierMode";
  const bx::PointCloud* c = input(cloud, error, fn);
  if (c == nullptr) return nullptr;
  if (nbNeighbors < 1 || !(stdRatio > 0)) return fail(error, fn, "the neighbour count and std ratio must be positive");
  std::vector<size_t> fin = finiteIndices(*c);
  if (fin.size() < 2) return subset(*c, fin);
  V3 lo, hi;
  bounds(c->points, fin, lo, hi);
  // Cells sized so that about nbNeighbors points fall in one, over the dimensions the cloud spans.
  double extent = std::max({hi[0] - lo[0], hi[1] - lo[1], hi[2] - lo[2]});
  double volume = 1;
  int dims = 0;
  for (int a = 0; a < 3; ++a)
    if (hi[a] - lo[a] > 1e-9 * extent) { volume *= hi[a] - lo[a]; ++dims; }
  double cell = dims == 0 ? 1.0 : std::pow(volume * nbNeighbors / double(fin.size()), 1.0 / dims);
  if (!(cell > 0)) cell = 1.0;
  Grid g(c->points, fin, cell);
  int maxRing = int(std::ceil(extent / cell)) + 1;
  size_t k = std::min(size_t(nbNeighbors), fin.size() - 1);
  std::vector<double> mean(fin.size());
  for (size_t j = 0; j < fin.size(); ++j) {
    std::vector<double> d = nearest(g, fin[j], k, maxRing);
    mean[j] = std::accumulate(d.begin(), d.end(), 0.0) / double(d.size());
  }
  double m = std::accumulate(mean.begin(), mean.end(), 0.0) / double(mean.size());
  double var = 0;
  for (double v : mean) var += (v - m) * (v - m);
  double sd = std::sqrt(var / double(mean.size() - 1));
  std::vector<size_t> idx;
  for (size_t j = 0; j < fin.size(); ++j)
    if (mean[j] <= m + stdRatio * sd) idx.push_back(fin[j]);
  return subset(*c, idx);
}

// ---- primitive fits ---------------------------------------------------------------------------

BX_API VisionSphere3d ExtractSphereRMSE(void* cloud, double fixedR, PcvlError* error) {
  std::vector<V3> pts = finitePoints(cloud, error, "ExtractSphereRMSE");
  Sphere s = fitSphere(pts, fixedR);
  if (!pts.empty() && !s.ok) bx::setError(error, bx::kFailed, "ExtractSphereRMSE: no sphere fits the points");
  return toVision(s);
}

BX_API VisionSphere3d ExtractSphereRANSAC(void* cloud, double maxError, int64_t maxIter, double maxDistance,
                                          double fixedR, PcvlError* error) {
  const char* fn = "ExtractSphereRANSAC";
  std::vector<V3> pts = finitePoints(cloud, error, fn);
  if (pts.empty()) return toVision(Sphere{});
  if (maxIter < 1 || !(maxDistance > 0) || !(maxError > 0)) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": the iterations and distances must be positive");
    return toVision(Sphere{});
  }
  std::mt19937 rng(5489u);
  std::vector<size_t> best;
  for (int64_t it = 0; pts.size() >= 4 && it < maxIter; ++it) {
    Sphere s = algebraicSphere(pick(pts, sample(rng, pts.size(), 4)));
    if (!s.ok) continue;
    if (fixedR > 0) s.r = fixedR;
    std::vector<size_t> in = sphereBand(s, pts, maxDistance);
    if (in.size() > best.size()) best = in;
  }
  Sphere s = fitSphere(pick(pts, best), fixedR);
  if (s.ok) {
    std::vector<size_t> in = sphereBand(s, pts, maxError);
    Sphere refined = fitSphere(pick(pts, in), fixedR);
    if (refined.ok) s = refined;
  }
  if (!s.ok) bx::setError(error, bx::kFailed, std::string(fn) + ": no sphere fits the points");
  return toVision(s);
}

BX_API VisionCylinder3d ExtractCylinderRMSE(void* cloud, double fixedR, PcvlError* error) {
  std::vector<V3> pts = finitePoints(cloud, error, "ExtractCylinderRMSE");
  Cylinder c = fitCylinder(pts, fixedR);
  if (!pts.empty() && !c.ok) bx::setError(error, bx::kFailed, "ExtractCylinderRMSE: no cylinder fits the points");
  return toVision(c, pts);
}

// Samples of six points give candidate cylinders; the one with the most points within maxDistance
// is refitted to them.
BX_API VisionCylinder3d ExtractCylinderRANSAC(void* cloud, double maxError, int64_t maxIter, double maxDistance,
                                              double fixedR, PcvlError* error) {
  const char* fn = "ExtractCylinderRANSAC";
  std::vector<V3> pts = finitePoints(cloud, error, fn);
  Cylinder none{V3(0, 0, 1), V3(), 0, 0, false};
  if (pts.empty()) return toVision(none, pts);
  if (maxIter < 1 || !(maxDistance > 0) || !(maxError > 0)) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": the iterations and distances must be positive");
    return toVision(none, {});
  }
  std::mt19937 rng(5489u);
  std::vector<size_t> best;
  for (int64_t it = 0; pts.size() >= 6 && it < maxIter; ++it) {
    Cylinder c = fitCylinder(pick(pts, sample(rng, pts.size(), 6)), fixedR);
    if (!c.ok) continue;
    std::vector<size_t> in = cylinderBand(c, pts, maxDistance);
    if (in.size() > best.size()) best = in;
  }
  std::vector<V3> inliers = pick(pts, best);
  Cylinder c = fitCylinder(inliers, fixedR);
  if (c.ok) {
    std::vector<V3> close = pick(pts, cylinderBand(c, pts, maxError));
    Cylinder refined = fitCylinder(close, fixedR);
    if (refined.ok) { c = refined; inliers = close; }
  }
  if (!c.ok) {
    bx::setError(error, bx::kFailed, std::string(fn) + ": no cylinder fits the points");
    return toVision(none, {});
  }
  return toVision(c, inliers);
}

BX_API VisionPlane ExtractPlaneRMSE(void* cloud, VisionVec3f fixedNormal, double* sd, PcvlError* error) {
  std::vector<V3> pts = finitePoints(cloud, error, "ExtractPlaneRMSE");
  Plane pl = fitPlane(pts, readVec3f(fixedNormal));
  if (!pts.empty() && !pl.ok) bx::setError(error, bx::kFailed, "ExtractPlaneRMSE: no plane fits the points");
  if (sd && pl.ok) *sd = rmsDistance(pl, pts);
  return toVision(pl);
}

BX_API VisionPlane ExtractPlaneRANSAC(void* cloud, VisionVec3f fixedNormal, double maxError, int64_t maxIter,
                                      double maxDistance, double* sd, PcvlError* error) {
  const char* fn = "ExtractPlaneRANSAC";
  std::vector<V3> pts = finitePoints(cloud, error, fn);
  if (pts.empty()) return toVision(Plane{});
  if (maxIter < 1 || !(maxDistance > 0) || !(maxError > 0)) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": the iterations and distances must be positive");
    return toVision(Plane{});
  }
  V3 fixed = readVec3f(fixedNormal);
  bool isFixed = cv::norm(fixed) > 0;
  size_t need = isFixed ? 1 : 3;
  std::mt19937 rng(5489u);
  std::vector<size_t> best;
  for (int64_t it = 0; pts.size() >= need && it < maxIter; ++it) {
    std::vector<size_t> s = sample(rng, pts.size(), need);
    Plane pl = isFixed ? fitPlane({pts[s[0]]}, fixed) : planeThrough(pts[s[0]], pts[s[1]], pts[s[2]]);
    if (!pl.ok) continue;
    std::vector<size_t> in = planeBand(pl, pts, maxDistance);
    if (in.size() > best.size()) best = in;
  }
  std::vector<V3> used = pick(pts, best);
  Plane pl = fitPlane(used, fixed);
  if (pl.ok) {
    std::vector<V3> close = pick(pts, planeBand(pl, pts, maxError));
    Plane refined = fitPlane(close, fixed);
    if (refined.ok) { pl = refined; used = close; }
  }
  if (!pl.ok) bx::setError(error, bx::kFailed, std::string(fn) + ": no plane fits the points");
  else if (sd) *sd = rmsDistance(pl, used);
  return toVision(pl);
}

// Least median of squares over maxIter random planes; the points within 2.5 robust standard
// deviations of the best one are refitted.
BX_API VisionPlane ExtractBestPlane(void* cloud, int64_t maxIter, double* sd, PcvlError* error) {
  const char* fn = "ExtractBestPlane";
  std::vector<V3> pts = finitePoints(cloud, error, fn);
  if (pts.empty()) return toVision(Plane{});
  if (maxIter < 1 || pts.size() < 3) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": needs at least one iteration and three points");
    return toVision(Plane{});
  }
  std::mt19937 rng(5489u);
  Plane best{V3(), 0, false};
  double bestMedian = std::numeric_limits<double>::max();
  std::vector<double> res(pts.size());
  for (int64_t it = 0; it < maxIter; ++it) {
    std::vector<size_t> s = sample(rng, pts.size(), 3);
    Plane pl = planeThrough(pts[s[0]], pts[s[1]], pts[s[2]]);
    if (!pl.ok) continue;
    for (size_t i = 0; i < pts.size(); ++i) res[i] = std::abs(distance(pl, pts[i]));
    std::nth_element(res.begin(), res.begin() + res.size() / 2, res.end());
    if (res[res.size() / 2] < bestMedian) { bestMedian = res[res.size() / 2]; best = pl; }
  }
  if (!best.ok) {
    bx::setError(error, bx::kFailed, std::string(fn) + ": no plane fits the points");
    return toVision(best);
  }
  double band = std::max(2.5 * 1.4826 * bestMedian, 1e-9);
  std::vector<V3> used = pick(pts, planeBand(best, pts, band));
  Plane pl = fitPlane(used, V3());
  if (!pl.ok) pl = best;
  if (sd) *sd = rmsDistance(pl, used);
  return toVision(pl);
}

// ---- depth mapping ----------------------------------------------------------------------------

namespace {

// Perspective intrinsics of img scaled to its pixel size; false when it has none.
bool intrinsics(const bx::Image& img, double& fx, double& fy, double& cx, double& cy) {
  const bx::CameraInfo& c = img.camera;
  if (c.kind != bx::CameraInfo::kPerspective || !(c.fx > 0) || !(c.fy > 0)) return false;
  double sx = c.width > 0 ? img.mat.cols / c.width : 1.0;
  double sy = c.height > 0 ? img.mat.rows / c.height : 1.0;
  fx = c.fx * sx;
  fy = c.fy * sy;
  cx = c.cx * sx;
  cy = c.cy * sy;
  return true;
}

// The depth image behind handle, or null after setting the error.
const bx::Image* depthInput(void* handle, PcvlError* error, const char* fn) {
  const bx::Image* img = bx::asImage(handle);
  if (img == nullptr || img->mat.empty() || img->mat.channels() != 1 ||
      (img->mat.depth() != CV_16U && img->mat.depth() != CV_32F)) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": the input is not a depth image");
    return nullptr;
  }
  if (img->camera.kind != bx::CameraInfo::kPerspective) {
    bx::setError(error, bx::kBadArgument, std::string(fn) + ": the depth image has no perspective camera info");
    return nullptr;
  }
  return img;
}

double depthAt(const cv::Mat& m, int x, int y) {
  return m.depth() == CV_16U ? double(m.at<uint16_t>(y, x)) : double(m.at<float>(y, x));
}

}  // namespace

// One point per pixel of roi (the whole image when roi has no area), in the depth's unit.
BX_API void* DepthToPointCloud(void* depthImage, VisionRect2i roi, PcvlError* error) {
  const char* fn = "DepthToPointCloud";
  const bx::Image* img = depthInput(depthImage, error, fn);
  if (img == nullptr) return nullptr;
  double fx, fy, cx, cy;
  if (!intrinsics(*img, fx, fy, cx, cy)) return fail(error, fn, "the camera intrinsics are not valid");
  int r[4];
  std::memcpy(r, &roi, sizeof(r));
  cv::Rect full(0, 0, img->mat.cols, img->mat.rows);
  cv::Rect area = r[2] > 0 && r[3] > 0 ? cv::Rect(r[0], r[1], r[2], r[3]) & full : full;
  if (area.empty()) return fail(error, fn, "the region lies outside the image");
  auto* out = new bx::PointCloud();
  out->points.reserve(size_t(area.area()));
  const float nan = std::numeric_limits<float>::quiet_NaN();
  for (int v = area.y; v < area.y + area.height; ++v)
    for (int u = area.x; u < area.x + area.width; ++u) {
      double z = depthAt(img->mat, u, v);
      if (z > 0 && std::isfinite(z))
        out->points.emplace_back(float((u - cx) * z / fx), float((v - cy) * z / fy), float(z));
      else
        out->points.emplace_back(nan, nan, nan);
    }
  return out;
}

BX_API void* PerspectiveToOrthographic(void* depthImage, VisionSize2d scaleXY, VisionPoint2d center,
                                       VisionSize2i imageSize, PcvlError* error) {
  const char* fn = "PerspectiveToOrthographic";
  const bx::Image* img = depthInput(depthImage, error, fn);
  if (img == nullptr) return nullptr;
  double fx, fy, cx, cy;
  if (!intrinsics(*img, fx, fy, cx, cy)) return fail(error, fn, "the camera intrinsics are not valid");
  double s[2], c[2];
  int size[2];
  std::memcpy(s, &scaleXY, sizeof(s));
  std::memcpy(c, &center, sizeof(c));
  std::memcpy(size, &imageSize, sizeof(size));
  if (!(s[0] > 0) || !(s[1] > 0)) return fail(error, fn, "the scale must be positive");
  int w = size[0] > 0 ? size[0] : img->mat.cols;
  int h = size[1] > 0 ? size[1] : img->mat.rows;
  cv::Mat out(h, w, img->mat.type(), cv::Scalar(0));
  for (int v = 0; v < img->mat.rows; ++v)
    for (int u = 0; u < img->mat.cols; ++u) {
      double z = depthAt(img->mat, u, v);
      if (!(z > 0) || !std::isfinite(z)) continue;
      int ou = int(std::lround((u - cx) * z / fx / s[0] + c[0]));
      int ov = int(std::lround((v - cy) * z / fy / s[1] + c[1]));
      if (ou < 0 || ov < 0 || ou >= w || ov >= h) continue;
      double old = depthAt(out, ou, ov);
      if (old > 0 && old <= z) continue;
      if (out.depth() == CV_16U) out.at<uint16_t>(ov, ou) = cv::saturate_cast<uint16_t>(z);
      else out.at<float>(ov, ou) = float(z);
    }
  auto* result = new bx::Image();
  result->mat = out;
  result->camera = img->camera;
  result->camera.kind = bx::CameraInfo::kOrthographic;
  result->camera.scaleX = s[0];
  result->camera.scaleY = s[1];
  result->camera.centerX = c[0];
  result->camera.centerY = c[1];
  return result;
}
