/*
 * Declares the managed copies of a native library's structs and enums, so that platform-invoke
 * calls can pass and receive them by value. Every struct uses sequential layout with an explicit
 * MarshalAs width on each field, so field order and types here must match the native definitions
 * exactly. Enums carry explicit integer values for the same reason. Strings and arrays are
 * fixed-size blocks stored inside the struct, not pointers to separate memory.
 */
using System.Runtime.InteropServices;

namespace ML_AWG_Manager
{
    [StructLayout(LayoutKind.Sequential)]
    public struct WaveformData
    {
        /// <summary>
        /// The samples sit inside the struct as exactly 33600 16-bit values, so the native side
        /// sees one fixed block. In a freshly defaulted struct this field is null until code
        /// allocates it or marshalling fills it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33600, ArraySubType = UnmanagedType.I2)]
        public short[] data;
        [MarshalAs(UnmanagedType.U4)]
        public uint dataLength;
        [MarshalAs(UnmanagedType.R8)]
        public double DACLineRateOut;
        /// <summary>
        /// OSR crosses the boundary as a 4-byte integer, so the enum's numeric values are what the
        /// native side reads, not its names.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_OSR OSR;
        [MarshalAs(UnmanagedType.R8)]
        public double frequencyOut;
    }

    /// <summary>
    /// The native side reads only these numbers, so renumbering a member changes which mode gets
    /// selected.
    /// </summary>
    public enum AWGMGR_WVFRMMODE
    {
        AWGMGR_FIXED_FREQUENCY = 0,
        AWGMGR_FIXED_LINERATE = 1,
    }

    public enum AWGMGR_OSR
    {
        LOWOSR_LOWFILTER = 0,
        HIGHOSR_HIGHFILTER = 1,
    }

    /// <summary>
    /// ByValTStr keeps one character for the terminating null, so each field holds at most
    /// SizeConst minus one characters and longer strings are cut off. For example, IPAddress with
    /// 16 holds 15, which fits 255.255.255.255. MAC with 18 holds 17, the length of six hex pairs
    /// joined by five separators.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BoardInfo
    {
        [MarshalAs(UnmanagedType.U2)]
        public ushort boardID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
        public string HWRev;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string FWRev;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string IPAddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string mask;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string gateway;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
        public string MAC;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string SN;
    }

    public enum AWGMGR_CLOCKSOURCE
    {
        AWGMGR_EXTERNALSRC = 0,
        AWGMGR_INTERNALSRC = 1,
        AWGMGR_EXTERNALTHRUPLL = 2,
    }

    public enum AWGMGR_CLOCKMODE
    {
        AWGMGR_PLLOUT = 0,
        AWGMGR_CLOCKSOURCEOUT = 1,
        AWGMGR_MONITOR_OVER1 = 2,
        AWGMGR_MONITOR_OVER2 = 3,
        AWGMGR_MONITOR_OVER4 = 4,
        AWGMGR_MONITOR_OVER8 = 5,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AWGMGR_FwOptions
    {
        [MarshalAs(UnmanagedType.U2)]
        public ushort clockInOptions;
        [MarshalAs(UnmanagedType.U2)]
        public ushort clockOutOptions;
    }

    public enum AWGMGR_PortOrderS4P
    {
        AWGMGR_12_34 = 0,
        AWGMGR_13_24 = 1,
    }

    /// <summary>
    /// AWGMGR_SUCCESS is zero and every other member names a kind of failure, so comparing a result
    /// with that one value separates success from error.
    /// </summary>
    public enum AWGMGR_STATUS
    {
        AWGMGR_SUCCESS = 0,
        AWGMGR_FAILED = 1,
        AWGMGR_TIMEOUT = 2,
        AWGMGR_NOT_CONNECTED = 3,
        AWGMGR_INVALID_INPUT = 4,
        AWGMGR_INVALID_INSTANCE = 5,
        AWGMGR_INVALID_CALIBRATION = 6,
        AWGMGR_INCOMPATIBLE_CONFIG = 7,
        AWGMGR_UNINITIALIZED_INSTANCE = 8,
        AWGMGR_UNSUPPORTED_OPTION = 9,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AWGMGR_CalibrationInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string date;
        /// <summary>
        /// I1 marshals the flag as one byte instead of the four-byte Windows BOOL that bool gets by
        /// default, which keeps this struct's size in step with the native one.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool amplitudeCalStatus;
    }

