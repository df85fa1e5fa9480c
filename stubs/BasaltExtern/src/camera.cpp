// Stand-in for the native vision library "BasaltExtern": the 3D camera device control that
// Camera/CameraSingle.cs, CameraCenter.cs and DeviceIPSettings.cs call. There is no camera here:
// it serves one virtual device.
// - The device is reachable when the environment variable BRAVILIO_CAMERA_DIR is unset or names
//   an existing folder (read with getenv at discovery, open and fetch). A fetch that finds the
//   folder gone raises TY_EVENT_DEVICE_OFFLINE (-2001) through the SetCallback callback, and the
//   handle is offline until it is closed (close then returns -1017) and opened again.
// - Frames: with BRAVILIO_CAMERA_DIR set, the folder's PNG files sorted by name, taken in turn
//   (16-bit grey PNGs are depth frames in mm, every other PNG a colour frame); otherwise a flat
//   scene: a depth plane 1000 mm away and a grey (128) colour image, at the sizes of the chosen
//   image modes. IR images are the grey of the colour frame at the depth frame's size. Each image
//   carries the device's intrinsics (fx = fy = 0.875 width, centre in the middle, scaled to the
//   image), the device id and the fetch time in ms. The point cloud is the depth frame
//   back-projected with them (mm), coloured when the colour image has the depth image's size.
// - Trigger mode 0 streams: a fetch returns a frame at once. Mode 1 waits for a soft trigger
//   (sendSoftTrigger while capturing), at most timeoutMs.
// - Settings (features, enables, modes, trigger, ISP/undistort, HDR, AEC ROI and the depth
//   filters) are stored per handle and read back; they survive close and reopen. The filters are
//   not applied to the frames.
// - Results: 0 ok, -1001 failed, -1002 timeout, -1004 invalid parameter (unknown component or
//   feature, wrong type, value out of range), -1005 null handle, -1006 not allowed now (device not
//   open, not capturing, feature not writable while capturing), -1008 device not found, -1017
//   device offline.
#include "common.h"

#include <opencv2/imgcodecs.hpp>
#include <opencv2/imgproc.hpp>

#include <algorithm>
#include <chrono>
#include <cctype>
#include <condition_variable>
#include <cstdio>
#include <filesystem>
#include <map>
#include <mutex>
#ifdef _WIN32
#define strcasecmp _stricmp
#else
#include <strings.h>
#endif

