/*
 * Runs one configuration pass on the signal generator through a single EVNOVO_Manager instance and
 * prints the status of each step as text. It connects, reads calibration and board info, and sets
 * the clock source, mode and rate. It then configures the channels, waits, reads back the active
 * settings, and disconnects. Every call's status goes through statusToText and is only printed, so
 * later steps still run after an earlier step fails. The local flag arrays decide which branches
 * run for each channel. With the values shown, only channel 1 is configured, as a PRBS channel.
 */
using System;
using System.Linq;

namespace ZenviVo
{
    class Programmer_guide
    {
        /// <summary>
        /// Maps each status the sample can print to its enumerator name. Values outside the
        /// enumeration fall to the default and print "Invalid enumerator".
        /// </summary>
        public static string statusToText(ZenviVo.AWGMGR_STATUS status)
        {
            switch (status)
            {
                case ZenviVo.AWGMGR_STATUS.AWGMGR_SUCCESS:
                    return "AWGMGR_SUCCESS";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_FAILED:
                    return "AWGMGR_FAILED";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_TIMEOUT:
                    return "AWGMGR_TIMEOUT";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_NOT_CONNECTED:
                    return "AWGMGR_NOT_CONNECTED";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_INVALID_INSTANCE:
                    return "AWGMGR_INVALID_INSTANCE";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_INVALID_INPUT:
                    return "AWGMGR_INVALID_INPUT";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_INVALID_CALIBRATION:
                    return "AWGMGR_INVALID_CALIBRATION";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_INCOMPATIBLE_CONFIG:
                    return "AWGMGR_INCOMPATIBLE_CONFIG";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_UNINITIALIZED_INSTANCE:
                    return "AWGMGR_UNINITIALIZED_INSTANCE";
                case ZenviVo.AWGMGR_STATUS.AWGMGR_UNSUPPORTED_OPTION:
                    return "AWGMGR_UNSUPPORTED_OPTION";
                default:
                    return "Invalid enumerator";
            }
        }
        static void Main(string[] args)
        {
            // This one instance serves every call until Disconnect and DestroyInstance at the end;
            // creating a second manager would not share its connection.
            ZenviVo.EVNOVO_Manager AWGMgr = new ZenviVo.EVNOVO_Manager();
            ZenviVo.AWGMGR_STATUS evnoVoStatus;

            // A first command-line argument replaces this default; any further arguments are
            // ignored.
            String IPAddress = "172.16.0.62";
            if (args.Length > 0)
                IPAddress = args[0];
            // Connect's status is printed but not tested, so every later call runs even when the
            // connection failed.
            evnoVoStatus = AWGMgr.Connect(IPAddress);
            Console.WriteLine("Connect status: " + statusToText(evnoVoStatus));
            Console.WriteLine();

            // The struct starts at its default values and is passed by ref for the manager to
            // fill. If the call fails without writing it, date is null and concatenation prints it
            // as an empty string.
            ZenviVo.AWGMGR_CalibrationInfo calibrationInfo = new ZenviVo.AWGMGR_CalibrationInfo();
            evnoVoStatus = AWGMgr.GetCalibrationInfo(ref calibrationInfo);
            Console.WriteLine("Get Calibration Info: " + statusToText(evnoVoStatus));
            Console.WriteLine("Calibration date: " + calibrationInfo.date);
            Console.WriteLine("Amplitude Calibration status: " + calibrationInfo.amplitudeCalStatus);

            ZenviVo.BoardInfo boardInfo = new ZenviVo.BoardInfo();
            // Filled the same way as calibrationInfo; each string field arrives through the
            // fixed-width marshalling declared on BoardInfo.
            evnoVoStatus = AWGMgr.GetInfo(ref boardInfo);
            Console.WriteLine("Get Board Info status: " + statusToText(evnoVoStatus));
            Console.WriteLine("boardID    : " + boardInfo.boardID);
            Console.WriteLine("HWRev      : " + boardInfo.HWRev);
            Console.WriteLine("FWRev      : " + boardInfo.FWRev);
            Console.WriteLine("IP Address : " + boardInfo.IPAddress);
            Console.WriteLine("mask       : " + boardInfo.mask);
            Console.WriteLine("gateway    : " + boardInfo.gateway);
            Console.WriteLine("MAC        : " + boardInfo.MAC);
            Console.WriteLine("SN         : " + boardInfo.SN);
            Console.WriteLine();
            
            // configure channel enabled/disabled states
            bool[] channelsDesired = new bool[] { true, false, false, false };
            // configure generate waveform/generate PRBS pattern configuration type (true is waveform)
            bool[] channelsConfigType = new bool[] { false, false, false, false };
            // configure if we read and write waveform from file, or generate it, we will generate so this value will be false
            bool loadFromFile = false;

            // configure waveform data configuraion Start
            ZenviVo.WaveformData[] waveformData = new ZenviVo.WaveformData[4];

            // configuration parameters for sine waveform
            ZenviVo.WaveformConfiguration waveformConfig = new ZenviVo.WaveformConfiguration();
            // These fields are read again later: Sine takes the whole struct, and GetClockOut and
            // SetRate take DAClineRateIn. SetRate and the filter branch take OSR. Changing them
            // here therefore also changes the clock and rate setup.
            waveformConfig.DAClineRateIn = 53.125;
            waveformConfig.OSR = ZenviVo.AWGMGR_OSR.LOWOSR_LOWFILTER;
            waveformConfig.frequencyIn = 1;
            waveformConfig.amplitude = 127;
            waveformConfig.phase = 0;
            waveformConfig.waveformMode = ZenviVo.AWGMGR_WVFRMMODE.AWGMGR_FIXED_FREQUENCY;

            // configure waveform data configuration End

            // configure PRBS data configuraion Start
            ML_AWG_Manager.PRBSAdvSettings prbsConfigSettings = new ML_AWG_Manager.PRBSAdvSettings();
            prbsConfigSettings.SJ1pp = 1;
            prbsConfigSettings.SJ1FreqMult = 1;
            prbsConfigSettings.filterBandwidth = 30;
            prbsConfigSettings.filtertype = ML_AWG_Manager.AWGMGR_FILTERTYPE.AWGMGR_GAUSSIAN_FILTER;
            prbsConfigSettings.useTaps = false;
            prbsConfigSettings.addRJ = false;
            prbsConfigSettings.addRN = false;
            prbsConfigSettings.addSJ1 = false;
            prbsConfigSettings.addSJ2 = false;

            int[] PRBSBitsCh1 = new int[12]
            {0, 0, 1, 1, 0, 1, 0, 1, 0, 0, 1, 0};
            // configure PRBS data configuration End

            // generate or load waveform data Start
            for (int i = 0; i < 1; i++)
            {
                // A channel enters only if it is enabled and marked as waveform type.
                // channelsConfigType[0] is false, so as set up this block is skipped and
                // waveformData[0] stays a default struct.
                if (channelsDesired[i] && channelsConfigType[i])
                {
                    if (!loadFromFile)
                    {
                        // Sine writes its result into waveformData[i] through ref. The three
                        // values printed after it come from that filled struct, not from
                        // waveformConfig.
                        evnoVoStatus = AWGMgr.Sine(waveformConfig, ref waveformData[i]);
                        Console.WriteLine("Generate Waveform CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                        Console.WriteLine("Generate Waveform CH" + (i + 1) + " data length: " + waveformData[i].dataLength);
                        Console.WriteLine("Generate Waveform CH" + (i + 1) + " real frequency: " + waveformData[i].frequencyOut);
                        Console.WriteLine("Generate Waveform CH" + (i + 1) + " new line rate: " + waveformData[i].DACLineRateOut);
                        Console.WriteLine();

                        String fileName = "Sine.cwfm";
                        // The whole four-element array is exported, not only element i, so entries
                        // for channels that were not generated go out as default structs.
                        evnoVoStatus = AWGMgr.ExportData(fileName, waveformData);
                        Console.WriteLine("Exported Waveform status: " + statusToText(evnoVoStatus));
                    }
                    else
                    {
                        String fileName = "Sine.cwfm";
                        // ImportData fills only element i; the other elements of waveformData are
                        // left as they were.
                        evnoVoStatus = AWGMgr.ImportData(fileName, ref waveformData[i]);
                        Console.WriteLine("Imported Waveform to CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                        Console.WriteLine("Imported Waveform to CH" + (i + 1) + " real frequency: " + waveformData[i].frequencyOut);
                        Console.WriteLine("Imported Waveform to CH" + (i + 1) + " new line rate: " + waveformData[i].DACLineRateOut);
                    }
                }
            }
            Console.WriteLine();
            // generate or load waveform data End

            // configure clock configuration Start
            ZenviVo.AWGMGR_CLOCKSOURCE clockSource = ZenviVo.AWGMGR_CLOCKSOURCE.AWGMGR_INTERNALSRC;
            // The same applyConfig value is passed to every set call that follows. Changing it
            // here affects SetClockSource and SetClockMode.
            bool applyConfig = true;
            // The clock source is set before the clock mode, and both calls receive the same
            // applyConfig value.
            evnoVoStatus = AWGMgr.SetClockSource(clockSource, applyConfig);
            Console.WriteLine("Set Clock Source status: " + statusToText(evnoVoStatus));

            ZenviVo.AWGMGR_CLOCKMODE mode = ZenviVo.AWGMGR_CLOCKMODE.AWGMGR_MONITOR_OVER8;
            double spacingDivider = 1;
            // spacingDivider is passed only here; it is not used by GetClockOut or SetRate.
            evnoVoStatus = AWGMgr.SetClockMode(mode, applyConfig, spacingDivider);
            Console.WriteLine("Set Clock Mode status: " + statusToText(evnoVoStatus));

            double clockMin = 100;
            double clockMax = 200;
            ZenviVo.AWGMGR_OSR outputOSR = ZenviVo.AWGMGR_OSR.LOWOSR_LOWFILTER;

            // GetClockOut returns a number rather than a status, so its result is printed
            // directly. It receives the same source and mode set just above, plus the clockMin and
            // clockMax bounds.
            double outputClock = AWGMgr.GetClockOut(waveformConfig.DAClineRateIn, outputOSR, mode, clockSource, clockMin, clockMax);
            Console.WriteLine("Clock Value: " + outputClock + " MHz");
            Console.WriteLine();
            // configure clock configuration end

            // configure set rate Start
            bool applySR = false;
            // applyConfig is already true at this point; it is assigned again here and every
            // channel call below reuses it. SetRate also receives applySR false and only clockMin,
            // not clockMax.
            applyConfig = true;
            evnoVoStatus = AWGMgr.SetRate(waveformConfig.DAClineRateIn, waveformConfig.OSR, applySR, applyConfig, clockMin);
            Console.WriteLine("Set Rate status: " + statusToText(evnoVoStatus));
            bool useLowFilter = true;
            bool generateFilter = true;
            // The bound of 1 limits the loop to index 0. The manager is called with i + 1, so
            // index 0 is channel 1. Covering all four channels means raising the bound, because
            // every flag array has four entries.
            for (int i = 0; i < 1; i++)
            {
                // Channels that are not desired skip only this block. They still reach
                // SetScalingLevel and EnableChannel below.
                if (channelsDesired[i])
                {
                    if (channelsConfigType[i])
                    {
                        evnoVoStatus = AWGMgr.SetWaveform(i + 1, waveformData[i], applyConfig);
                        Console.WriteLine("Set Waveform CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                    }
                    else
                    {
                        // Channel 1 takes this path because its config type is false. It gets the
                        // PRBS7 pattern, then NRZ eye mode, then polarity, then either amplitude
                        // or filter settings.
                        ZenviVo.AWGMGR_PATTERNTYPE patternType = ZenviVo.AWGMGR_PATTERNTYPE.AWGMGR_PRBS7;
                        evnoVoStatus = AWGMgr.SetPRBS(i + 1, patternType, applyConfig);
                        Console.WriteLine("Set PRBS CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));

                        ZenviVo.AWGMGR_SIGMODULATION sigModulation = ZenviVo.AWGMGR_SIGMODULATION.AWGMGR_NRZ;
                        evnoVoStatus = AWGMgr.SetEyeMode(i + 1, sigModulation, applyConfig);
                        Console.WriteLine("Set PRBS Eye Mode CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));

                        // Two literal booleans are passed here instead of applyConfig, so changing
                        // applyConfig does not affect this call.
                        evnoVoStatus = AWGMgr.SetTXPolarity(i + 1, false, true);
                        Console.WriteLine("Set PRBS Polarity CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));

                        // useLowFilter is true, so only SetAmplitude runs. The else branch sets
                        // the filter amplitude and then chooses a filter by waveformConfig.OSR.
                        if (useLowFilter)
                        {
                            Int32 amp = 200;
                            evnoVoStatus = AWGMgr.SetAmplitude(i + 1, amp, applyConfig);
                            Console.WriteLine("Set Amplitude CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                        }
                        else
                        {
                            double ampPercentage = 100;

                            evnoVoStatus = AWGMgr.SetFilterAmplitude(i + 1, ampPercentage, applyConfig);
                            Console.WriteLine("Set Filter Amplitude CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));

                            // The OSR chosen in waveformConfig decides which filter call is used.
                            // With LOWOSR_LOWFILTER, the seven-value array goes to SetLowFilter
                            // and the two high-filter branches are never reached.
                            if (waveformConfig.OSR == ZenviVo.AWGMGR_OSR.LOWOSR_LOWFILTER)
                            {
                                // low filter mode
                                int[] filterData = new int[7] { 168, 0, 0, 0, 0, 0, 0 };
                                evnoVoStatus = AWGMgr.SetLowFilter(i + 1, filterData, applyConfig);
                                Console.WriteLine("Apply Low Filter CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                            }
                            else if (generateFilter)
                            {
                                // A new int array is zero-filled, so of the 60 entries only the
                                // first is non-zero.
                                int[] channelData = new int[60];
                                channelData[0] = 127;
                                evnoVoStatus = AWGMgr.SetHighFilter_UserDefined(i + 1, channelData, applyConfig);
                                Console.WriteLine("Apply High Filter CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                            }
                            else
                            {
                                // high filter mode
                                ZenviVo.AWGMGR_ROLLOFF rollOff = ZenviVo.AWGMGR_ROLLOFF.AWGMGR_RO_0p5;
                                ZenviVo.AWGMGR_PULSESHAPING pulseShape = ZenviVo.AWGMGR_PULSESHAPING.AWGMGR_RRC;
                                evnoVoStatus = AWGMgr.SetHighFilter_AutoGenerated(i + 1, rollOff, pulseShape, applyConfig);
                                Console.WriteLine("Apply High Filter CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                            }
                        }
                    }
                }

                // Scaling and enabling run for every channel the loop visits, whether or not that
                // channel was configured above.
                int dScale = 80;
                evnoVoStatus = AWGMgr.SetScalingLevel(i + 1, dScale, applyConfig);
                Console.WriteLine("Set Scaling CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));

                Console.WriteLine();

                // Passing channelsDesired[i] lets this one call either enable or disable the
                // channel.
                evnoVoStatus = AWGMgr.EnableChannel(i + 1, channelsDesired[i], applyConfig);
                Console.WriteLine("Enable CH" + (i + 1) + " status: " + statusToText(evnoVoStatus));
                Console.WriteLine();
            }

            // This is called after every set call and before GetActiveConfig; its status is only
            // printed, so a timeout does not stop the readback.
            evnoVoStatus = AWGMgr.WaitForConfiguration(60000);
            Console.WriteLine("Wait for Configuration status: " + statusToText(evnoVoStatus));
            Console.WriteLine();

            ML_AWG_Manager.ConfigurationSettings configSettings = new ML_AWG_Manager.ConfigurationSettings();
            evnoVoStatus = AWGMgr.GetActiveConfig(ref configSettings);
            Console.WriteLine("Get Active Config status: " + statusToText(evnoVoStatus));
            // Each per-channel array below is read at indices 0 to 3, matching channel numbers i +
            // 1 from 1 to 4.
            Console.WriteLine("DAC Rate         : " + configSettings.DACSamplingFrequency + " GHz");
            Console.WriteLine("Line Rate        : " + configSettings.DAClineRate + " GHz");
            Console.WriteLine("OSR              : " + configSettings.oversampling);
            Console.WriteLine("PLL Clock        : " + configSettings.PLLClock + " MHz");
            Console.WriteLine("Output Clock     : " + configSettings.clockOut + " MHz");
            Console.WriteLine("Ch1 Data Length  : " + configSettings.dataLength[0]);
            Console.WriteLine("Ch2 Data Length  : " + configSettings.dataLength[1]);
            Console.WriteLine("Ch3 Data Length  : " + configSettings.dataLength[2]);
            Console.WriteLine("Ch4 Data Length  : " + configSettings.dataLength[3]);
            Console.WriteLine("Ch1 Enabled      : " + configSettings.isEnabled[0]);
            Console.WriteLine("Ch2 Enabled      : " + configSettings.isEnabled[1]);
            Console.WriteLine("Ch3 Enabled      : " + configSettings.isEnabled[2]);
            Console.WriteLine("Ch4 Enabled      : " + configSettings.isEnabled[3]);
            Console.WriteLine("Ch1 Scale Level  : " + configSettings.scalingLevel[0] + " %");
            Console.WriteLine("Ch2 Scale Level  : " + configSettings.scalingLevel[1] + " %");
            Console.WriteLine("Ch3 Scale Level  : " + configSettings.scalingLevel[2] + " %");
            Console.WriteLine("Ch4 Scale Level  : " + configSettings.scalingLevel[3] + " %");
            Console.WriteLine("Ch1 Mode         : " + configSettings.mode[0]);
            Console.WriteLine("Ch2 Mode         : " + configSettings.mode[1]);
            Console.WriteLine("Ch3 Mode         : " + configSettings.mode[2]);
            Console.WriteLine("Ch4 Mode         : " + configSettings.mode[3]);
            Console.WriteLine("Ch1 Modulation   : " + configSettings.modulation[0]);
            Console.WriteLine("Ch2 Modulation   : " + configSettings.modulation[1]);
            Console.WriteLine("Ch3 Modultation  : " + configSettings.modulation[2]);
            Console.WriteLine("Ch4 Modulation   : " + configSettings.modulation[3]);
            Console.WriteLine("Ch1 Pattern Type : " + configSettings.pattern[0]);
            Console.WriteLine("Ch2 Pattern Type : " + configSettings.pattern[1]);
            Console.WriteLine("Ch3 Pattern Type : " + configSettings.pattern[2]);
            Console.WriteLine("Ch4 Pattern Type : " + configSettings.pattern[3]);
            Console.WriteLine("Ch1 Inverted     : " + configSettings.isInverted[0]);
            Console.WriteLine("Ch2 Inverted     : " + configSettings.isInverted[1]);
            Console.WriteLine("Ch3 Inverted     : " + configSettings.isInverted[2]);
            Console.WriteLine("Ch4 Inverted     : " + configSettings.isInverted[3]);
            Console.WriteLine("Ch1 Filter Ampl  : " + configSettings.filterAmplitude[0]);
            Console.WriteLine("Ch2 Filter Ampl  : " + configSettings.filterAmplitude[1]);
            Console.WriteLine("Ch3 Filter Ampl  : " + configSettings.filterAmplitude[2]);
            Console.WriteLine("Ch4 Filter Ampl  : " + configSettings.filterAmplitude[3]);
            Console.WriteLine("Ch1 Lane Skew    : " + configSettings.laneSkew[0]);
            Console.WriteLine("Ch2 Lane Skew    : " + configSettings.laneSkew[1]);
            Console.WriteLine("Ch3 Lane Skew    : " + configSettings.laneSkew[2]);
            Console.WriteLine("Ch4 Lane Skew    : " + configSettings.laneSkew[3]);
            Console.WriteLine();

            // Disconnect comes before DestroyInstance, and DestroyInstance's result is not
            // checked.
            evnoVoStatus = AWGMgr.Disconnect();
            Console.WriteLine("Disconnect status: " + statusToText(evnoVoStatus));
            AWGMgr.DestroyInstance();
        }
    }
}