    /// <summary>
    /// This is three 4-byte integers in major, minor, revision order, and reading the version
    /// depends on that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct mlawgmgr_api_version
    {
        [MarshalAs(UnmanagedType.I4)]
        public int major;
        [MarshalAs(UnmanagedType.I4)]
        public int minor;
        [MarshalAs(UnmanagedType.I4)]
        public int revision;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WaveformConfiguration
    {
        [MarshalAs(UnmanagedType.R8)]
        public double DAClineRateIn;
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_OSR OSR;
        [MarshalAs(UnmanagedType.R8)]
        public double frequencyIn;
        [MarshalAs(UnmanagedType.I4)]
        public int amplitude;
        [MarshalAs(UnmanagedType.R8)]
        public double phase;
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_WVFRMMODE waveformMode;
    }

    public enum AWGMGR_PULSESHAPING
    {
        AWGMGR_RC = 0,
        AWGMGR_RRC = 1,
    }

    /// <summary>
    /// Numbering starts at 1, so default(AWGMGR_ROLLOFF), which is 0, matches no named member. A
    /// field of this type that was never set holds no listed roll-off.
    /// </summary>
    public enum AWGMGR_ROLLOFF
    {
        AWGMGR_RO_0p1 = 1,
        AWGMGR_RO_0p2 = 2,
        AWGMGR_RO_0p3 = 3,
        AWGMGR_RO_0p4 = 4,
        AWGMGR_RO_0p5 = 5,
    }

    public enum AWGMGR_FILTERTYPE
    {
        AWGMGR_GAUSSIAN_FILTER = 0,
    }

    public enum AWGMGR_MODE
    {
        AWGMGR_AWG = 0,
        AWGMGR_PRBS = 1,
    }

    public enum AWGMGR_SIGMODULATION
    {
        AWGMGR_PAM4 = 0,
        AWGMGR_NRZ = 1,
    }

    /// <summary>
    /// Each value equals the number in its member name, so casting SCALE70 to int gives 70.
    /// </summary>
    public enum AWGMGR_AMPLITUDESCALE
    {
        SCALE55 = 55,
        SCALE70 = 70,
        SCALE80 = 80,
        SCALE90 = 90,
        SCALE100 = 100,
    }

    public enum AWGMGR_MULTITONEPHASEDIST
    {
        AWGMGR_RANDOM = 0,
        AWGMGR_NEWMAN = 1,
        AWGMGR_SCHROEDER = 2,
        AWGMGR_FIXED = 3,
    }

    public enum AWGMGR_PATTERNTYPE
    {
        AWGMGR_PRBS7 = 0,
        AWGMGR_PRBS9 = 1,
        AWGMGR_PRBS11 = 2,
        AWGMGR_PRBS15 = 3,
        AWGMGR_PRBS20 = 4,
        AWGMGR_PRBS23 = 5,
        AWGMGR_PRBS29 = 6,
        AWGMGR_PRBS31 = 7,
        AWGMGR_PRBS35 = 8,
        AWGMGR_PRBS39 = 9,
        AWGMGR_PRBS41 = 10,
        AWGMGR_PRBS47 = 11,
    }

    /// <summary>
    /// address is a 256-character inline field, so marshalling cuts off any address string longer
    /// than 255 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct evnoVoConnectionParams
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string address;
    }

    /// <summary>
    /// What mlawgmgr_getActiveConfig reports: the clocks first, then each per-channel array with
    /// one slot for each of the four channels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ConfigurationSettings
    {
        [MarshalAs(UnmanagedType.R8)]
        public double DACSamplingFrequency;
        [MarshalAs(UnmanagedType.R8)]
        public double DAClineRate;
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_OSR oversampling;
        [MarshalAs(UnmanagedType.R8)]
        public double PLLClock;
        [MarshalAs(UnmanagedType.R8)]
        public double clockOut;
        /// <summary>
        /// Each per-channel array is stored inline with exactly four elements. In
        /// default(ConfigurationSettings) every array field is null until marshalling or code fills
        /// it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U4)]
        public uint[] dataLength;
        /// <summary>
        /// The bool arrays use I1, one byte per channel, so isEnabled and isInverted each take four
        /// bytes instead of sixteen.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I1)]
        public bool[] isEnabled;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
        public int[] scalingLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
        public AWGMGR_MODE[] mode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
        public AWGMGR_SIGMODULATION[] modulation;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I4)]
        public AWGMGR_PATTERNTYPE[] pattern;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.I1)]
        public bool[] isInverted;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.R8)]
        public double[] filterAmplitude;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.R8)]
        public double[] laneSkew;
    }

    /// <summary>
    /// These buffers are the same sizes as the matching BoardInfo fields, so an address, mask or
    /// gateway read from BoardInfo fits here without truncation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NetworkConfiguration
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string IPAddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string mask;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string gateway;
    }

    public enum Chirptype
    {
        Exponential = 0,
        Linear = 1,
    }
}