namespace {

enum : int {
  kOk = 0, kFailed = -1001, kTimeout = -1002, kBadParam = -1004, kBadHandle = -1005,
  kNotAllowed = -1006, kNotFound = -1008, kOffline = -1017,
};

enum : uint32_t {
  kDevice = 0x80000000u, kDepth = 0x00010000u, kIrLeft = 0x00040000u, kIrRight = 0x00080000u,
  kColor = 0x00100000u, kLaser = 0x00400000u,
};
const uint32_t kComponents[6] = {kDevice, kDepth, kColor, kIrLeft, kIrRight, kLaser};  // DumpAllFeatures order

enum : int { kInt = 0x1000, kFloat = 0x2000, kEnum = 0x3000, kBool = 0x4000, kBytes = 0x6000 };
constexpr int featureType(uint32_t feat) { return int(feat & 0xF000u); }

constexpr uint32_t kModeDepth16 = 0x20000000u, kModeBgr = 0x31000000u;
constexpr uint32_t imageMode(uint32_t format, int w, int h) { return format | (uint32_t(w) << 12) | uint32_t(h); }
int modeWidth(uint32_t mode) { return int((mode & 0xFFFFFFu) >> 12); }
int modeHeight(uint32_t mode) { return int(mode & 0xFFFu); }

const std::vector<uint32_t> kDepthModes = {imageMode(kModeDepth16, 640, 480), imageMode(kModeDepth16, 320, 240)};
const std::vector<uint32_t> kColorModes = {imageMode(kModeBgr, 640, 480), imageMode(kModeBgr, 1280, 960)};

// Image modes to choose from; the IR images follow the depth mode.
const std::vector<uint32_t>& modesOf(uint32_t comp) {
  static const std::vector<uint32_t> none;
  return comp == kDepth ? kDepthModes : comp == kColor ? kColorModes : none;
}

constexpr uint32_t kImageModeFeature = 0x3109, kLaserPower = 0x1500, kLaserAuto = 0x4501;
constexpr double kFlatDistanceMm = 1000;

struct FeatureDef {
  uint32_t comp, feat;
  const char* name;
  float min, max, step, def;
  bool writableAtRun;
  int bytes;  // byte arrays: size
};

const FeatureDef kFeatures[] = {
    {kDevice, 0x1202, "Frame Per Trigger", 1, 10, 1, 1, false, 0},
    {kDevice, 0x4203, "Keep Alive", 0, 1, 1, 1, false, 0},
    {kDevice, 0x1204, "Keep Alive Timeout", 2000, 60000, 1, 3000, false, 0},
    {kDevice, 0x600A, "Custom Block", 0, 0, 0, 0, false, 16},
    {kDepth, kImageModeFeature, "Image Mode", 0, 0, 0, 0, false, 0},
    {kDepth, 0x210A, "Scale Unit", 0.125f, 4, 0, 1, false, 0},
    {kDepth, 0x3900, "Depth Quality", 0, 0, 0, 2, true, 0},
    {kDepth, 0x1901, "Filter Threshold", 0, 100, 1, 0, true, 0},
    {kColor, kImageModeFeature, "Image Mode", 0, 0, 0, 0, false, 0},
    {kColor, 0x4300, "Auto Exposure", 0, 1, 1, 1, true, 0},
    {kColor, 0x1301, "Exposure Time", 1, 1088, 1, 500, true, 0},
    {kColor, 0x4304, "Auto White Balance", 0, 1, 1, 1, true, 0},
    {kColor, 0x1524, "Analog Gain", 1, 4, 1, 1, true, 0},
    {kIrLeft, 0x1303, "Gain", 0, 255, 1, 32, true, 0},
    {kIrLeft, 0x1301, "Exposure Time", 1, 1088, 1, 500, true, 0},
    {kIrLeft, 0x4510, "Undistortion", 0, 1, 1, 0, true, 0},
    {kIrRight, 0x1303, "Gain", 0, 255, 1, 32, true, 0},
    {kIrRight, 0x1301, "Exposure Time", 1, 1088, 1, 500, true, 0},
    {kLaser, kLaserPower, "Laser Power", 0, 100, 1, 100, true, 0},
    {kLaser, kLaserAuto, "Laser Auto Ctrl", 0, 1, 1, 1, true, 0},
};

// Enum entries of an enum feature (value, description).
std::vector<std::pair<uint32_t, std::string>> enumEntries(const FeatureDef& d) {
  std::vector<std::pair<uint32_t, std::string>> out;
  if (d.feat == kImageModeFeature) {
    for (uint32_t m : modesOf(d.comp))
      out.emplace_back(m, std::to_string(modeWidth(m)) + "x" + std::to_string(modeHeight(m)));
  } else if (d.feat == 0x3900) {
    out = {{1, "BASIC"}, {2, "MEDIUM"}, {4, "HIGH"}};
  }
  return out;
}

const FeatureDef* findFeature(uint32_t comp, uint32_t feat) {
  for (const FeatureDef& d : kFeatures)
    if (d.comp == comp && d.feat == feat) return &d;
  return nullptr;
}

bool hasComponent(uint32_t comp) {
  return std::find(std::begin(kComponents), std::end(kComponents), comp) != std::end(kComponents);
}

struct FeatureValue {
  float value = 0;
  uint32_t uvalue = 0;
  std::vector<uint8_t> bytes;
};

struct Hdr {
  bool enabled = false;
  uint8_t p0 = 0, p1 = 0;
};

struct Device {
  bool open = false, capturing = false, offline = false;
  int triggerMode = 0;
  int pendingTriggers = 0;
  uint64_t frameIndex = 0;
  std::map<uint32_t, bool> enabled = {{kDevice, true}, {kDepth, true}, {kColor, true},
                                      {kIrLeft, false}, {kIrRight, false}, {kLaser, true}};
  std::map<std::pair<uint32_t, uint32_t>, FeatureValue> values;
  bool pointCloud = false, colorIsp = false, undistort = false;
  std::map<uint32_t, Hdr> hdr;
  VisionAEC_Roi_Data aecRoi{};
  VisionFillHole_Data fillHole{false, 10, 50};
  VisionRemoveOutlier_Data removeOutlier{false, 150};
  VisionTimeDF_Data timeDF{false, 3};
  void (*callback)(int, const char*) = nullptr;

