// Stand-in for the native vision library "BasaltExtern": internal header shared by the area files
// (handle types for images and point clouds, error and string helpers). Not part of the C# surface.
#pragma once

#include <cmath>
#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <exception>
#include <string>
#include <vector>

#include <opencv2/core.hpp>

#include "types.h"

#ifdef _WIN32
#define BX_API extern "C" __declspec(dllexport)
#else
#define BX_API extern "C" __attribute__((visibility("default")))
#endif

namespace bx {

// Error codes written into PcvlError.errorCode (0 = PCVL_ERR_OK).
enum ErrorCode : int {
  kOk = 0,
  kFailed = -1,        // the operation could not be done (OpenCV or computation failed)
  kBadArgument = -2,   // null handle, empty input, out-of-range parameter
  kFileError = -3,     // a file could not be read or written
  kLicenseError = -4,  // licence refused
};

// Camera information carried by an image (perspective intrinsics or orthographic scale).
struct CameraInfo {
  enum Kind { kNone, kPerspective, kOrthographic } kind = kNone;
  std::string cameraId;
  int64_t timestamp = 0;
  double fx = 0, fy = 0, cx = 0, cy = 0, width = 0, height = 0;  // perspective
  double scaleX = 0, scaleY = 0, centerX = 0, centerY = 0;       // orthographic
  double extrinsic[16] = {0};                                    // row-major 4x4
};

// What an image handle (nint on the C# side) points to.
struct Image {
  cv::Mat mat;
  CameraInfo camera;
};

// What a point-cloud handle points to: float xyz points and bgr colours (either none or one per
// point, but the colour count is kept as given).
struct PointCloud {
  std::vector<cv::Point3f> points;
  std::vector<cv::Vec3b> colors;  // b, g, r
};

// Copy of s that the .NET marshaller may free: CoTaskMemAlloc on Windows, malloc elsewhere.
char* dupString(const std::string& s);

// Frees a string made by dupString.
void freeString(char* s);

// Sets errorCode and replaces msg by a dupString copy of message (freeing the old one).
void setError(PcvlError* error, int code, const std::string& message);

// Runs f; an exception becomes an error in *error. Returns true when f ran without one.
template <class F>
bool guarded(PcvlError* error, F&& f) {
  try {
    f();
    return true;
  } catch (const cv::Exception& e) {
    setError(error, kFailed, e.what());
  } catch (const std::exception& e) {
    setError(error, kFailed, e.what());
  } catch (...) {
    setError(error, kFailed, "unknown native error");
  }
  return false;
}

// Image a handle refers to (nullptr stays nullptr).
inline Image* asImage(void* handle) { return static_cast<Image*>(handle); }
inline PointCloud* asCloud(void* handle) { return static_cast<PointCloud*>(handle); }

// A native vector handle (vector_<elem>_*, VectorOfXxx.RawPtr on the C# side) is a heap
// std::vector of the element's interop struct (std::string for vector_string, int32_t for
// vector_int32, uint8_t for vector_byte ...).
template <class T>
std::vector<T>* asVector(void* handle) { return static_cast<std::vector<T>*>(handle); }

// Rotation matrix from Euler angles in degrees (R = Rz * Ry * Rx) and back. Shared by every area
// that turns a pose into a rotation.
cv::Matx33d eulerDegToRotation(double ex, double ey, double ez);
cv::Vec3d rotationToEulerDeg(const cv::Matx33d& r);

// Bytes of one pixel for an OpenCV type code, 0 when the code is not a valid type.
size_t pixelBytes(int format);

// ---------------------------------------------------------------- depth helpers
// (moved here from depth.cpp, unchanged, so that package measuring and the background builder
// share them)

struct Projector {
  const CameraInfo* cam;
  double fx, fy, cx, cy;  // perspective, scaled to the image size

