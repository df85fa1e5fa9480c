// Stand-in for the native vision library "BasaltExtern": the point-cloud container
// (point_cloud_*) and point-cloud file IO (read_point_cloud / write_point_cloud for .xyz/.txt
// text, ASCII .ply and ASCII .pcd). A point-cloud handle is a heap bx::PointCloud holding float
// xyz points and bgr colours.
#include "common.h"

#include <opencv2/imgproc.hpp>

#include <algorithm>
#include <cctype>
#include <cmath>
#include <cstdio>
#include <fstream>
#include <functional>
#include <limits>
#include <sstream>

namespace {

static_assert(sizeof(VisionPoint3f) == 3 * sizeof(float), "VisionPoint3f is 3 floats");
static_assert(sizeof(VisionColor3b) == 3, "VisionColor3b is 3 bytes (b, g, r)");
static_assert(sizeof(VisionMat33d) == 9 * sizeof(double), "VisionMat33d is 9 doubles");

bool hasPointColors(const bx::PointCloud& c) { return !c.colors.empty() && c.colors.size() == c.points.size(); }

bool finite(const cv::Point3f& p) { return std::isfinite(p.x) && std::isfinite(p.y) && std::isfinite(p.z); }

// Points (and their colours, when there is one per point) for which keep(i) holds.
bx::PointCloud* select(const bx::PointCloud& src, const std::function<bool(const cv::Point3f&)>& keep) {
  auto* out = new bx::PointCloud();
  bool colored = hasPointColors(src);
  for (size_t i = 0; i < src.points.size(); ++i) {
    if (!keep(src.points[i])) continue;
    out->points.push_back(src.points[i]);
    if (colored) out->colors.push_back(src.colors[i]);
  }
  return out;
}

// Orthonormal axes (columns of r, right-handed) of the points by principal component analysis.
// With a non-zero normal the third axis is that normal and the first two come from the spread of
// the points in the plane perpendicular to it.
cv::Matx33d principalAxes(const std::vector<cv::Point3f>& pts, const cv::Vec3d& mean, const cv::Vec3d& normal) {
  cv::Matx33d cov = cv::Matx33d::zeros();
  for (const auto& p : pts) {
    if (!finite(p)) continue;
    cv::Vec3d d(p.x - mean[0], p.y - mean[1], p.z - mean[2]);
    cov += d * d.t();
  }
  cv::Vec3d e1, e2, e3;
  double nn = cv::norm(normal);
  if (nn > 0) {
    e3 = normal / nn;
    // A basis u, v of the plane perpendicular to e3.
    cv::Vec3d helper = std::abs(e3[0]) < 0.9 ? cv::Vec3d(1, 0, 0) : cv::Vec3d(0, 1, 0);
    cv::Vec3d u = cv::normalize(helper.cross(e3));
    cv::Vec3d v = e3.cross(u);
    cv::Matx22d c2((u.t() * cov * u)(0), (u.t() * cov * v)(0), (v.t() * cov * u)(0), (v.t() * cov * v)(0));
    cv::Mat evals, evecs;
    cv::eigen(cv::Mat(c2), evals, evecs);  // rows of evecs, by decreasing eigenvalue
    double a = evecs.at<double>(0, 0), b = evecs.at<double>(0, 1);
    e1 = cv::normalize(a * u + b * v);
    e2 = e3.cross(e1);
  } else {
    cv::Mat evals, evecs;
    cv::eigen(cv::Mat(cov), evals, evecs);
    e1 = cv::normalize(cv::Vec3d(evecs.at<double>(0, 0), evecs.at<double>(0, 1), evecs.at<double>(0, 2)));
    e2 = cv::normalize(cv::Vec3d(evecs.at<double>(1, 0), evecs.at<double>(1, 1), evecs.at<double>(1, 2)));
    e3 = e1.cross(e2);
  }
  // An eigenvector's sign is arbitrary: the first axis (and the third, when it is not the given
  // normal) is turned so that its largest component is positive, so the same cloud always gives
  // the same pose; the second axis then keeps the frame right-handed.
  auto positive = [](cv::Vec3d& v) {
    int k = 0;
    for (int i = 1; i < 3; ++i)
      if (std::abs(v[i]) > std::abs(v[k])) k = i;
    if (v[k] < 0) v = -v;
  };
  positive(e1);
  if (nn == 0) positive(e3);
  e2 = e3.cross(e1);
  return cv::Matx33d(e1[0], e2[0], e3[0], e1[1], e2[1], e3[1], e1[2], e2[2], e3[2]);
}

std::string lowerExtension(const std::string& path) {
  size_t dot = path.find_last_of('.');
  size_t slash = path.find_last_of("/\\");
  if (dot == std::string::npos || (slash != std::string::npos && dot < slash)) return "";
  std::string ext = path.substr(dot);
  std::transform(ext.begin(), ext.end(), ext.begin(), [](unsigned char c) { return char(std::tolower(c)); });
  return ext;
}

unsigned char toByte(double v) { return (unsigned char)std::lround(std::min(255.0, std::max(0.0, v))); }

// Numbers of a text line; commas, semicolons and white space separate them.
std::vector<double> numbers(std::string line) {
  for (char& c : line)
    if (c == ',' || c == ';' || c == '\t' || c == '\r') c = ' ';
  std::vector<double> out;
  const char* s = line.c_str();
  char* end = nullptr;
  while (true) {
    double v = std::strtod(s, &end);
    if (end == s) break;
    out.push_back(v);
    s = end;
  }
  return out;
}

// .xyz / .txt: "x y z" or "x y z r g b" (colours 0..255) per line; '#' starts a comment line.
void readXyz(std::istream& in, bx::PointCloud& c) {
  std::string line;
  bool allColored = true;
  while (std::getline(in, line)) {
    size_t first = line.find_first_not_of(" \t\r");
    if (first == std::string::npos || line[first] == '#') continue;
    std::vector<double> v = numbers(line);
    if (v.size() < 3) throw std::runtime_error("not a point line: " + line);
    c.points.emplace_back(float(v[0]), float(v[1]), float(v[2]));
    if (v.size() >= 6)
      c.colors.emplace_back(toByte(v[5]), toByte(v[4]), toByte(v[3]));
    else
      allColored = false;
  }
  if (!allColored) c.colors.clear();
}

void writeXyz(std::FILE* f, const bx::PointCloud& c) {
  bool colored = hasPointColors(c);
  for (size_t i = 0; i < c.points.size(); ++i) {
    const auto& p = c.points[i];
    if (colored)
      std::fprintf(f, "%.9g %.9g %.9g %d %d %d\n", p.x, p.y, p.z, c.colors[i][2], c.colors[i][1], c.colors[i][0]);
    else
      std::fprintf(f, "%.9g %.9g %.9g\n", p.x, p.y, p.z);
  }
}

// ASCII PLY: the vertex element's x, y, z and red/green/blue (or r/g/b) properties.
void readPly(std::istream& in, bx::PointCloud& c) {
  std::string line;
  if (!std::getline(in, line) || line.rfind("ply", 0) != 0) throw std::runtime_error("not a PLY file");
  struct Element { std::string name; size_t count; std::vector<std::pair<std::string, std::string>> props; bool list = false; };
  std::vector<Element> elements;
  bool ascii = false;
  while (std::getline(in, line)) {
    std::istringstream ls(line);
    std::string key;
    ls >> key;
    if (key == "format") {
      std::string fmt;
      ls >> fmt;
      ascii = fmt == "ascii";
    } else if (key == "element") {
      Element e;
      ls >> e.name >> e.count;
      elements.push_back(e);
    } else if (key == "property" && !elements.empty()) {
      std::string type, name;
      ls >> type;
      if (type == "list") {
        elements.back().list = true;
        std::string t1, t2;
        ls >> t1 >> t2;
      }
      ls >> name;
      elements.back().props.emplace_back(type, name);
    } else if (key == "end_header") {
      break;
    }
  }
  if (!ascii) throw std::runtime_error("only ASCII PLY files are read");
  for (const Element& e : elements) {
    if (e.name != "vertex") {
      for (size_t i = 0; i < e.count && std::getline(in, line); ++i) {}
      continue;
    }
    int ix = -1, iy = -1, iz = -1, ir = -1, ig = -1, ib = -1;
    bool floatColor = false;
    for (size_t k = 0; k < e.props.size(); ++k) {
      const std::string& n = e.props[k].second;
      if (n == "x") ix = int(k);
      else if (n == "y") iy = int(k);
      else if (n == "z") iz = int(k);
      else if (n == "red" || n == "r" || n == "diffuse_red") { ir = int(k); floatColor = e.props[k].first.rfind("float", 0) == 0 || e.props[k].first == "double"; }
      else if (n == "green" || n == "g" || n == "diffuse_green") ig = int(k);
      else if (n == "blue" || n == "b" || n == "diffuse_blue") ib = int(k);
    }
    if (ix < 0 || iy < 0 || iz < 0) throw std::runtime_error("PLY vertex element has no x, y, z");
    bool colored = ir >= 0 && ig >= 0 && ib >= 0;
    double cs = floatColor ? 255.0 : 1.0;
    for (size_t i = 0; i < e.count; ++i) {
      if (!std::getline(in, line)) throw std::runtime_error("PLY file ends before its vertices do");
      std::vector<double> v = numbers(line);
      if (v.size() < e.props.size()) throw std::runtime_error("short PLY vertex line: " + line);
      c.points.emplace_back(float(v[ix]), float(v[iy]), float(v[iz]));
      if (colored) c.colors.emplace_back(toByte(v[ib] * cs), toByte(v[ig] * cs), toByte(v[ir] * cs));
    }
    return;
  }
  throw std::runtime_error("PLY file has no vertex element");
}

void writePly(std::FILE* f, const bx::PointCloud& c) {
  bool colored = hasPointColors(c);
  std::fprintf(f, "ply\nformat ascii 1.0\nelement vertex %zu\nproperty float x\nproperty float y\nproperty float z\n",
               c.points.size());
  if (colored) std::fprintf(f, "property uchar red\nproperty uchar green\nproperty uchar blue\n");
  std::fprintf(f, "end_header\n");
  writeXyz(f, c);
}

// ASCII PCD: fields x, y, z and an optional packed rgb / rgba field (0x00RRGGBB).
void readPcd(std::istream& in, bx::PointCloud& c) {
  std::string line;
  std::vector<std::string> fields, types;
  std::vector<int> counts;
  size_t points = 0, width = 0, height = 1;
  bool ascii = false, data = false;
  while (std::getline(in, line)) {
    std::istringstream ls(line);
    std::string key, item;
    ls >> key;
    if (key.empty() || key[0] == '#') continue;
    if (key == "FIELDS") {
      while (ls >> item) fields.push_back(item);
    } else if (key == "TYPE") {
      while (ls >> item) types.push_back(item);
    } else if (key == "COUNT") {
      int n;
      while (ls >> n) counts.push_back(n);
    } else if (key == "WIDTH") {
      ls >> width;
    } else if (key == "HEIGHT") {
      ls >> height;
    } else if (key == "POINTS") {
      ls >> points;
    } else if (key == "DATA") {
      ls >> item;
      ascii = item == "ascii";
      data = true;
      break;
    }
  }
  if (!data) throw std::runtime_error("PCD file has no DATA line");
  if (!ascii) throw std::runtime_error("only ASCII PCD files are read");
  if (points == 0) points = width * height;
  if (counts.empty()) counts.assign(fields.size(), 1);
  // Column of the first value of each field.
  int ix = -1, iy = -1, iz = -1, irgb = -1;
  std::string rgbType = "F";
  int column = 0, columns = 0;
  for (size_t k = 0; k < fields.size(); ++k) {
    int cnt = k < counts.size() ? counts[k] : 1;
    if (fields[k] == "x") ix = column;
    else if (fields[k] == "y") iy = column;
    else if (fields[k] == "z") iz = column;
    else if (fields[k] == "rgb" || fields[k] == "rgba") { irgb = column; if (k < types.size()) rgbType = types[k]; }
    column += cnt;
  }
  columns = column;
  if (ix < 0 || iy < 0 || iz < 0) throw std::runtime_error("PCD file has no x, y, z fields");
  for (size_t i = 0; i < points; ++i) {
    if (!std::getline(in, line)) throw std::runtime_error("PCD file ends before its points do");
    std::istringstream ls(line);
    std::vector<std::string> tok;
    std::string t;
    while (ls >> t) tok.push_back(t);
    if (int(tok.size()) < columns) throw std::runtime_error("short PCD point line: " + line);
    c.points.emplace_back(std::strtof(tok[ix].c_str(), nullptr), std::strtof(tok[iy].c_str(), nullptr),
                          std::strtof(tok[iz].c_str(), nullptr));
    if (irgb >= 0) {
      uint32_t packed;
      if (rgbType == "F") {
        float f = std::strtof(tok[irgb].c_str(), nullptr);
        std::memcpy(&packed, &f, sizeof(packed));
      } else {
        packed = uint32_t(std::strtoull(tok[irgb].c_str(), nullptr, 10));
      }
      c.colors.emplace_back((unsigned char)(packed & 0xFF), (unsigned char)((packed >> 8) & 0xFF),
                            (unsigned char)((packed >> 16) & 0xFF));
    }
  }
}

void writePcd(std::FILE* f, const bx::PointCloud& c) {
  bool colored = hasPointColors(c);
  std::fprintf(f, "# .PCD v0.7 - Point Cloud Data file format\nVERSION 0.7\n");
  if (colored)
    std::fprintf(f, "FIELDS x y z rgb\nSIZE 4 4 4 4\nTYPE F F F U\nCOUNT 1 1 1 1\n");
  else
    std::fprintf(f, "FIELDS x y z\nSIZE 4 4 4\nTYPE F F F\nCOUNT 1 1 1\n");
  std::fprintf(f, "WIDTH %zu\nHEIGHT 1\nVIEWPOINT 0 0 0 1 0 0 0\nPOINTS %zu\nDATA ascii\n", c.points.size(), c.points.size());
  for (size_t i = 0; i < c.points.size(); ++i) {
    const auto& p = c.points[i];
    if (colored) {
      uint32_t packed = (uint32_t(c.colors[i][2]) << 16) | (uint32_t(c.colors[i][1]) << 8) | c.colors[i][0];
      std::fprintf(f, "%.9g %.9g %.9g %u\n", p.x, p.y, p.z, packed);
    } else {
      std::fprintf(f, "%.9g %.9g %.9g\n", p.x, p.y, p.z);
    }
  }
}

}  // namespace

