// Stand-in for the native vision library "BasaltExtern": checkerboard calibration
// (CalibCheckerboard_*, App/CalibCheckerboard.cs), handed to OpenCV calib3d.
// - BoardSize is the number of inner corners (width x height), SquareSize the size of one square
//   in mm (width x height). Corner (i, j) lies at board point (i * square.w, j * square.h).
// - The real-world point of a board point b is the board point sheared by Skew (degrees, x += y
//   tan skew), rotated by Rotation (degrees) and moved to (OriginX, OriginY).
// - calibration() finds the corners (findChessboardCorners + cornerSubPix; on a board with one odd
//   and one even count corner 0 is the one with a dark square diagonally outside) and keeps
//   them; the planar perspective transform (original image pixel -> real world mm) is fitted to
//   them with the square size, origin, rotation and skew in force when it is used.
// - calibrationCamera() calibrates the lens (calibrateCamera, CalibFlag as flags) on several views;
//   CalibrationMode 1 then removes the lens distortion before the planar transform (mode 0: the
//   planar transform alone).
// - compute() writes the rectified image: output pixel (u, v) shows real-world point
//   DestinationRectangle.(X, Y) + R(WarpingRotation) (u, v) * ImageScale, ImageScale = mm per
//   output pixel = (square size in mm / square size in original pixels) / WarpingScale. Without a
//   destination rectangle (W or H <= 0) the output covers the whole input image.
#include "common.h"

#include <opencv2/calib3d.hpp>
#include <opencv2/imgproc.hpp>

#include <algorithm>
#include <cmath>
#include <stdexcept>

namespace {

struct CalibCheckerboard {
  int calibrationMode = 0;
  VisionSize2i boardSize{9, 6};
  VisionSize2i squareSize{10, 10};
  double originX = 0, originY = 0, rotation = 0, skew = 0;
  VisionRect2i destination{-1, -1, -1, -1};
  double warpingScale = 1, warpingRotation = 0;
  double imageScaleX = 0, imageScaleY = 0;
  VisionSize2i outSize{0, 0};
  int calibFlag = 0;
  cv::Matx33d cameraMatrix = cv::Matx33d::zeros();
  cv::Vec<double, 5> dist = cv::Vec<double, 5>::all(0);
  cv::Matx33d newCameraMatrix = cv::Matx33d::zeros();
  cv::Mat mapX, mapY;
  std::vector<cv::Point2f> corners;  // raw corners of the last calibration image
  cv::Size cornersGrid;               // board size they were found with

  bool lens() const { return calibrationMode != 0 && cameraMatrix(0, 0) > 0; }

  // Real-world point of a board point (mm).
  cv::Point2d world(double bx, double by) const {
    double x = bx + by * std::tan(skew * CV_PI / 180.0), y = by;
    double c = std::cos(rotation * CV_PI / 180.0), s = std::sin(rotation * CV_PI / 180.0);
    return cv::Point2d(originX + c * x - s * y, originY + s * x + c * y);
  }

  std::vector<cv::Point2f> undistorted(const std::vector<cv::Point2f>& pts) const {
    if (!lens() || pts.empty()) return pts;
    std::vector<cv::Point2f> out;
    cv::undistortPoints(pts, out, cv::Mat(cameraMatrix), cv::Mat(dist), cv::noArray(), cv::Mat(cameraMatrix));
    return out;
  }

  cv::Point2d distort(cv::Point2d p) const {
    if (!lens()) return p;
    const cv::Matx33d& k = cameraMatrix;
    double x = (p.x - k(0, 2)) / k(0, 0), y = (p.y - k(1, 2)) / k(1, 1);
    double r2 = x * x + y * y, radial = 1 + dist[0] * r2 + dist[1] * r2 * r2 + dist[4] * r2 * r2 * r2;
    double xd = x * radial + 2 * dist[2] * x * y + dist[3] * (r2 + 2 * x * x);
    double yd = y * radial + dist[2] * (r2 + 2 * y * y) + 2 * dist[3] * x * y;
    return cv::Point2d(xd * k(0, 0) + k(0, 2), yd * k(1, 1) + k(1, 2));
  }

