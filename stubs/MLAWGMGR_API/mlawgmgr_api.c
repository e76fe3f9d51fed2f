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
 *
 * Waveforms.
 * - A generator checks its instance, then the configuration: line rate in (0, 128] GHz,
 *   frequency > 0 GHz, OSR and waveform mode known, amplitude 1..127 (the DAC's full scale is
 *   +-127); then its own parameters. A failed check answers AWGMGR_INVALID_INPUT and writes a
 *   zeroed WaveformData.
 * - The DAC runs at line rate x OSR factor samples a ns. A waveform holds one cycle of
 *   N = round(line rate x OSR factor / frequency) samples, 2..33600. AWGMGR_FIXED_FREQUENCY keeps
 *   the frequency and reports the line rate N samples of it need; AWGMGR_FIXED_LINERATE keeps the
 *   line rate and reports the frequency N samples give. The phase (degrees) shifts the cycle.
 * - Shapes over one cycle, t in [0, 1): sine, halfSine sin(pi t), haverSine (1 - cos)/2,
 *   triangle, square (high for the duty cycle %), stairs (stepCount >= 2 levels from -1 to 1),
 *   trapezoid (delay, rise, hold and fall % of the cycle, adding up to at most 100), gaussian and
 *   lorentz (full width at half maximum, % of the cycle, centred), sinc (zeroCrossing >= 1 zeros
 *   each side, centred), logarithmic log10(1 + 9t), exponentialRise 1 - exp(-t T / timeConstant)
 *   and exponentialFall exp(-t T / timeConstant) (T the period, timeConstant > 0 ns),
 *   dampedOscillation sin(pi zeroCrossing t) exp(-dampFactor t), distortedSine (a third harmonic
 *   of distortion % added, scaled back to full amplitude), surgePulse
 *   exp(-fall t) - exp(-rise t) (rise > fall > 0, a cycle's rates) with its peak at surge %,
 *   linearChirp and exponentialChirp (from fStart to fEnd GHz over the cycle, both above 0 and at
 *   most half the sampling rate), multiTone (numberOfTones >= 1 tones one frequency apart from
 *   the multiple of the frequency nearest fStart, the top one at most half the sampling rate;
 *   phases random, Newman pi k^2 / n, Schroeder pi k (k + 1) / n or fixed, plus initialPhase
 *   degrees; scaled back to full amplitude).
 * - customData: the points of one cycle, each in -1..1, at full scale; 2..33600 of them; the line
 *   rate is kept.
 * - Bit patterns: a symbol lasts the OSR factor in samples. PRBS runs the pattern's maximal-length
 *   Fibonacci LFSR (x^7+x^6+1, x^9+x^5+1, x^11+x^9+1, x^15+x^14+1, x^20+x^3+1, x^23+x^18+1,
 *   x^29+x^27+1, x^31+x^28+1, x^35+x^33+1, x^39+x^35+1, x^41+x^38+1, x^47+x^42+1) from all ones,
 *   for one period of 2^n - 1 symbols or as many as fit. NRZ maps bit 0 to -A and 1 to A; PAM4
 *   takes two bits a symbol, most significant first, Gray-decoded when asked, to -A, -A/3, A/3,
 *   A. serialData is NRZ of the bits given (each 0 or 1). Line rate and frequency follow the
 *   waveform mode as for waveforms, one cycle being the whole record.
 * - PRBSAdvanced: the PRBS, then each enabled option in turn: the 15 equalizer taps as a
 *   symbol-spaced FIR centred on tap 8, divided by their sum (by the sum of their sizes when
 *   that is 0; all taps 0 is invalid input); random (RJStdDev ps rms, one draw a
 *   symbol) and sinusoidal jitter (SJ pp ps, SJFreqMult cycles a record) moving each sample in
 *   time; the Gaussian filter when filterBandwidth > 0 (its -3 dB bandwidth in GHz); sine noise
 *   (sineNoiseAmplitude % of A, sineNoiseFreqMult cycles a record); random noise (RNStdDev % of A
 *   rms). Draws come from a fixed-seed generator, so the same input gives the same samples.
 * - forward: an in-place discrete Fourier transform, X[k] = sum x[n] exp(-2 pi i k n / N).
 * - exportData writes a text file: a line "MLAWGMGR_WAVEFORM 4", then for each channel a line
 *   "channel dataLength DACLineRateOut OSR frequencyOut" and a line of its samples. importData
 *   reads the first channel of such a file that holds samples. A file that can't be opened or
 *   read is AWGMGR_FAILED; one with no samples is AWGMGR_INVALID_INPUT.
 * - readADCData: x the sample times in ns at the active sampling rate; y, four rows of
 *   nbSamples, each channel's active output repeated: its waveform, or its pattern at its
 *   modulation and full scale, times its scaling level and -1 when inverted; 0 when disabled.
 *   No rate set yet is AWGMGR_INCOMPATIBLE_CONFIG.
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
#define PATTERNS 12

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
static const double PI = 3.14159265358979323846;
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

/* The PLL clock (MHz) at a line rate and OSR. */
static double pllClock(double rate, int osr)
{
    return rate * osrFactor(osr) * 1000.0 / 32.0;
}

static double clockOut(double rate, int osr, int mode, int source, double fin, double fout)
{
    double pll = pllClock(rate, osr);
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
    settings->PLLClock = pllClock(a->rate, a->osr);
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
    if (patternType < 0 || patternType >= PATTERNS)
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
    if (shaping == AWGMGR_RC) {
        double d = 1 - 4 * b * b * t * t;
        double sinc = t == 0 ? 1 : sin(PI * t) / (PI * t);
        return fabs(d) < 1e-9 ? PI / 4 * sinc : sinc * cos(PI * b * t) / d;
    }
    if (t == 0)
        return 1 - b + 4 * b / PI;
    if (fabs(fabs(4 * b * t) - 1) < 1e-9)
        return b / sqrt(2) * ((1 + 2 / PI) * sin(PI / (4 * b)) + (1 - 2 / PI) * cos(PI / (4 * b)));
    return (sin(PI * t * (1 - b)) + 4 * b * t * cos(PI * t * (1 + b))) / (PI * t * (1 - 16 * b * b * t * t));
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

#define FULLSCALE 127

typedef struct {
    double re;
    double im;
} Complex;

typedef struct {
    char useTaps;
    int taps[15];
    char addRN;
    double RNStdDev;
    char addRJ;
    double RJStdDev;
    char addSJ1;
    char addSJ2;
    double SJ1pp;
    double SJ2pp;
    int SJ1FreqMult;
    int SJ2FreqMult;
    int filtertype;
    double filterBandwidth;
    char addSineNoise;
    double sineNoiseAmplitude;
    int sineNoiseFreqMult;
    char addChannelEmulation;
    char sparamFilePath[255];
    int portOrder;
} PRBSAdvSettings;

typedef double (*Shape)(double t, double period, const double *p);

static const int prbsOrder[PATTERNS] = { 7, 9, 11, 15, 20, 23, 29, 31, 35, 39, 41, 47 };
static const int prbsTap[PATTERNS] = { 6, 5, 9, 14, 3, 18, 27, 28, 33, 35, 38, 42 };

static int configValid(const WaveformConfiguration *c)
{
    return c->DAClineRateIn > 0 && c->DAClineRateIn <= 128 && c->frequencyIn > 0
        && (c->OSR == LOWOSR_LOWFILTER || c->OSR == HIGHOSR_HIGHFILTER)
        && (c->waveformMode == 0 || c->waveformMode == 1) && c->amplitude >= 1 && c->amplitude <= FULLSCALE;
}

/* The common start of a generator: instance and configuration checks, a zeroed result. */
static int begin(void *handle, const WaveformConfiguration *config, WaveformData *data, int paramsValid)
{
    int status;
    if (!data)
        return AWGMGR_INVALID_INPUT;
    memset(data, 0, sizeof *data);
    if (!device(handle, &status))
        return status;
    return configValid(config) && paramsValid ? AWGMGR_SUCCESS : AWGMGR_INVALID_INPUT;
}

/* Line rate and frequency of a record of n samples, as the waveform mode has them. */
static int finish(const WaveformConfiguration *config, int n, WaveformData *data)
{
    int f = osrFactor(config->OSR);
    if (n < 2 || n > MAXSAMPLES)
        return AWGMGR_INVALID_INPUT;
    data->dataLength = (unsigned int)n;
    data->OSR = config->OSR;
    if (config->waveformMode == 0) {
        data->frequencyOut = config->frequencyIn;
        data->DACLineRateOut = config->frequencyIn * n / f;
    } else {
        data->DACLineRateOut = config->DAClineRateIn;
        data->frequencyOut = config->DAClineRateIn * f / n;
    }
    return data->DACLineRateOut <= 128 ? AWGMGR_SUCCESS : AWGMGR_INVALID_INPUT;
}

static short clampSample(double v)
{
    return (short)lround(v > FULLSCALE ? FULLSCALE : v < -FULLSCALE ? -FULLSCALE : v);
}

/* Fills one cycle of shape; highest is the top frequency it holds (GHz), checked against
   half the sampling rate; normalize scales the cycle back to full amplitude. */
static int generate(void *handle, WaveformConfiguration config, WaveformData *data, int paramsValid,
                    Shape shape, const double *p, double highest, int normalize)
{
    int status = begin(handle, &config, data, paramsValid);
    int n, i;
    double period, peak = 0, *v = NULL;
    if (status != AWGMGR_SUCCESS)
        return status;
    n = (int)lround(config.DAClineRateIn * osrFactor(config.OSR) / config.frequencyIn);
    status = finish(&config, n, data);
    if (status == AWGMGR_SUCCESS && highest > data->DACLineRateOut * osrFactor(config.OSR) / 2)
        status = AWGMGR_INVALID_INPUT;
    if (status == AWGMGR_SUCCESS && !(v = malloc(sizeof *v * (size_t)n)))
        status = AWGMGR_FAILED;
    if (status != AWGMGR_SUCCESS) {
        memset(data, 0, sizeof *data);
        return status;
    }
    period = 1 / data->frequencyOut;
    for (i = 0; i < n; i++) {
        double t = (double)i / n + config.phase / 360;
        v[i] = shape(t - floor(t), period, p);
        peak = fmax(peak, fabs(v[i]));
    }
    for (i = 0; i < n; i++)
        data->data[i] = clampSample(config.amplitude * (normalize && peak > 0 ? v[i] / peak : v[i]));
    free(v);
    return AWGMGR_SUCCESS;
}

static double sineShape(double t, double T, const double *p) { (void)T; (void)p; return sin(2 * PI * t); }
static double halfSineShape(double t, double T, const double *p) { (void)T; (void)p; return sin(PI * t); }
static double haverSineShape(double t, double T, const double *p) { (void)T; (void)p; return (1 - cos(2 * PI * t)) / 2; }
static double logarithmicShape(double t, double T, const double *p) { (void)T; (void)p; return log10(1 + 9 * t); }

static double triangleShape(double t, double T, const double *p)
{
    (void)T; (void)p;
    return t < 0.25 ? 4 * t : t < 0.75 ? 2 - 4 * t : 4 * t - 4;
}

static double squareShape(double t, double T, const double *p) { (void)T; return t * 100 < p[0] ? 1 : -1; }
static double stairsShape(double t, double T, const double *p) { (void)T; return 2 * floor(t * p[0]) / (p[0] - 1) - 1; }

static double trapezoidShape(double t, double T, const double *p)
{
    double u = t * 100, delay = p[0], hold = p[1], rise = p[2], fall = p[3];
    (void)T;
    if (u < delay)
        return 0;
    if (u < delay + rise)
        return (u - delay) / rise;
    if (u < delay + rise + hold)
        return 1;
    if (u < delay + rise + hold + fall)
        return 1 - (u - delay - rise - hold) / fall;
    return 0;
}

static double gaussianShape(double t, double T, const double *p)
{
    double x = (t - 0.5) / (p[0] / 100);
    (void)T;
    return exp(-4 * log(2.0) * x * x);
}

static double lorentzShape(double t, double T, const double *p)
{
    double x = 2 * (t - 0.5) / (p[0] / 100);
    (void)T;
    return 1 / (1 + x * x);
}

static double sincShape(double t, double T, const double *p)
{
    double u = (2 * t - 1) * p[0];
    (void)T;
    return u == 0 ? 1 : sin(PI * u) / (PI * u);
}

static double exponentialRiseShape(double t, double T, const double *p) { return 1 - exp(-t * T / p[0]); }
static double exponentialFallShape(double t, double T, const double *p) { return exp(-t * T / p[0]); }
static double dampedShape(double t, double T, const double *p) { (void)T; return sin(PI * p[0] * t) * exp(-p[1] * t); }
static double distortedShape(double t, double T, const double *p) { (void)T; return sin(2 * PI * t) + p[0] / 100 * sin(6 * PI * t); }

static double surgeShape(double t, double T, const double *p)
{
    double rise = p[0], fall = p[1], top = log(rise / fall) / (rise - fall);
    (void)T;
    return (exp(-fall * t) - exp(-rise * t)) / (exp(-fall * top) - exp(-rise * top)) * p[2] / 100;
}

static double linearChirpShape(double t, double T, const double *p)
{
    double tau = t * T;
    return sin(2 * PI * (p[0] * tau + (p[1] - p[0]) * tau * tau / (2 * T)));
}

static double exponentialChirpShape(double t, double T, const double *p)
{
    double k = p[1] / p[0];
    return sin(2 * PI * p[0] * T * (k == 1 ? t : (pow(k, t) - 1) / log(k)));
}

/* p: number of tones, first tone's cycles a record, phase distribution, initial phase. */
static double multiToneShape(double t, double T, const double *p)
{
    int n = (int)p[0], k, dist = (int)p[2];
    double sum = 0;
    (void)T;
    for (k = 0; k < n; k++) {
        double phase = p[3] * PI / 180;
        if (dist == 0)
            phase += 2 * PI * fmod(sin(k * 12.9898 + 1) * 43758.5453, 1.0);
        else if (dist == 1)
            phase += PI * k * k / n;
        else if (dist == 2)
            phase += PI * k * (k + 1) / n;
        sum += sin(2 * PI * (p[1] + k) * t + phase);
    }
    return sum;
}

API int mlawgmgr_sine(void *h, WaveformConfiguration c, WaveformData *d) { return generate(h, c, d, 1, sineShape, NULL, 0, 0); }
API int mlawgmgr_halfSine(void *h, WaveformConfiguration c, WaveformData *d) { return generate(h, c, d, 1, halfSineShape, NULL, 0, 0); }
API int mlawgmgr_haverSine(void *h, WaveformConfiguration c, WaveformData *d) { return generate(h, c, d, 1, haverSineShape, NULL, 0, 0); }
API int mlawgmgr_triangle(void *h, WaveformConfiguration c, WaveformData *d) { return generate(h, c, d, 1, triangleShape, NULL, 0, 0); }
API int mlawgmgr_logarithmic(void *h, WaveformConfiguration c, WaveformData *d) { return generate(h, c, d, 1, logarithmicShape, NULL, 0, 0); }

API int mlawgmgr_square(void *h, WaveformConfiguration c, double dutyCyclePercentage, WaveformData *d)
{
    return generate(h, c, d, dutyCyclePercentage > 0 && dutyCyclePercentage < 100, squareShape, &dutyCyclePercentage, 0, 0);
}

API int mlawgmgr_stairs(void *h, WaveformConfiguration c, int stepCount, WaveformData *d)
{
    double p = stepCount;
    return generate(h, c, d, stepCount >= 2, stairsShape, &p, 0, 0);
}

API int mlawgmgr_trapezoid(void *h, WaveformConfiguration c, double delay, double hold, double rise, double fall, WaveformData *d)
{
    double p[4] = { delay, hold, rise, fall };
    int valid = delay >= 0 && hold >= 0 && rise >= 0 && fall >= 0 && delay + hold + rise + fall <= 100;
    return generate(h, c, d, valid, trapezoidShape, p, 0, 0);
}

API int mlawgmgr_gaussian(void *h, WaveformConfiguration c, double fullWidthPercentage, WaveformData *d)
{
    return generate(h, c, d, fullWidthPercentage > 0 && fullWidthPercentage <= 100, gaussianShape, &fullWidthPercentage, 0, 0);
}

API int mlawgmgr_lorentz(void *h, WaveformConfiguration c, double fullWidthPercentage, WaveformData *d)
{
    return generate(h, c, d, fullWidthPercentage > 0 && fullWidthPercentage <= 100, lorentzShape, &fullWidthPercentage, 0, 0);
}

API int mlawgmgr_sinc(void *h, WaveformConfiguration c, int zeroCrossing, WaveformData *d)
{
    double p = zeroCrossing;
    return generate(h, c, d, zeroCrossing >= 1, sincShape, &p, 0, 0);
}

API int mlawgmgr_exponentialRise(void *h, WaveformConfiguration c, double timeConstant, WaveformData *d)
{
    return generate(h, c, d, timeConstant > 0, exponentialRiseShape, &timeConstant, 0, 0);
}

API int mlawgmgr_exponentialFall(void *h, WaveformConfiguration c, double timeConstant, WaveformData *d)
{
    return generate(h, c, d, timeConstant > 0, exponentialFallShape, &timeConstant, 0, 0);
}

API int mlawgmgr_dampedOscillation(void *h, WaveformConfiguration c, int zeroCrossing, double dampFactor, WaveformData *d)
{
    double p[2] = { zeroCrossing, dampFactor };
    return generate(h, c, d, zeroCrossing >= 1 && dampFactor >= 0, dampedShape, p, 0, 0);
}

API int mlawgmgr_distortedSine(void *h, WaveformConfiguration c, double distortionFactorPercentage, WaveformData *d)
{
    int valid = distortionFactorPercentage >= 0 && distortionFactorPercentage <= 100;
    return generate(h, c, d, valid, distortedShape, &distortionFactorPercentage, 0, 1);
}

API int mlawgmgr_surgePulse(void *h, WaveformConfiguration c, double riseFactor, double fallFactor, double surgeFactorPercentage, WaveformData *d)
{
    double p[3] = { riseFactor, fallFactor, surgeFactorPercentage };
    int valid = riseFactor > fallFactor && fallFactor > 0 && surgeFactorPercentage > 0 && surgeFactorPercentage <= 100;
    return generate(h, c, d, valid, surgeShape, p, 0, 0);
}

API int mlawgmgr_linearChirp(void *h, WaveformConfiguration c, double fStart, double fEnd, WaveformData *d)
{
    double p[2] = { fStart, fEnd };
    return generate(h, c, d, fStart > 0 && fEnd > 0, linearChirpShape, p, fmax(fStart, fEnd), 0);
}

API int mlawgmgr_exponentialChirp(void *h, WaveformConfiguration c, double fStart, double fEnd, WaveformData *d)
{
    double p[2] = { fStart, fEnd };
    return generate(h, c, d, fStart > 0 && fEnd > 0, exponentialChirpShape, p, fmax(fStart, fEnd), 0);
}

API int mlawgmgr_multiTone(void *h, WaveformConfiguration c, int numberOfTones, double fStart, int phaseDist, double initialPhase, WaveformData *d)
{
    double first = c.frequencyIn > 0 ? fmax(1, (double)lround(fStart / c.frequencyIn)) : 1;
    double p[4] = { numberOfTones, first, phaseDist, initialPhase };
    int valid = numberOfTones >= 1 && fStart > 0 && phaseDist >= 0 && phaseDist <= 3;
    return generate(h, c, d, valid, multiToneShape, p, (first + numberOfTones - 1) * c.frequencyIn, 1);
}

API int mlawgmgr_customData(void *handle, double DAClineRate, int OSR, const double *dataPoints, int dataSize, WaveformData *data)
{
    WaveformConfiguration config = { DAClineRate, OSR, 1, FULLSCALE, 0, 1 };
    int status = begin(handle, &config, data, dataPoints != NULL);
    int i;
    if (status == AWGMGR_SUCCESS)
        status = finish(&config, dataSize, data);
    for (i = 0; status == AWGMGR_SUCCESS && i < dataSize; i++) {
        if (!(dataPoints[i] >= -1 && dataPoints[i] <= 1))
            status = AWGMGR_INVALID_INPUT;
        else
            data->data[i] = clampSample(FULLSCALE * dataPoints[i]);
    }
    if (status != AWGMGR_SUCCESS)
        memset(data, 0, sizeof *data);
    return status;
}

/* One record of a PRBS pattern into out: samples per symbol f, level a; answers its length. */
static int patternSamples(int pattern, int modulation, int grayCoded, int f, double a, short *out)
{
    int order = prbsOrder[pattern], tap = prbsTap[pattern], i, j;
    unsigned long long state = (1ULL << order) - 1;
    unsigned long long length = state;
    int symbols = (int)(length < (unsigned long long)(MAXSAMPLES / f) ? length : (unsigned long long)(MAXSAMPLES / f));
    for (i = 0; i < symbols; i++) {
        int level = 0, bits = modulation == AWGMGR_PAM4 ? 2 : 1;
        for (j = 0; j < bits; j++) {
            int bit = (int)(((state >> (order - 1)) ^ (state >> (tap - 1))) & 1);
            state = ((state << 1) | (unsigned long long)bit) & length;
            level = level << 1 | bit;
        }
        if (bits == 2 && grayCoded)
            level ^= level >> 1;
        for (j = 0; j < f; j++)
            out[i * f + j] = clampSample(bits == 2 ? a * (2 * level - 3) / 3 : level ? a : -a);
    }
    return symbols * f;
}

/* The PRBS generator's checks and record; advanced adds its options afterwards. */
static int prbs(void *handle, WaveformConfiguration config, int mode, int patternType, int isGrayCoded, WaveformData *data)
{
    int valid = (mode == AWGMGR_PAM4 || mode == AWGMGR_NRZ) && patternType >= 0 && patternType < PATTERNS;
    int status = begin(handle, &config, data, valid);
    if (status == AWGMGR_SUCCESS) {
        int n = patternSamples(patternType, mode, isGrayCoded, osrFactor(config.OSR), config.amplitude, data->data);
        status = finish(&config, n, data);
    }
    if (status != AWGMGR_SUCCESS)
        memset(data, 0, sizeof *data);
    return status;
}

API int mlawgmgr_PRBS(void *handle, WaveformConfiguration config, int mode, int patternType, int isGrayCoded, WaveformData *data)
{
    return prbs(handle, config, mode, patternType, isGrayCoded, data);
}

API int mlawgmgr_serialData(void *handle, WaveformConfiguration config, const int *binaryData, int size, WaveformData *data)
{
    int f = osrFactor(config.OSR), i, j;
    int status = begin(handle, &config, data, binaryData != NULL && size >= 1 && size <= MAXSAMPLES / f);
    for (i = 0; status == AWGMGR_SUCCESS && i < size; i++) {
        if (binaryData[i] != 0 && binaryData[i] != 1)
            status = AWGMGR_INVALID_INPUT;
        for (j = 0; j < f; j++)
            data->data[i * f + j] = (short)(binaryData[i] ? config.amplitude : -config.amplitude);
    }
    if (status == AWGMGR_SUCCESS)
        status = finish(&config, size * f, data);
    if (status != AWGMGR_SUCCESS)
        memset(data, 0, sizeof *data);
    return status;
}

/* A standard normal draw from the generator state *seed. */
static double gaussianDraw(unsigned long long *seed)
{
    double u1, u2;
    *seed = *seed * 6364136223846793005ULL + 1442695040888963407ULL;
    u1 = ((*seed >> 11) + 1.0) / 9007199254740993.0;
    *seed = *seed * 6364136223846793005ULL + 1442695040888963407ULL;
    u2 = (*seed >> 11) / 9007199254740992.0;
    return sqrt(-2 * log(u1)) * cos(2 * PI * u2);
}

/* v at a fractional sample position, the record taken as periodic. */
static double at(const double *v, int n, double x)
{
    double base = floor(x), w = x - base;
    int i = (int)(((long long)base % n + n) % n);
    return v[i] * (1 - w) + v[(i + 1) % n] * w;
}

API int mlawgmgr_PRBSAdvanced(void *handle, WaveformConfiguration config, int mode, int patternType, int isGrayCoded,
                              PRBSAdvSettings s, WaveformData *data)
{
    int status = prbs(handle, config, mode, patternType, isGrayCoded, data);
    int n, f = osrFactor(config.OSR), i, k, sum = 0, absSum = 0;
    double psPerSample, a = config.amplitude, jitter = 0, *v, *w;
    unsigned long long seed = 0x853c49e6748fea9bULL;
    if (status != AWGMGR_SUCCESS)
        return status;
    for (k = 0; k < 15; k++) {
        sum += s.taps[k];
        absSum += abs(s.taps[k]);
    }
    if ((s.useTaps && absSum == 0) || s.filtertype != 0 || s.filterBandwidth < 0 || (s.addRN && s.RNStdDev < 0)
        || (s.addRJ && s.RJStdDev < 0) || (s.addSineNoise && s.sineNoiseAmplitude < 0)) {
        memset(data, 0, sizeof *data);
        return AWGMGR_INVALID_INPUT;
    }
    n = (int)data->dataLength;
    psPerSample = 1000 / (data->DACLineRateOut * f);
    v = malloc(sizeof *v * (size_t)n);
    w = malloc(sizeof *w * (size_t)n);
    if (!v || !w) {
        free(v);
        free(w);
        memset(data, 0, sizeof *data);
        return AWGMGR_FAILED;
    }
    for (i = 0; i < n; i++)
        v[i] = data->data[i];
    if (s.useTaps) {
        for (i = 0; i < n; i++)
            for (w[i] = 0, k = 0; k < 15; k++)
                w[i] += s.taps[k] * v[((i + (k - 7) * f) % n + n) % n] / (sum ? sum : absSum);
        memcpy(v, w, sizeof(double) * n);
    }
    if (s.addRJ || s.addSJ1 || s.addSJ2) {
        for (i = 0; i < n; i++) {
            double shift = 0;
            if (s.addRJ && i % f == 0)
                jitter = gaussianDraw(&seed) * s.RJStdDev;
            shift += s.addRJ ? jitter : 0;
            shift += s.addSJ1 ? s.SJ1pp / 2 * sin(2 * PI * s.SJ1FreqMult * i / n) : 0;
            shift += s.addSJ2 ? s.SJ2pp / 2 * sin(2 * PI * s.SJ2FreqMult * i / n) : 0;
            w[i] = at(v, n, i - shift / psPerSample);
        }
        memcpy(v, w, sizeof(double) * n);
    }
    if (s.filterBandwidth > 0) {
        double sigma = sqrt(log(2.0)) / (2 * PI * s.filterBandwidth) * data->DACLineRateOut * f;
        int half = (int)ceil(3 * sigma);
        for (i = 0; i < n; i++) {
            double total = 0, weight = 0;
            for (k = -half; k <= half; k++) {
                double g = exp(-k * k / (2 * sigma * sigma));
                total += g * v[((i + k) % n + n) % n];
                weight += g;
            }
            w[i] = total / weight;
        }
        memcpy(v, w, sizeof(double) * n);
    }
    for (i = 0; i < n; i++) {
        if (s.addSineNoise)
            v[i] += s.sineNoiseAmplitude / 100 * a * sin(2 * PI * s.sineNoiseFreqMult * i / n);
        if (s.addRN)
            v[i] += s.RNStdDev / 100 * a * gaussianDraw(&seed);
        data->data[i] = clampSample(v[i]);
    }
    free(v);
    free(w);
    return AWGMGR_SUCCESS;
}

API int mlawgmgr_forward(Complex *data, int size)
{
    Complex *in, *twiddle;
    int k, j, status;
    if (!data || size < 1)
        return AWGMGR_INVALID_INPUT;
    in = malloc(sizeof *in * (size_t)size);
    twiddle = malloc(sizeof *twiddle * (size_t)size);
    if (in && twiddle) {
        memcpy(in, data, sizeof *in * (size_t)size);
        for (k = 0; k < size; k++) {
            twiddle[k].re = cos(2 * PI * k / size);
            twiddle[k].im = -sin(2 * PI * k / size);
        }
        for (k = 0; k < size; k++) {
            double re = 0, im = 0;
            for (j = 0; j < size; j++) {
                const Complex *w = &twiddle[(long long)k * j % size];
                re += in[j].re * w->re - in[j].im * w->im;
                im += in[j].re * w->im + in[j].im * w->re;
            }
            data[k].re = re;
            data[k].im = im;
        }
    }
    status = in && twiddle ? AWGMGR_SUCCESS : AWGMGR_FAILED;
    free(in);
    free(twiddle);
    return status;
}

API int mlawgmgr_exportData(void *handle, const char *filePath, const WaveformData *data)
{
    int status, c;
    unsigned int i;
    FILE *file;
    if (!device(handle, &status))
        return status;
    if (!filePath || !*filePath || !data)
        return AWGMGR_INVALID_INPUT;
    for (c = 0; c < CHANNELS; c++)
        if (data[c].dataLength > MAXSAMPLES)
            return AWGMGR_INVALID_INPUT;
    if (!(file = fopen(filePath, "w")))
        return AWGMGR_FAILED;
    fprintf(file, "MLAWGMGR_WAVEFORM %d\n", CHANNELS);
    for (c = 0; c < CHANNELS; c++) {
        fprintf(file, "%d %u %.17g %d %.17g\n", c + 1, data[c].dataLength, data[c].DACLineRateOut, data[c].OSR, data[c].frequencyOut);
        for (i = 0; i < data[c].dataLength; i++)
            fprintf(file, i ? " %d" : "%d", data[c].data[i]);
        fprintf(file, "\n");
    }
    return fclose(file) == 0 ? AWGMGR_SUCCESS : AWGMGR_FAILED;
}

API int mlawgmgr_importData(void *handle, const char *filePath, WaveformData *data)
{
    int status, c, channels, channel, sample;
    unsigned int i;
    FILE *file;
    if (!data)
        return AWGMGR_INVALID_INPUT;
    memset(data, 0, sizeof *data);
    if (!device(handle, &status))
        return status;
    if (!filePath || !*filePath)
        return AWGMGR_INVALID_INPUT;
    if (!(file = fopen(filePath, "r")))
        return AWGMGR_FAILED;
    status = fscanf(file, "MLAWGMGR_WAVEFORM %d", &channels) == 1 ? AWGMGR_INVALID_INPUT : AWGMGR_FAILED;
    for (c = 0; status == AWGMGR_INVALID_INPUT && c < channels; c++) {
        if (fscanf(file, "%d %u %lf %d %lf", &channel, &data->dataLength, &data->DACLineRateOut, &data->OSR, &data->frequencyOut) != 5
            || data->dataLength > MAXSAMPLES)
            status = AWGMGR_FAILED;
        for (i = 0; status == AWGMGR_INVALID_INPUT && i < data->dataLength; i++) {
            if (fscanf(file, "%d", &sample) != 1)
                status = AWGMGR_FAILED;
            data->data[i] = (short)sample;
        }
        if (status == AWGMGR_INVALID_INPUT && data->dataLength > 0)
            status = AWGMGR_SUCCESS;
    }
    fclose(file);
    if (status != AWGMGR_SUCCESS)
        memset(data, 0, sizeof *data);
    return status;
}

API int mlawgmgr_readADCData(void *handle, int nbSamples, double *xValues, double *yValues)
{
    short pattern[MAXSAMPLES];
    int status, c, i, length;
    Instance *it = device(handle, &status);
    Config *a;
    if (!it)
        return status;
    if (nbSamples < 1 || !xValues || !yValues)
        return AWGMGR_INVALID_INPUT;
    a = &it->active;
    if (a->rate <= 0)
        return AWGMGR_INCOMPATIBLE_CONFIG;
    for (i = 0; i < nbSamples; i++)
        xValues[i] = i / (a->rate * osrFactor(a->osr));
    for (c = 0; c < CHANNELS; c++) {
        const short *samples = a->wave[c].data;
        double gain = a->scaling[c] / 100.0 * (a->inverted[c] ? -1 : 1);
        length = (int)a->wave[c].dataLength;
        if (a->mode[c] == AWGMGR_PRBS) {
            length = patternSamples(a->pattern[c], a->modulation[c], 0, osrFactor(a->osr), FULLSCALE, pattern);
            samples = pattern;
        }
        for (i = 0; i < nbSamples; i++)
            yValues[(size_t)c * nbSamples + i] = a->enabled[c] && length > 0 ? samples[i % length] * gain : 0;
    }
    return AWGMGR_SUCCESS;
}