BX_API void* point_cloud_new1() { return new bx::PointCloud(); }

BX_API void* point_cloud_new2(void* src) {
  auto* out = new bx::PointCloud();
  if (src != nullptr) *out = *bx::asCloud(src);
  return out;
}

BX_API void* point_cloud_new3(const VisionPoint3f* points, int pointCount, const VisionColor3b* colors, int colorCount) {
  auto* out = new bx::PointCloud();
  if (points != nullptr && pointCount > 0) {
    out->points.resize(size_t(pointCount));
    std::memcpy(static_cast<void*>(out->points.data()), points, sizeof(VisionPoint3f) * size_t(pointCount));
  }
  if (colors != nullptr && colorCount > 0) {
    out->colors.resize(size_t(colorCount));
    std::memcpy(static_cast<void*>(out->colors.data()), colors, sizeof(VisionColor3b) * size_t(colorCount));
  }
  return out;
}

BX_API void point_cloud_delete(void* cloud) { delete bx::asCloud(cloud); }

BX_API int point_cloud_point_size(void* cloud) { return cloud ? int(bx::asCloud(cloud)->points.size()) : 0; }

BX_API int point_cloud_color_size(void* cloud) { return cloud ? int(bx::asCloud(cloud)->colors.size()) : 0; }

BX_API void point_cloud_get_points(void* cloud, VisionPoint3f* out) {
  if (cloud == nullptr || out == nullptr) return;
  const auto& p = bx::asCloud(cloud)->points;
  if (!p.empty()) std::memcpy(out, p.data(), sizeof(VisionPoint3f) * p.size());
}

