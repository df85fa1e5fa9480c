// Stand-in for the three kernel32 functions that ScriptContext calls through Win32NativeMethods
// (SetDefaultDllDirectories, AddDllDirectory, RemoveDllDirectory). Linux only: it keeps the list of
// added directories so that add/remove pair up; the loader itself is not changed.
#include <cstdint>
#include <mutex>
#include <set>
#include <string>

namespace {
std::mutex g_lock;
std::set<intptr_t> g_cookies;
intptr_t g_next = 1;
}

extern "C" {

int SetDefaultDllDirectories(uint32_t /*flags*/) { return 1; }

intptr_t AddDllDirectory(const char16_t* path) {
  if (path == nullptr || *path == 0) return 0;
  std::lock_guard<std::mutex> guard(g_lock);
  intptr_t cookie = g_next++;
  g_cookies.insert(cookie);
  return cookie;
}

int RemoveDllDirectory(intptr_t cookie) {
  std::lock_guard<std::mutex> guard(g_lock);
  return g_cookies.erase(cookie) ? 1 : 0;
}

}
