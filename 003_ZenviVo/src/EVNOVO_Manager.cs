using System;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using ML_AWG_Manager;

/// <summary>
/// Helper class to manage dll.
/// </summary>
namespace ZenviVo
{
    public class EVNOVO_Manager
    {
        //The path of the dll.
        const String DLLPATH = "MLAWGMGR_API.dll";

        //The current instance.
        IntPtr inst;

        /// <summary>
        /// Get the API version.
        /// </summary>
        /// <returns>Returns the API version.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern IntPtr mlawgmgr_APIVersion();

        /// <summary>
        /// Setups the DLL and creates a new AWG manager instance.
        /// </summary>
        /// <returns>Returns an instance handle.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern IntPtr mlawgmgr_createInstance();

        /// <summary>
        /// Disconnects and destroys an instance created with mlawgmgr_createInstance.
        /// </summary>
        /// <param name="instance">The instance to be destroyed.</param>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void mlawgmgr_destroyInstance(IntPtr instance);

        /// <summary>
        /// Connects to an AWG device.
        /// </summary>
        /// <param name="ipAddress">The IP adress of the device. Example: "192.168.0.55".</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CharSet = CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_connect(IntPtr instance,
                                                            string ipAddress);

        /// <summary>
        /// Disconnects from the device.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_disconnect(IntPtr instance);

