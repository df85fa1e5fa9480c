// Stand-in for the native vision library "BasaltExtern": licence entry points. There is no
// licence server here, so every check refuses: no key, date, setting or flag gets past them.
// The machine fingerprint is computed from this machine (machine id and host name).
#include "common.h"

#include <unistd.h>

#include <cstdio>
#include <fstream>

namespace {

const char* const kRefused = "licence refused: no licence server is available in this build";

std::string readFirstLine(const char* path) {
  std::ifstream in(path);
  std::string line;
  if (in) std::getline(in, line);
  return line;
}

uint64_t fnv1a64(const std::string& s, uint64_t h = 1469598103934665603ULL) {
  for (unsigned char c : s) {
    h ^= c;
    h *= 1099511628211ULL;
  }
  return h;
}

}  // namespace

BX_API void pcvl_check_license(const char* /*licence*/, PcvlError* error) {
  bx::setError(error, bx::kLicenseError, kRefused);
}

BX_API LicenseInfo get_license_info(const char* /*licence*/) {
  // status 0 would mean a valid licence: this record says "not licensed", with no expiry time.
  LicenseInfo info{};
  info.status = bx::kLicenseError;
  info.expireTime = 0;
  return info;
}

BX_API char* get_machine_fingerprint() {
  std::string id = readFirstLine("/etc/machine-id");
  if (id.empty()) id = readFirstLine("/var/lib/dbus/machine-id");
  char host[256] = {0};
  if (gethostname(host, sizeof(host) - 1) != 0) host[0] = 0;
  std::string source = id + "|" + host;
  uint64_t a = fnv1a64(source);
  uint64_t b = fnv1a64(source, a ^ 0x9e3779b97f4a7c15ULL);
  char text[40];
  std::snprintf(text, sizeof(text), "%04X-%04X-%04X-%04X-%04X-%04X-%04X-%04X",
                unsigned(a >> 48), unsigned((a >> 32) & 0xFFFF), unsigned((a >> 16) & 0xFFFF),
                unsigned(a & 0xFFFF), unsigned(b >> 48), unsigned((b >> 32) & 0xFFFF),
                unsigned((b >> 16) & 0xFFFF), unsigned(b & 0xFFFF));
  return bx::dupString(text);
}