  Device() {
    for (const FeatureDef& d : kFeatures) {
      FeatureValue& v = values[{d.comp, d.feat}];
      v.value = d.def;
      v.uvalue = d.feat == kImageModeFeature ? modesOf(d.comp).front() : uint32_t(d.def);
      v.bytes.assign(size_t(d.bytes), 0);
    }
  }
  uint32_t mode(uint32_t comp) {
    if (comp == kIrLeft || comp == kIrRight) comp = kDepth;
    return values[{comp, kImageModeFeature}].uvalue;
  }
};

std::mutex g_mutex;
std::condition_variable g_triggered;
void (*g_callback)(int, const char*) = nullptr;
Device* g_lastCreated = nullptr;
std::vector<std::chrono::steady_clock::time_point> g_fetchTimes;

const char* kDeviceId = "BX-VIRTUAL-3D-0001";
const VisionDeviceNetInfo kDefaultNet = {"02:42:ac:11:00:02", "192.168.1.100", "255.255.255.0", "192.168.1.1"};
VisionDeviceNetInfo g_deviceNet = kDefaultNet;

Device* dev(void* handle) { return static_cast<Device*>(handle); }

template <size_t N>
void copyText(char (&dst)[N], const std::string& s) {
  std::snprintf(dst, N, "%s", s.c_str());
}

const char* cameraDir() {
  const char* d = std::getenv("BRAVILIO_CAMERA_DIR");
  return (d != nullptr && *d != '\0') ? d : nullptr;
}

bool reachable() {
  const char* d = cameraDir();
  std::error_code ec;
  return d == nullptr || std::filesystem::is_directory(d, ec);
}

VisionDeviceBaseInfo baseInfo() {
  VisionDeviceBaseInfo info;
  std::memset(&info, 0, sizeof(info));
  copyText(info.iface.name, "virtual0");
  copyText(info.iface.id, "eth-virtual0");
  info.iface.type = 4;
  info.iface.netInfo = g_deviceNet;
  copyText(info.id, kDeviceId);
  copyText(info.vendorName, "BraviLio stand-in");
  copyText(info.modelName, "Virtual3D");
  copyText(info.firmwareVersion, "1.0.0");
  copyText(info.buildHash, "stand-in");
  copyText(info.configVersion, "1.0");
  info.TriggerVisible = true;
  return info;
}

// The folder's PNG files sorted by name, split into depth (16-bit grey) and colour frames.
void listFrames(const std::string& dir, std::vector<std::string>& depth, std::vector<std::string>& color) {
  std::vector<std::string> names;
  std::error_code ec;
  for (const auto& e : std::filesystem::directory_iterator(dir, ec)) {
    std::string n = e.path().filename().string();
    std::string ext = n.size() > 4 ? n.substr(n.size() - 4) : "";
    std::transform(ext.begin(), ext.end(), ext.begin(), ::tolower);
    if (ext == ".png") names.push_back(n);
  }
  std::sort(names.begin(), names.end());
  for (const std::string& n : names) {
    std::string path = dir + "/" + n;
    unsigned char head[26] = {0};
    FILE* f = std::fopen(path.c_str(), "rb");
    if (f == nullptr) continue;
    size_t got = std::fread(head, 1, sizeof(head), f);
    std::fclose(f);
    if (got < sizeof(head)) continue;
    (head[24] == 16 && head[25] == 0 ? depth : color).push_back(path);
  }
}

bx::Image* frameImage(cv::Mat mat, int64_t timestamp) {
  auto* img = new bx::Image();
  img->mat = mat;
  bx::CameraInfo& c = img->camera;
  c.kind = bx::CameraInfo::kPerspective;
  c.cameraId = kDeviceId;
  c.timestamp = timestamp;
  c.width = mat.cols;
  c.height = mat.rows;
  c.fx = c.fy = 0.875 * mat.cols;
  c.cx = mat.cols / 2.0;
  c.cy = mat.rows / 2.0;
  for (int i = 0; i < 4; ++i) c.extrinsic[i * 5] = 1;
  return img;
}

bx::PointCloud* backProject(const bx::Image& depth, const cv::Mat& color) {
  auto* cloud = new bx::PointCloud();
  const bx::CameraInfo& c = depth.camera;
  bool colored = color.size() == depth.mat.size();
  for (int v = 0; v < depth.mat.rows; ++v)
    for (int u = 0; u < depth.mat.cols; ++u) {
      double z = depth.mat.at<uint16_t>(v, u);
      if (z <= 0) continue;
      cloud->points.emplace_back(float((u - c.cx) * z / c.fx), float((v - c.cy) * z / c.fy), float(z));
      if (colored) cloud->colors.push_back(color.at<cv::Vec3b>(v, u));
    }
  return cloud;
}

void raise(Device* d, int event) {
  auto cb = d->callback ? d->callback : g_callback;
  if (cb != nullptr) cb(event, kDeviceId);
}

int setValue(void* handle, uint32_t comp, uint32_t feat, int type, float value, uint32_t uvalue) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  const FeatureDef* def = findFeature(comp, feat);
  if (def == nullptr || featureType(feat) != type) return kBadParam;
  if (d->capturing && !def->writableAtRun) return kNotAllowed;
  if (type == kEnum) {
    auto entries = enumEntries(*def);
    if (std::none_of(entries.begin(), entries.end(), [&](auto& e) { return e.first == uvalue; })) return kBadParam;
  } else if (type != kBool && (value < def->min || value > def->max)) {
    return kBadParam;
  }
  FeatureValue& v = d->values[{comp, feat}];
  v.value = type == kEnum ? float(uvalue) : value;
  v.uvalue = type == kEnum ? uvalue : uint32_t(value);
  return kOk;
}

