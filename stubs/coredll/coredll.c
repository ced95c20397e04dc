/*
 * Stand-in for the handheld's Windows CE system library coredll, which does not exist here.
 * Only the calls DiverPocket makes (PDA.cs, DeviceInfoController.cs); built into libcoredll.so
 * by the build and mapped to the names the code uses by a Mono dllmap (coredll.config).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/statvfs.h>

typedef struct {
    uint32_t dwOemId, dwPageSize, lpMinimumApplicationAddress, lpMaximumApplicationAddress;
    uint32_t dwActiveProcessorMask, dwNumberOfProcessors, dwProcessorType;
    uint32_t dwAllocationGranularity, dwProcessorLevel, dwProcessorRevision;
} SYSTEM_INFO;

#define SPI_GETOEMINFO 258
#define PROCESSOR_INTEL_PENTIUM 586

/* Free space of the file system holding the given path; the device root "\" is this root. */
int GetDiskFreeSpaceEx(const char *dir, int64_t *freeAvailable, int64_t *total, int64_t *totalFree)
{
    char path[4096];
    struct statvfs st;
    size_t i;
    strncpy(path, dir, sizeof(path) - 1);
    path[sizeof(path) - 1] = 0;
    for (i = 0; path[i]; i++)
        if (path[i] == '\\') path[i] = '/';
    if (statvfs(path, &st) != 0) return 0;
    *freeAvailable = (int64_t)st.f_bavail * st.f_frsize;
    *total = (int64_t)st.f_blocks * st.f_frsize;
    *totalFree = (int64_t)st.f_bfree * st.f_frsize;
    return 1;
}

/* The desktop has no idle timer that would switch it off. */
void SystemIdleTimerReset(void) { }

/* Only the OEM information is asked for; it is written as UTF-16 into the caller's buffer. The
 * handheld it names is set with DIVERPOCKET_OEM_INFO (ARCHER: an Archer handheld). */
int SystemParametersInfoW(uint32_t action, uint32_t size, uint16_t *buffer, uint32_t winIni)
{
    const char *oem = getenv("DIVERPOCKET_OEM_INFO");
    uint32_t i;
    if (oem == NULL) oem = "Linux desktop stand-in";
    if (action != SPI_GETOEMINFO || size == 0) return 0;
    for (i = 0; oem[i] && i < size - 1; i++) buffer[i] = (uint16_t)oem[i];
    buffer[i] = 0;
    return 1;
}

void GetSystemInfo(SYSTEM_INFO *info)
{
    long cpus = sysconf(_SC_NPROCESSORS_ONLN);
    memset(info, 0, sizeof(*info));
    info->dwPageSize = (uint32_t)sysconf(_SC_PAGESIZE);
    info->dwAllocationGranularity = info->dwPageSize;
    info->dwNumberOfProcessors = (uint32_t)cpus;
    info->dwActiveProcessorMask = cpus >= 32 ? 0xFFFFFFFFu : (1u << cpus) - 1;
    info->dwProcessorType = PROCESSOR_INTEL_PENTIUM;
}

/* A 20-byte ID from this machine's id and the caller's application data (FNV-1a over both). */
int GetDeviceUniqueID(const uint8_t *appData, int32_t appDataLength, int32_t version,
                      uint8_t *output, uint32_t *outputLength)
{
    char machine[64] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    uint64_t h = 1469598103934665603ULL;
    uint32_t i;
    int32_t j;
    if (f) { if (!fgets(machine, sizeof(machine), f)) machine[0] = 0; fclose(f); }
    for (i = 0; i < *outputLength && i < 20; i++) {
        for (j = 0; machine[j]; j++) h = (h ^ (uint8_t)machine[j]) * 1099511628211ULL;
        for (j = 0; j < appDataLength; j++) h = (h ^ appData[j]) * 1099511628211ULL;
        h = (h ^ i) * 1099511628211ULL;
        output[i] = (uint8_t)(h >> 56);
    }
    *outputLength = i;
    return 0;
}
