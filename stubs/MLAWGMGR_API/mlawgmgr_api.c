/*
 * MLAWGMGR_API stand-in.
 *
 * The device and its vendor library can't be had, so this plain C library takes their place. It
 * is written from the C# wrappers' declarations (002_MLAWGManager and 003_ZenviVo) and built by
 * 002's project file into MLAWGMGR_API.dll (an ELF shared object on this machine). It talks to no
 * device and sends nothing over a network: the "device" is the state kept in each instance.
 *
 * Calling convention, as the C# declarations make it: cdecl; a C# bool parameter is a 4-byte
 * int; a struct field marshalled as I1 is one byte; enums are 4-byte ints; ByValTStr fields are
 * fixed char arrays; structs in natural alignment; WaveformConfiguration and PRBSAdvSettings come
 * by value; every generator writes one WaveformData through the pointer it is given.
 *
 * Rules:
 * - Instance: createInstance hands out a handle; an unknown or destroyed handle is
 *   AWGMGR_INVALID_INSTANCE. The list of live instances is guarded by a mutex, so instances may
 *   be used from several threads; one instance is used by one thread at a time (the wrappers
 *   lock each one). Every call on an instance but connect answers only while it is
 *   connected (else AWGMGR_NOT_CONNECTED).
 * - connect: a NULL or empty address is AWGMGR_INVALID_INPUT; an address on this machine
 *   ("localhost" or a dotted 127.x.x.x) connects; any other is AWGMGR_NOT_CONNECTED.
 * - Checks run in the order instance, connection, channel (1..4), range; a failed check changes
 *   nothing.
 * - Settings: a setter stores its value in the staged configuration; with applyConfig true every
 *   staged value becomes active, with false it stays staged. getActiveConfig reports the active
 *   values. waitForConfiguration and waitForSetRate answer AWGMGR_SUCCESS when nothing is left
 *   staged, else AWGMGR_TIMEOUT; a negative timeout is AWGMGR_INVALID_INPUT.
 * - Clocks: the OSR factor is 2 samples a symbol for LOWOSR_LOWFILTER and 4 for
 *   HIGHOSR_HIGHFILTER. The DAC sampling frequency (GHz) is line rate x OSR factor; the PLL clock
 *   (MHz) is the sampling frequency x 1000 / 32. calculateClockOut: PLLOUT gives the PLL clock;
 *   CLOCKSOURCEOUT gives the source's clock, fin for AWGMGR_EXTERNALSRC and the PLL clock for the
 *   internal source or an external one through the PLL; MONITOR_OVERn gives the PLL clock / n.
 *   When fout > 0 the result is halved until it is at most fout. It answers 0 for a call that
 *   fails a check. The active clockOut is that value for the active rate, OSR, clock mode and
 *   source, with setRate's inputClock as fin and setClockMode's outputClock as fout.
 * - Ranges: line rate in (0, 128] GHz; scaling level one of 55, 70, 80, 90, 100 %; inner eye
 *   0..100 %; filter amplitude 0..100 %; lane skew -100..100 ps; clocks >= 0; amplitude within
 *   getAmplitudeLimits, which are scaling level x 1 mV to scaling level x 10 mV (staged scaling).
 * - Filters: setLowFilter (7 taps) only with the low OSR staged, the high filters (60 taps, or
 *   60 taps generated as a raised cosine, RC, or root raised cosine, RRC, from the roll-off) only
 *   with the high OSR, else AWGMGR_INCOMPATIBLE_CONFIG; a tap outside -255..255 is invalid input.
 * - Board: boardID 1, HWRev "A1", FWRev from the API version; IP address, mask and gateway are
 *   the network configuration, whose factory values are the connected address (127.0.0.1 for
 *   localhost), 255.0.0.0 and 0.0.0.0; MAC and serial number are fixed. setNetworkConfiguration
 *   takes three dotted IPv4 addresses. resetFactorySettings restores the factory network, turns
 *   power saving off and puts both configurations back to their defaults (all channels off, 100 %
 *   scaling, 100 % filter amplitude, everything else zero).
 * - Calibration: a fixed calibration date, amplitude calibration valid.
 * - Temperature (deg C): 30 + 5 for each enabled active channel; in power saving mode 25.
 * - Supported features: one bit for each clock source (clockInOptions) and clock mode
 *   (clockOutOptions) this library accepts.
 */
#include <math.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#if defined(_WIN32)
#define API __declspec(dllexport)
#else
#define API __attribute__((visibility("default")))
#endif