BX_API void point_cloud_get_colors(void* cloud, VisionColor3b* out) {
  if (cloud == nullptr || out == nullptr) return;
  const auto& c = bx::asCloud(cloud)->colors;
  if (!c.empty()) std::memcpy(out, c.data(), sizeof(VisionColor3b) * c.size());
}

// Axis-aligned box of the finite points (all zero for a cloud without finite points).
BX_API VisionBoundingBox3d point_cloud_boundingbox(void* cloud) {
  VisionBoundingBox3d box{};
  if (cloud == nullptr) return box;
  double lo[3] = {std::numeric_limits<double>::max(), std::numeric_limits<double>::max(), std::numeric_limits<double>::max()};
  double hi[3] = {std::numeric_limits<double>::lowest(), std::numeric_limits<double>::lowest(), std::numeric_limits<double>::lowest()};
  bool any = false;
  for (const auto& p : bx::asCloud(cloud)->points) {
    if (!finite(p)) continue;
    any = true;
    double v[3] = {p.x, p.y, p.z};
    for (int k = 0; k < 3; ++k) {
      lo[k] = std::min(lo[k], v[k]);
      hi[k] = std::max(hi[k], v[k]);
    }
  }
  if (!any) return box;
  box.minBound = {lo[0], lo[1], lo[2]};
  box.maxBound = {hi[0], hi[1], hi[2]};
  return box;
}

