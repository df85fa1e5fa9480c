// Stand-in for the native vision library "BasaltExtern": helpers shared by the area files.
#include "common.h"

#include <cmath>
#ifdef _WIN32
#include <objbase.h>
#endif

namespace bx {

char* dupString(const std::string& s) {
#ifdef _WIN32
  char* out = static_cast<char*>(CoTaskMemAlloc(s.size() + 1));
#else
  char* out = static_cast<char*>(std::malloc(s.size() + 1));
#endif
  if (out != nullptr) std::memcpy(out, s.c_str(), s.size() + 1);
  return out;
}

void freeString(char* s) {
#ifdef _WIN32
  CoTaskMemFree(s);
#else
  std::free(s);
#endif
}

void setError(PcvlError* error, int code, const std::string& message) {
  if (error == nullptr) return;
  if (error->msg != nullptr) freeString(error->msg);
  error->errorCode = code;
  error->msg = dupString(message);
}

size_t pixelBytes(int format) {
  int depth = CV_MAT_DEPTH(format);
  if (format < 0 || depth > CV_16F || CV_MAT_CN(format) < 1 || CV_MAT_CN(format) > CV_CN_MAX) return 0;
  return CV_ELEM_SIZE(format);
}

cv::Matx33d eulerDegToRotation(double ex, double ey, double ez) {
  const double d2r = CV_PI / 180.0;
  double a = ex * d2r, b = ey * d2r, c = ez * d2r;
  cv::Matx33d rx(1, 0, 0, 0, std::cos(a), -std::sin(a), 0, std::sin(a), std::cos(a));
  cv::Matx33d ry(std::cos(b), 0, std::sin(b), 0, 1, 0, -std::sin(b), 0, std::cos(b));
  cv::Matx33d rz(std::cos(c), -std::sin(c), 0, std::sin(c), std::cos(c), 0, 0, 0, 1);
  return rz * ry * rx;
}

cv::Vec3d rotationToEulerDeg(const cv::Matx33d& r) {
  const double r2d = 180.0 / CV_PI;
  double sy = std::sqrt(r(0, 0) * r(0, 0) + r(1, 0) * r(1, 0));
  double x, y, z;
  if (sy > 1e-9) {
    x = std::atan2(r(2, 1), r(2, 2));
    y = std::atan2(-r(2, 0), sy);
    z = std::atan2(r(1, 0), r(0, 0));
  } else {  // gimbal lock: y = +-90 degrees, put the whole turn into x
    x = std::atan2(-r(1, 2), r(1, 1));
    y = std::atan2(-r(2, 0), sy);
    z = 0;
  }
  return cv::Vec3d(x * r2d, y * r2d, z * r2d);
}

}  // namespace bx