  // Undistorted image pixel -> real world (mm).
  cv::Matx33d planar() const {
    if (corners.empty()) return cv::Matx33d::zeros();
    std::vector<cv::Point2f> img = undistorted(corners), phy;
    for (int j = 0; j < cornersGrid.height; j++)
      for (int i = 0; i < cornersGrid.width; i++) {
        cv::Point2d w = world(double(i) * squareSize.Width, double(j) * squareSize.Height);
        phy.emplace_back(float(w.x), float(w.y));
      }
    cv::Mat h = cv::findHomography(img, phy);
    if (h.empty()) return cv::Matx33d::zeros();
    return cv::Matx33d(h);
  }

  static cv::Point2d apply(const cv::Matx33d& h, cv::Point2d p) {
    cv::Vec3d q = h * cv::Vec3d(p.x, p.y, 1);
    return cv::Point2d(q[0] / q[2], q[1] / q[2]);
  }

  cv::Point2d originalToPhy(cv::Point2d p) const {
    if (lens()) {
      std::vector<cv::Point2f> u = undistorted({cv::Point2f(float(p.x), float(p.y))});
      p = cv::Point2d(u[0].x, u[0].y);
    }
    return apply(planar(), p);
  }

  cv::Point2d phyToOriginal(cv::Point2d p) const { return distort(apply(planar().inv(), p)); }

  // Output pixel <-> real world: world = origin + R(warpingRotation) * (u, v) * scale.
  cv::Point2d outOrigin;
  cv::Point2d outputToPhy(double u, double v) const {
    double c = std::cos(warpingRotation * CV_PI / 180.0), s = std::sin(warpingRotation * CV_PI / 180.0);
    return cv::Point2d(outOrigin.x + (c * u - s * v) * imageScaleX, outOrigin.y + (s * u + c * v) * imageScaleY);
  }
  cv::Point2d phyToOutput(cv::Point2d p) const {
    double c = std::cos(warpingRotation * CV_PI / 180.0), s = std::sin(warpingRotation * CV_PI / 180.0);
    double x = (p.x - outOrigin.x) / imageScaleX, y = (p.y - outOrigin.y) / imageScaleY;
    return cv::Point2d(c * x + s * y, -s * x + c * y);
  }