enum { AWGMGR_SUCCESS, AWGMGR_FAILED, AWGMGR_TIMEOUT, AWGMGR_NOT_CONNECTED, AWGMGR_INVALID_INPUT,
       AWGMGR_INVALID_INSTANCE, AWGMGR_INVALID_CALIBRATION, AWGMGR_INCOMPATIBLE_CONFIG };
enum { LOWOSR_LOWFILTER, HIGHOSR_HIGHFILTER };
enum { AWGMGR_EXTERNALSRC, AWGMGR_INTERNALSRC, AWGMGR_EXTERNALTHRUPLL };
enum { AWGMGR_PLLOUT, AWGMGR_CLOCKSOURCEOUT, AWGMGR_MONITOR_OVER1, AWGMGR_MONITOR_OVER8 = 5 };
enum { AWGMGR_AWG, AWGMGR_PRBS };
enum { AWGMGR_PAM4, AWGMGR_NRZ };
enum { AWGMGR_RC, AWGMGR_RRC };

#define CHANNELS 4
#define MAXSAMPLES 33600
#define LOWTAPS 7
#define HIGHTAPS 60

typedef struct {
    short data[MAXSAMPLES];
    unsigned int dataLength;
    double DACLineRateOut;
    int OSR;
    double frequencyOut;
} WaveformData;

typedef struct {
    double DAClineRateIn;
    int OSR;
    double frequencyIn;
    int amplitude;
    double phase;
    int waveformMode;
} WaveformConfiguration;

typedef struct {
    unsigned short boardID;
    char HWRev[3];
    char FWRev[12];
    char IPAddress[16];
    char mask[16];
    char gateway[16];
    char MAC[18];
    char SN[21];
} BoardInfo;

typedef struct {
    char IPAddress[16];
    char mask[16];
    char gateway[16];
} NetworkConfiguration;

typedef struct {
    char date[20];
    char amplitudeCalStatus;
} CalibrationInfo;

typedef struct {
    unsigned short clockInOptions;
    unsigned short clockOutOptions;
} FwOptions;

typedef struct {
    int major;
    int minor;
    int revision;
} ApiVersion;

typedef struct {
    double DACSamplingFrequency;
    double DAClineRate;
    int oversampling;
    double PLLClock;
    double clockOut;
    unsigned int dataLength[CHANNELS];
    char isEnabled[CHANNELS];
    int scalingLevel[CHANNELS];
    int mode[CHANNELS];
    int modulation[CHANNELS];
    int pattern[CHANNELS];
    char isInverted[CHANNELS];
    double filterAmplitude[CHANNELS];
    double laneSkew[CHANNELS];
} ConfigurationSettings;

/* One configuration of the device: what is staged, or what is active. */
typedef struct {
    double rate;
    int osr;
    double inputClock;
    int clockSource;
    int clockMode;
    double outputClock;
    int enabled[CHANNELS];
    int scaling[CHANNELS];
    int mode[CHANNELS];
    int modulation[CHANNELS];
    int pattern[CHANNELS];
    int inverted[CHANNELS];
    double filterAmplitude[CHANNELS];
    double laneSkew[CHANNELS];
    double amplitude[CHANNELS];
    int innerEye[CHANNELS];
    int lowTaps[CHANNELS][LOWTAPS];
    int highTaps[CHANNELS][HIGHTAPS];
    WaveformData wave[CHANNELS];
} Config;

typedef struct Instance {
    int connected;
    char address[16];
    int powerSaving;
    NetworkConfiguration network;
    int pending;
    Config staged;
    Config active;
    struct Instance *next;
} Instance;

static const ApiVersion VERSION = { 1, 0, 0 };
static Instance *instances;
static pthread_mutex_t instancesLock = PTHREAD_MUTEX_INITIALIZER;

static Instance *find(void *handle)
{
    Instance *it;
    pthread_mutex_lock(&instancesLock);
    for (it = instances; it && it != handle; it = it->next)
        ;
    pthread_mutex_unlock(&instancesLock);
    return it;
}

/* The instance behind handle, if it is live and connected; else *status says why not. */
static Instance *device(void *handle, int *status)
{
    Instance *it = find(handle);
    *status = !it ? AWGMGR_INVALID_INSTANCE : !it->connected ? AWGMGR_NOT_CONNECTED : AWGMGR_SUCCESS;
    return *status == AWGMGR_SUCCESS ? it : NULL;
}