const FeatureValue* getValue(void* handle, uint32_t comp, uint32_t feat, int type) {
  Device* d = dev(handle);
  if (d == nullptr || findFeature(comp, feat) == nullptr || featureType(feat) != type) return nullptr;
  return &d->values[{comp, feat}];
}

// Features of the six components in DumpAllFeatures order; counts per component.
void dumpFeatures(Device* d, std::vector<VisionDeviceFeatureInfo>* out, int* counts, bool runOnly) {
  out->clear();
  for (int i = 0; i < 6; ++i) {
    int n = 0;
    for (const FeatureDef& def : kFeatures) {
      if (def.comp != kComponents[i] || (runOnly && !def.writableAtRun)) continue;
      VisionDeviceFeatureInfo f;
      std::memset(&f, 0, sizeof(f));
      const FeatureValue& v = d->values[{def.comp, def.feat}];
      f.isValid = true;
      f.accessMode = 3;
      f.writableAtRun = def.writableAtRun;
      f.componentID = def.comp;
      f.featureID = def.feat;
      f.featureType = featureType(def.feat);
      f.min = def.min;
      f.max = def.max;
      f.step = def.step;
      f.def = def.def;
      f.curvalue = v.value;
      f.curUInt = v.uvalue;
      copyText(f.name, def.name);
      auto entries = enumEntries(def);
      for (const auto& e : entries) {
        if (f.enumCount >= VISION_FEATURE_MAX_ENUM_ENTRIES) break;
        f.enumEntries[f.enumCount].value = e.first;
        copyText(f.enumEntries[f.enumCount].description, e.second);
        f.enumCount++;
      }
      out->push_back(f);
      ++n;
    }
    if (counts != nullptr) counts[i] = n;
  }
}

bool parseIp(const char* s) {
  unsigned a, b, c, e;
  char tail;
  return s != nullptr && std::sscanf(s, "%u.%u.%u.%u%c", &a, &b, &c, &e, &tail) == 4 && a < 256 &&
         b < 256 && c < 256 && e < 256;
}

}  // namespace

// ---------------------------------------------------------------- discovery, open, close

BX_API void* camera_new1() {
  std::lock_guard<std::mutex> lock(g_mutex);
  g_lastCreated = new Device();
  return g_lastCreated;
}

// CameraSingle registers its callback right after camera_new1: events of that handle go to it.
BX_API void SetCallback(void (*callback)(int, const char*)) {
  std::lock_guard<std::mutex> lock(g_mutex);
  g_callback = callback;
  if (g_lastCreated != nullptr && g_lastCreated->callback == nullptr) g_lastCreated->callback = callback;
}

BX_API void refreshDevices(void* vec, bool /*tryOpen*/) {
  auto* out = bx::asVector<VisionDeviceBaseInfo>(vec);
  if (out == nullptr) return;
  std::lock_guard<std::mutex> lock(g_mutex);
  out->clear();
  if (reachable()) out->push_back(baseInfo());
}

BX_API int openCamera(void* handle, const char* id, VisionDeviceBaseInfo* info) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (id == nullptr || std::strcmp(id, kDeviceId) != 0 || !reachable()) return kNotFound;
  int requested = info ? info->TriggerMode : d->triggerMode;
  if (requested == 0 || requested == 1) d->triggerMode = requested;
  d->open = true;
  d->capturing = d->offline = false;
  d->pendingTriggers = 0;
  if (info != nullptr) {
    *info = baseInfo();
    info->TriggerMode = d->triggerMode;
  }
  return kOk;
}

BX_API int close(void* handle) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (!d->open) return kNotAllowed;
  bool offline = d->offline;
  d->open = d->capturing = d->offline = false;
  g_triggered.notify_all();
  return offline ? kOffline : kOk;
}

// ---------------------------------------------------------------- configuration

BX_API int Camera_ConfigureComponent(void* handle, VisionDeviceConfigureInfo* cfg) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  if (cfg == nullptr) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (!d->open) return kNotAllowed;
  if (cfg->triggerMode != 0 && cfg->triggerMode != 1) return kBadParam;
  if (cfg->depthPower > 100) return kBadParam;
  for (auto [comp, mode] : {std::pair<uint32_t, uint32_t>{kDepth, cfg->depthImageMode}, {kColor, cfg->colorImageMode}})
    if (mode != 0 && std::count(modesOf(comp).begin(), modesOf(comp).end(), mode) == 0) return kBadParam;
  d->capturing = false;  // settings are applied to a stopped stream
  d->enabled[kDepth] = cfg->depthEnable;
  d->enabled[kColor] = cfg->colorEnable;
  d->enabled[kIrLeft] = cfg->irLeftEnable;
  d->enabled[kIrRight] = cfg->irRightEnable;
  d->pointCloud = cfg->PointCloudEnable;
  d->triggerMode = cfg->triggerMode;
  d->values[{kLaser, kLaserAuto}].value = cfg->laserAutoCtrl ? 1.f : 0.f;
  d->values[{kLaser, kLaserAuto}].uvalue = cfg->laserAutoCtrl ? 1 : 0;
  if (cfg->depthPower >= 0) {
    d->values[{kLaser, kLaserPower}].value = float(cfg->depthPower);
    d->values[{kLaser, kLaserPower}].uvalue = uint32_t(cfg->depthPower);
  }
  for (auto [comp, mode] : {std::pair<uint32_t, uint32_t*>{kDepth, &cfg->depthImageMode}, {kColor, &cfg->colorImageMode}}) {
    FeatureValue& v = d->values[{comp, kImageModeFeature}];
    if (*mode != 0) v.value = float(v.uvalue = *mode);
    *mode = v.uvalue;
  }
  return kOk;
}

