// Stand-in for the native vision library "BasaltExtern": image conversion, crop and resize
// (App/ImageConvertor.cs) through OpenCV (cvtColor, resize, ROI copy, normalize). Every function
// returns a new image handle that the caller owns; where there is no PcvlError to report through,
// a failure gives an empty image.
#include "common.h"

#include <cmath>
#include <cstdio>

#include <opencv2/imgproc.hpp>

namespace {

static_assert(sizeof(VisionRect2f) == 4 * sizeof(float), "VisionRect2f is x, y, w, h floats");
static_assert(sizeof(VisionRect2i) == 4 * sizeof(int), "VisionRect2i is x, y, w, h ints");
static_assert(sizeof(VisionSize2i) == 2 * sizeof(int), "VisionSize2i is width, height ints");

// The part of rect that lies inside the image.
cv::Rect clipped(const cv::Mat& m, cv::Rect rect) { return rect & cv::Rect(0, 0, m.cols, m.rows); }

bx::Image* emptyImage() { return new bx::Image(); }

// A new image holding mat (which must not share data with its source) and src's camera info.
bx::Image* imageOf(const bx::Image* src, cv::Mat mat) {
  bx::Image* out = new bx::Image();
  out->mat = mat;
  if (src) out->camera = src->camera;
  return out;
}

const cv::Mat* matOf(void* img) {
  bx::Image* image = bx::asImage(img);
  return image == nullptr ? nullptr : &image->mat;
}

// Converts src's pixels inside roi (the whole image when roi has no area) with cvtColor code mode.
void* convert(void* src, int mode, cv::Rect roi, PcvlError* error) {
  const cv::Mat* m = matOf(src);
  if (m == nullptr || m->empty()) {
    bx::setError(error, bx::kBadArgument, "ConvertImage: the input image is empty");
    return emptyImage();
  }
  cv::Mat part = *m;
  if (roi.width > 0 && roi.height > 0) {
    cv::Rect r = clipped(*m, roi);
    if (r.empty()) {
      bx::setError(error, bx::kBadArgument, "ConvertImage: the region lies outside the image");
      return emptyImage();
    }
    part = (*m)(r);
  }
  cv::Mat out;
  if (!bx::guarded(error, [&] { cv::cvtColor(part, out, mode); })) return emptyImage();
  return imageOf(bx::asImage(src), out);
}

void* resized(void* src, cv::Size size, double fx, double fy) {
  const cv::Mat* m = matOf(src);
  if (m == nullptr || m->empty()) return emptyImage();
  if (size.area() <= 0 && !(fx > 0 && fy > 0)) return emptyImage();
  cv::Mat out;
  try {
    cv::resize(*m, out, size, fx, fy, cv::INTER_LINEAR);
  } catch (const cv::Exception&) {
    return emptyImage();
  }
  return imageOf(bx::asImage(src), out);
}

// 8-bit single-channel copy of m: colour to grey, other depths stretched over their own range.
cv::Mat toGrey8(const cv::Mat& m) {
  cv::Mat grey = m;
  if (m.channels() == 3) cv::cvtColor(m, grey, cv::COLOR_BGR2GRAY);
  else if (m.channels() == 4) cv::cvtColor(m, grey, cv::COLOR_BGRA2GRAY);
  if (grey.depth() == CV_8U) return grey.clone();
  cv::Mat out;
  cv::normalize(grey, out, 0, 255, cv::NORM_MINMAX, CV_8U);
  return out;
}

float valueAt(const cv::Mat& m, int x, int y) {
  if (m.empty() || x < 0 || y < 0 || x >= m.cols || y >= m.rows) return 0.0f;
  cv::Mat px;
  m(cv::Rect(x, y, 1, 1)).convertTo(px, CV_MAKETYPE(CV_32F, m.channels()));
  return px.at<float>(0, 0);
}

}  // namespace

