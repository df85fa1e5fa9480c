// Stand-in for the native vision library "BasaltExtern": licence entry points. There is no
// licence server here, so every check refuses: no key, date, setting or flag gets past them.
// The machine fingerprint is computed from this machine (machine id and host name).
#include "common.h"

#ifdef _WIN32
#include <windows.h>
#else
#include <unistd.h>
#endif

#include <cstdio>
#include <fstream>

namespace {

const char* const kRefused = "licence refused: no licence server is available in this build";

#ifdef _WIN32
// Windows' own machine id: the MachineGuid value of HKLM\SOFTWARE\Microsoft\Cryptography.
std::string machineId() {
  char value[128] = {0};
  DWORD size = sizeof(value);
  if (RegGetValueA(HKEY_LOCAL_MACHINE, "SOFTWARE\\Microsoft\\Cryptography", "MachineGuid", RRF_RT_REG_SZ |
                   RRF_SUBKEY_WOW6464KEY, nullptr, value, &size) != ERROR_SUCCESS)
    return "";
  return value;
}

std::string hostName() {
  char host[MAX_COMPUTERNAME_LENGTH + 1] = {0};
  DWORD size = sizeof(host);
  return GetComputerNameA(host, &size) ? host : "";
}
#else
std::string readFirstLine(const char* path) {
  std::ifstream in(path);
  std::string line;
  if (in) std::getline(in, line);
  return line;
}

std::string machineId() {
  std::string id = readFirstLine("/etc/machine-id");
  return id.empty() ? readFirstLine("/var/lib/dbus/machine-id") : id;
}

std::string hostName() {
  char host[256] = {0};
  return gethostname(host, sizeof(host) - 1) == 0 ? host : "";
}
#endif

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
  std::string source = machineId() + "|" + hostName();
  uint64_t a = fnv1a64(source);
  uint64_t b = fnv1a64(source, a ^ 0x9e3779b97f4a7c15ULL);
  char text[40];
  std::snprintf(text, sizeof(text), "%04X-%04X-%04X-%04X-%04X-%04X-%04X-%04X",
                unsigned(a >> 48), unsigned((a >> 32) & 0xFFFF), unsigned((a >> 16) & 0xFFFF),
                unsigned(a & 0xFFFF), unsigned(b >> 48), unsigned((b >> 32) & 0xFFFF),
                unsigned((b >> 16) & 0xFFFF), unsigned(b & 0xFFFF));
  return bx::dupString(text);
}