BX_API int configureFrameBuffers(void* handle) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  return d->open ? kOk : kNotAllowed;
}

BX_API int Camera_HasComponent(void* handle, uint32_t comp, bool* presented) {
  if (handle == nullptr) return kBadHandle;
  if (presented) *presented = hasComponent(comp);
  return kOk;
}

BX_API int Camera_HasTrigger(void* handle, bool* supported) {
  if (handle == nullptr) return kBadHandle;
  if (supported) *supported = true;
  return kOk;
}

BX_API int Device_GetComponentEnable(void* handle, uint32_t comp, bool* enable) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  if (!hasComponent(comp)) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (enable) *enable = d->enabled[comp];
  return kOk;
}

BX_API int switchComponentsEnable(void* handle, uint32_t comp, bool enable) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  if (!hasComponent(comp) || comp == kDevice) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (d->capturing) return kNotAllowed;
  d->enabled[comp] = enable;
  return kOk;
}

BX_API int getComponentFeatureEnable(void* handle, uint32_t comp, uint32_t feat, bool* enable) {
  if (handle == nullptr) return kBadHandle;
  if (!hasComponent(comp)) return kBadParam;
  if (enable) *enable = findFeature(comp, feat) != nullptr;
  return kOk;
}

BX_API int SetTriggerMode(void* handle, int* mode) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  if (mode == nullptr || (*mode != 0 && *mode != 1)) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  d->triggerMode = *mode;
  d->pendingTriggers = 0;
  return kOk;
}

BX_API int GetTriggerMode(void* handle, int* mode) {
  Device* d = dev(handle);
  if (d == nullptr) return kBadHandle;
  if (mode) *mode = d->triggerMode;
  return kOk;
}

BX_API void getResolutions(void* handle, int comp, void* vec) {
  auto* out = bx::asVector<int32_t>(vec);
  if (handle == nullptr || out == nullptr) return;
  out->clear();
  for (uint32_t m : modesOf(uint32_t(comp))) out->push_back(int32_t(m));
}

BX_API void Camera_GetImageSize(uint32_t mode, VisionSize2i* size) {
  if (size != nullptr) *size = VisionSize2i{modeWidth(mode), modeHeight(mode)};
}

BX_API void Camera_GetImageSize_Component(void* handle, uint32_t comp, VisionSize2i* size) {
  Device* d = dev(handle);
  if (d == nullptr || size == nullptr) return;
  std::lock_guard<std::mutex> lock(g_mutex);
  bool imaging = comp == kDepth || comp == kColor || comp == kIrLeft || comp == kIrRight;
  uint32_t mode = imaging ? d->mode(comp) : 0;
  *size = VisionSize2i{modeWidth(mode), modeHeight(mode)};
}

// ---------------------------------------------------------------- features

BX_API int setInt(void* h, uint32_t comp, uint32_t feat, int value) { return setValue(h, comp, feat, kInt, float(value), 0); }
BX_API int setFloat(void* h, uint32_t comp, uint32_t feat, float value) { return setValue(h, comp, feat, kFloat, value, 0); }
BX_API int setBool(void* h, uint32_t comp, uint32_t feat, bool value) { return setValue(h, comp, feat, kBool, value ? 1.f : 0.f, 0); }
BX_API int setEnum(void* h, uint32_t comp, uint32_t feat, uint32_t value) { return setValue(h, comp, feat, kEnum, 0, value); }

BX_API int getInt(void* h, uint32_t comp, uint32_t feat, int* value) {
  std::lock_guard<std::mutex> lock(g_mutex);
  const FeatureValue* v = getValue(h, comp, feat, kInt);
  if (v == nullptr) return h ? kBadParam : kBadHandle;
  if (value) *value = int(v->value);
  return kOk;
}

BX_API int getFloat(void* h, uint32_t comp, uint32_t feat, float* value) {
  std::lock_guard<std::mutex> lock(g_mutex);
  const FeatureValue* v = getValue(h, comp, feat, kFloat);
  if (v == nullptr) return h ? kBadParam : kBadHandle;
  if (value) *value = v->value;
  return kOk;
}