  // Lays out the output grid for an input image of the given size and builds the remap tables.
  void layout(cv::Size in) {
    cv::Matx33d h = planar();
    if (h(2, 2) == 0 && h(0, 0) == 0) throw std::runtime_error("calibrate first");
    // Square size in original pixels, measured at the middle of the board.
    cv::Point2d mid = world(cornersGrid.width / 2.0 * squareSize.Width, cornersGrid.height / 2.0 * squareSize.Height);
    cv::Point2d a = apply(h.inv(), mid), b = apply(h.inv(), mid + cv::Point2d(squareSize.Width, 0));
    double px = cv::norm(a - b);
    if (px <= 0 || warpingScale <= 0) throw std::runtime_error("invalid warping scale");
    imageScaleX = imageScaleY = squareSize.Width / px / warpingScale;
    outOrigin = cv::Point2d(0, 0);
    int w, ht;
    if (destination.W > 0 && destination.H > 0) {
      outOrigin = cv::Point2d(destination.X, destination.Y);
      w = int(std::ceil(destination.W / imageScaleX));
      ht = int(std::ceil(destination.H / imageScaleY));
    } else {  // bounding box of the input image in the output grid
      double minX = 1e300, minY = 1e300, maxX = -1e300, maxY = -1e300;
      for (cv::Point2d c : {cv::Point2d(0, 0), cv::Point2d(in.width, 0), cv::Point2d(0, in.height),
                            cv::Point2d(in.width, in.height)}) {
        cv::Point2d o = phyToOutput(originalToPhy(c));
        minX = std::min(minX, o.x), maxX = std::max(maxX, o.x);
        minY = std::min(minY, o.y), maxY = std::max(maxY, o.y);
      }
      outOrigin = outputToPhy(std::floor(minX), std::floor(minY));
      w = int(std::ceil(maxX - std::floor(minX)));
      ht = int(std::ceil(maxY - std::floor(minY)));
    }
    if (w <= 0 || ht <= 0 || double(w) * ht > 1e8) throw std::runtime_error("output image size out of range");
    outSize = VisionSize2i{w, ht};
    mapX.create(ht, w, CV_32FC1);
    mapY.create(ht, w, CV_32FC1);
    cv::Matx33d hi = h.inv();
    for (int v = 0; v < ht; v++)
      for (int u = 0; u < w; u++) {
        cv::Point2d o = distort(apply(hi, outputToPhy(u, v)));
        mapX.at<float>(v, u) = float(o.x);
        mapY.at<float>(v, u) = float(o.y);
      }
  }
};

CalibCheckerboard* self(void* p) { return static_cast<CalibCheckerboard*>(p); }

cv::Mat gray(const cv::Mat& m) {
  cv::Mat g = m;
  if (m.channels() == 3) cv::cvtColor(m, g, cv::COLOR_BGR2GRAY);
  else if (m.channels() == 4) cv::cvtColor(m, g, cv::COLOR_BGRA2GRAY);
  if (g.depth() != CV_8U) {
    cv::Mat n;
    cv::normalize(g, n, 0, 255, cv::NORM_MINMAX, CV_8U);
    g = n;
  }
  return g;
}

cv::Mat color(const cv::Mat& m) {
  cv::Mat g = gray(m), c;
  if (m.channels() == 3 && m.depth() == CV_8U) return m.clone();
  cv::cvtColor(g, c, cv::COLOR_GRAY2BGR);
  return c;
}

bool findCorners(const cv::Mat& m, cv::Size grid, std::vector<cv::Point2f>& corners) {
  if (grid.width < 2 || grid.height < 2) throw std::invalid_argument("board size must be at least 2 x 2");
  cv::Mat g = gray(m);
  if (!cv::findChessboardCorners(g, grid, corners, cv::CALIB_CB_ADAPTIVE_THRESH | cv::CALIB_CB_NORMALIZE_IMAGE))
    return false;
  cv::cornerSubPix(g, corners, cv::Size(5, 5), cv::Size(-1, -1),
                   cv::TermCriteria(cv::TermCriteria::EPS + cv::TermCriteria::COUNT, 40, 0.001));
  // The finder may number from either end. On a board that is not the same turned half round
  // (one count odd, the other even) the first corner is the one with the dark square outside it.
  if ((grid.width + grid.height) % 2 == 1) {
    const auto& c = corners;
    size_t w = size_t(grid.width), l = c.size() - 1;
    cv::Point2f p = c[0] - 0.5f * (c[1] - c[0]) - 0.5f * (c[w] - c[0]);
    cv::Point2f q = c[l] + 0.5f * (c[l] - c[l - 1]) + 0.5f * (c[l] - c[l - w]);
    auto at = [&](cv::Point2f x) {
      int u = std::min(std::max(int(std::lround(x.x)), 0), g.cols - 1), v = std::min(std::max(int(std::lround(x.y)), 0), g.rows - 1);
      return int(g.at<uint8_t>(v, u));
    };
    if (at(p) > at(q)) std::reverse(corners.begin(), corners.end());
  }
  return true;
}

}  // namespace

namespace bx {
// Shared with handeye.cpp and multicam.cpp.
bool findBoardCorners(const cv::Mat& m, cv::Size grid, std::vector<cv::Point2f>& corners) {
  return findCorners(m, grid, corners);
}
cv::Mat toColor(const cv::Mat& m) { return color(m); }
}  // namespace bx