/* As device(), and channel in 1..4. */
static Instance *channelOf(void *handle, int channel, int *status)
{
    Instance *it = device(handle, status);
    if (it && (channel < 1 || channel > CHANNELS)) {
        *status = AWGMGR_INVALID_INPUT;
        return NULL;
    }
    return it;
}

/* After a setter changed the staged configuration: make it active, or leave it staged. */
static int stage(Instance *it, int applyConfig)
{
    if (applyConfig) {
        it->active = it->staged;
        it->pending = 0;
    } else {
        it->pending = 1;
    }
    return AWGMGR_SUCCESS;
}

static int osrFactor(int osr)
{
    return osr == HIGHOSR_HIGHFILTER ? 4 : 2;
}

/* Parses a dotted IPv4 address into its four octets; 0 when it is not one. */
static int parseIPv4(const char *text, int octet[4])
{
    char tail;
    int i;
    if (!text || sscanf(text, "%d.%d.%d.%d%c", &octet[0], &octet[1], &octet[2], &octet[3], &tail) != 4)
        return 0;
    for (i = 0; i < 4; i++)
        if (octet[i] < 0 || octet[i] > 255)
            return 0;
    return 1;
}

static void defaults(Config *config)
{
    int c;
    memset(config, 0, sizeof *config);
    for (c = 0; c < CHANNELS; c++) {
        config->scaling[c] = 100;
        config->filterAmplitude[c] = 100;
    }
}

static void factoryNetwork(Instance *it)
{
    snprintf(it->network.IPAddress, sizeof it->network.IPAddress, "%s", it->address);
    snprintf(it->network.mask, sizeof it->network.mask, "255.0.0.0");
    snprintf(it->network.gateway, sizeof it->network.gateway, "0.0.0.0");
}

API ApiVersion mlawgmgr_APIVersion(void)
{
    return VERSION;
}

API void *mlawgmgr_createInstance(void)
{
    Instance *it = calloc(1, sizeof *it);
    if (!it)
        return NULL;
    defaults(&it->staged);
    defaults(&it->active);
    pthread_mutex_lock(&instancesLock);
    it->next = instances;
    instances = it;
    pthread_mutex_unlock(&instancesLock);
    return it;
}

API void *mlawgmgr_destroyInstance(void *handle)
{
    Instance **link;
    pthread_mutex_lock(&instancesLock);
    for (link = &instances; *link; link = &(*link)->next) {
        if (*link == handle) {
            Instance *it = *link;
            *link = it->next;
            free(it);
            break;
        }
    }
    pthread_mutex_unlock(&instancesLock);
    return NULL;
}

