// Stand-in for the native vision library "BasaltExtern": internal header shared by the area files
// (handle types for images and point clouds, error and string helpers). Not part of the C# surface.
#pragma once

#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <exception>
#include <string>
#include <vector>

#include <opencv2/core.hpp>

#include "types.h"

#define BX_API extern "C" __attribute__((visibility("default")))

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

// malloc'ed copy of s (the .NET marshaller frees returned strings with free()).
char* dupString(const std::string& s);

// Sets errorCode and replaces msg by a malloc'ed copy of message (freeing the old one).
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

}  // namespace bx