        /// <summary>
        /// Get info about the device.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="info">Out: device info structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getInfo(IntPtr instance,
                                                            ref BoardInfo info);

        /// <summary>
        /// Get the config of the device.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="currentConfig">Out: device config structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getActiveConfig(IntPtr instance,
                                                                    ref ConfigurationSettings currentConfig);

        /// <summary>
        /// Read the temperature.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="temperature">Out: the temperature in °C.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_readTemperature(IntPtr instance,
                                                                    ref int temperature);

        /// <summary>
        /// Enable or disable power saving mode.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="enable">Whether power saving is enabled.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setPowerSavingMode(IntPtr instance,
                                                                      bool enable);

        /// <summary>
        /// Set network configuration.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="config">The new config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setNetworkConfiguration(IntPtr instance,
                                                                          ref NetworkConfiguration config);

        /// <summary>
        /// Set the clock source (internal/external)
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="clockSource">The clock source to set.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setClockSource(IntPtr instance,
                                                                   AWGMGR_CLOCKSOURCE clockSource,
                                                                   bool applyConfig = true);

        /// <summary>
        /// Sets the clock mode
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="clockMode">The clock mode (store/repeat).</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <param name="outputClock">The output clock.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setClockMode(IntPtr instance,
                                                                   AWGMGR_CLOCKMODE clockMode,
                                                                   bool applyConfig = true,
                                                                   double outputClock = 0.0d /*optional*/);

        /// <summary>
        /// Setup the linerate.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="linerate">The new line rate.</param>
        /// <param name="oversampling">The new oversampling value.</param>
        /// <param name="forceUpdate">Whether to enforce the update.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <param name="inputClock">The input/reference clock.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setRate(IntPtr instance,
                                                         double linerate,
                                                         AWGMGR_OSR oversampling,
                                                         bool forceUpdate = false,
                                                         bool applyConfig = true,
                                                         double inputClock = 0.0d /*optional*/);

        /// <summary>
        /// Wait for sample rate setup
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="timeout">Timeout in ms.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_waitForSetRate(IntPtr instance,
                                                                   Int32 timeout);

        /// <summary>
        /// Set the waveform data of a channel.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="data">The waveform data.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setWaveform(IntPtr instance,
                                                                int channel,
                                                                WaveformData[] data,
                                                                bool applyConfig = true);

        /// <summary>
        /// Set a PRBS pattern.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="patternType">The pattern type (PRBS9/PRBS15, ...).</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setPRBS(IntPtr instance,
                                                            int channel,
                                                            AWGMGR_PATTERNTYPE patternType,
                                                            bool applyConfig = true);

        /// <summary>
        /// Set the eye mode of a channel.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="signalModulation">The signal modulation type.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setEyeMode(IntPtr instance,
                                                            int channel,
                                                            AWGMGR_SIGMODULATION signalModulation,
                                                            bool applyConfig = true);

        /// <summary>
        /// Enables/Disables channel TX inversion.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="invert">Whether the channel is inverted.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setTXPolarity(IntPtr instance,
                                                                      int channel,
                                                                      bool invert,
                                                                      bool applyConfig = true);

        /// <summary>
        /// Enable/Disable a channel.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="enable">Whether to enable the channel or not.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_enableChannel(IntPtr instance,
                                                                  int channel,
                                                                  bool enable,
                                                                  bool applyConfig = true);

        /// <summary>
        /// Set the scaling level of a channel.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="scalingLevel">The scaling level in %.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setScalingLevel(IntPtr instance,
                                                                    int channel,
                                                                    int scalingLevel,
                                                                    bool applyConfig = true);

        /// <summary>
        /// Calculate the output clock frequency.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="DACLineRate">The calculated DAC line rate.</param>
        /// <param name="OSR">The oversampling value.</param>
        /// <param name="clockMode">The clock mode.</param>
        /// <param name="clockSource">The clock source.</param>
        /// <param name="fin">The input clock.</param>
        /// <param name="fout">The output clock.</param>
        /// <returns>Returns the output clock frequency.</returns>
        [DllImport(DLLPATH,CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern double mlawgmgr_calculateClockOut(IntPtr instance,
                                                               double DACLineRate,
                                                               AWGMGR_OSR OSR,
                                                               AWGMGR_CLOCKMODE clockMode,
                                                               AWGMGR_CLOCKSOURCE clockSource,
                                                               double fin, 
                                                               double fout);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setFilterAmplitude(IntPtr instance,
                                                                       int channel,
                                                                       double amplitudePercentage,
                                                                       bool applyConfig = true);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setLaneSkew(IntPtr instance,
                                                                int channel,
                                                                double skew,
                                                                bool applyConfig = true);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setLowFilter(IntPtr instance,
                                                                int channel,
                                                                int[] taps,
                                                                bool applyConfig = true);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setHighFilter_UserDefined(IntPtr instance,
                                                                     int channel,
                                                                     int[] taps,
                                                                     bool applyConfig = true);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setHighFilter_AutoGenerated(IntPtr instance,
                                                                              int channel,
                                                                              AWGMGR_ROLLOFF rolloff,
                                                                              AWGMGR_PULSESHAPING pulseShaping,
                                                                              bool applyConfig = true);
        
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setInnerEye(IntPtr instance,
                                                                int channel,
                                                                int innerEyePercentage,
                                                                bool applyConfig = true);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_setAmplitude(IntPtr instance,
                                                                int channel,
                                                                double targetAmplitude,
                                                                bool applyConfig = true);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getAmplitudeLimits(IntPtr instance,
                                                                        int channel,
                                                                        ref double min,
                                                                        ref double max);

        /// <summary>
        /// Read ADC data.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="nbSamples">The number of samples to read.</param>
        /// <param name="xValues">Out: x values. Size: nbSamples</param>
        /// <param name="yValues">Out: 2d array y values. Size: nbSamples * MLAWGMGR_MAXIMUM_CHANNELS</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_readADCData(IntPtr instance,
                                                                int nbSamples,
                                                                double[] xValues,
                                                                double[,] yValues);

        /// <summary>
        /// Wait for the configuration to be applied an that the device is ready.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="timeout">Timeout in ms.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_waitForConfiguration(IntPtr instance,
                                                                         Int32 timeout);

        /// <summary>
        /// Creates waveform data.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="DAClineRate">The DAC line rate.</param>
        /// <param name="OSR">The oversampling value.</param>
        /// <param name="dataPoints">The data points.</param>
        /// <param name="dataSize">The data size.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_customData(IntPtr instance,
                                                               double DAClineRate,
                                                               AWGMGR_OSR OSR,
                                                               double[] dataPoints,
                                                               int dataSize,
                                                               IntPtr data);

        /// <summary>
        /// Damped oscillation.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="zeroCrossing">The zero crossing value.</param>
        /// <param name="dampFactor">The damping factor.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_dampedOscillation(IntPtr instance,
                                                                         WaveformConfiguration configuration,
                                                                         int zeroCrossing,
                                                                         double dampFactor,
                                                                         IntPtr data);

        /// <summary>
        /// Distorted sine.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="distortionFactorPercentage">The distortion factor percentage.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_distortedSine(IntPtr instance,
                                                                WaveformConfiguration configuration,
                                                                double distortionFactorPercentage,
                                                                IntPtr data);

        /// <summary>
        /// Exponential chirp.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="fStart">The start frequency.</param>
        /// <param name="fEnd">The end frequency.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exponentialChirp(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double fStart,
                                                        double fEnd,
                                                        IntPtr data);

        /// <summary>
        /// Exponential fall.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="timeConstant">The time constant.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exponentialFall(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double timeConstant,
                                                         IntPtr data);

        /// <summary>
        /// Exponential rise.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="timeConstant">The time constant.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exponentialRise(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double timeConstant,
                                                        IntPtr data);

        /// <summary>
        /// Gaussion.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="fullWidthPercentage">The full width percentage.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_gaussian(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double fullWidthPercentage,
                                                        IntPtr data);

        /// <summary>
        /// Half sine.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_halfSine(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        IntPtr data);

        /// <summary>
        /// Haver sine.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_haverSine(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        IntPtr data);

        /// <summary>
        /// Linear chirp.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="fStart">The start frequency.</param>
        /// <param name="fEnd">The end frequency.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_linearChirp(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double fStart,
                                                        double fEnd,
                                                        IntPtr data);

        /// <summary>
        /// Logarithmic
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_logarithmic(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        IntPtr data);

        /// <summary>
        /// Lorentz.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="fullWidthPercentage">The full width percentage.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_lorentz(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double fullWidthPercentage,
                                                        IntPtr data);

        /// <summary>
        /// Multi tone.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="numberOfTones">The number of tones in total.</param>
        /// <param name="fStart">The start frequency.</param>
        /// <param name="phaseDist">The phase dist.</param>
        /// <param name="initialPhase">The initial phase.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_multiTone(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        int numberOfTones,
                                                        double fStart,
                                                        AWGMGR_MULTITONEPHASEDIST phaseDist,
                                                        double initialPhase,
                                                        IntPtr data);

        /// <summary>
        /// Pseudo-random binary sequence.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="mode">The signal modulation.</param>
        /// <param name="patternType">The pattern type (PRBS9, PRBS15, PRBS31, ...).</param>
        /// <param name="isGrayCoded">Whether the coding has to be gray.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_PRBS(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        AWGMGR_SIGMODULATION mode,
                                                        AWGMGR_PATTERNTYPE patternType,
                                                        bool isGrayCoded,
                                                        IntPtr data);

        /// <summary>
        /// PRBS with advanced features.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="mode">The signal modulation.</param>
        /// <param name="patternType">The pattern type (PRBS9, PRBS15, PRBS31, ...).</param>
        /// <param name="isGrayCoded">Whether the coding has to be gray.</param>
        /// <param name="additionalInputs">Additional PRBS settings #.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_PRBSAdvanced(IntPtr instance,
                                                                WaveformConfiguration configuration,
                                                                AWGMGR_SIGMODULATION mode,
                                                                AWGMGR_PATTERNTYPE patternType,
                                                                bool isGrayCoded, PRBSAdvSettings additionalInputs,
                                                                IntPtr data);

        /// <summary>
        /// PRBS data.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="binaryData">The binary data values.</param>
        /// <param name="size">The size of the data.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_serialData(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        int [] binaryData,
                                                        int size,
                                                        IntPtr data);

        /// <summary>
        /// Sinc.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="zeroCrossing">The zero crossing value.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_sinc(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        int zeroCrossing,
                                                        IntPtr data);

        /// <summary>
        /// Sine.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_sine(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        IntPtr data);

        /// <summary>
        /// Square.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="dutyCyclePercentage">The duty cycle percentage.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_square(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double dutyCyclePercentage,
                                                        IntPtr data);

        /// <summary>
        /// Stairs.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="stepCount">The step count.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_stairs(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        int stepCount,
                                                        IntPtr data);

        /// <summary>
        /// Surge pulse.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="riseFactor">The rise factor.</param>
        /// <param name="fallFactor">The fall factor.</param>
        /// <param name="surgeFactorPercentage">The surge factor percentage.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_surgePulse(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double riseFactor,
                                                        double fallFactor,
                                                        double surgeFactorPercentage,
                                                        IntPtr data);

        /// <summary>
        /// Trapezoid.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="delayTimePercentage">The delay time percentage.</param>
        /// <param name="holdTimePercentage">The hold time percentage.</param>
        /// <param name="riseTimePercentage">The rise time percentage.</param>
        /// <param name="fallTimePercentage">The fall time percentage.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_trapezoid(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        double delayTimePercentage,
                                                        double holdTimePercentage,
                                                        double riseTimePercentage,
                                                        double fallTimePercentage,
                                                        IntPtr data);
        /// <summary>
        /// Triangle.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="data">Out: waveform data structure.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_triangle(IntPtr instance,
                                                        WaveformConfiguration configuration,
                                                        IntPtr data);

        /// <summary>
        /// FFT of waveform.
        /// </summary>
        /// <param name="Data">The values to transform in place.</param>
        /// <param name="Size">The number of values.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_forward([In, Out]System.Numerics.Complex[] Data, int Size);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_exportData(IntPtr instance,
                                                        string filePath,
                                                        WaveformData[] data);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_importData(IntPtr instance,
                                                        string filePath,
                                                        IntPtr data);

        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getSupportedFeatures(IntPtr instance,
                                                                         ref AWGMGR_FwOptions fwOptions);

        /// <summary>
        /// Gets an object what contians the calibration info of the current device.
        /// </summary>
        /// <param name="instance">The current instance.</param>
        /// <param name="info">Out: the calibration info.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        [DllImport(DLLPATH, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern AWGMGR_STATUS mlawgmgr_getCalibrationInfo(IntPtr instance,
                                                                       ref AWGMGR_CalibrationInfo info);

        /// <summary>
        /// Every instance-bound wrapper serialises on this object, so only one native call per
        /// EVNOVO_Manager runs at a time. The handle in inst is read and replaced only under it.
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// The current boardinfo.
        /// </summary>
        BoardInfo BoardInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        public EVNOVO_Manager()
        {
            // This holds a default BoardInfo until GetInfo replaces it with data read from the
            // device.
            BoardInfo = new BoardInfo();

            // The native instance is created eagerly, so every method can use inst straight away.
            // Connect must still be called before any device operation.
            inst = mlawgmgr_createInstance();
        }

        /// <summary>
        /// Connects to an AWG device.
        /// </summary>
        /// <param name="IP">Device Adress or (Name in the local network).</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS Connect(string IP)
        {
            // Connecting runs under the lock so it cannot interleave with ResetInstance swapping
            // the handle.
            lock (_lockObj) { 
                return mlawgmgr_connect(inst, IP);
            }
        }

        /// <summary>
        /// Resets an instance.
        /// </summary>
        public void ResetInstance()
        {
            lock (_lockObj) { 
                // The old handle is destroyed before the new one is created, so the two never
                // exist at the same time. Any connection held by the old instance ends with it.
                mlawgmgr_destroyInstance(inst);

                // After a reset the instance is new and not connected, so Connect has to be called
                // again.
                inst = mlawgmgr_createInstance();
            }
        }

        /// <summary>
        /// Destroys the current instance.
        /// </summary>
        public void DestroyInstance()
        {
            // inst keeps the destroyed handle afterwards. Only ResetInstance creates a new one, so
            // no other call should use this object after destruction.
            lock (_lockObj) { 
                mlawgmgr_destroyInstance(inst);
            }
        }

        /// <summary>
        /// Get device meta data/info.
        /// </summary>
        /// <param name="info">Out: device meta data object.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS GetInfo(ref BoardInfo info)
        {
            lock (_lockObj) { 
                // The caller's struct is filled by reference and then cached in the BoardInfo
                // field.
                AWGMGR_STATUS ret = mlawgmgr_getInfo(inst, ref info);
                // The cache is updated even when the status is not OK, so it always reflects the
                // last GetInfo attempt.
                this.BoardInfo = info;

                return ret;
            }
        }

        /// <summary>
        /// Get device config.
        /// </summary>
        /// <param name="settings">Out: device config object.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS GetActiveConfig(ref ConfigurationSettings settings)
        {
            lock (_lockObj) { 
                return mlawgmgr_getActiveConfig(inst, ref settings);
            }
        }

        /// <summary>
        /// Read current temperature.
        /// </summary>
        /// <param name="temperature">Out: the temperature in °C.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS ReadTemperature(ref int temperature)
        {
            lock (_lockObj) { 
                return mlawgmgr_readTemperature(inst, ref temperature);
            }
        }

        /// <summary>
        /// Enable/Disable power saving mode.
        /// </summary>
        /// <param name="enable">Whether power saving mode is enabled.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetPowerSavingMode(bool enable)
        {
            lock (_lockObj) { 
                return mlawgmgr_setPowerSavingMode(inst, enable);
            }
        }

        /// <summary>
        /// Set network configuration (Static IP, DHCP, ...).
        /// </summary>
        /// <param name="conf">The new network config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetNetworkConfiguration(ref NetworkConfiguration conf)
        {
            lock (_lockObj) {
                return mlawgmgr_setNetworkConfiguration(inst, ref conf);
            }
        }

        /// <summary>
        /// Setup the linerate.
        /// </summary>
        /// <param name="linerate">The new line rate.</param>
        /// <param name="oversampling">The oversampling to be used.</param>
        /// <param name="forceUpdate">Enforce the update.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <param name="inputClock">The reference clock.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetRate(double linerate, AWGMGR_OSR oversampling, bool forceUpdate = false, bool applyConfig = true, double inputClock = 0.0d)
        {
            lock (_lockObj) {
                // forceUpdate, applyConfig and inputClock default to false, true and 0.0, the same
                // defaults as the native declaration. An inputClock of 0.0 leaves the optional
                // clock argument at its default.
                return mlawgmgr_setRate(inst, linerate, oversampling, forceUpdate, applyConfig, inputClock);
            }
        }

        /// <summary>
        /// Wait for setting the linerate.
        /// </summary>
        /// <param name="timeout">Timeout in ms.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS WaitForSetRate(int timeout)
        {
            lock (_lockObj) {
                // This blocks while holding the lock, so other calls on this instance wait for up
                // to timeout ms.
                return mlawgmgr_waitForSetRate(inst, timeout);
            }
        }

        /// <summary>
        /// Sets the waveform data of a channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="data">The waveforms data.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetWaveform(int channel, WaveformData data, bool applyConfig = true)
        {
            lock (_lockObj) {
                // The native setWaveform takes an array, so the single waveform is wrapped in a
                // one-element array.
                WaveformData[] dataArr = new WaveformData[1];
                dataArr[0] = data;

                return mlawgmgr_setWaveform(inst, channel, dataArr, applyConfig);
            }
        }
        

        /// <summary>
        /// Set a PRBS pattern.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="PATTERNTYPE">The pattern type (PRBS9/PRBS15, ...).</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetPRBS(int channel, AWGMGR_PATTERNTYPE PATTERNTYPE, bool applyConfig = true)
        {
            lock (_lockObj) {
                return mlawgmgr_setPRBS(inst, channel, PATTERNTYPE, applyConfig);
            }
        }

        /// <summary>
        /// Set the eye mode of a channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="SIGMODULATION">The signal modulation type.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetEyeMode(int channel, AWGMGR_SIGMODULATION SIGMODULATION, bool applyConfig = true)
        {
            lock (_lockObj) {
                return mlawgmgr_setEyeMode(inst, channel, SIGMODULATION, applyConfig);
            }
        }

        /// <summary>
        /// Enable/Disable the channel TX inversion.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="invert">Whether the channel is inverted.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetTXPolarity(int channel, bool invert, bool applyConfig = true)
        {
            lock (_lockObj) {
                return mlawgmgr_setTXPolarity(inst, channel, invert, applyConfig);
            }
        }

        /// <summary>
        /// Enable/Disable a channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="enable">Whether to enable the channel or not.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS EnableChannel(int channel, bool enable, bool applyConfig = true)
        {
            lock (_lockObj) {
                return mlawgmgr_enableChannel(inst, channel, enable, applyConfig);
            }
        }

        /// <summary>
        /// Set the scaling level of a channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="scalingLevel">The scaling level.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetScalingLevel(int channel, int scalingLevel, bool applyConfig = true)
        {
            lock (_lockObj) {
                return mlawgmgr_setScalingLevel(inst, channel, scalingLevel, applyConfig);
            }
        }

        public AWGMGR_STATUS SetFilterAmplitude(int channel, double amplitudePercentage, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setFilterAmplitude(inst, channel, amplitudePercentage, applyConfig);
            }
        }

        public AWGMGR_STATUS SetLaneSkew(int channel, double skew, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setLaneSkew(inst, channel, skew, applyConfig);
            }
        }

        public AWGMGR_STATUS SetLowFilter(int channel, int[] taps, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setLowFilter(inst, channel, taps, applyConfig);
            }
        }

        public AWGMGR_STATUS SetHighFilter_UserDefined(int channel, int[] taps, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setHighFilter_UserDefined(inst, channel, taps, applyConfig);
            }
        }

        public AWGMGR_STATUS SetInnerEye(int channel, int innerEyePercentage, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setInnerEye(inst, channel, innerEyePercentage, applyConfig);
            }
        }

        public AWGMGR_STATUS SetHighFilter_AutoGenerated(int channel, AWGMGR_ROLLOFF rolloff, AWGMGR_PULSESHAPING pulseShaping, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setHighFilter_AutoGenerated(inst, channel, rolloff, pulseShaping, applyConfig);
            }
        }

        public AWGMGR_STATUS SetAmplitude(int channel, double targetAmplitude, bool applyConfig = true)
        {
            lock (_lockObj) { 
                return mlawgmgr_setAmplitude(inst, channel, targetAmplitude, applyConfig);
            }
        }

        public AWGMGR_STATUS GetAmplitudeLimits(int channel, ref double min, ref double max)
        {
            lock (_lockObj) { 
                return mlawgmgr_getAmplitudeLimits(inst, channel, ref min, ref max);
            }
        }

        /// <summary>
        /// Read ADC data.
        /// </summary>
        /// <param name="nbSamples">The number of samples to be read.</param>
        /// <param name="xValues">Out: The x values. Size: nbSamples</param>
        /// <param name="yValues">Out: The y values. Size: nbSamples * MLAWGMGR_MAXIMUM_CHANNELS</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS ReadADCData(int nbSamples, double [] xValues, double [,] yValues)
        {
            lock (_lockObj) {
                // xValues must hold at least nbSamples entries and yValues nbSamples times the
                // channel count. The native side writes into them directly.
                return mlawgmgr_readADCData(inst, nbSamples, xValues, yValues);
            }
        }

        /// <summary>
        /// Wait for the configuration to be applied.
        /// </summary>
        /// <param name="timeout">Timeout in ms.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS  WaitForConfiguration(int timeout)
        {
            lock (_lockObj) {
                // This blocks while holding the lock, so no other call on this instance can run
                // during the wait.
                return mlawgmgr_waitForConfiguration(inst, timeout);
            }
        }

        /// <summary>
        /// Creates a chirp waveform data.
        /// </summary>
        /// <param name="waveformConfiguration">The waveform configuration.</param>
        /// <param name="fstart">The start frequency.</param>
        /// <param name="fend">The end frequency.</param>
        /// <param name="chirptype">The chirp type (linear/exponential)</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS Chirp(WaveformConfiguration waveformConfiguration, double fstart, double fend, Chirptype chirptype, ref WaveformData waveformData)
        {
            lock (_lockObj) { 
                AWGMGR_STATUS ret;
                // One unmanaged block is sized to WaveformData's marshalled layout and passed as
                // the out pointer. The native side writes the generated waveform into it, and it
                // is released in this method once its contents have been copied.
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // Any value other than Chirptype.Exponential falls through to the linear
                // generator, so the linear chirp is the default for every other enum value.
                if (chirptype == Chirptype.Exponential)
                {
                    ret = mlawgmgr_exponentialChirp(inst, waveformConfiguration, fstart, fend, unmanagedPointer);
                }
                else
                {
                    ret = mlawgmgr_linearChirp(inst, waveformConfiguration, fstart, fend, unmanagedPointer);
                }

                // The native call fills the unmanaged block, and PtrToStructure copies it into a
                // managed WaveformData. The copy must happen before FreeCoTaskMem, because after
                // that the block is gone. The copy runs whatever status the call returned, so on
                // failure the caller gets whatever the block holds.
                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                // This is the only release of the block. The block comes from AllocCoTaskMem, so
                // it must be freed with FreeCoTaskMem and not with FreeHGlobal.
                Marshal.FreeCoTaskMem(unmanagedPointer);
                // Clearing the local keeps the freed address from being used again later in this
                // method.
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Creates a custom waveform.
        /// </summary>
        /// <param name="DAClineRate">The linerate.</param>
        /// <param name="OSR">The oversampling value.</param>
        /// <param name="dataPoints">The values for a single cycle.</param>
        /// <param name="dataSize">The size of the datapoints array.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS CustomData(double DAClineRate, AWGMGR_OSR OSR, double[] dataPoints, int dataSize, ref WaveformData waveformData)
        {
            lock (_lockObj) { 
                // This has the same out-pointer pattern as Chirp: allocate a block sized for
                // WaveformData, let the native side fill it, copy it, then free it.
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // dataSize is passed on as given and is not checked against dataPoints.Length. The
                // native side relies on the count, so it must not exceed the array length.
                AWGMGR_STATUS ret = mlawgmgr_customData(inst, DAClineRate, OSR, dataPoints, dataSize, unmanagedPointer);

                // The result is copied out whatever status came back, before the block is freed.
                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Damped oscillation.
        /// </summary>
        /// <param name="waveformConfiguration">The waveform configuration.</param>
        /// <param name="zeroCrossing">The zero crossing value.</param>
        /// <param name="dampFactor">The damping factor.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS DampedOscillation(WaveformConfiguration waveformConfiguration, int zeroCrossing, double dampFactor, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                // The block is allocated inside the lock, so each call uses its own buffer even
                // when threads share one instance.
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));

                // The zero-crossing count and the damping factor go to the native generator as
                // given. No range is checked here.
                AWGMGR_STATUS ret = mlawgmgr_dampedOscillation(inst, waveformConfiguration, zeroCrossing, dampFactor, unmanagedPointer);
                // The waveform is copied out before FreeCoTaskMem, because the block is invalid
                // after it is released.
                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }       
        
        /// <summary>
        /// Distorted sine.
        /// </summary>
        /// <param name="waveformConfiguration">The waveform configuration.</param>
        /// <param name="distortionfactorpercentage">The distortion factor percentage.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS DistortedSine(WaveformConfiguration waveformConfiguration, double distortionfactorpercentage, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                // This uses the same alloc, fill, copy, free sequence as the other generators. The
                // buffer lives only for the duration of this call.
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // The distortion value is a percentage and is passed on unchanged.
                AWGMGR_STATUS ret = mlawgmgr_distortedSine(inst, waveformConfiguration, distortionfactorpercentage, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds an exponential-fall waveform through an out pointer, using the same buffer
        /// handling as Sine.
        /// </summary>
        public AWGMGR_STATUS ExponentialFall(WaveformConfiguration waveformConfiguration, double timeconstant, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                // The block is sized from WaveformData's marshalled size. That size must match the
                // native structure layout.
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_exponentialFall(inst, waveformConfiguration, timeconstant, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds an exponential-rise waveform. The buffer handling is the same as ExponentialFall.
        /// </summary>
        public AWGMGR_STATUS ExponentialRise(WaveformConfiguration waveformConfiguration, double timeconstant, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_exponentialRise(inst, waveformConfiguration, timeconstant, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a Gaussian waveform. fullWidthPercentage is passed to the native generator
        /// unchanged.
        /// </summary>
        public AWGMGR_STATUS Gaussian(WaveformConfiguration waveformConfiguration, double fullWidthPercentage, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_gaussian(inst, waveformConfiguration, fullWidthPercentage, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Calculate output clock.
        /// </summary>
        /// <param name="DACLineRate">The DAC line rate.</param>
        /// <param name="OSR">The oversampling value.</param>
        /// <param name="clockMode">The clock mode.</param>
        /// <param name="clockSource">The clock source.</param>
        /// <param name="fin">The input clock.</param>
        /// <param name="fout">The output clock.</param>
        /// <returns>Returns the output clock frequency.</returns>
        public double GetClockOut(double DACLineRate, AWGMGR_OSR OSR, AWGMGR_CLOCKMODE clockMode, AWGMGR_CLOCKSOURCE clockSource,  double fin, double fout)
        {
            lock (_lockObj) {
                // This returns a frequency, not a status, so a failure cannot be told apart from a
                // computed value here.
                return mlawgmgr_calculateClockOut(inst, DACLineRate, OSR, clockMode, clockSource, fin, fout);
            }
        }

        /// <summary>
        /// Set the clock source.
        /// </summary>
        /// <param name="clockSource">The clock source.</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetClockSource(AWGMGR_CLOCKSOURCE clockSource, bool applyConfig = true)
        {
            lock (_lockObj) {
                return mlawgmgr_setClockSource(inst, clockSource, applyConfig);
            }
        }

        /// <summary>
        /// Set the clock mode.
        /// </summary>
        /// <param name="clockMode">The clock mode (store or repeat).</param>
        /// <param name="applyConfig">Whether to apply the current config.</param>
        /// <param name="outputClock">The output clock.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS SetClockMode(AWGMGR_CLOCKMODE clockMode, bool applyConfig = true, double outputClock = 0.0d)
        {
            lock (_lockObj) {
                // An outputClock of 0.0 leaves the optional clock argument at its default.
                return mlawgmgr_setClockMode(inst, clockMode, applyConfig, outputClock);
            }
        }

        /// <summary>
        /// Create sine waveform data.
        /// </summary>
        /// <param name="waveformConfiguration">The waveform configuration.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS Sine(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                // Sine shows the pattern every generator follows: allocate a WaveformData-sized
                // block, let the native side fill it, copy it into the ref parameter, then free
                // it.
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_sine(inst, waveformConfiguration, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Create half sine waveform data.
        /// </summary>
        /// <param name="waveformConfiguration">The waveform configuration.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS HalfSine(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_halfSine(inst, waveformConfiguration, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a haversine waveform with the usual alloc, fill, copy and free sequence.
        /// </summary>
        public AWGMGR_STATUS HaverSine(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_haverSine(inst, waveformConfiguration, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a logarithmic waveform. The buffer handling is the same as Sine.
        /// </summary>
        public AWGMGR_STATUS Logarithmic(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_logarithmic(inst, waveformConfiguration, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a Lorentz waveform. fullWidthPercentage is passed to the native generator
        /// unchanged.
        /// </summary>
        public AWGMGR_STATUS Lorentz(WaveformConfiguration waveformConfiguration, double fullWidthPercentage, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_lorentz(inst, waveformConfiguration, fullWidthPercentage, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a multi-tone waveform from the tone count, start frequency, phase distribution
        /// and initial phase. All of these go to the native side unchecked.
        /// </summary>
        public AWGMGR_STATUS Multitone(WaveformConfiguration configuration, int numberOfTones, double fStart, AWGMGR_MULTITONEPHASEDIST phaseDist, double initialPhase, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_multiTone(inst, configuration, numberOfTones, fStart, phaseDist, initialPhase, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Create a Pseudo Random Binary Sequence (PRBS)
        /// </summary>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="mode">The siganlmodulation</param>
        /// <param name="patternType">The pattern type (PRBS9/PRBS15, etc)</param>
        /// <param name="isGrayCoded">Whether to use gray code encoding.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS PRBS(WaveformConfiguration configuration, AWGMGR_SIGMODULATION mode, AWGMGR_PATTERNTYPE patternType, bool isGrayCoded, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // isGrayCoded selects Gray-code mapping of the symbols for the chosen modulation.
                AWGMGR_STATUS ret = mlawgmgr_PRBS(inst, configuration, mode, patternType, isGrayCoded, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Create a Pseudo Random Binary Sequence (PRBS) with advanced features.
        /// </summary>
        /// <param name="configuration">The waveform configuration.</param>
        /// <param name="mode">The siganlmodulation</param>
        /// <param name="patternType">The pattern type (PRBS9/PRBS15, etc)</param>
        /// <param name="isGrayCoded">Whether to use gray code encoding.</param>
        /// <param name="additionalInputs">Additional PRBS settings.</param>
        /// <param name="waveformData">Out: waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS PRBSWithJitter(WaveformConfiguration configuration, AWGMGR_SIGMODULATION mode, AWGMGR_PATTERNTYPE patternType, bool isGrayCoded, PRBSAdvSettings additionalInputs, ref WaveformData waveformData)
        {
            // Apart from the extra PRBSAdvSettings argument, this matches PRBS. The settings
            // struct is passed by value.
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_PRBSAdvanced(inst, configuration, mode, patternType, isGrayCoded, additionalInputs, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a waveform from caller-supplied bits. size is passed on as given, so it must not
        /// exceed binaryData.Length.
        /// </summary>
        public AWGMGR_STATUS SerialData(WaveformConfiguration waveformConfiguration, int[] binaryData, int size, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                // The int array is pinned for the call only. The native side must not keep the
                // pointer after the call returns.
                AWGMGR_STATUS ret = mlawgmgr_serialData(inst, waveformConfiguration, binaryData, size, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a sinc waveform. zeroCrossing is passed to the native generator unchanged.
        /// </summary>
        public AWGMGR_STATUS Sinc(WaveformConfiguration waveformConfiguration, int zeroCrossing, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_sinc(inst, waveformConfiguration, zeroCrossing, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a square wave. dutyCyclePercentage is passed to the native generator unchanged.
        /// </summary>
        public AWGMGR_STATUS Square(WaveformConfiguration waveformConfiguration, double dutyCyclePercentage, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_square(inst, waveformConfiguration, dutyCyclePercentage, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a staircase waveform. stepCount is passed to the native generator unchanged.
        /// </summary>
        public AWGMGR_STATUS Stairs(WaveformConfiguration waveformConfiguration, int stepCount, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_stairs(inst, waveformConfiguration, stepCount, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a surge pulse from the rise factor, fall factor and surge percentage, all passed
        /// through.
        /// </summary>
        public AWGMGR_STATUS SurgePulse(WaveformConfiguration waveformConfiguration, double riseFactor, double fallFactor, double surgeFactorPercentage, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_surgePulse(inst, waveformConfiguration, riseFactor, fallFactor, surgeFactorPercentage, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a trapezoid from four time percentages, passed in the order delay, hold, rise,
        /// fall. That order must match the native signature.
        /// </summary>
        public AWGMGR_STATUS Trapezoid(WaveformConfiguration waveformConfiguration, double delayTimePercentage, double holdTimePercentage, double riseTimePercentage, double fallTimePercentage, ref WaveformData waveformData)
        {
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_trapezoid(inst, waveformConfiguration, delayTimePercentage, holdTimePercentage, riseTimePercentage, fallTimePercentage, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// Builds a triangle waveform with the usual buffer handling.
        /// </summary>
        public AWGMGR_STATUS Triangle(WaveformConfiguration waveformConfiguration, ref WaveformData waveformData)
        {
            lock (_lockObj) { 
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_triangle(inst, waveformConfiguration, unmanagedPointer);

                waveformData = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }
        }

        /// <summary>
        /// This is static and needs no instance or lock. The array is marshalled [In, Out], so the
        /// transform result is written back into Data in place, and the length always comes from
        /// Data itself.
        /// </summary>
        public static AWGMGR_STATUS Forward(System.Numerics.Complex[] Data)
        {
            // Data.Length is used as the size, so a null array throws here before any native call.
            return  mlawgmgr_forward(Data, Data.Length);
        }

        /// <summary>
        /// Exports waveform data to a specified file. DAC linerate, oversampling ratio, etc will be exported, too.
        /// </summary>
        /// <param name="filePath">The file path to export to.</param>
        /// <param name="data">The waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS ExportData(string filePath, WaveformData[] data)
        {
            lock (_lockObj) {
                // The whole managed array is marshalled to the native side for writing to filePath.
                return mlawgmgr_exportData(inst, filePath, data);
            }
        }

        /// <summary>
        /// Imports waveform data from a given file.
        /// </summary>
        /// <param name="filePath">The file path to import from.</param>
        /// <param name="data">Out: the imported waveform data.</param>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS ImportData(string filePath, ref WaveformData data)
        {
            // Import uses the same out-pointer pattern as the generators: the native side writes
            // the loaded waveform into this block.
            lock (_lockObj) {
                IntPtr unmanagedPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WaveformData)));
                AWGMGR_STATUS ret = mlawgmgr_importData(inst, filePath, unmanagedPointer);

                // The imported data is copied out before the block is freed, whatever status came
                // back.
                data = (WaveformData)Marshal.PtrToStructure(unmanagedPointer, typeof(WaveformData));
                Marshal.FreeCoTaskMem(unmanagedPointer);
                unmanagedPointer = IntPtr.Zero;

                return ret;
            }

        }

        /// <summary>
        /// The options struct is passed by ref, so the caller sees what the native side fills in.
        /// </summary>
        public AWGMGR_STATUS GetSupportedFeatures(ref AWGMGR_FwOptions fwOptions)
        {
            lock (_lockObj) {
                return mlawgmgr_getSupportedFeatures(inst, ref fwOptions);
            }
        }

        /// <summary>
        /// Disconnects from the device.
        /// </summary>
        /// <returns>Returns AWGMGR_STATUS: AWGMGR_STATUS_OK if successful.</returns>
        public AWGMGR_STATUS Disconnect()
        {
            lock (_lockObj) {
                return mlawgmgr_disconnect(inst);
            }
        }

        public AWGMGR_STATUS GetCalibrationInfo(ref AWGMGR_CalibrationInfo info)
        {
            lock (_lockObj) {
                return mlawgmgr_getCalibrationInfo(inst, ref info);
            }
        }
    }
}