BX_API void getBool(void* h, uint32_t comp, uint32_t feat, bool* value) {
  std::lock_guard<std::mutex> lock(g_mutex);
  const FeatureValue* v = getValue(h, comp, feat, kBool);
  if (v != nullptr && value != nullptr) *value = v->value != 0;
}

BX_API int getEnum(void* h, uint32_t comp, uint32_t feat, uint32_t* value) {
  std::lock_guard<std::mutex> lock(g_mutex);
  const FeatureValue* v = getValue(h, comp, feat, kEnum);
  if (v == nullptr) return h ? kBadParam : kBadHandle;
  if (value) *value = v->uvalue;
  return kOk;
}

BX_API int Camera_getByteArray(void* h, uint32_t comp, uint32_t feat, void* vec) {
  std::lock_guard<std::mutex> lock(g_mutex);
  const FeatureValue* v = getValue(h, comp, feat, kBytes);
  if (v == nullptr) return h ? kBadParam : kBadHandle;
  if (auto* out = bx::asVector<uint8_t>(vec)) *out = v->bytes;
  return kOk;
}

BX_API int Camera_setByteArray(void* h, uint32_t comp, uint32_t feat, void* vec) {
  Device* d = dev(h);
  if (d == nullptr) return kBadHandle;
  auto* in = bx::asVector<uint8_t>(vec);
  const FeatureDef* def = findFeature(comp, feat);
  if (in == nullptr || def == nullptr || featureType(feat) != kBytes || int(in->size()) != def->bytes) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (d->capturing && !def->writableAtRun) return kNotAllowed;
  d->values[{comp, feat}].bytes = *in;
  return kOk;
}

BX_API void DumpAllFeatures(void* h, void* vec, int* counts) {
  Device* d = dev(h);
  auto* out = bx::asVector<VisionDeviceFeatureInfo>(vec);
  if (d == nullptr || out == nullptr) return;
  std::lock_guard<std::mutex> lock(g_mutex);
  dumpFeatures(d, out, counts, false);
}

// "fc": every feature; "ps": those writable while capturing.
BX_API int Camera_RefreshFeaturesStatus(void* h, const char* mode, void* vec, int* counts) {
  Device* d = dev(h);
  auto* out = bx::asVector<VisionDeviceFeatureInfo>(vec);
  if (d == nullptr) return kBadHandle;
  if (out == nullptr || mode == nullptr || (std::strcmp(mode, "fc") != 0 && std::strcmp(mode, "ps") != 0)) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  dumpFeatures(d, out, counts, std::strcmp(mode, "ps") == 0);
  return kOk;
}

// ---------------------------------------------------------------- ISP, HDR, ROI, depth filters

#define BX_STORED_FLAG(SET, GET, FIELD)                                        \
  BX_API int SET(void* h, bool value) {                                        \
    if (h == nullptr) return kBadHandle;                                       \
    std::lock_guard<std::mutex> lock(g_mutex);                                 \
    dev(h)->FIELD = value;                                                     \
    return kOk;                                                                \
  }                                                                            \
  BX_API bool GET(void* h) { return h != nullptr && dev(h)->FIELD; }
BX_STORED_FLAG(Camera_SetColorISPEnabled, Camera_GetColorISPEnabled, colorIsp)
BX_STORED_FLAG(Camera_SetUndistortEnabled, Camera_GetUndistortEnabled, undistort)