BX_API void* CalibCheckerboard_New1() { return new CalibCheckerboard(); }
BX_API void CalibCheckerboard_delete(void* p) { delete self(p); }

BX_API int CalibCheckerboard_getCalibrationMode(void* p) { return self(p)->calibrationMode; }
BX_API void CalibCheckerboard_setCalibrationMode(void* p, int v) { self(p)->calibrationMode = v; }
BX_API void CalibCheckerboard_getBoardSize(void* p, VisionSize2i* v) { *v = self(p)->boardSize; }
BX_API void CalibCheckerboard_setBoardSize(void* p, VisionSize2i v) { self(p)->boardSize = v; }
BX_API void CalibCheckerboard_getSquareSize(void* p, VisionSize2i* v) { *v = self(p)->squareSize; }
BX_API void CalibCheckerboard_setSquareSize(void* p, VisionSize2i v) { self(p)->squareSize = v; }
BX_API double CalibCheckerboard_getOriginX(void* p) { return self(p)->originX; }
BX_API void CalibCheckerboard_setOriginX(void* p, double v) { self(p)->originX = v; }
BX_API double CalibCheckerboard_getOriginY(void* p) { return self(p)->originY; }
BX_API void CalibCheckerboard_setOriginY(void* p, double v) { self(p)->originY = v; }
BX_API double CalibCheckerboard_getRotation(void* p) { return self(p)->rotation; }
BX_API void CalibCheckerboard_setRotation(void* p, double v) { self(p)->rotation = v; }
BX_API double CalibCheckerboard_getSkew(void* p) { return self(p)->skew; }
BX_API void CalibCheckerboard_setSkew(void* p, double v) { self(p)->skew = v; }
BX_API void CalibCheckerboard_getDestinationRectangle(void* p, VisionRect2i* v) { *v = self(p)->destination; }
BX_API void CalibCheckerboard_setDestinationRectangle(void* p, VisionRect2i v) { self(p)->destination = v; }
BX_API double CalibCheckerboard_getWarpingScale(void* p) { return self(p)->warpingScale; }
BX_API void CalibCheckerboard_setWarpingScale(void* p, double v) { self(p)->warpingScale = v; }
BX_API double CalibCheckerboard_getWarpingRotation(void* p) { return self(p)->warpingRotation; }
BX_API void CalibCheckerboard_setWarpingRotation(void* p, double v) { self(p)->warpingRotation = v; }
BX_API double CalibCheckerboard_getImageScaleX(void* p) { return self(p)->imageScaleX; }
BX_API double CalibCheckerboard_getImageScaleY(void* p) { return self(p)->imageScaleY; }
BX_API void CalibCheckerboard_getImageOutSize(void* p, VisionSize2i* v) { *v = self(p)->outSize; }
BX_API int CalibCheckerboard_getCalibFlag(void* p) { return self(p)->calibFlag; }
BX_API void CalibCheckerboard_setCalibFlag(void* p, int v) { self(p)->calibFlag = v; }

BX_API void CalibCheckerboard_getPlanarPerspectiveTransform(void* p, VisionMat33d* m) {
  cv::Matx33d h = self(p)->planar();
  for (int i = 0; i < 9; i++) m->data[i] = h.val[i];
}