// A depth image stretched to 8 bits for display: the valid (non-zero) depths span 1..255, no depth
// stays 0.
BX_API void* adjustDepth(void* img) {
  const cv::Mat* m = matOf(img);
  if (m == nullptr || m->empty() || m->channels() != 1) return emptyImage();
  cv::Mat mask = *m > 0;
  double lo = 0, hi = 0;
  cv::minMaxLoc(*m, &lo, &hi, nullptr, nullptr, mask);
  cv::Mat out(m->size(), CV_8UC1, cv::Scalar(0));
  if (cv::countNonZero(mask) > 0) {
    double scale = hi > lo ? 254.0 / (hi - lo) : 0.0;
    cv::Mat stretched;
    m->convertTo(stretched, CV_8U, scale, 1.0 - lo * scale);
    stretched.copyTo(out, mask);
  }
  return imageOf(bx::asImage(img), out);
}

BX_API void* ConvertToGrey8(void* img) {
  const cv::Mat* m = matOf(img);
  if (m == nullptr || m->empty()) return emptyImage();
  try {
    return imageOf(bx::asImage(img), toGrey8(*m));
  } catch (const cv::Exception&) {
    return emptyImage();
  }
}

// error is an out parameter on the C# side: it arrives unset, so it is cleared first.
BX_API void* ConvertImage(void* img, int mode, VisionRect2f roi, PcvlError* error) {
  if (error) *error = PcvlError{0, nullptr};
  float r[4];
  std::memcpy(r, &roi, sizeof(r));
  cv::Rect rect(cvRound(r[0]), cvRound(r[1]), cvRound(r[2]), cvRound(r[3]));
  return convert(img, mode, rect, error);
}

BX_API void* ConvertImageNoRoi(void* img, int mode, PcvlError* error) {
  if (error) *error = PcvlError{0, nullptr};
  return convert(img, mode, cv::Rect(), error);
}

BX_API void* CropImage(void* img, VisionRect2i roi) {
  const cv::Mat* m = matOf(img);
  int r[4];
  std::memcpy(r, &roi, sizeof(r));
  if (m == nullptr || m->empty()) return emptyImage();
  cv::Rect rect = clipped(*m, cv::Rect(r[0], r[1], r[2], r[3]));
  if (rect.empty()) return emptyImage();
  return imageOf(bx::asImage(img), (*m)(rect).clone());
}

BX_API void* image_ReScale(void* img, float scaleX, float scaleY) {
  return resized(img, cv::Size(), scaleX, scaleY);
}

BX_API void* image_ReSize_byScale(void* img, double scaleX, double scaleY) {
  return resized(img, cv::Size(), scaleX, scaleY);
}

BX_API void* image_ReSize_bySize(void* img, VisionSize2i size) {
  int s[2];
  std::memcpy(s, &size, sizeof(s));
  return resized(img, cv::Size(s[0], s[1]), 0, 0);
}

// "<width>x<height> <depth>C<channels>", e.g. "640x480 8UC3"; "empty" for an empty image.
BX_API char* getMatInfo(void* img) {
  const cv::Mat* m = matOf(img);
  if (m == nullptr || m->empty()) return bx::dupString("empty");
  static const char* depths[] = {"8U", "8S", "16U", "16S", "32S", "32F", "64F", "16F"};
  char text[96];
  std::snprintf(text, sizeof(text), "%dx%d %sC%d", m->cols, m->rows, depths[m->depth()], m->channels());
  return bx::dupString(text);
}

// Depth (first channel) at (x, y); 0 outside the image.
BX_API float image_GetDepth(void* img, int x, int y) {
  const cv::Mat* m = matOf(img);
  return m == nullptr ? 0.0f : valueAt(*m, x, y);
}

// The depth at the image centre and the depth at (x, y), as the preview shows them.
BX_API void image_GetDepthAll(void* img, int x, int y, float* centerDepth, float* depth) {
  const cv::Mat* m = matOf(img);
  float c = 0, d = 0;
  if (m != nullptr) {
    c = valueAt(*m, m->cols / 2, m->rows / 2);
    d = valueAt(*m, x, y);
  }
  if (centerDepth) *centerDepth = c;
  if (depth) *depth = d;
}
