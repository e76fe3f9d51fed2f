/*
 * Drives the console sample program Programmer_guide: it checks statusToText's mapping and runs
 * Main by reflection while capturing what it prints. The full run must report success at every
 * step and print the expected configuration; the run with an empty address must report each
 * failure and still finish. Console.Out belongs to the whole process, so RunMain swaps it under a
 * lock and always puts it back.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;
using ZenviVo;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StatusToTextNamesEachStatusAndSendsTheRestToTheDefault()
        {
            Assert.Equal("AWGMGR_SUCCESS", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_SUCCESS));
            Assert.Equal("AWGMGR_NOT_CONNECTED", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_NOT_CONNECTED));
            Assert.Equal("AWGMGR_INVALID_INPUT", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_INVALID_INPUT));
            Assert.Equal("AWGMGR_INVALID_INSTANCE", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_INVALID_INSTANCE));
            Assert.Equal("AWGMGR_INCOMPATIBLE_CONFIG", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_INCOMPATIBLE_CONFIG));
            Assert.Equal("AWGMGR_UNINITIALIZED_INSTANCE", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_UNINITIALIZED_INSTANCE));
            Assert.Equal("AWGMGR_UNSUPPORTED_OPTION", Programmer_guide.statusToText(AWGMGR_STATUS.AWGMGR_UNSUPPORTED_OPTION));
            // 10 is not one of the enum's members, so it gets the default text.
            Assert.Equal("Invalid enumerator", Programmer_guide.statusToText((AWGMGR_STATUS)10));
        }

        [Fact]
        public void MainRunsTheWholeSessionAtTheGivenAddress()
        {
            string output = RunMain("127.0.0.1");

            // No failure name may appear anywhere in the output of a good run.
            foreach (AWGMGR_STATUS status in Enum.GetValues(typeof(AWGMGR_STATUS)))
                if (status != AWGMGR_STATUS.AWGMGR_SUCCESS)
                    Assert.DoesNotContain(Programmer_guide.statusToText(status), output);
            // Split gives one more piece than there are separators, so 16 pieces means exactly 15
            // successful steps were printed.
            Assert.Equal(15, output.Split("AWGMGR_SUCCESS").Length - 1);
            Assert.Contains("Line Rate        : 53.125 GHz", output);
            Assert.Contains("OSR              : LOWOSR_LOWFILTER", output);
            Assert.Contains("Ch1 Enabled      : True", output);
            Assert.Contains("Ch2 Enabled      : False", output);
            Assert.Contains("Ch1 Scale Level  : 80 %", output);
            Assert.Contains("Ch1 Mode         : AWGMGR_PRBS", output);
            Assert.Contains("Ch1 Modulation   : AWGMGR_NRZ", output);
            Assert.Contains("Ch1 Pattern Type : AWGMGR_PRBS7", output);
            Assert.Contains("Ch1 Inverted     : False", output);
        }

        [Fact]
        public void MainWithAnEmptyAddressReportsEachFailureAndFinishes()
        {
            // After the failed connect, Main carries on: every later step prints NOT_CONNECTED
            // instead of throwing.
            string output = RunMain("");

            Assert.Contains("Connect status: AWGMGR_INVALID_INPUT", output);
            Assert.Contains("Set Rate status: AWGMGR_NOT_CONNECTED", output);
            Assert.Contains("Get Active Config status: AWGMGR_NOT_CONNECTED", output);
            Assert.Contains("Disconnect status: AWGMGR_NOT_CONNECTED", output);
        }

        private static string RunMain(string address)
        {
            // Main is a non-public static method, so it is reached by reflection and passed an
            // args array whose only item is the address.
            MethodInfo main = typeof(Programmer_guide).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // The lock only keeps the tests of this class from swapping the console at the same
            // time.
            lock (typeof(ProgramTests))
            {
                Console.SetOut(output);
                try
                {
                    main.Invoke(null, new object[] { new string[] { address } });
                }
                finally
                {
                    // Restored in finally, so a Main that throws does not leave the console
                    // redirected.
                    Console.SetOut(console);
                }
            }
            return output.ToString();
        }
    }
}