API int mlawgmgr_connect(void *handle, const char *ipAddress)
{
    Instance *it = find(handle);
    int octet[4];
    if (!it)
        return AWGMGR_INVALID_INSTANCE;
    if (!ipAddress || !*ipAddress)
        return AWGMGR_INVALID_INPUT;
    if (strcasecmp(ipAddress, "localhost") == 0) {
        snprintf(it->address, sizeof it->address, "127.0.0.1");
    } else if (parseIPv4(ipAddress, octet) && octet[0] == 127) {
        snprintf(it->address, sizeof it->address, "%d.%d.%d.%d", octet[0], octet[1], octet[2], octet[3]);
    } else {
        return AWGMGR_NOT_CONNECTED;
    }
    if (!it->network.IPAddress[0])
        factoryNetwork(it);
    it->connected = 1;
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_disconnect(void *handle)
{
    int status;
    Instance *it = device(handle, &status);
    if (it)
        it->connected = 0;
    return status;
}

API int mlawgmgr_getInfo(void *handle, BoardInfo *info)
{
    int status;
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    memset(info, 0, sizeof *info);
    info->boardID = 1;
    snprintf(info->HWRev, sizeof info->HWRev, "A1");
    snprintf(info->FWRev, sizeof info->FWRev, "%d.%d.%d", VERSION.major, VERSION.minor, VERSION.revision);
    memcpy(info->IPAddress, it->network.IPAddress, sizeof info->IPAddress);
    memcpy(info->mask, it->network.mask, sizeof info->mask);
    memcpy(info->gateway, it->network.gateway, sizeof info->gateway);
    snprintf(info->MAC, sizeof info->MAC, "02:00:5E:10:00:01");
    snprintf(info->SN, sizeof info->SN, "STANDIN-0001");
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_getCalibrationInfo(void *handle, CalibrationInfo *info)
{
    int status;
    if (!device(handle, &status))
        return status;
    memset(info, 0, sizeof *info);
    snprintf(info->date, sizeof info->date, "2026-01-15");
    info->amplitudeCalStatus = 1;
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_readTemperature(void *handle, int *temperature)
{
    int status, c;
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    *temperature = 30;
    for (c = 0; c < CHANNELS; c++)
        *temperature += it->active.enabled[c] ? 5 : 0;
    if (it->powerSaving)
        *temperature = 25;
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_getSupportedFeatures(void *handle, FwOptions *options)
{
    int status;
    if (!device(handle, &status))
        return status;
    options->clockInOptions = (1 << (AWGMGR_EXTERNALTHRUPLL + 1)) - 1;
    options->clockOutOptions = (1 << (AWGMGR_MONITOR_OVER8 + 1)) - 1;
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_setPowerSavingMode(void *handle, int enable)
{
    int status;
    Instance *it = device(handle, &status);
    if (it)
        it->powerSaving = enable != 0;
    return status;
}

API int mlawgmgr_setNetworkConfiguration(void *handle, NetworkConfiguration *config)
{
    int status, octet[4];
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    if (!parseIPv4(config->IPAddress, octet) || !parseIPv4(config->mask, octet) || !parseIPv4(config->gateway, octet))
        return AWGMGR_INVALID_INPUT;
    it->network = *config;
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_resetFactorySettings(void *handle)
{
    int status;
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    factoryNetwork(it);
    it->powerSaving = 0;
    it->pending = 0;
    defaults(&it->staged);
    defaults(&it->active);
    return AWGMGR_SUCCESS;
}

static double clockOut(double rate, int osr, int mode, int source, double fin, double fout)
{
    double pll = rate * osrFactor(osr) * 1000.0 / 32.0;
    double out;
    if (mode == AWGMGR_PLLOUT)
        out = pll;
    else if (mode == AWGMGR_CLOCKSOURCEOUT)
        out = source == AWGMGR_EXTERNALSRC ? fin : pll;
    else
        out = pll / (1 << (mode - AWGMGR_MONITOR_OVER1));
    while (fout > 0 && out > fout)
        out /= 2;
    return out;
}

static int clockInputsValid(double rate, int osr, int mode, int source, double fin, double fout)
{
    return rate > 0 && rate <= 128 && (osr == LOWOSR_LOWFILTER || osr == HIGHOSR_HIGHFILTER)
        && mode >= AWGMGR_PLLOUT && mode <= AWGMGR_MONITOR_OVER8
        && source >= AWGMGR_EXTERNALSRC && source <= AWGMGR_EXTERNALTHRUPLL && fin >= 0 && fout >= 0;
}

API double mlawgmgr_calculateClockOut(void *handle, double rate, int osr, int mode, int source, double fin, double fout)
{
    int status;
    if (!device(handle, &status) || !clockInputsValid(rate, osr, mode, source, fin, fout))
        return 0;
    return clockOut(rate, osr, mode, source, fin, fout);
}

API int mlawgmgr_setClockSource(void *handle, int clockSource, int applyConfig)
{
    int status;
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    if (clockSource < AWGMGR_EXTERNALSRC || clockSource > AWGMGR_EXTERNALTHRUPLL)
        return AWGMGR_INVALID_INPUT;
    it->staged.clockSource = clockSource;
    return stage(it, applyConfig);
}

API int mlawgmgr_setClockMode(void *handle, int clockMode, int applyConfig, double outputClock)
{
    int status;
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    if (clockMode < AWGMGR_PLLOUT || clockMode > AWGMGR_MONITOR_OVER8 || outputClock < 0)
        return AWGMGR_INVALID_INPUT;
    it->staged.clockMode = clockMode;
    it->staged.outputClock = outputClock;
    return stage(it, applyConfig);
}

API int mlawgmgr_setRate(void *handle, double linerate, int oversampling, int forceUpdate, int applyConfig, double inputClock)
{
    int status;
    Instance *it = device(handle, &status);
    (void)forceUpdate; /* the stand-in always rewrites the rate */
    if (!it)
        return status;
    if (!(linerate > 0 && linerate <= 128) || (oversampling != LOWOSR_LOWFILTER && oversampling != HIGHOSR_HIGHFILTER)
        || inputClock < 0)
        return AWGMGR_INVALID_INPUT;
    it->staged.rate = linerate;
    it->staged.osr = oversampling;
    it->staged.inputClock = inputClock;
    return stage(it, applyConfig);
}

static int waitApplied(void *handle, int timeout)
{
    int status;
    Instance *it = device(handle, &status);
    if (!it)
        return status;
    if (timeout < 0)
        return AWGMGR_INVALID_INPUT;
    return it->pending ? AWGMGR_TIMEOUT : AWGMGR_SUCCESS;
}

API int mlawgmgr_waitForSetRate(void *handle, int timeout)
{
    return waitApplied(handle, timeout);
}

API int mlawgmgr_waitForConfiguration(void *handle, int timeout)
{
    return waitApplied(handle, timeout);
}

API int mlawgmgr_getActiveConfig(void *handle, ConfigurationSettings *settings)
{
    int status, c;
    Instance *it = device(handle, &status);
    Config *a;
    if (!it)
        return status;
    a = &it->active;
    memset(settings, 0, sizeof *settings);
    settings->DAClineRate = a->rate;
    settings->oversampling = a->osr;
    settings->DACSamplingFrequency = a->rate * osrFactor(a->osr);
    settings->PLLClock = settings->DACSamplingFrequency * 1000.0 / 32.0;
    settings->clockOut = clockOut(a->rate, a->osr, a->clockMode, a->clockSource, a->inputClock, a->outputClock);
    for (c = 0; c < CHANNELS; c++) {
        settings->dataLength[c] = a->mode[c] == AWGMGR_AWG ? a->wave[c].dataLength : 0;
        settings->isEnabled[c] = (char)a->enabled[c];
        settings->scalingLevel[c] = a->scaling[c];
        settings->mode[c] = a->mode[c];
        settings->modulation[c] = a->modulation[c];
        settings->pattern[c] = a->pattern[c];
        settings->isInverted[c] = (char)a->inverted[c];
        settings->filterAmplitude[c] = a->filterAmplitude[c];
        settings->laneSkew[c] = a->laneSkew[c];
    }
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_setWaveform(void *handle, int channel, const WaveformData *data, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    if (!data || data->dataLength == 0 || data->dataLength > MAXSAMPLES)
        return AWGMGR_INVALID_INPUT;
    it->staged.wave[channel - 1] = *data;
    it->staged.mode[channel - 1] = AWGMGR_AWG;
    return stage(it, applyConfig);
}

API int mlawgmgr_setPRBS(void *handle, int channel, int patternType, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    if (patternType < 0 || patternType > 11)
        return AWGMGR_INVALID_INPUT;
    it->staged.pattern[channel - 1] = patternType;
    it->staged.mode[channel - 1] = AWGMGR_PRBS;
    return stage(it, applyConfig);
}

API int mlawgmgr_setEyeMode(void *handle, int channel, int signalModulation, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    if (signalModulation != AWGMGR_PAM4 && signalModulation != AWGMGR_NRZ)
        return AWGMGR_INVALID_INPUT;
    it->staged.modulation[channel - 1] = signalModulation;
    return stage(it, applyConfig);
}

API int mlawgmgr_setTXPolarity(void *handle, int channel, int invert, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    it->staged.inverted[channel - 1] = invert != 0;
    return stage(it, applyConfig);
}

API int mlawgmgr_enableChannel(void *handle, int channel, int enable, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    it->staged.enabled[channel - 1] = enable != 0;
    return stage(it, applyConfig);
}

API int mlawgmgr_setScalingLevel(void *handle, int channel, int scalingLevel, int applyConfig)
{
    static const int levels[] = { 55, 70, 80, 90, 100 };
    int status, i;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    for (i = 0; i < 5 && levels[i] != scalingLevel; i++)
        ;
    if (i == 5)
        return AWGMGR_INVALID_INPUT;
    it->staged.scaling[channel - 1] = scalingLevel;
    return stage(it, applyConfig);
}

API int mlawgmgr_getAmplitudeLimits(void *handle, int channel, double *min, double *max)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    *min = it->staged.scaling[channel - 1] * 1.0;
    *max = it->staged.scaling[channel - 1] * 10.0;
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_setAmplitude(void *handle, int channel, double targetAmplitude, int applyConfig)
{
    int status;
    double min, max;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    mlawgmgr_getAmplitudeLimits(handle, channel, &min, &max);
    if (!(targetAmplitude >= min && targetAmplitude <= max))
        return AWGMGR_INVALID_INPUT;
    it->staged.amplitude[channel - 1] = targetAmplitude;
    return stage(it, applyConfig);
}

API int mlawgmgr_setInnerEye(void *handle, int channel, int innerEyePercentage, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    if (innerEyePercentage < 0 || innerEyePercentage > 100)
        return AWGMGR_INVALID_INPUT;
    it->staged.innerEye[channel - 1] = innerEyePercentage;
    return stage(it, applyConfig);
}

API int mlawgmgr_setLaneSkew(void *handle, int channel, double skew, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    if (!(skew >= -100 && skew <= 100))
        return AWGMGR_INVALID_INPUT;
    it->staged.laneSkew[channel - 1] = skew;
    return stage(it, applyConfig);
}

API int mlawgmgr_setFilterAmplitude(void *handle, int channel, double amplitudePercentage, int applyConfig)
{
    int status;
    Instance *it = channelOf(handle, channel, &status);
    if (!it)
        return status;
    if (!(amplitudePercentage >= 0 && amplitudePercentage <= 100))
        return AWGMGR_INVALID_INPUT;
    it->staged.filterAmplitude[channel - 1] = amplitudePercentage;
    return stage(it, applyConfig);
}

/* Shared checks of the filter setters: channel, the OSR the filter needs, and the taps' range. */
static Instance *filterOf(void *handle, int channel, int osr, const int *taps, int count, int *status)
{
    int i;
    Instance *it = channelOf(handle, channel, status);
    if (!it)
        return NULL;
    if (it->staged.osr != osr)
        *status = AWGMGR_INCOMPATIBLE_CONFIG;
    for (i = 0; taps && i < count && *status == AWGMGR_SUCCESS; i++)
        if (taps[i] < -255 || taps[i] > 255)
            *status = AWGMGR_INVALID_INPUT;
    return *status == AWGMGR_SUCCESS ? it : NULL;
}

API int mlawgmgr_setLowFilter(void *handle, int channel, const int *taps, int applyConfig)
{
    int status;
    Instance *it = filterOf(handle, channel, LOWOSR_LOWFILTER, taps, LOWTAPS, &status);
    if (!it)
        return status;
    memcpy(it->staged.lowTaps[channel - 1], taps, sizeof it->staged.lowTaps[0]);
    return stage(it, applyConfig);
}

API int mlawgmgr_setHighFilter_UserDefined(void *handle, int channel, const int *taps, int applyConfig)
{
    int status;
    Instance *it = filterOf(handle, channel, HIGHOSR_HIGHFILTER, taps, HIGHTAPS, &status);
    if (!it)
        return status;
    memcpy(it->staged.highTaps[channel - 1], taps, sizeof it->staged.highTaps[0]);
    return stage(it, applyConfig);
}

/* Raised cosine (RC) or root raised cosine (RRC) impulse response at t symbols, roll-off b. */
static double pulse(int shaping, double b, double t)
{
    const double pi = acos(-1.0);
    if (shaping == AWGMGR_RC) {
        double d = 1 - 4 * b * b * t * t;
        double sinc = t == 0 ? 1 : sin(pi * t) / (pi * t);
        return fabs(d) < 1e-9 ? pi / 4 * sinc : sinc * cos(pi * b * t) / d;
    }
    if (t == 0)
        return 1 - b + 4 * b / pi;
    if (fabs(fabs(4 * b * t) - 1) < 1e-9)
        return b / sqrt(2) * ((1 + 2 / pi) * sin(pi / (4 * b)) + (1 - 2 / pi) * cos(pi / (4 * b)));
    return (sin(pi * t * (1 - b)) + 4 * b * t * cos(pi * t * (1 + b))) / (pi * t * (1 - 16 * b * b * t * t));
}

API int mlawgmgr_setHighFilter_AutoGenerated(void *handle, int channel, int rolloff, int pulseShaping, int applyConfig)
{
    int status, i;
    double peak;
    Instance *it = filterOf(handle, channel, HIGHOSR_HIGHFILTER, NULL, 0, &status);
    if (!it)
        return status;
    if (rolloff < 1 || rolloff > 5 || (pulseShaping != AWGMGR_RC && pulseShaping != AWGMGR_RRC))
        return AWGMGR_INVALID_INPUT;
    /* 60 taps at the high OSR's 4 samples a symbol, centred between taps 29 and 30. */
    peak = pulse(pulseShaping, rolloff / 10.0, 0.5 / 4);
    for (i = 0; i < HIGHTAPS; i++)
        it->staged.highTaps[channel - 1][i] = (int)lround(127 * pulse(pulseShaping, rolloff / 10.0, (i - 29.5) / 4) / peak);
    return stage(it, applyConfig);
}