  Projector(const Image& img) : cam(&img.camera) {
    const CameraInfo& c = img.camera;
    double sx = c.width > 0 ? img.mat.cols / c.width : 1.0;
    double sy = c.height > 0 ? img.mat.rows / c.height : 1.0;
    fx = c.fx * sx;
    fy = c.fy * sy;
    cx = c.cx * sx;
    cy = c.cy * sy;
  }
  bool perspective() const { return cam->kind == CameraInfo::kPerspective; }
  cv::Vec3d point(int u, int v, double z) const {
    if (perspective()) return cv::Vec3d((u - cx) * z / fx, (v - cy) * z / fy, z);
    return cv::Vec3d((u - cam->centerX) * cam->scaleX, (v - cam->centerY) * cam->scaleY, z);
  }
  // Width and height in mm that one pixel covers at depth z.
  cv::Vec2d pixelSize(double z) const {
    if (perspective()) return cv::Vec2d(z / std::abs(fx), z / std::abs(fy));
    return cv::Vec2d(std::abs(cam->scaleX), std::abs(cam->scaleY));
  }
};

// A 16-bit depth image with camera info, or an error.
inline const Image* depthInput(void* handle, PcvlError* error) {
  const Image* img = asImage(handle);
  if (img == nullptr || img->mat.empty()) {
    setError(error, kBadArgument, "input image is empty");
    return nullptr;
  }
  if (img->mat.type() != CV_16UC1) {
    setError(error, kBadArgument, "input image is not a 16-bit depth image");
    return nullptr;
  }
  const CameraInfo& c = img->camera;
  bool ok = (c.kind == CameraInfo::kPerspective && c.fx != 0 && c.fy != 0) ||
            (c.kind == CameraInfo::kOrthographic && c.scaleX != 0 && c.scaleY != 0);
  if (!ok) {
    setError(error, kBadArgument, "input image has no camera info");
    return nullptr;
  }
  return img;
}

struct Plane {
  double a = 0, b = 0, c = 0, d = 0;
  Plane() = default;
  Plane(const VisionPlane& p) : a(p.A), b(p.B), c(p.C), d(p.D) {}
  VisionPlane vision() const { return VisionPlane{a, b, c, d}; }
  // Distance of p to the plane, positive on the side of the camera (the origin).
  double height(const cv::Vec3d& p) const {
    double n = std::sqrt(a * a + b * b + c * c);
    if (n == 0) return 0;
    double s = a * p[0] + b * p[1] + c * p[2] + d;
    return (d >= 0 ? s : -s) / n;
  }
};

// Least-squares plane of pts; the RMS distance goes to *rmse.
inline Plane fitPlane(const std::vector<cv::Vec3d>& pts, double* rmse) {
  cv::Vec3d m(0, 0, 0);
  for (const auto& p : pts) m += p;
  m *= 1.0 / pts.size();
  cv::Matx33d cov = cv::Matx33d::zeros();
  for (const auto& p : pts) {
    cv::Vec3d q = p - m;
    cov += q * q.t();
  }
  cv::Mat values, vectors;
  cv::eigen(cv::Mat(cov), values, vectors);  // descending eigenvalues
  cv::Vec3d n(vectors.at<double>(2, 0), vectors.at<double>(2, 1), vectors.at<double>(2, 2));
  n *= 1.0 / cv::norm(n);
  if (n[2] < 0) n = -n;
  Plane pl;
  pl.a = n[0];
  pl.b = n[1];
  pl.c = n[2];
  pl.d = -n.dot(m);
  double s = 0;
  for (const auto& p : pts) {
    double e = n.dot(p) + pl.d;
    s += e * e;
  }
  *rmse = std::sqrt(s / pts.size());
  return pl;
}

// Floor of a depth image (bgbuilder.cpp): least-squares plane of the valid pixels under mask,
// refitted on the pixels within maxDist mm of it; inliers (CV_8UC1, 255) marks the pixels of the
// last fit. False when fewer than three pixels are left.
bool floorPlane(const Image& img, const cv::Mat& mask, double maxDist, Plane* plane, double* rmse, cv::Mat* inliers);

}  // namespace bx