// Oriented box by principal component analysis of the finite points; a non-zero normal fixes the
// box's third (depth) axis. Pose: Euler angles in degrees (R = Rz*Ry*Rx) and the box centre; size:
// the extents along the box's axes.
BX_API VisionOrientedBoundingBox3d point_cloud_oriented_boundingbox(void* cloud, VisionVec3d normal) {
  VisionOrientedBoundingBox3d obb{};
  if (cloud == nullptr) return obb;
  const auto& pts = bx::asCloud(cloud)->points;
  cv::Vec3d mean(0, 0, 0);
  size_t n = 0;
  for (const auto& p : pts) {
    if (!finite(p)) continue;
    mean += cv::Vec3d(p.x, p.y, p.z);
    ++n;
  }
  if (n == 0) return obb;
  mean /= double(n);
  cv::Matx33d r = principalAxes(pts, mean, cv::Vec3d(normal.X, normal.Y, normal.Z));
  cv::Vec3d lo(std::numeric_limits<double>::max(), std::numeric_limits<double>::max(), std::numeric_limits<double>::max());
  cv::Vec3d hi = -lo;
  for (const auto& p : pts) {
    if (!finite(p)) continue;
    cv::Vec3d local = r.t() * (cv::Vec3d(p.x, p.y, p.z) - mean);
    for (int k = 0; k < 3; ++k) {
      lo[k] = std::min(lo[k], local[k]);
      hi[k] = std::max(hi[k], local[k]);
    }
  }
  cv::Vec3d center = mean + r * ((lo + hi) * 0.5);
  cv::Vec3d euler = bx::rotationToEulerDeg(r);
  obb.pose.euler = {euler[0], euler[1], euler[2]};
  obb.pose.translation = {center[0], center[1], center[2]};
  obb.size.Width = hi[0] - lo[0];
  obb.size.Height = hi[1] - lo[1];
  obb.size.Depth = hi[2] - lo[2];
  return obb;
}