BX_API int Camera_SetPointCloudEnable(void* h, bool enable) {
  if (h == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  dev(h)->pointCloud = enable;
  return kOk;
}

BX_API int Camera_GetHDR(void* h, uint32_t comp, bool* enabled, uint8_t* p0, uint8_t* p1) {
  if (h == nullptr) return kBadHandle;
  if (!hasComponent(comp)) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  const Hdr& v = dev(h)->hdr[comp];
  if (enabled) *enabled = v.enabled;
  if (p0) *p0 = v.p0;
  if (p1) *p1 = v.p1;
  return kOk;
}

BX_API int Camera_SetHDRParams(void* h, uint32_t comp, uint32_t p0, uint32_t p1) {
  if (h == nullptr) return kBadHandle;
  if (!hasComponent(comp) || p0 > 255 || p1 > 255) return kBadParam;
  std::lock_guard<std::mutex> lock(g_mutex);
  Hdr& v = dev(h)->hdr[comp];
  v.p0 = uint8_t(p0);
  v.p1 = uint8_t(p1);
  return kOk;
}

BX_API int Camera_SetHDR(void* h, uint32_t comp, bool enabled, uint32_t p0, uint32_t p1) {
  int r = Camera_SetHDRParams(h, comp, p0, p1);
  if (r != kOk) return r;
  std::lock_guard<std::mutex> lock(g_mutex);
  dev(h)->hdr[comp].enabled = enabled;
  return kOk;
}

#define BX_STORED_STRUCT(SET, GET, T, FIELD)                                   \
  BX_API int SET(void* h, T value) {                                           \
    if (h == nullptr) return kBadHandle;                                       \
    std::lock_guard<std::mutex> lock(g_mutex);                                 \
    dev(h)->FIELD = value;                                                     \
    return kOk;                                                                \
  }                                                                            \
  BX_API int GET(void* h, T* value) {                                          \
    if (h == nullptr) return kBadHandle;                                       \
    std::lock_guard<std::mutex> lock(g_mutex);                                 \
    if (value) *value = dev(h)->FIELD;                                         \
    return kOk;                                                                \
  }
BX_STORED_STRUCT(Camera_SetAECRoi, Camera_GetAECRoi, VisionAEC_Roi_Data, aecRoi)
BX_STORED_STRUCT(Camera_SetFillHole, Camera_GetFillHole, VisionFillHole_Data, fillHole)
BX_STORED_STRUCT(Camera_SetRemoveOutlier, Camera_GetRemoveOutlier, VisionRemoveOutlier_Data, removeOutlier)
BX_STORED_STRUCT(Camera_SetTimeDomainFilter, Camera_GetTimeDomainFilter, VisionTimeDF_Data, timeDF)

// ---------------------------------------------------------------- capture

BX_API int startCapture(void* h) {
  Device* d = dev(h);
  if (d == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (!d->open) return kNotAllowed;
  if (d->offline) return kOffline;
  d->capturing = true;
  d->pendingTriggers = 0;
  return kOk;
}

BX_API int stopCapture(void* h) {
  Device* d = dev(h);
  if (d == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (!d->open) return kNotAllowed;
  d->capturing = false;
  g_triggered.notify_all();
  return kOk;
}

BX_API int sendSoftTrigger(void* h) {
  Device* d = dev(h);
  if (d == nullptr) return kBadHandle;
  std::lock_guard<std::mutex> lock(g_mutex);
  if (!d->capturing || d->triggerMode != 1) return kNotAllowed;
  d->pendingTriggers++;
  g_triggered.notify_all();
  return kOk;
}

BX_API float Camera_GetFPS() {
  std::lock_guard<std::mutex> lock(g_mutex);
  if (g_fetchTimes.size() < 2) return 0;
  double s = std::chrono::duration<double>(g_fetchTimes.back() - g_fetchTimes.front()).count();
  return s > 0 ? float((g_fetchTimes.size() - 1) / s) : 0;
}

// One frame of the enabled components (null where a component is off); align 1 resizes depth to
// the colour image, 2 colour to the depth image.
BX_API int Camera_FetchFrame(void* h, bool pointCloudEnable, int timeoutMs, int alignType, void** color,
                             void** depth, void** irLeft, void** irRight, void** pointCloud) {
  Device* d = dev(h);
  if (d == nullptr) return kBadHandle;
  std::unique_lock<std::mutex> lock(g_mutex);
  if (!d->open || !d->capturing) return kNotAllowed;
  if (d->offline) return kOffline;
  if (!reachable()) {
    d->offline = true;
    lock.unlock();
    raise(d, -2001);  // TY_EVENT_DEVICE_OFFLINE
    return kOffline;
  }
  if (d->triggerMode == 1) {
    if (!g_triggered.wait_for(lock, std::chrono::milliseconds(std::max(timeoutMs, 0)),
                              [d] { return d->pendingTriggers > 0 || !d->capturing; }) || !d->capturing)
      return kTimeout;
    d->pendingTriggers--;
  }
  bool wantDepth = d->enabled[kDepth], wantColor = d->enabled[kColor];
  bool wantIr[2] = {d->enabled[kIrLeft], d->enabled[kIrRight]};
  uint32_t depthMode = d->mode(kDepth), colorMode = d->mode(kColor);
  uint64_t index = d->frameIndex++;
  g_fetchTimes.push_back(std::chrono::steady_clock::now());
  if (g_fetchTimes.size() > 10) g_fetchTimes.erase(g_fetchTimes.begin());
  lock.unlock();

  cv::Mat depthMat, colorMat;
  bool needColor = wantColor || wantIr[0] || wantIr[1];
  if (const char* dir = cameraDir()) {
    std::vector<std::string> depthFiles, colorFiles;
    listFrames(dir, depthFiles, colorFiles);
    if ((wantDepth && depthFiles.empty()) || (needColor && colorFiles.empty())) return kFailed;
    if (wantDepth) depthMat = cv::imread(depthFiles[index % depthFiles.size()], cv::IMREAD_UNCHANGED);
    if (needColor) colorMat = cv::imread(colorFiles[index % colorFiles.size()], cv::IMREAD_COLOR);
    if ((wantDepth && depthMat.type() != CV_16UC1) || (needColor && colorMat.empty())) return kFailed;
  } else {
    if (wantDepth) depthMat = cv::Mat(modeHeight(depthMode), modeWidth(depthMode), CV_16UC1, cv::Scalar(kFlatDistanceMm));
    if (needColor) colorMat = cv::Mat(modeHeight(colorMode), modeWidth(colorMode), CV_8UC3, cv::Scalar::all(128));
  }
  if (wantDepth && needColor && alignType == 1) cv::resize(depthMat, depthMat, colorMat.size(), 0, 0, cv::INTER_NEAREST);
  if (wantDepth && needColor && alignType == 2) cv::resize(colorMat, colorMat, depthMat.size(), 0, 0, cv::INTER_AREA);

  int64_t now = std::chrono::duration_cast<std::chrono::milliseconds>(
                    std::chrono::system_clock::now().time_since_epoch()).count();
  bx::Image* depthImg = wantDepth ? frameImage(depthMat, now) : nullptr;
  if (depth) *depth = depthImg;
  if (color) *color = wantColor ? frameImage(colorMat, now) : nullptr;
  void** ir[2] = {irLeft, irRight};
  for (int i = 0; i < 2; ++i) {
    if (ir[i] == nullptr) continue;
    *ir[i] = nullptr;
    if (!wantIr[i]) continue;
    cv::Mat grey;
    cv::cvtColor(colorMat, grey, cv::COLOR_BGR2GRAY);
    cv::Size size = wantDepth ? depthMat.size() : cv::Size(modeWidth(depthMode), modeHeight(depthMode));
    cv::resize(grey, grey, size, 0, 0, cv::INTER_AREA);
    *ir[i] = frameImage(grey, now);
  }
  if (pointCloud) *pointCloud = (pointCloudEnable && depthImg) ? backProject(*depthImg, colorMat) : nullptr;
  return kOk;
}

BX_API int Camera_GetRGBandDepthPreviewImage(void* h, int alignType, void* depth, void* color, void** out) {
  if (h == nullptr) return kBadHandle;
  const bx::Image* di = bx::asImage(depth);
  const bx::Image* ci = bx::asImage(color);
  if (out == nullptr || di == nullptr || ci == nullptr || di->mat.type() != CV_16UC1 || ci->mat.type() != CV_8UC3)
    return kBadParam;
  cv::Size size = alignType == 1 ? ci->mat.size() : di->mat.size();
  cv::Mat d8, c, d;
  double maxDepth = 0;
  cv::minMaxLoc(di->mat, nullptr, &maxDepth);
  di->mat.convertTo(d8, CV_8U, maxDepth > 0 ? 255.0 / maxDepth : 0);
  cv::resize(d8, d8, size, 0, 0, cv::INTER_NEAREST);
  cv::cvtColor(d8, d, cv::COLOR_GRAY2BGR);
  cv::resize(ci->mat, c, size, 0, 0, cv::INTER_AREA);
  cv::addWeighted(c, 0.5, d, 0.5, 0, c);
  *out = frameImage(c, (alignType == 1 ? ci : di)->camera.timestamp);
  return kOk;
}

// ---------------------------------------------------------------- network settings

BX_API int DeviceIPSettings_GetNetInterfaceList(void* vec) {
  auto* out = bx::asVector<VisionDeviceInterfaceInfo>(vec);
  if (out == nullptr) return kBadParam;
  VisionDeviceInterfaceInfo iface;
  std::memset(&iface, 0, sizeof(iface));
  copyText(iface.name, "virtual0");
  copyText(iface.id, "eth-virtual0");
  iface.type = 4;
  iface.netInfo = {"02:42:ac:11:00:01", "192.168.1.10", "255.255.255.0", "192.168.1.1"};
  out->assign(1, iface);
  return kOk;
}

// Sets the device's address (isDynamic: back to its default address); the device is found by id
// or MAC.
BX_API int DeviceIPSettings_ForceDeviceIP(const char* id, const char* mac, const char* ip, const char* netmask,
                                          const char* gateway, bool isDynamic) {
  std::lock_guard<std::mutex> lock(g_mutex);
  bool match = (id && std::strcmp(id, kDeviceId) == 0) || (mac && strcasecmp(mac, g_deviceNet.mac) == 0);
  if (!match || !reachable()) return kNotFound;
  if (isDynamic) {
    g_deviceNet = kDefaultNet;
    return kOk;
  }
  if (!parseIp(ip) || !parseIp(netmask) || !parseIp(gateway)) return kBadParam;
  copyText(g_deviceNet.ip, ip);
  copyText(g_deviceNet.netmask, netmask);
  copyText(g_deviceNet.gateway, gateway);
  return kOk;
}
