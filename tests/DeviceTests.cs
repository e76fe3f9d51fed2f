/*
 * Checks the device wrapper's lifecycle, board queries, network and power settings, clock
 * arithmetic, staged versus applied settings, filter rules and error statuses against a connection
 * on this machine. xUnit builds a new test-class instance for each test and disposes it
 * afterwards, so the base class gives every test its own connected wrapper and no state carries
 * over. Calls that take a trailing false only stage a setting, and ActiveConfig shows whether it
 * has been applied yet. AssertWaitsForTheLock reaches the wrapper's private lock by reflection to
 * show that a call serializes on it.
 */
using System;
using System.Reflection;
using System.Threading;
using ML_AWG_Manager;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets its own wrapper, connected to this machine, and destroys it afterwards.
    /// </summary>
    public abstract class ConnectedTests : IDisposable
    {
        /// <summary>
        /// A field initializer, so each test-class instance, and therefore each test, gets its own
        /// wrapper before the constructor connects it.
        /// </summary>
        protected readonly EVNOVO_Manager awg = new EVNOVO_Manager();

        protected ConnectedTests()
        {
            // A failed connect throws here, so the test is reported as failing before its body
            // runs.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Connect("127.0.0.1"));
        }

        public void Dispose()
        {
            // Runs after each test so the wrapper's instance does not outlive it; a destroyed
            // instance refuses later calls, as ConnectDisconnectAndDestroy shows.
            awg.DestroyInstance();
        }

        /// <summary>
        /// Holds the wrapper's lock while the call starts on another thread: the call must wait for it.
        /// </summary>
        protected static void AssertWaitsForTheLock(object manager, Action call)
        {
            // The parameter is typed object so that wrappers from both namespaces can be passed,
            // as long as each has a private instance field named _lockObj; if the field is
            // missing, GetField returns null and the test fails with a NullReferenceException.
            object lockObj = manager.GetType().GetField("_lockObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            // The thread is only started once the lock is held, so the call cannot slip through
            // before the lock is taken.
            Thread thread = new Thread(() => call());
            lock (lockObj)
            {
                thread.Start();
                // Join(200) returns false while the call is still running after 200 ms, so a call
                // that never takes the lock finishes in time and fails this assertion.
                Assert.False(thread.Join(200));
            }
            // Once the lock is released, the unbounded Join waits for the call to finish, so the
            // thread does not run on into the next test or into Dispose.
            thread.Join();
        }
    }

    public class DeviceTests : ConnectedTests
    {

        /// <summary>
        /// Reads what the device is actually running, as opposed to what has only been staged.
        /// </summary>
        private ConfigurationSettings ActiveConfig()
        {
            ConfigurationSettings config = new ConfigurationSettings();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.GetActiveConfig(ref config));
            return config;
        }

        [Fact]
        public void ConnectDisconnectAndDestroy()
        {
            mlawgmgr_api_version version = awg.GetAPIVersion();
            BoardInfo info = new BoardInfo();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.GetInfo(ref info));
            // The firmware revision is the API version joined with dots; for example, major 1,
            // minor 2 and revision 3 must read as "1.2.3".
            Assert.Equal(version.major + "." + version.minor + "." + version.revision, info.FWRev);

            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Disconnect());
            // A second disconnect does not succeed quietly: it reports that nothing is connected.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_NOT_CONNECTED, awg.Disconnect());
            // Reconnecting by host name works after a disconnect, which leaves the wrapper
            // connected for Dispose.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Connect("localhost"));

            // A separate instance is used so that the base-class wrapper stays usable; destroying
            // an instance that never connected makes Connect answer AWGMGR_INVALID_INSTANCE
            // instead of connecting.
            EVNOVO_Manager destroyed = new EVNOVO_Manager();
            destroyed.DestroyInstance();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INSTANCE, destroyed.Connect("127.0.0.1"));
        }

        [Fact]
        public void ZenviVoResetInstanceLeavesANewUnconnectedInstance()
        {
            ZenviVo.EVNOVO_Manager zenvivo = new ZenviVo.EVNOVO_Manager();
            Assert.Equal(ZenviVo.AWGMGR_STATUS.AWGMGR_SUCCESS, zenvivo.Connect("127.0.0.1"));
            // Unlike DestroyInstance, ResetInstance leaves a usable instance: it is no longer
            // connected, yet Connect succeeds again straight away.
            zenvivo.ResetInstance();
            Assert.Equal(ZenviVo.AWGMGR_STATUS.AWGMGR_NOT_CONNECTED, zenvivo.Disconnect());
            Assert.Equal(ZenviVo.AWGMGR_STATUS.AWGMGR_SUCCESS, zenvivo.Connect("127.0.0.1"));

            ZenviVo.AWGMGR_FwOptions options = new ZenviVo.AWGMGR_FwOptions();
            Assert.Equal(ZenviVo.AWGMGR_STATUS.AWGMGR_SUCCESS, zenvivo.GetSupportedFeatures(ref options));
            Assert.Equal(0x7, options.clockInOptions);
            Assert.Equal(0x3F, options.clockOutOptions);
            // GetSupportedFeatures on the ZenviVo wrapper must also wait on that wrapper's lock.
            AssertWaitsForTheLock(zenvivo, () => zenvivo.GetSupportedFeatures(ref options));
            // Destroyed by hand, because the base class's Dispose only handles awg.
            zenvivo.DestroyInstance();
        }

        [Fact]
        public void DeviceInformation()
        {
            AWGMGR_CalibrationInfo calibration = new AWGMGR_CalibrationInfo();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.GetCalibrationInfo(ref calibration));
            Assert.True(calibration.amplitudeCalStatus);

            AWGMGR_FwOptions options = new AWGMGR_FwOptions();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.GetSupportedFeatures(ref options));
            Assert.Equal(0x7, options.clockInOptions);

            int temperature = 0;
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ReadTemperature(ref temperature));
            // The reading is 30 when no channel is enabled; enabling channel 3 with the default
            // arguments raises it to 35.
            Assert.Equal(30, temperature);
            awg.EnableChannel(3, true);
            awg.ReadTemperature(ref temperature);
            Assert.Equal(35, temperature);
        }

        [Fact]
        public void NetworkConfigurationShowsInInfoUntilFactoryReset()
        {
            // Connecting to a second loopback address without disconnecting first is accepted, and
            // factory reset later restores that address into the board info.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Connect("127.0.0.9"));
            NetworkConfiguration network = new NetworkConfiguration { IPAddress = "127.1.2.3", mask = "255.255.0.0", gateway = "127.1.0.1" };
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetNetworkConfiguration(ref network));
            BoardInfo info = new BoardInfo();
            // The new address and mask show in GetInfo immediately; the gateway is not read back.
            awg.GetInfo(ref info);
            Assert.Equal("127.1.2.3", info.IPAddress);
            Assert.Equal("255.255.0.0", info.mask);

            NetworkConfiguration invalid = new NetworkConfiguration { IPAddress = "127.1.2.300", mask = "255.255.0.0", gateway = "127.1.0.1" };
            // An octet of 300 is over 255 and is refused with AWGMGR_INVALID_INPUT.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetNetworkConfiguration(ref invalid));

            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetPowerSavingMode(true));
            int temperature = 0;
            awg.ReadTemperature(ref temperature);
            // Power saving lowers the reading from 30 to 25.
            Assert.Equal(25, temperature);

            // Factory reset undoes both changes: the network falls back to the connection address
            // with the default mask, and power saving is turned off, so the reading is 30 again.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ResetFactorySettings());
            awg.GetInfo(ref info);
            Assert.Equal("127.0.0.9", info.IPAddress);
            Assert.Equal("255.0.0.0", info.mask);
            awg.ReadTemperature(ref temperature);
            Assert.Equal(30, temperature);
        }

        [Fact]
        public void ClockOutFollowsModeSourceAndWindow()
        {
            // Expected PLL output for a line rate of 53.125: 53.125 × 2 × 1000 / 32 = 3320.3125.
            // High OSR doubles it to 6640.625.
            double pll = 53.125 * 2 * 1000 / 32;
            Assert.Equal(pll, awg.GetClockOut(53.125, AWGMGR_OSR.LOWOSR_LOWFILTER, AWGMGR_CLOCKMODE.AWGMGR_PLLOUT, AWGMGR_CLOCKSOURCE.AWGMGR_INTERNALSRC, 0, 0));
            Assert.Equal(2 * pll, awg.GetClockOut(53.125, AWGMGR_OSR.HIGHOSR_HIGHFILTER, AWGMGR_CLOCKMODE.AWGMGR_PLLOUT, AWGMGR_CLOCKSOURCE.AWGMGR_INTERNALSRC, 0, 0));
            // In clock-source-out mode with an external source, the external frequency argument
            // (100) is returned as it is, whatever the rate.
            Assert.Equal(100, awg.GetClockOut(53.125, AWGMGR_OSR.LOWOSR_LOWFILTER, AWGMGR_CLOCKMODE.AWGMGR_CLOCKSOURCEOUT, AWGMGR_CLOCKSOURCE.AWGMGR_EXTERNALSRC, 100, 0));
            // Monitor-over-8 with the internal source gives 3320.3125 / 8 / 4 = 103.759765625; the
            // last two arguments do not change the result here.
            Assert.Equal(pll / 8 / 4, awg.GetClockOut(53.125, AWGMGR_OSR.LOWOSR_LOWFILTER, AWGMGR_CLOCKMODE.AWGMGR_MONITOR_OVER8, AWGMGR_CLOCKSOURCE.AWGMGR_INTERNALSRC, 100, 200));

            awg.SetRate(53.125, AWGMGR_OSR.LOWOSR_LOWFILTER);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetClockSource(AWGMGR_CLOCKSOURCE.AWGMGR_EXTERNALTHRUPLL));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetClockMode(AWGMGR_CLOCKMODE.AWGMGR_MONITOR_OVER2, true, 1000));
            ConfigurationSettings config = ActiveConfig();
            // With the source set through the PLL, the PLL clock still follows the rate set just
            // before it.
            Assert.Equal(pll, config.PLLClock);
            // Monitor-over-2 gives 3320.3125 / 2 / 2 = 830.078125; the 1000 passed to SetClockMode
            // does not appear in the result.
            Assert.Equal(pll / 2 / 2, config.clockOut);
        }

        [Fact]
        public void RateIsActiveOnlyOnceApplied()
        {
            // With both trailing flags false, the rate is only staged: the wait times out after
            // 100 ms and the active line rate keeps the 0 of a fresh connection.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetRate(25, AWGMGR_OSR.HIGHOSR_HIGHFILTER, false, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_TIMEOUT, awg.WaitForSetRate(100));
            Assert.Equal(0, ActiveConfig().DAClineRate);

            // The default overload applies the rate, so the wait now succeeds.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetRate(26, AWGMGR_OSR.HIGHOSR_HIGHFILTER));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.WaitForSetRate(100));
            ConfigurationSettings config = ActiveConfig();
            Assert.Equal(26, config.DAClineRate);
            Assert.Equal(AWGMGR_OSR.HIGHOSR_HIGHFILTER, config.oversampling);
            // At high OSR the DAC sampling frequency is 4 × 26 = 104.
            Assert.Equal(104, config.DACSamplingFrequency);

            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetRate(0, AWGMGR_OSR.LOWOSR_LOWFILTER));
        }

        [Fact]
        public void ChannelSettingsShowInTheActiveConfigOnceApplied()
        {
            // Each setter gets a trailing false, so all of these are staged for channel 2 and
            // nothing reaches the device yet.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetPRBS(2, AWGMGR_PATTERNTYPE.AWGMGR_PRBS31, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetEyeMode(2, AWGMGR_SIGMODULATION.AWGMGR_NRZ, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetTXPolarity(2, true, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetScalingLevel(2, 70, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetLaneSkew(2, -12.5, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetFilterAmplitude(2, 40, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetInnerEye(2, 50, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.EnableChannel(2, true, false));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_TIMEOUT, awg.WaitForConfiguration(100));
            // Channel numbers start at 1 while the config arrays start at 0, so channel 2 sits at
            // index 1.
            Assert.False(ActiveConfig().isEnabled[1]);

            double min = 0, max = 0;
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.GetAmplitudeLimits(2, ref min, ref max));
            // With the scaling level staged at 70, channel 2's amplitude limits read 70 to 700.
            Assert.Equal(70, min);
            Assert.Equal(700, max);
            // 701, one above the maximum, is refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetAmplitude(2, 701));
            // This call uses the default arguments, so it applies everything staged above, and
            // WaitForConfiguration now succeeds.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetAmplitude(2, 350));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.WaitForConfiguration(100));

            ConfigurationSettings config = ActiveConfig();
            Assert.Equal(new[] { false, true, false, false }, config.isEnabled);
            Assert.Equal(AWGMGR_MODE.AWGMGR_PRBS, config.mode[1]);
            Assert.Equal(AWGMGR_PATTERNTYPE.AWGMGR_PRBS31, config.pattern[1]);
            Assert.Equal(AWGMGR_SIGMODULATION.AWGMGR_NRZ, config.modulation[1]);
            Assert.True(config.isInverted[1]);
            Assert.Equal(70, config.scalingLevel[1]);
            Assert.Equal(-12.5, config.laneSkew[1]);
            Assert.Equal(40, config.filterAmplitude[1]);
            // 75 is refused while 70 was accepted above.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetScalingLevel(2, 75));
        }

        [Fact]
        public void FiltersFollowTheStagedOversampling()
        {
            // The low filter takes 7 coefficients and the high filter 60; each holds a single
            // nonzero tap at index 0.
            int[] low = new int[7] { 168, 0, 0, 0, 0, 0, 0 };
            int[] high = new int[60];
            high[0] = 127;
            // At low OSR only the low filter is accepted; both kinds of high filter return
            // AWGMGR_INCOMPATIBLE_CONFIG.
            awg.SetRate(53.125, AWGMGR_OSR.LOWOSR_LOWFILTER);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetLowFilter(1, low));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INCOMPATIBLE_CONFIG, awg.SetHighFilter_UserDefined(1, high));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INCOMPATIBLE_CONFIG, awg.SetHighFilter_AutoGenerated(1, AWGMGR_ROLLOFF.AWGMGR_RO_0p5, AWGMGR_PULSESHAPING.AWGMGR_RRC));

            // Switching to high OSR reverses which filters are accepted.
            awg.SetRate(53.125, AWGMGR_OSR.HIGHOSR_HIGHFILTER);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INCOMPATIBLE_CONFIG, awg.SetLowFilter(1, low));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetHighFilter_UserDefined(1, high));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetHighFilter_AutoGenerated(1, AWGMGR_ROLLOFF.AWGMGR_RO_0p5, AWGMGR_PULSESHAPING.AWGMGR_RRC));
            // The literal 0 converts implicitly to the roll-off enum, and that roll-off is
            // refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetHighFilter_AutoGenerated(1, 0, AWGMGR_PULSESHAPING.AWGMGR_RC));
            high[5] = 256;
            // A tap of 256 is refused, while 127 was accepted above.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetHighFilter_UserDefined(1, high));
        }

        [Fact]
        public void CallsFailBeforeConnectOffThisMachineAndOutsideTheChannels()
        {
            EVNOVO_Manager unconnected = new EVNOVO_Manager();
            // Before any connect, device calls report AWGMGR_NOT_CONNECTED.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_NOT_CONNECTED, unconnected.SetRate(53.125, AWGMGR_OSR.LOWOSR_LOWFILTER));
            // An address off this machine also ends in AWGMGR_NOT_CONNECTED.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_NOT_CONNECTED, unconnected.Connect("192.0.2.1"));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_NOT_CONNECTED, unconnected.EnableChannel(1, true));
            // An empty address is refused as AWGMGR_INVALID_INPUT rather than as a failed
            // connection.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, unconnected.Connect(""));
            unconnected.DestroyInstance();

            // Channels run from 1 to 4, so both 0 and 5 are refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.EnableChannel(0, true));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SetPRBS(5, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7));
        }
    }
}