BX_API void point_cloud_translate(void* cloud, VisionVec3f t) {
  if (cloud == nullptr) return;
  for (auto& p : bx::asCloud(cloud)->points) {
    p.x += t.X;
    p.y += t.Y;
    p.z += t.Z;
  }
}

BX_API void point_cloud_scale(void* cloud, double scale, VisionPoint3f center) {
  if (cloud == nullptr) return;
  for (auto& p : bx::asCloud(cloud)->points) {
    p.x = float(center.X + scale * (p.x - center.X));
    p.y = float(center.Y + scale * (p.y - center.Y));
    p.z = float(center.Z + scale * (p.z - center.Z));
  }
}

// p' = center + R (p - center); R is row-major.
BX_API void point_cloud_rotate(void* cloud, VisionMat33d rotation, VisionPoint3f center) {
  if (cloud == nullptr) return;
  double m[9];
  std::memcpy(m, &rotation, sizeof(m));
  cv::Matx33d r(m);
  cv::Vec3d c(center.X, center.Y, center.Z);
  for (auto& p : bx::asCloud(cloud)->points) {
    cv::Vec3d q = c + r * (cv::Vec3d(p.x, p.y, p.z) - c);
    p = cv::Point3f(float(q[0]), float(q[1]), float(q[2]));
  }
}