BX_API void CalibCheckerboard_getCameraMatrix(void* p, VisionIntrinsicsDouble* v) {
  const cv::Matx33d& k = self(p)->cameraMatrix;
  *v = VisionIntrinsicsDouble{k(0, 0), k(1, 1), k(0, 2), k(1, 2)};
}
BX_API void CalibCheckerboard_setCameraMatrix(void* p, VisionIntrinsicsDouble v) {
  self(p)->cameraMatrix = cv::Matx33d(v.fx, 0, v.cx, 0, v.fy, v.cy, 0, 0, v.fx == 0 && v.fy == 0 ? 0 : 1);
}
BX_API void CalibCheckerboard_getDistcoeffs(void* p, VisionDistcoeffs* v) {
  const auto& d = self(p)->dist;
  *v = VisionDistcoeffs{d[0], d[1], d[2], d[3], d[4]};
}
BX_API void CalibCheckerboard_setDistcoeffs(void* p, VisionDistcoeffs v) {
  self(p)->dist = cv::Vec<double, 5>(v.k1, v.k2, v.p1, v.p2, v.k3);
}
BX_API void CalibCheckerboard_getNewCameraMatrix(void* p, VisionIntrinsics* v) {
  const cv::Matx33d& k = self(p)->newCameraMatrix;
  *v = VisionIntrinsics{float(k(0, 0)), float(k(1, 1)), float(k(0, 2)), float(k(1, 2))};
}

// Copies of the last remap tables (CV_32FC1: original-image x and y of every output pixel).
BX_API void CalibCheckerboard_getMapX(void* p, void** img) {
  auto* out = new bx::Image();
  out->mat = self(p)->mapX.clone();
  *img = out;
}
BX_API void CalibCheckerboard_getMapY(void* p, void** img) {
  auto* out = new bx::Image();
  out->mat = self(p)->mapY.clone();
  *img = out;
}

BX_API void CalibCheckerboard_PhyToOutputImg(void* p, VisionPoint2d in, VisionPoint2d* out) {
  cv::Point2d o = self(p)->phyToOutput(cv::Point2d(in.X, in.Y));
  *out = VisionPoint2d{o.x, o.y};
}
BX_API void CalibCheckerboard_PhyToOriginalImg(void* p, VisionPoint2d in, VisionPoint2d* out) {
  cv::Point2d o = self(p)->phyToOriginal(cv::Point2d(in.X, in.Y));
  *out = VisionPoint2d{o.x, o.y};
}
BX_API void CalibCheckerboard_OriginalImgToPhy(void* p, VisionPoint2d in, VisionPoint2d* out) {
  cv::Point2d o = self(p)->originalToPhy(cv::Point2d(in.X, in.Y));
  *out = VisionPoint2d{o.x, o.y};
}

// Lens calibration over n views; eps receives the RMS reprojection error (pixels). dst, when
// given, receives one undistorted image per view.
BX_API void CalibCheckerboard_calibrationCamera(void* p, void** src, int n, double* eps, PcvlError* error,
                                                void** dst) {
  CalibCheckerboard* c = self(p);
  bx::guarded(error, [&] {
    if (n < 3) throw std::invalid_argument("at least 3 calibration images are needed");
    cv::Size grid(c->boardSize.Width, c->boardSize.Height), size;
    std::vector<cv::Point3f> board;
    for (int j = 0; j < grid.height; j++)
      for (int i = 0; i < grid.width; i++)
        board.emplace_back(float(i * c->squareSize.Width), float(j * c->squareSize.Height), 0.f);
    std::vector<std::vector<cv::Point3f>> obj;
    std::vector<std::vector<cv::Point2f>> img;
    for (int k = 0; k < n; k++) {
      bx::Image* im = bx::asImage(src[k]);
      if (im == nullptr || im->mat.empty()) throw std::invalid_argument("calibration image " + std::to_string(k + 1) + " is empty");
      std::vector<cv::Point2f> pts;
      if (!findCorners(im->mat, grid, pts))
        throw std::runtime_error("checkerboard not found in calibration image " + std::to_string(k + 1));
      size = im->mat.size();
      obj.push_back(board);
      img.push_back(pts);
    }
    cv::Mat k, d;
    *eps = cv::calibrateCamera(obj, img, size, k, d, cv::noArray(), cv::noArray(), c->calibFlag);
    c->cameraMatrix = cv::Matx33d(k);
    d = d.reshape(1, 1);
    for (int i = 0; i < 5; i++) c->dist[i] = i < d.cols ? d.at<double>(0, i) : 0;
    c->newCameraMatrix = c->cameraMatrix;
    cv::initUndistortRectifyMap(k, cv::Mat(c->dist), cv::noArray(), k, size, CV_32FC1, c->mapX, c->mapY);
    if (dst != nullptr)
      for (int i = 0; i < n; i++) {
        auto* out = new bx::Image();
        cv::undistort(bx::asImage(src[i])->mat, out->mat, k, cv::Mat(c->dist));
        out->camera = bx::asImage(src[i])->camera;
        dst[i] = out;
      }
  });
}

