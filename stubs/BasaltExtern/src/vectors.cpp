// Stand-in for the native vision library "BasaltExtern": the native vectors behind the managed
// VectorOfXxx classes (vector_<elem>_new1/new2/getSize/getElements/delete). A vector handle is a
// heap std::vector of the element's interop struct.
#include "common.h"

#include <algorithm>

namespace {

template <class T>
std::vector<T>* vec(void* p) { return bx::asVector<T>(p); }

}  // namespace

// new1: empty vector; new2: copy of n elements; getSize: element count; getElements: copy all
// elements into out (sized by the caller from getSize); delete: free the vector.
#define BX_VECTOR(NAME, T)                                                                   \
  BX_API void* vector_##NAME##_new1() { return new std::vector<T>(); }                       \
  BX_API void* vector_##NAME##_new2(const T* data, int n) {                                  \
    auto* v = new std::vector<T>();                                                          \
    if (data != nullptr && n > 0) v->assign(data, data + n);                                 \
    return v;                                                                                \
  }                                                                                          \
  BX_API int64_t vector_##NAME##_getSize(void* p) { return p ? int64_t(vec<T>(p)->size()) : 0; } \
  BX_API void vector_##NAME##_getElements(void* p, T* out) {                                 \
    if (p == nullptr || out == nullptr) return;                                              \
    std::copy(vec<T>(p)->begin(), vec<T>(p)->end(), out);                                    \
  }                                                                                          \
  BX_API void vector_##NAME##_delete(void* p) { delete vec<T>(p); }

BX_VECTOR(int32, int32_t)
BX_VECTOR(byte, uint8_t)
BX_VECTOR(float, float)
BX_VECTOR(double, double)
BX_VECTOR(Point, VisionPoint2i)
BX_VECTOR(Point2f, VisionPoint2f)
BX_VECTOR(Size2f, VisionSize2f)
BX_VECTOR(Extrinsic, VisionExtrinsic)
BX_VECTOR(SingleResult, VisionPackageMeasureSingleResult)
BX_VECTOR(BlobResult, VisionBlobResult)
BX_VECTOR(BlobItemResult, VisionBlobItemResult)
BX_VECTOR(PMAlignResult, VisionPMAlignResult)
BX_VECTOR(EdgeResult, VisionCaliperToolEdgeResult)
BX_VECTOR(FeatureInfo, VisionDeviceFeatureInfo)
BX_VECTOR(DeviceBaseInfo, VisionDeviceBaseInfo)
BX_VECTOR(InterfaceInfo, VisionDeviceInterfaceInfo)

// Copies n bytes of the vector into dst (n must not exceed its size).
BX_API void vector_byte_copy(void* p, uint8_t* dst, int n, PcvlError* error) {
  if (p == nullptr || dst == nullptr || n < 0) {
    bx::setError(error, bx::kBadArgument, "vector_byte_copy: null vector or buffer");
    return;
  }
  const auto& v = *vec<uint8_t>(p);
  if (size_t(n) > v.size()) {
    bx::setError(error, bx::kBadArgument, "vector_byte_copy: more bytes asked for than the vector holds");
    return;
  }
  std::copy(v.begin(), v.begin() + n, dst);
}

// Strings: the managed side reads them one by one; each is returned as a malloc'ed copy.
BX_API int64_t vector_string_getSize(void* p) { return p ? int64_t(vec<std::string>(p)->size()) : 0; }

BX_API char* vector_string_getElement(void* p, int index) {
  if (p == nullptr || index < 0 || size_t(index) >= vec<std::string>(p)->size()) return nullptr;
  return bx::dupString((*vec<std::string>(p))[size_t(index)]);
}

BX_API void vector_string_delete(void* p) { delete vec<std::string>(p); }