// New cloud of the points inside the box (bounds included), or outside it when invert is set.
BX_API void* point_cloud_crop_with_boundingbox(void* cloud, VisionBoundingBox3d box, bool invert) {
  if (cloud == nullptr) return new bx::PointCloud();
  return select(*bx::asCloud(cloud), [&](const cv::Point3f& p) {
    bool inside = p.x >= box.minBound.X && p.x <= box.maxBound.X && p.y >= box.minBound.Y &&
                  p.y <= box.maxBound.Y && p.z >= box.minBound.Z && p.z <= box.maxBound.Z;
    return inside != invert;
  });
}

BX_API void* point_cloud_crop_with_oriented_boundingbox(void* cloud, VisionOrientedBoundingBox3d box, bool invert) {
  if (cloud == nullptr) return new bx::PointCloud();
  cv::Matx33d r = bx::eulerDegToRotation(box.pose.euler.X, box.pose.euler.Y, box.pose.euler.Z);
  cv::Matx33d rt = r.t();
  cv::Vec3d c(box.pose.translation.X, box.pose.translation.Y, box.pose.translation.Z);
  cv::Vec3d half(std::abs(box.size.Width) / 2, std::abs(box.size.Height) / 2, std::abs(box.size.Depth) / 2);
  // The points are floats: a point on the box's face may land a rounding step outside it.
  for (int k = 0; k < 3; ++k) half[k] += 1e-6 * std::max(1.0, half[k]);
  return select(*bx::asCloud(cloud), [&](const cv::Point3f& p) {
    cv::Vec3d local = rt * (cv::Vec3d(p.x, p.y, p.z) - c);
    bool inside = std::abs(local[0]) <= half[0] && std::abs(local[1]) <= half[1] && std::abs(local[2]) <= half[2];
    return inside != invert;
  });
}

// New cloud holding a's points then b's; colours are kept when both have one per point.
BX_API void* point_cloud_append(void* a, void* b) {
  auto* out = new bx::PointCloud();
  const bx::PointCloud empty;
  const bx::PointCloud& ca = a ? *bx::asCloud(a) : empty;
  const bx::PointCloud& cb = b ? *bx::asCloud(b) : empty;
  out->points = ca.points;
  out->points.insert(out->points.end(), cb.points.begin(), cb.points.end());
  bool colored = (ca.points.empty() || hasPointColors(ca)) && (cb.points.empty() || hasPointColors(cb)) &&
                 !(ca.colors.empty() && cb.colors.empty());
  if (colored) {
    out->colors = ca.colors;
    out->colors.insert(out->colors.end(), cb.colors.begin(), cb.colors.end());
  }
  return out;
}

