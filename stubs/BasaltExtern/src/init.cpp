// Stand-in for the native vision library "BasaltExtern": library init and deinit. There is no
// device driver or worker pool to start here; the calls record the state and report success.
#include "common.h"

#include <atomic>

namespace {
std::atomic<bool> g_libInited{false};
std::atomic<bool> g_pcvlInited{false};
}  // namespace

BX_API int initLib() {
  g_libInited = true;
  return 0;
}

BX_API int deinitLib() {
  g_libInited = false;
  return 0;
}

BX_API void pcvl_init_lib(PcvlError* /*error*/) { g_pcvlInited = true; }

BX_API void pcvl_deinit_lib() { g_pcvlInited = false; }
