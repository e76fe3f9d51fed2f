/*
 * Wraps a native waveform and device-control library for .NET. It declares the library's cdecl
 * entry points as static extern methods and exposes them through instance methods that share one
 * native handle, which is created in the constructor and passed first to each native call that
 * takes an instance. Setter, query and wait methods pass their arguments through unchanged and
 * return the native status code. Each waveform generator follows the same steps: allocate an
 * unmanaged block the size of WaveformData, let the native call fill it, copy it into the caller's
 * ref struct, then free the block. The wrapper enforces no call order, and only the static Forward
 * runs without the handle and the lock.
 */
using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace ML_AWG_Manager
{
    /// <summary>
    /// Wraps one native manager instance, created in the constructor. Every instance method takes
    /// _lockObj before calling into the native library, so calls on the same object run one at a
    /// time.
    /// </summary>
    public class EVNOVO_Manager
    {
        //The following 3 lines need to be set for all your projects with references to the MLAWGMGR_API library
        private const string DLLPATH = "MLAWGMGR_API.dll";
        /// <summary>
        /// Native handle returned by the create call in the constructor. Each instance method
        /// passes it as the first argument, so every call on this object acts on the same native
        /// instance.
        /// </summary>
        private IntPtr inst;
        /// <summary>
        /// Holds a copy of the last struct that passed through GetInfo.
        /// </summary>
        private BoardInfo BoardInfo;

        /// <summary>
        /// Takes no instance argument and returns the version struct by value, so it is the one
        /// query here that needs no handle.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_APIVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern mlawgmgr_api_version mlawgmgr_APIVersion();

        /// <summary>
        /// Called once per wrapper object, from the constructor. Its result becomes inst.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_createInstance", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mlawgmgr_createInstance();

        /// <summary>
        /// DestroyInstance discards the IntPtr this returns.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_destroyInstance", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mlawgmgr_destroyInstance(IntPtr instance);

        /// <summary>
        /// CharSet.Ansi marshals ipAddress as a null-terminated ANSI char pointer. The string
        /// parameters on exportData and importData get the same ANSI marshaling, because that is
        /// the C# DllImport default.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_connect", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern AWGMGR_STATUS mlawgmgr_connect(IntPtr instance, string ipAddress);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_disconnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_disconnect(IntPtr instance);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_getInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getInfo(IntPtr instance, ref BoardInfo info);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_getActiveConfig", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getActiveConfig(IntPtr instance, ref ConfigurationSettings currentConfig);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_readTemperature", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_readTemperature(IntPtr instance, ref int temperature);

        /// <summary>
        /// A bool parameter without MarshalAs is marshaled as a 4-byte Win32 BOOL. This applies to
        /// every bool argument in these imports.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setPowerSavingMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setPowerSavingMode(IntPtr instance, bool enable);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setNetworkConfiguration", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setNetworkConfiguration(IntPtr instance, ref NetworkConfiguration config);

        /// <summary>
        /// Default values on extern parameters are filled in by the C# compiler at the call site.
        /// The native function always receives every argument, defaults included.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setClockSource", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setClockSource(IntPtr instance, AWGMGR_CLOCKSOURCE clockSource, bool applyConfig = true);

        /// <summary>
        /// outputClock defaults to 0, which is sent as a real value and is not left out.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setClockMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setClockMode(IntPtr instance, AWGMGR_CLOCKMODE clockMode, bool applyConfig = true, double outputClock = 0);

        /// <summary>
        /// Takes six arguments in this order. SetRate forwards them in the same order, so
        /// reordering either signature would silently swap values of the same type.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setRate", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setRate(IntPtr instance, double linerate, AWGMGR_OSR oversampling, bool forceUpdate = false, bool applyConfig = true, double inputClock = 0);

        /// <summary>
        /// timeout is a plain int and goes to the native side unconverted.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_waitForSetRate", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_waitForSetRate(IntPtr instance, int timeout);

        /// <summary>
        /// Takes an array of WaveformData. The SetWaveform wrapper always passes an array of
        /// exactly one element.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setWaveform", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setWaveform(IntPtr instance, int channel, WaveformData[] data, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setPRBS", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setPRBS(IntPtr instance, int channel, AWGMGR_PATTERNTYPE patternType, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setEyeMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setEyeMode(IntPtr instance, int channel, AWGMGR_SIGMODULATION signalModulation, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setTXPolarity", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setTXPolarity(IntPtr instance, int channel, bool invert, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_enableChannel", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_enableChannel(IntPtr instance, int channel, bool enable, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setScalingLevel", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setScalingLevel(IntPtr instance, int channel, int scalingLevel, bool applyConfig = true);

        /// <summary>
        /// Returns the computed clock as a double, not an AWGMGR_STATUS like the other instance
        /// calls.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_calculateClockOut", CallingConvention = CallingConvention.Cdecl)]
        public static extern double mlawgmgr_calculateClockOut(IntPtr instance, double DACLineRate, AWGMGR_OSR OSR, AWGMGR_CLOCKMODE clockMode, AWGMGR_CLOCKSOURCE clockSource, double fin, double fout);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setFilterAmplitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setFilterAmplitude(IntPtr instance, int channel, double amplitudePercentage, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setLaneSkew", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setLaneSkew(IntPtr instance, int channel, double skew, bool applyConfig = true);

        /// <summary>
        /// No count goes with the taps array in this signature. The same holds for the user-defined
        /// high filter below.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setLowFilter", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setLowFilter(IntPtr instance, int channel, int[] taps, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setHighFilter_UserDefined", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setHighFilter_UserDefined(IntPtr instance, int channel, int[] taps, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setHighFilter_AutoGenerated", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setHighFilter_AutoGenerated(IntPtr instance, int channel, AWGMGR_ROLLOFF rolloff, AWGMGR_PULSESHAPING pulseShaping, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setInnerEye", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setInnerEye(IntPtr instance, int channel, int innerEyePercentage, bool applyConfig = true);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_setAmplitude", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setAmplitude(IntPtr instance, int channel, double targetAmplitude, bool applyConfig = true);

        /// <summary>
        /// min and max are ref, so they marshal in both directions and the caller's variables
        /// receive what the native call writes.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_getAmplitudeLimits", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getAmplitudeLimits(IntPtr instance, int channel, ref double min, ref double max);

        /// <summary>
        /// nbSamples is the only size sent. The arrays' own lengths do not reach the native side,
        /// and yValues is a rectangular two-dimensional array.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_readADCData", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_readADCData(IntPtr instance, int nbSamples, double[] xValues, double[,] yValues);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_waitForConfiguration", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_waitForConfiguration(IntPtr instance, int timeout);

        /// <summary>
        /// Like every generator entry point below, its last parameter is a raw pointer to a
        /// WaveformData-sized block allocated by the wrapper. dataSize is sent separately from
        /// dataPoints.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_customData", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_customData(IntPtr instance, double DAClineRate, AWGMGR_OSR OSR, double[] dataPoints, int dataSize, IntPtr data);

        /// <summary>
        /// The generators differ only in their shape parameters. Each takes the
        /// WaveformConfiguration and ends with the output pointer.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_dampedOscillation", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_dampedOscillation(IntPtr instance, WaveformConfiguration configuration, int zeroCrossing, double dampFactor, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_distortedSine", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_distortedSine(IntPtr instance, WaveformConfiguration configuration, double distortionFactorPercentage, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_exponentialChirp", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exponentialChirp(IntPtr instance, WaveformConfiguration configuration, double fStart, double fEnd, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_exponentialFall", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exponentialFall(IntPtr instance, WaveformConfiguration configuration, double timeConstant, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_exponentialRise", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exponentialRise(IntPtr instance, WaveformConfiguration configuration, double timeConstant, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_gaussian", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_gaussian(IntPtr instance, WaveformConfiguration configuration, double fullWidthPercentage, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_halfSine", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_halfSine(IntPtr instance, WaveformConfiguration configuration, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_haverSine", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_haverSine(IntPtr instance, WaveformConfiguration configuration, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_linearChirp", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_linearChirp(IntPtr instance, WaveformConfiguration configuration, double fStart, double fEnd, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_logarithmic", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_logarithmic(IntPtr instance, WaveformConfiguration configuration, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_lorentz", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_lorentz(IntPtr instance, WaveformConfiguration configuration, double fullWidthPercentage, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_multiTone", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_multiTone(IntPtr instance, WaveformConfiguration configuration, int numberOfTones, double fStart, AWGMGR_MULTITONEPHASEDIST phaseDist, double initialPhase, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_PRBS", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_PRBS(IntPtr instance, WaveformConfiguration configuration, AWGMGR_SIGMODULATION mode, AWGMGR_PATTERNTYPE patternType, bool isGrayCoded, IntPtr data);

        /// <summary>
        /// Same as mlawgmgr_PRBS plus a PRBSAdvSettings argument. The wrapper exposes it as
        /// PRBSWithJitter.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_PRBSAdvanced", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_PRBSAdvanced(IntPtr instance, WaveformConfiguration configuration, AWGMGR_SIGMODULATION mode, AWGMGR_PATTERNTYPE patternType, bool isGrayCoded, PRBSAdvSettings additionalInputs, IntPtr data);

        /// <summary>
        /// size is sent separately from binaryData, so the native side never receives the array
        /// length.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_serialData", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_serialData(IntPtr instance, WaveformConfiguration configuration, int[] binaryData, int size, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_sinc", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_sinc(IntPtr instance, WaveformConfiguration configuration, int zeroCrossing, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_sine", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_sine(IntPtr instance, WaveformConfiguration configuration, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_square", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_square(IntPtr instance, WaveformConfiguration configuration, double dutyCyclePercentage, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_stairs", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_stairs(IntPtr instance, WaveformConfiguration configuration, int stepCount, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_surgePulse", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_surgePulse(IntPtr instance, WaveformConfiguration configuration, double riseFactor, double fallFactor, double surgeFactorPercentage, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_trapezoid", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_trapezoid(IntPtr instance, WaveformConfiguration configuration, double delayTimePercentage, double holdTimePercentage, double riseTimePercentage, double fallTimePercentage, IntPtr data);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_triangle", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_triangle(IntPtr instance, WaveformConfiguration configuration, IntPtr data);

        /// <summary>
        /// The only import besides the version and create calls that takes no instance. [In, Out]
        /// makes the marshaler carry the array contents back into the caller's array after the
        /// call, so results arrive in place.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_forward", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_forward([In, Out] Complex[] Data, int Size);

        /// <summary>
        /// Receives the caller's WaveformData array as given, with no count argument.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_exportData", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exportData(IntPtr instance, string filePath, WaveformData[] data);

        /// <summary>
        /// Writes the imported waveform into an unmanaged WaveformData block, using the same
        /// out-pointer pattern as the generators.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_importData", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_importData(IntPtr instance, string filePath, IntPtr data);

        /// <summary>
        /// fwOptions is ref, so the caller's struct is sent in and overwritten with what the native
        /// call writes.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_getSupportedFeatures", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getSupportedFeatures(IntPtr instance, ref AWGMGR_FwOptions fwOptions);

        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_resetFactorySettings", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_resetFactorySettings(IntPtr instance);

        /// <summary>
        /// Same in-and-out ref pattern as getSupportedFeatures, for the calibration struct.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlawgmgr_getCalibrationInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getCalibrationInfo(IntPtr instance, ref AWGMGR_CalibrationInfo info);

        /// <summary>
        /// Each wrapper object gets its own native instance. The class has no finalizer or Dispose,
        /// so DestroyInstance is the only path here that releases it.
        /// </summary>
        public EVNOVO_Manager()
        {
            inst = EVNOVO_Manager.mlawgmgr_createInstance();
        }

        /// <summary>
        /// One lock per wrapper object. Two EVNOVO_Manager objects do not block each other, because
        /// each has its own native instance.
        /// </summary>
        private Object _lockObj = new Object();

        /// <summary>
        /// Takes the lock even though the native call uses no handle. A version query therefore
        /// waits behind any call in progress on the same object, including a long wait.
        /// </summary>
        public mlawgmgr_api_version GetAPIVersion()
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_APIVersion();
            }
        }

        /// <summary>
        /// The IP string goes to the native connect with no format check in this method. A null
        /// string is marshaled as a null pointer.
        /// </summary>
        public AWGMGR_STATUS Connect(string IP)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_connect(inst, IP);
            }
                
        }

        /// <summary>
        /// Releases the native instance behind inst and ignores the pointer the native call
        /// returns.
        /// </summary>
        public void DestroyInstance()
        {
            lock (_lockObj)
            {
                EVNOVO_Manager.mlawgmgr_destroyInstance(inst);
            }
                
        }

        /// <summary>
        /// info is ref, so it is sent in and overwritten with the board data the native call
        /// writes.
        /// </summary>
        public AWGMGR_STATUS GetInfo(ref BoardInfo info)
        {
            lock (_lockObj)
            {
                // Status is captured first so the field can be updated before returning.
                var status = EVNOVO_Manager.mlawgmgr_getInfo(inst, ref info);
                // The copy is taken whatever status the call returned. A failed call leaves the
                // field holding whatever info contained afterwards.
                this.BoardInfo = info;
                return status;
            }
        }

        /// <summary>
        /// settings is overwritten in place with the configuration the native call reports. The
        /// returned status tells whether that content is valid.
        /// </summary>
        public AWGMGR_STATUS GetActiveConfig(ref ConfigurationSettings settings)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_getActiveConfig(inst, ref settings);
            }

        }
        /// <summary>
        /// temperature is sent by reference and receives the reading as an int. The unit is not
        /// expressed in this signature.
        /// </summary>
        public AWGMGR_STATUS ReadTemperature(ref int temperature)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_readTemperature(inst, ref temperature);
            }
                
        }

        /// <summary>
        /// enable goes out as a 4-byte BOOL. true and false are the only values the native side
        /// receives.
        /// </summary>
        public AWGMGR_STATUS SetPowerSavingMode(bool enable)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setPowerSavingMode(inst, enable);
            }
        }

        /// <summary>
        /// conf is passed by ref, so any value the native side writes back lands in the caller's
        /// struct.
        /// </summary>
        public AWGMGR_STATUS SetNetworkConfiguration(ref NetworkConfiguration conf)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setNetworkConfiguration(inst, ref conf);
            }
        }

        /// <summary>
        /// Forwards all settings unchanged. For example, SetRate(rate, osr) sends forceUpdate
        /// false, applyConfig true and inputClock 0, because the C# defaults fill in the last
        /// three.
        /// </summary>
        public AWGMGR_STATUS SetRate(double linerate, AWGMGR_OSR oversampling, bool forceUpdate = false, bool applyConfig = true, double inputClock = 0)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setRate(inst, linerate, oversampling, forceUpdate, applyConfig, inputClock);
            }
        }

        /// <summary>
        /// Holds the lock for the whole native wait. Every other instance call on this object
        /// blocks until the wait returns, which can take up to the timeout.
        /// </summary>
        public AWGMGR_STATUS WaitForSetRate(int timeout)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_waitForSetRate(inst, timeout);
            }
        }

        /// <summary>
        /// Takes one WaveformData for one channel and adapts it to the array-based native
        /// signature.
        /// </summary>
        public AWGMGR_STATUS SetWaveform(int channel, WaveformData data, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                // A one-element array is built because the native call expects an array. The
                // marshaler passes a pointer to that single element.
                var array = new WaveformData[1];
                array[0] = data;
                return EVNOVO_Manager.mlawgmgr_setWaveform(inst, channel, array, applyConfig);
            }
        }

        /// <summary>
        /// The channel index is passed unchanged. This method does not check its range.
        /// </summary>
        public AWGMGR_STATUS SetPRBS(int channel, AWGMGR_PATTERNTYPE PATTERNTYPE, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setPRBS(inst, channel, PATTERNTYPE, applyConfig);
            }

        }

        /// <summary>
        /// Sets the signal modulation for one channel. applyConfig defaults to true, as on the
        /// other per-channel setters.
        /// </summary>
        public AWGMGR_STATUS SetEyeMode(int channel, AWGMGR_SIGMODULATION SIGMODULATION, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setEyeMode(inst, channel, SIGMODULATION, applyConfig);
            }
        }

        /// <summary>
        /// invert is marshaled as a BOOL. The channel number is not validated here.
        /// </summary>
        public AWGMGR_STATUS SetTXPolarity(int channel, bool invert, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setTXPolarity(inst, channel, invert, applyConfig);
            }  
        }

        /// <summary>
        /// Turns one channel on or off. The enable and applyConfig flags are forwarded exactly as
        /// given.
        /// </summary>
        public AWGMGR_STATUS EnableChannel(int channel, bool enable, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_enableChannel(inst, channel, enable, applyConfig);
            }              
        }

        /// <summary>
        /// scalingLevel is an int sent as is. Any range is enforced, if at all, by the native side.
        /// </summary>
        public AWGMGR_STATUS SetScalingLevel(int channel, int scalingLevel, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setScalingLevel(inst, channel, scalingLevel, applyConfig);
            }
                       
        }

        /// <summary>
        /// amplitudePercentage is a double forwarded unscaled, so 50 and 0.5 reach the native side
        /// as different values.
        /// </summary>
        public AWGMGR_STATUS SetFilterAmplitude(int channel, double amplitudePercentage, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setFilterAmplitude(inst, channel, amplitudePercentage, applyConfig);
            }
        }

        /// <summary>
        /// skew is forwarded as a double with no unit conversion here.
        /// </summary>
        public AWGMGR_STATUS SetLaneSkew(int channel, double skew, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setLaneSkew(inst, channel, skew, applyConfig);
            }
        }

        /// <summary>
        /// Passes taps without its length. A null array marshals as a null pointer.
        /// </summary>
        public AWGMGR_STATUS SetLowFilter(int channel, int[] taps, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setLowFilter(inst, channel, taps, applyConfig);
            }
        }

        /// <summary>
        /// Same marshaling as SetLowFilter, routed to the high-filter entry point.
        /// </summary>
        public AWGMGR_STATUS SetHighFilter_UserDefined(int channel, int[] taps, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setHighFilter_UserDefined(inst, channel, taps, applyConfig);
            }
        }

        /// <summary>
        /// innerEyePercentage is an int, so fractional percentages cannot be expressed through this
        /// method.
        /// </summary>
        public AWGMGR_STATUS SetInnerEye(int channel, int innerEyePercentage, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setInnerEye(inst, channel, innerEyePercentage, applyConfig);
            }
        }

        /// <summary>
        /// The high filter is generated from rolloff and pulseShaping instead of from taps
        /// supplied by the caller.
        /// </summary>
        public AWGMGR_STATUS SetHighFilter_AutoGenerated(int channel, AWGMGR_ROLLOFF rolloff, AWGMGR_PULSESHAPING pulseShaping, bool applyConfig = true)
        {
            // rolloff and pulseShaping are enums marshaled as their underlying integer values.
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setHighFilter_AutoGenerated(inst, channel, rolloff, pulseShaping, applyConfig);
            }
        }

        /// <summary>
        /// targetAmplitude is forwarded without clamping. GetAmplitudeLimits is the call that
        /// reports a channel's range.
        /// </summary>
        public AWGMGR_STATUS SetAmplitude(int channel, double targetAmplitude, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setAmplitude(inst, channel, targetAmplitude, applyConfig);
            }
        }

        /// <summary>
        /// Because min and max are ref, their incoming values are also sent to the native side
        /// before being overwritten.
        /// </summary>
        public AWGMGR_STATUS GetAmplitudeLimits(int channel, ref double min, ref double max)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_getAmplitudeLimits(inst, channel, ref min, ref max);
            }
        }
                
        /// <summary>
        /// The caller allocates both arrays and chooses nbSamples. This method does not compare
        /// nbSamples with the array sizes.
        /// </summary>
        public AWGMGR_STATUS ReadADCData(int nbSamples, double[] xValues, double[,] yValues)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_readADCData(inst, nbSamples, xValues, yValues);
            }
        }

        /// <summary>
        /// Like WaitForSetRate, it keeps the lock for the full wait, so concurrent calls on this
        /// object queue behind it.
        /// </summary>
        public AWGMGR_STATUS WaitForConfiguration(int timeout)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_waitForConfiguration(inst, timeout);
            }
        }

        /// <summary>
        /// Builds a chirp into waveformData using the allocate, fill, copy, free sequence that
        /// every generator method in this class repeats.
        /// </summary>
        public AWGMGR_STATUS Chirp(WaveformConfiguration waveformConfiguration, double fstart, double fend, Chirptype chirptype, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                // The block is exactly Marshal.SizeOf(WaveformData) bytes, which is enough for one
                // struct. The native call receives it as the data pointer.
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));

                AWGMGR_STATUS status;
                // Chirptype.Exponential selects the exponential chirp. Every other Chirptype value
                // falls through to the linear chirp.
                if (chirptype == Chirptype.Exponential)
                    status = EVNOVO_Manager.mlawgmgr_exponentialChirp(inst, waveformConfiguration, fstart, fend, pWaveformData);
                else
                    status = EVNOVO_Manager.mlawgmgr_linearChirp(inst, waveformConfiguration, fstart, fend, pWaveformData);

                // The copy runs whatever status was returned. AllocCoTaskMem does not zero memory,
                // so on failure waveformData holds whatever was in the block, and only the status
                // tells the caller whether it is usable.
                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                // Frees only the block that held the struct itself. PtrToStructure has already
                // copied its fields into waveformData.
                Marshal.FreeCoTaskMem(pWaveformData);
                // Clears the local so the freed address is not used again within this method.
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// dataSize is forwarded separately from dataPoints and is not compared with
        /// dataPoints.Length. For example, 256 points would normally go with a dataSize of 256.
        /// </summary>
        public AWGMGR_STATUS CustomData(double DAClineRate, AWGMGR_OSR OSR, double[] dataPoints, int dataSize, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // DAClineRate and OSR are given directly here instead of through a
                // WaveformConfiguration, unlike the other generators.
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_customData(inst, DAClineRate, OSR, dataPoints, dataSize, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// zeroCrossing and dampFactor pass through unchecked. The result struct comes back through
        /// the same temporary unmanaged block as in Chirp.
        /// </summary>
        public AWGMGR_STATUS DampedOscillation(WaveformConfiguration waveformConfiguration, int zeroCrossing, double dampFactor, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_dampedOscillation(inst, waveformConfiguration, zeroCrossing, dampFactor, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// distortionfactorpercentage is forwarded as a double. The struct is copied out even when
        /// the status reports failure.
        /// </summary>
        public AWGMGR_STATUS DistortedSine(WaveformConfiguration waveformConfiguration, double distortionfactorpercentage, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_distortedSine(inst, waveformConfiguration, distortionfactorpercentage, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// timeconstant goes to the native fall generator unconverted. It uses the same out-block
        /// steps as the other generators.
        /// </summary>
        public AWGMGR_STATUS ExponentialFall(WaveformConfiguration waveformConfiguration, double timeconstant, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_exponentialFall(inst, waveformConfiguration, timeconstant, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Mirrors ExponentialFall step for step and calls the rise entry point instead.
        /// </summary>
        public AWGMGR_STATUS ExponentialRise(WaveformConfiguration waveformConfiguration, double timeconstant, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_exponentialRise(inst, waveformConfiguration, timeconstant, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// fullWidthPercentage is forwarded unchanged. The caller must check the returned status
        /// before trusting waveformData.
        /// </summary>
        public AWGMGR_STATUS Gaussian(WaveformConfiguration waveformConfiguration, double fullWidthPercentage, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_gaussian(inst, waveformConfiguration, fullWidthPercentage, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Returns the native result directly as a double. There is no status to check, and the
        /// call still runs under the object's lock.
        /// </summary>
        public double GetClockOut(double DACLineRate, AWGMGR_OSR OSR, AWGMGR_CLOCKMODE clockMode, AWGMGR_CLOCKSOURCE clockSource, double fin, double fout)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_calculateClockOut(inst, DACLineRate, OSR, clockMode, clockSource, fin, fout);
            }
        }

        /// <summary>
        /// Changes the clock source. applyConfig defaults to true.
        /// </summary>
        public AWGMGR_STATUS SetClockSource(AWGMGR_CLOCKSOURCE clockSource, bool applyConfig = true)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setClockSource(inst, clockSource, applyConfig);
            }
        }

        /// <summary>
        /// outputClock defaults to 0 and is always sent, because extern defaults are filled in by
        /// the compiler.
        /// </summary>
        public AWGMGR_STATUS SetClockMode(AWGMGR_CLOCKMODE clockMode, bool applyConfig = true, double outputClock = 0)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_setClockMode(inst, clockMode, applyConfig, outputClock);
            }
        }

        /// <summary>
        /// Takes no shape parameters beyond the configuration. The output struct is produced
        /// through a temporary unmanaged block.
        /// </summary>
        public AWGMGR_STATUS Sine(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_sine(inst, waveformConfiguration, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Same steps as Sine, calling the half-sine entry point.
        /// </summary>
        public AWGMGR_STATUS HalfSine(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_halfSine(inst, waveformConfiguration, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Same steps as Sine, calling the haversine entry point.
        /// </summary>
        public AWGMGR_STATUS HaverSine(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_haverSine(inst, waveformConfiguration, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Same steps as Sine, calling the logarithmic entry point.
        /// </summary>
        public AWGMGR_STATUS Logarithmic(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_logarithmic(inst, waveformConfiguration, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Same as Gaussian apart from the native entry point. fullWidthPercentage passes through
        /// unchanged.
        /// </summary>
        public AWGMGR_STATUS Lorentz(WaveformConfiguration waveformConfiguration, double fullWidthPercentage, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_lorentz(inst, waveformConfiguration, fullWidthPercentage, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// numberOfTones, fStart, phaseDist and initialPhase are forwarded in that order. phaseDist
        /// marshals as its enum's integer value.
        /// </summary>
        public AWGMGR_STATUS Multitone(WaveformConfiguration configuration, int numberOfTones, double fStart, AWGMGR_MULTITONEPHASEDIST phaseDist, double initialPhase, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_multiTone(inst, configuration, numberOfTones, fStart, phaseDist, initialPhase, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// isGrayCoded is marshaled as a BOOL, and mode and patternType as enum integers. The
        /// result arrives through the temporary block.
        /// </summary>
        public AWGMGR_STATUS PRBS(WaveformConfiguration configuration, AWGMGR_SIGMODULATION mode, AWGMGR_PATTERNTYPE patternType, bool isGrayCoded, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_PRBS(inst, configuration, mode, patternType, isGrayCoded, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Exposes the native PRBSAdvanced call. additionalInputs is passed by value next to the
        /// same arguments that PRBS takes.
        /// </summary>
        public AWGMGR_STATUS PRBSWithJitter(WaveformConfiguration configuration, AWGMGR_SIGMODULATION mode, AWGMGR_PATTERNTYPE patternType, bool isGrayCoded, PRBSAdvSettings additionalInputs, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_PRBSAdvanced(inst, configuration, mode, patternType, isGrayCoded, additionalInputs, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// size is forwarded separately from binaryData and is not checked against
        /// binaryData.Length.
        /// </summary>
        public AWGMGR_STATUS SerialData(WaveformConfiguration waveformConfiguration, int[] binaryData, int size, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_serialData(inst, waveformConfiguration, binaryData, size, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// zeroCrossing is an int passed unchanged. The same out-block steps apply.
        /// </summary>
        public AWGMGR_STATUS Sinc(WaveformConfiguration waveformConfiguration, int zeroCrossing, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_sinc(inst, waveformConfiguration, zeroCrossing, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// dutyCyclePercentage is a double forwarded as given, for example 50 for an equal high and
        /// low time if the native side reads it as a percentage.
        /// </summary>
        public AWGMGR_STATUS Square(WaveformConfiguration waveformConfiguration, double dutyCyclePercentage, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_square(inst, waveformConfiguration, dutyCyclePercentage, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// stepCount is an int forwarded unchecked. The result is copied out even on failure.
        /// </summary>
        public AWGMGR_STATUS Stairs(WaveformConfiguration waveformConfiguration, int stepCount, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_stairs(inst, waveformConfiguration, stepCount, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// riseFactor, fallFactor and surgeFactorPercentage are forwarded in that order. Swapping
        /// two of them would compile, since all three are doubles.
        /// </summary>
        public AWGMGR_STATUS SurgePulse(WaveformConfiguration waveformConfiguration, double riseFactor, double fallFactor, double surgeFactorPercentage, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_surgePulse(inst, waveformConfiguration, riseFactor, fallFactor, surgeFactorPercentage, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Four doubles of the same type follow one another. Their order (delay, hold, rise, fall)
        /// must match the native signature, because the compiler cannot catch a swap.
        /// </summary>
        public AWGMGR_STATUS Trapezoid(WaveformConfiguration waveformConfiguration, double delayTimePercentage, double holdTimePercentage, double riseTimePercentage, double fallTimePercentage, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_trapezoid(inst, waveformConfiguration, delayTimePercentage, holdTimePercentage, riseTimePercentage, fallTimePercentage, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Same steps as Sine, calling the triangle entry point.
        /// </summary>
        public AWGMGR_STATUS Triangle(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_triangle(inst, waveformConfiguration, pWaveformData);

                waveformData = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Static, and it takes no lock. Concurrent calls reach the native function in parallel,
        /// with no instance involved.
        /// </summary>
        public static AWGMGR_STATUS Forward(Complex[] Data)
        {
            // Data.Length is sent as the size, so an 8-element array sends 8. A null Data throws
            // NullReferenceException before the native call.
            return EVNOVO_Manager.mlawgmgr_forward(Data, Data.Length);
        }

        /// <summary>
        /// The caller's array is passed as given. Its length is not sent, and a null filePath or
        /// array marshals as a null pointer.
        /// </summary>
        public AWGMGR_STATUS ExportData(string filePath, WaveformData[] data)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_exportData(inst, filePath, data);
            }
        }

        /// <summary>
        /// Uses the generators' out-block steps. data is overwritten from the block even when the
        /// import reports failure.
        /// </summary>
        public AWGMGR_STATUS ImportData(string filePath, ref WaveformData data)
        {
            lock (_lockObj)
            {
                IntPtr pWaveformData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // filePath is marshaled as an ANSI string, the C# DllImport default.
                AWGMGR_STATUS status = EVNOVO_Manager.mlawgmgr_importData(inst, filePath, pWaveformData);

                data = (WaveformData)Marshal.PtrToStructure(pWaveformData, typeof(WaveformData));
                Marshal.FreeCoTaskMem(pWaveformData);
                pWaveformData = IntPtr.Zero;

                return status;
            }
        }

        /// <summary>
        /// Fills the caller's feature struct in place through the ref parameter.
        /// </summary>
        public AWGMGR_STATUS GetSupportedFeatures(ref AWGMGR_FwOptions fwOptions)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_getSupportedFeatures(inst, ref fwOptions);
            }
        }

        /// <summary>
        /// Takes no arguments beyond the handle, so nothing in this method limits when it can be
        /// called.
        /// </summary>
        public AWGMGR_STATUS ResetFactorySettings()
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_resetFactorySettings(inst);
            }
        }

        /// <summary>
        /// Overwrites info with what the native call writes. The status tells whether that content
        /// is valid.
        /// </summary>
        public AWGMGR_STATUS GetCalibrationInfo(ref AWGMGR_CalibrationInfo info)
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_getCalibrationInfo(inst, ref info);
            }
        }

        /// <summary>
        /// Ends the connection but leaves inst in place. DestroyInstance is the separate call that
        /// releases the instance.
        /// </summary>
        public AWGMGR_STATUS Disconnect()
        {
            lock (_lockObj)
            {
                return EVNOVO_Manager.mlawgmgr_disconnect(inst);
            }
        }

    }
}
