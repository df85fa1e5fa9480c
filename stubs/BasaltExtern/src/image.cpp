// Stand-in for the native vision library "BasaltExtern": the image container (image_*) and image
// file IO (pcvl_io_imread / pcvl_io_imwrite through OpenCV). An image handle is a heap bx::Image
// holding a cv::Mat and its camera info; "format" is the OpenCV type code (CV_8UC1, CV_16UC1 ...).
#include "common.h"

#include <opencv2/imgcodecs.hpp>

namespace {

static_assert(sizeof(VisionMat44d) == 16 * sizeof(double), "VisionMat44d is 16 doubles");
static_assert(sizeof(VisionSize2d) == 2 * sizeof(double), "VisionSize2d is 2 doubles");
static_assert(sizeof(VisionPoint2d) == 2 * sizeof(double), "VisionPoint2d is 2 doubles");

void copyExtrinsic(const VisionMat44d& m, double out[16]) { std::memcpy(out, &m, sizeof(double) * 16); }

bx::Image* newImage() { return new bx::Image(); }

}  // namespace

BX_API void* image_new1() { return newImage(); }

BX_API void* image_new2(void* src) {
  bx::Image* out = newImage();
  if (bx::Image* s = bx::asImage(src)) {
    out->mat = s->mat.clone();
    out->camera = s->camera;
  }
  return out;
}

BX_API void* image_new3(int width, int height, int format, const void* buffer) {
  bx::Image* out = newImage();
  size_t px = bx::pixelBytes(format);
  if (width <= 0 || height <= 0 || px == 0) return out;
  out->mat.create(height, width, format);
  if (buffer != nullptr) {
    std::memcpy(out->mat.data, buffer, size_t(width) * size_t(height) * px);
  } else {
    out->mat.setTo(cv::Scalar::all(0));
  }
  return out;
}

BX_API void image_delete(void* img) { delete bx::asImage(img); }

BX_API int image_width(void* img) { return img ? bx::asImage(img)->mat.cols : 0; }

BX_API int image_height(void* img) { return img ? bx::asImage(img)->mat.rows : 0; }

BX_API void* image_data(void* img) { return img ? bx::asImage(img)->mat.data : nullptr; }

BX_API int64_t image_data_size(void* img) {
  if (!img) return 0;
  const cv::Mat& m = bx::asImage(img)->mat;
  return int64_t(m.total() * m.elemSize());
}

BX_API bool image_empty(void* img) { return img == nullptr || bx::asImage(img)->mat.empty(); }

BX_API int image_format(void* img) { return img ? bx::asImage(img)->mat.type() : 0; }

BX_API int image_step(void* img) {
  if (!img) return 0;
  const cv::Mat& m = bx::asImage(img)->mat;
  return m.empty() ? 0 : int(m.step[0]);
}

BX_API bool image_pixel_copyable(void* img) {
  if (!img) return false;
  const cv::Mat& m = bx::asImage(img)->mat;
  return !m.empty() && m.isContinuous();
}

BX_API bool image_has_camera_info(void* img) {
  return img != nullptr && bx::asImage(img)->camera.kind != bx::CameraInfo::kNone;
}

// 0 when the image carries perspective camera info (then *info is filled), non-zero otherwise.
BX_API int image_get_perspective_camera_info(void* img, VisionPerspectiveCameraInfo* info) {
  if (img == nullptr || info == nullptr) return bx::kBadArgument;
  const bx::CameraInfo& c = bx::asImage(img)->camera;
  if (c.kind != bx::CameraInfo::kPerspective) return bx::kFailed;
  info->timestamp = c.timestamp;
  std::memset(info->cameraID, 0, sizeof(info->cameraID));
  std::strncpy(info->cameraID, c.cameraId.c_str(), sizeof(info->cameraID) - 1);
  info->intrinsic.fx = c.fx;
  info->intrinsic.fy = c.fy;
  info->intrinsic.cx = c.cx;
  info->intrinsic.cy = c.cy;
  info->intrinsicWidth = int(c.width);
  info->intrinsicHeight = int(c.height);
  static_assert(sizeof(info->extrinsic) == 16 * sizeof(double), "VisionExtrinsic is 16 doubles");
  std::memcpy(&info->extrinsic, c.extrinsic, sizeof(double) * 16);
  return 0;
}

BX_API void image_set_perspective_camera_info(void* img, const char* cameraId, int64_t timestamp,
                                              double fx, double fy, double cx, double cy,
                                              double width, double height, VisionMat44d extrinsic) {
  if (img == nullptr) return;
  bx::CameraInfo c;
  c.kind = bx::CameraInfo::kPerspective;
  c.cameraId = cameraId ? cameraId : "";
  c.timestamp = timestamp;
  c.fx = fx;
  c.fy = fy;
  c.cx = cx;
  c.cy = cy;
  c.width = width;
  c.height = height;
  copyExtrinsic(extrinsic, c.extrinsic);
  bx::asImage(img)->camera = c;
}

BX_API void image_set_orthgonal_param_camera_info(void* img, const char* cameraId, int64_t timestamp,
                                                  VisionSize2d scaleXY, VisionPoint2d center,
                                                  VisionMat44d extrinsic) {
  if (img == nullptr) return;
  double s[2], p[2];
  std::memcpy(s, &scaleXY, sizeof(s));
  std::memcpy(p, &center, sizeof(p));
  bx::CameraInfo c;
  c.kind = bx::CameraInfo::kOrthographic;
  c.cameraId = cameraId ? cameraId : "";
  c.timestamp = timestamp;
  c.scaleX = s[0];
  c.scaleY = s[1];
  c.centerX = p[0];
  c.centerY = p[1];
  copyExtrinsic(extrinsic, c.extrinsic);
  bx::asImage(img)->camera = c;
}

// Reads path into img (cv::imread with the given flags, -1 = unchanged); camera info is cleared.
BX_API void pcvl_io_imread(void* img, const char* path, int flags, PcvlError* error) {
  if (img == nullptr || path == nullptr) {
    bx::setError(error, bx::kBadArgument, "imread: null image or path");
    return;
  }
  bx::guarded(error, [&] {
    cv::Mat m = cv::imread(path, flags);
    if (m.empty()) {
      bx::setError(error, bx::kFileError, std::string("imread: cannot read image ") + path);
      return;
    }
    bx::Image* image = bx::asImage(img);
    image->mat = m.isContinuous() ? m : m.clone();
    image->camera = bx::CameraInfo();
  });
}

// Writes img to path (cv::imwrite); params is a native int vector handle (vector_int32) or null.
BX_API void pcvl_io_imwrite(void* img, const char* path, void* params, PcvlError* error) {
  if (img == nullptr || path == nullptr) {
    bx::setError(error, bx::kBadArgument, "imwrite: null image or path");
    return;
  }
  const cv::Mat& m = bx::asImage(img)->mat;
  if (m.empty()) {
    bx::setError(error, bx::kBadArgument, "imwrite: the image is empty");
    return;
  }
  bx::guarded(error, [&] {
    std::vector<int> p;
    if (params != nullptr) p = *bx::asVector<int32_t>(params);
    if (!cv::imwrite(path, m, p))
      bx::setError(error, bx::kFileError, std::string("imwrite: cannot write image ") + path);
  });
}