// One colour per point from an image with width*height == point count (row-major pixel order).
// Grey and BGRA images are turned into BGR; 16-bit and float images are scaled to 8 bits.
BX_API void point_cloud_set_bgr_colors(void* cloud, void* image) {
  if (cloud == nullptr || image == nullptr) return;
  bx::PointCloud& c = *bx::asCloud(cloud);
  const cv::Mat& m = bx::asImage(image)->mat;
  if (m.empty() || size_t(m.total()) != c.points.size()) return;
  cv::Mat m8 = m;
  if (m.depth() == CV_16U)
    m.convertTo(m8, CV_MAKETYPE(CV_8U, m.channels()), 1.0 / 257.0);
  else if (m.depth() == CV_32F || m.depth() == CV_64F)
    m.convertTo(m8, CV_MAKETYPE(CV_8U, m.channels()), 255.0);
  else if (m.depth() != CV_8U)
    m.convertTo(m8, CV_MAKETYPE(CV_8U, m.channels()));
  cv::Mat bgr;
  switch (m8.channels()) {
    case 1: cv::cvtColor(m8, bgr, cv::COLOR_GRAY2BGR); break;
    case 3: bgr = m8; break;
    case 4: cv::cvtColor(m8, bgr, cv::COLOR_BGRA2BGR); break;
    default: return;
  }
  if (!bgr.isContinuous()) bgr = bgr.clone();
  c.colors.assign(bgr.ptr<cv::Vec3b>(), bgr.ptr<cv::Vec3b>() + bgr.total());
}

// New cloud read from path (.xyz/.txt, .ply, .pcd by extension); null and an error on failure.
BX_API void* read_point_cloud(const char* path, PcvlError* error) {
  if (path == nullptr) {
    bx::setError(error, bx::kBadArgument, "read_point_cloud: null path");
    return nullptr;
  }
  std::string ext = lowerExtension(path);
  if (ext != ".xyz" && ext != ".txt" && ext != ".ply" && ext != ".pcd") {
    bx::setError(error, bx::kBadArgument, std::string("read_point_cloud: unsupported file type ") + path);
    return nullptr;
  }
  std::ifstream in(path);
  if (!in) {
    bx::setError(error, bx::kFileError, std::string("read_point_cloud: cannot open ") + path);
    return nullptr;
  }
  auto* cloud = new bx::PointCloud();
  bool ok = bx::guarded(error, [&] {
    if (ext == ".ply") readPly(in, *cloud);
    else if (ext == ".pcd") readPcd(in, *cloud);
    else readXyz(in, *cloud);
  });
  if (!ok) {
    delete cloud;
    return nullptr;
  }
  return cloud;
}

BX_API void write_point_cloud(void* cloud, const char* path, PcvlError* error) {
  if (cloud == nullptr || path == nullptr) {
    bx::setError(error, bx::kBadArgument, "write_point_cloud: null point cloud or path");
    return;
  }
  std::string ext = lowerExtension(path);
  if (ext != ".xyz" && ext != ".txt" && ext != ".ply" && ext != ".pcd") {
    bx::setError(error, bx::kBadArgument, std::string("write_point_cloud: unsupported file type ") + path);
    return;
  }
  std::FILE* f = std::fopen(path, "w");
  if (f == nullptr) {
    bx::setError(error, bx::kFileError, std::string("write_point_cloud: cannot create ") + path);
    return;
  }
  const bx::PointCloud& c = *bx::asCloud(cloud);
  if (ext == ".ply") writePly(f, c);
  else if (ext == ".pcd") writePcd(f, c);
  else writeXyz(f, c);
  bool failed = std::ferror(f) != 0;
  if (std::fclose(f) != 0 || failed)
    bx::setError(error, bx::kFileError, std::string("write_point_cloud: cannot write ") + path);
}