// Lens correction of src into a new image *dst (remap through the lens tables or cv::undistort).
BX_API void CalibCheckerboard_undistortion(void* p, void* src, void** dst, bool remap, PcvlError* error) {
  CalibCheckerboard* c = self(p);
  bx::guarded(error, [&] {
    bx::Image* im = bx::asImage(src);
    if (im == nullptr || im->mat.empty()) throw std::invalid_argument("input image is empty");
    if (c->cameraMatrix(0, 0) <= 0) throw std::runtime_error("camera is not calibrated");
    auto* out = new bx::Image();
    out->camera = im->camera;
    if (remap && c->mapX.size() == im->mat.size()) {
      cv::remap(im->mat, out->mat, c->mapX, c->mapY, cv::INTER_LINEAR);
    } else {
      cv::undistort(im->mat, out->mat, cv::Mat(c->cameraMatrix), cv::Mat(c->dist));
    }
    *dst = out;
  });
}

// Finds the board in src and keeps its corners; calib receives src with the corners drawn,
// uncalibrated the corners found (image pixels) and rawCalibrated the same corners with the lens
// distortion removed (CalibrationMode 1; image pixels).
BX_API void CalibCheckerboard_calibration(void* p, void* src, PcvlError* error, void* calib, void* uncalibrated,
                                          void* rawCalibrated) {
  CalibCheckerboard* c = self(p);
  bx::guarded(error, [&] {
    bx::Image* im = bx::asImage(src);
    if (im == nullptr || im->mat.empty()) throw std::invalid_argument("calibration image is empty");
    cv::Size grid(c->boardSize.Width, c->boardSize.Height);
    std::vector<cv::Point2f> pts;
    if (!findCorners(im->mat, grid, pts)) throw std::runtime_error("checkerboard not found");
    c->corners = pts;
    c->cornersGrid = grid;
    if (bx::Image* out = bx::asImage(calib)) {
      out->mat = color(im->mat);
      cv::drawChessboardCorners(out->mat, grid, pts, true);
      out->camera = im->camera;
    }
    auto* un = bx::asVector<VisionPoint2f>(uncalibrated);
    auto* raw = bx::asVector<VisionPoint2f>(rawCalibrated);
    std::vector<cv::Point2f> corrected = c->undistorted(pts);
    for (size_t i = 0; i < pts.size(); i++) {
      if (un) un->push_back(VisionPoint2f{pts[i].x, pts[i].y});
      if (raw) raw->push_back(VisionPoint2f{corrected[i].x, corrected[i].y});
    }
  });
}

// Writes the rectified image of src into dst (see the top of this file).
BX_API void CalibCheckerboard_compute(void* p, void* src, void* dst, PcvlError* error) {
  CalibCheckerboard* c = self(p);
  bx::guarded(error, [&] {
    bx::Image* im = bx::asImage(src);
    bx::Image* out = bx::asImage(dst);
    if (im == nullptr || im->mat.empty()) throw std::invalid_argument("input image is empty");
    if (out == nullptr) throw std::invalid_argument("output image is null");
    if (c->corners.empty()) throw std::runtime_error("calibrate first");
    c->layout(im->mat.size());
    cv::Mat result;
    cv::remap(im->mat, result, c->mapX, c->mapY, cv::INTER_LINEAR, cv::BORDER_CONSTANT, cv::Scalar::all(0));
    out->mat = result;
    out->camera = bx::CameraInfo();
  });
}
