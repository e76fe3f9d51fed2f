/*
 * Checks the waveform generators, each of which fills a WaveformData buffer with one cycle of
 * samples and reports the line rate and frequency it used, along with the FFT, file export and
 * import, ADC readback and input rejection. Config builds a low-OSR setup with amplitude 100 and
 * phase 0, Samples trims the buffer to dataLength, and SignChanges counts zero crossings. Every
 * expected length equals 2 × rate / frequency; for example, a rate of 10 and a frequency of 0.1
 * give 200 samples. All tests share the connected wrapper from ConnectedTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using ML_AWG_Manager;
using Xunit;

namespace Tests
{
    public class WaveformTests : ConnectedTests
    {

        private static WaveformConfiguration Config(double rate, double frequency, AWGMGR_WVFRMMODE mode = AWGMGR_WVFRMMODE.AWGMGR_FIXED_FREQUENCY)
        {
            return new WaveformConfiguration { DAClineRateIn = rate, OSR = AWGMGR_OSR.LOWOSR_LOWFILTER, frequencyIn = frequency, amplitude = 100, phase = 0, waveformMode = mode };
        }

        /// <summary>
        /// The buffer can be longer than the waveform, so only the first dataLength samples count.
        /// </summary>
        private static short[] Samples(WaveformData data)
        {
            return data.data.Take((int)data.dataLength).ToArray();
        }

        /// <summary>
        /// Zeros are skipped, and last starts at 0, so the first nonzero sample never counts as a
        /// change. For example, 5, 0, −3, 2 gives 2.
        /// </summary>
        private static int SignChanges(short[] samples)
        {
            int changes = 0, last = 0;
            foreach (short sample in samples.Where(s => s != 0))
            {
                if (Math.Sign(sample) == -last)
                    changes++;
                last = Math.Sign(sample);
            }
            return changes;
        }

        [Fact]
        public void SineHoldsOneCycleAndFollowsTheWaveformMode()
        {
            WaveformData data = new WaveformData();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Sine(Config(53.125, 1), ref data));
            Assert.Equal(106u, data.dataLength);
            Assert.Equal(1, data.frequencyOut);
            Assert.Equal(53, data.DACLineRateOut);
            short[] samples = Samples(data);
            // In one cycle the single change is from the positive half to the negative half.
            Assert.Equal(1, SignChanges(samples));
            Assert.Equal(100, samples.Max());
            Assert.Equal(-100, samples.Min());

            // In fixed-line-rate mode the rate stays 53.125, the length is 2 × 53.125 = 106.25 cut
            // to 106, and the frequency becomes 106.25 / 106 ≈ 1.0024 to fit that length. In
            // fixed-frequency mode above, the rate was rounded to 53 instead.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Sine(Config(53.125, 1, AWGMGR_WVFRMMODE.AWGMGR_FIXED_LINERATE), ref data));
            Assert.Equal(53.125, data.DACLineRateOut);
            Assert.Equal(106.25 / 106, data.frequencyOut);
        }

        [Fact]
        public void EveryGeneratorFillsOneCycleFromItsParameters()
        {
            WaveformConfiguration config = Config(10, 0.1);
            WaveformData data = new WaveformData();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Square(config, 25, ref data));
            Assert.Equal(200u, data.dataLength);
            // A duty of 25 makes 50 of the 200 samples positive.
            Assert.Equal(50, Samples(data).Count(s => s > 0));

            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Stairs(config, 4, ref data));
            Assert.Equal(4, Samples(data).Distinct().Count());
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Trapezoid(config, 10, 20, 30, 40, ref data));
            Assert.Equal(0, data.data[19]);
            Assert.Equal(50, data.data[50]);
            Assert.Equal(100, data.data[119]);
            Assert.Equal(25, data.data[180]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Triangle(config, ref data));
            // The triangle peaks a quarter of the way through the 200 samples.
            Assert.Equal(100, data.data[50]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.HalfSine(config, ref data));
            Assert.Equal(100, data.data[100]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.HaverSine(config, ref data));
            Assert.Equal(0, data.data[0]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Gaussian(config, 10, ref data));
            // Gaussian and Lorentz, both given 10, fall to half amplitude at index 90, ten samples
            // before the midpoint.
            Assert.Equal(50, data.data[90]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Lorentz(config, 10, ref data));
            Assert.Equal(50, data.data[90]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Sinc(config, 4, ref data));
            Assert.Equal(100, data.data[100]);
            // Sinc peaks at the midpoint and is zero 25 samples earlier.
            Assert.Equal(0, data.data[75]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Logarithmic(config, ref data));
            Assert.Equal(0, data.data[0]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ExponentialRise(config, 1, ref data));
            // 63 and 37 match 100 × (1 − e^−1) and 100 × e^−1, rounded.
            Assert.Equal(63, data.data[20]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ExponentialFall(config, 1, ref data));
            Assert.Equal(37, data.data[20]);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.DampedOscillation(config, 6, 2, ref data));
            Assert.Equal(5, SignChanges(Samples(data)));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.DistortedSine(config, 30, ref data));
            Assert.Equal(100, Samples(data).Max());
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SurgePulse(config, 20, 2, 50, ref data));
            Assert.Equal(50, Samples(data).Max());
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Multitone(config, 3, 0.2, AWGMGR_MULTITONEPHASEDIST.AWGMGR_SCHROEDER, 0, ref data));
            // The cast to int comes first, because Math.Abs on a short throws for short.MinValue.
            Assert.Equal(100, Samples(data).Max(s => Math.Abs((int)s)));

            double[] points = { 0, 0.5, 1, -1 };
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.CustomData(10, AWGMGR_OSR.LOWOSR_LOWFILTER, points, 4, ref data));
            // Points from −1 to 1 are scaled to ±127; 0.5 × 127 = 63.5 comes out as 64.
            Assert.Equal(new short[] { 0, 64, 127, -127 }, Samples(data));
            // Four points at a rate of 10 give a frequency of 2 × 10 / 4 = 5.
            Assert.Equal(5, data.frequencyOut);
        }

        [Fact]
        public void ChirpSweepsUpByEitherLaw()
        {
            WaveformData linear = new WaveformData(), exponential = new WaveformData();
            // 2 × 50 / 0.01 = 10000 samples, split in halves of 5000 below.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Chirp(Config(50, 0.01), 0.05, 1, Chirptype.Linear, ref linear));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.Chirp(Config(50, 0.01), 0.05, 1, Chirptype.Exponential, ref exponential));
            foreach (short[] samples in new[] { Samples(linear), Samples(exponential) })
                Assert.True(SignChanges(samples.Take(5000).ToArray()) < SignChanges(samples.Skip(5000).ToArray()));
            Assert.NotEqual(Samples(linear), Samples(exponential));
            // The same chirp with 60 in place of 1 is refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.Chirp(Config(50, 0.01), 0.05, 60, Chirptype.Linear, ref linear));
        }

        [Fact]
        public void BitPatternsFollowTheirPolynomialModulationAndBits()
        {
            WaveformConfiguration config = Config(10, 1, AWGMGR_WVFRMMODE.AWGMGR_FIXED_LINERATE);
            WaveformData data = new WaveformData();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.PRBS(config, AWGMGR_SIGMODULATION.AWGMGR_NRZ, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7, false, ref data));
            // At fixed line rate, PRBS7's 127 bits take 2 samples each (254), and the pattern
            // repeats at 10 / 127.
            Assert.Equal(254u, data.dataLength);
            Assert.Equal(10.0 / 127, data.frequencyOut);
            // Reads one bit from every second sample.
            int[] bits = Enumerable.Range(0, 127).Select(i => data.data[2 * i] > 0 ? 1 : 0).ToArray();
            // Each 7-bit window is built by shifting in bits, and the % 127 lets windows near the
            // end wrap round to the start of the cycle.
            var windows = Enumerable.Range(0, 127).Select(i => Enumerable.Range(0, 7).Aggregate(0, (w, j) => w * 2 + bits[(i + j) % 127]));
            // 127 distinct windows out of 128 possible 7-bit values: every state but one appears
            // exactly once, as a maximal-length sequence gives.
            Assert.Equal(127, windows.Distinct().Count());

            WaveformData pam4 = new WaveformData(), gray = new WaveformData();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.PRBS(config, AWGMGR_SIGMODULATION.AWGMGR_PAM4, AWGMGR_PATTERNTYPE.AWGMGR_PRBS9, false, ref pam4));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.PRBS(config, AWGMGR_SIGMODULATION.AWGMGR_PAM4, AWGMGR_PATTERNTYPE.AWGMGR_PRBS9, true, ref gray));
            // PAM4 uses four evenly spaced levels, with ±33 standing for 100 / 3.
            Assert.Equal(new short[] { -100, -33, 33, 100 }, Samples(pam4).Distinct().OrderBy(s => s));
            // Gray coding changes the samples but not the level set.
            Assert.NotEqual(Samples(pam4), Samples(gray));

            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SerialData(config, new[] { 1, 0, 0, 1 }, 4, ref data));
            // Each bit becomes two samples, at +100 for 1 and −100 for 0.
            Assert.Equal(new short[] { 100, 100, -100, -100, -100, -100, 100, 100 }, Samples(data));
            // A bit value of 2 is refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.SerialData(config, new[] { 1, 2 }, 2, ref data));
        }

        [Fact]
        public void EachEnabledPRBSOptionChangesTheSamples()
        {
            WaveformConfiguration config = Config(10, 1, AWGMGR_WVFRMMODE.AWGMGR_FIXED_LINERATE);
            WaveformData plain = new WaveformData(), advanced = new WaveformData();
            awg.PRBS(config, AWGMGR_SIGMODULATION.AWGMGR_NRZ, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7, false, ref plain);
            PRBSAdvSettings settings = new PRBSAdvSettings { taps = new int[15] };
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.PRBSWithJitter(config, AWGMGR_SIGMODULATION.AWGMGR_NRZ, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7, false, settings, ref advanced));
            // With every option off, PRBSWithJitter must give the same samples as plain PRBS.
            Assert.Equal(Samples(plain), Samples(advanced));

            // Each entry turns on exactly one option, so each change can be traced to that option
            // alone.
            PRBSAdvSettings[] options = new PRBSAdvSettings[5];
            for (int i = 0; i < options.Length; i++)
                options[i] = new PRBSAdvSettings { taps = new int[15] };
            options[0].useTaps = true;
            options[0].taps[7] = 3;
            options[0].taps[8] = -1;
            options[1].addSJ1 = true;
            options[1].SJ1pp = 40;
            options[1].SJ1FreqMult = 1;
            options[2].addRJ = true;
            options[2].RJStdDev = 10;
            // Only the bandwidth is set here, with no flag, so a nonzero bandwidth alone must
            // change the output.
            options[3].filterBandwidth = 5;
            options[4].addRN = true;
            options[4].RNStdDev = 5;
            foreach (PRBSAdvSettings option in options)
            {
                Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.PRBSWithJitter(config, AWGMGR_SIGMODULATION.AWGMGR_NRZ, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7, false, option, ref advanced));
                Assert.NotEqual(Samples(plain), Samples(advanced));
            }
        }

        [Fact]
        public void ForwardFindsATonesBin()
        {
            // A 16-point cosine with 3 cycles; Forward works in place on this array.
            Complex[] tone = Enumerable.Range(0, 16).Select(n => new Complex(Math.Cos(2 * Math.PI * 3 * n / 16), 0)).ToArray();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, EVNOVO_Manager.Forward(tone));
            // An unnormalized transform of a real cosine puts N / 2 = 8 in bin 3 and in its mirror
            // bin 16 − 3 = 13, and 0 elsewhere, checked to 9 decimals.
            Assert.Equal(8, tone[3].Magnitude, 9);
            Assert.Equal(8, tone[13].Magnitude, 9);
            Assert.Equal(0, tone[4].Magnitude, 9);
        }

        [Fact]
        public void ExportThenImportGivesBackTheSamplesAndRates()
        {
            WaveformData[] channels = new WaveformData[4];
            // Only channel 2's slot (index 1) gets a waveform; the other slots stay default.
            awg.Sine(Config(53.125, 1, AWGMGR_WVFRMMODE.AWGMGR_FIXED_LINERATE), ref channels[1]);
            // A fresh name in the temp folder, so parallel runs cannot clash over the file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cwfm");
            try
            {
                Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ExportData(path, channels));
                WaveformData imported = new WaveformData();
                // Import fills a single WaveformData, which must equal the one filled channel,
                // samples and rates alike.
                Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ImportData(path, ref imported));
                Assert.Equal(Samples(channels[1]), Samples(imported));
                Assert.Equal(channels[1].DACLineRateOut, imported.DACLineRateOut);
                Assert.Equal(channels[1].frequencyOut, imported.frequencyOut);
                Assert.Equal(channels[1].OSR, imported.OSR);

                AssertWaitsForTheLock(awg, () => awg.ExportData(path, channels));
                AssertWaitsForTheLock(awg, () => awg.ImportData(path, ref imported));
                // This wrapper is never connected, yet its file calls still wait on its lock.
                ZenviVo.EVNOVO_Manager zenvivo = new ZenviVo.EVNOVO_Manager();
                ZenviVo.WaveformData[] zenvivoChannels = new ZenviVo.WaveformData[4];
                AssertWaitsForTheLock(zenvivo, () => zenvivo.ImportData(path, ref zenvivoChannels[1]));
                AssertWaitsForTheLock(zenvivo, () => zenvivo.ExportData(path, zenvivoChannels));
                zenvivo.DestroyInstance();
            }
            finally
            {
                // Deleted in finally, so the file goes even when an assertion fails; the import
                // below then hits a missing file and returns AWGMGR_FAILED.
                File.Delete(path);
            }
            WaveformData missing = new WaveformData();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_FAILED, awg.ImportData(path, ref missing));
        }

        [Fact]
        public void ReadADCDataShowsWhatTheEnabledChannelsOutput()
        {
            WaveformData sine = new WaveformData();
            // 2 × 10 / 1 = 20 samples, confirmed below through dataLength[0].
            awg.Sine(Config(10, 1), ref sine);
            awg.SetRate(10, AWGMGR_OSR.LOWOSR_LOWFILTER);
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.SetWaveform(1, sine));
            awg.SetScalingLevel(1, 80);
            awg.EnableChannel(1, true);
            awg.SetPRBS(2, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7);
            awg.SetEyeMode(2, AWGMGR_SIGMODULATION.AWGMGR_NRZ);
            awg.SetTXPolarity(2, true);
            awg.EnableChannel(2, true);
            ConfigurationSettings config = new ConfigurationSettings();
            awg.GetActiveConfig(ref config);
            Assert.Equal(20u, config.dataLength[0]);
            WaveformData pattern = new WaveformData();
            // A full-scale (127) copy of the same PRBS7 pattern, to compare against channel 2's
            // output.
            WaveformConfiguration fullScale = Config(10, 1);
            fullScale.amplitude = 127;
            awg.PRBS(fullScale, AWGMGR_SIGMODULATION.AWGMGR_NRZ, AWGMGR_PATTERNTYPE.AWGMGR_PRBS7, false, ref pattern);

            double[] x = new double[30];
            double[,] y = new double[4, 30];
            Assert.Equal(AWGMGR_STATUS.AWGMGR_SUCCESS, awg.ReadADCData(30, x, y));
            // Asserts that x[1] is 0.05.
            Assert.Equal(0.05, x[1], 12);
            for (int i = 0; i < 30; i++)
            {
                // Channel 1 repeats its 20-sample sine, scaled by 0.8 for the scaling level of 80.
                Assert.Equal(sine.data[i % 20] * 0.8, y[0, i], 9);
                // Channel 2 is inverted, so it reads the negated pattern; channel 3, never
                // enabled, reads 0.
                Assert.Equal(-pattern.data[i], y[1, i]);
                Assert.Equal(0, y[2, i]);
            }
        }

        [Fact]
        public void GeneratorsRejectZeroRatesAndOverflowingBuffers()
        {
            WaveformData data = new WaveformData();
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.Sine(Config(10, 0), ref data));
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.Sine(Config(0, 1), ref data));
            // 2 × 10 / 0.0001 = 200000 samples is too many and is refused, as are a zero frequency
            // and a zero rate.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.Sine(Config(10, 0.0001), ref data));
            // After these failures the buffer stays empty.
            Assert.Equal(0u, data.dataLength);
            // 33601 custom points are refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.CustomData(10, AWGMGR_OSR.LOWOSR_LOWFILTER, new double[33601], 33601, ref data));
            // A duty of 100 is refused.
            Assert.Equal(AWGMGR_STATUS.AWGMGR_INVALID_INPUT, awg.Square(Config(10, 1), 100, ref data));
        }
    }
}
