/*
 * Declares the enumerations and sequential-layout structs the sample passes to the manager, with
 * explicit numeric values and MarshalAs attributes so each field has a fixed unmanaged type and
 * size. Structs passed by ref, such as BoardInfo and WaveformData, are copied between managed and
 * native memory in declared field order. Reordering fields or changing any SizeConst shifts
 * everything after it in the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenviVo
{
    public enum AWGMGR_MODE { AWGMGR_AWG = 0, AWGMGR_PRBS = 1 };

    public enum AWGMGR_PATTERNTYPE { AWGMGR_PRBS7 = 0, AWGMGR_PRBS9 = 1, AWGMGR_PRBS11 = 2, AWGMGR_PRBS15 = 3, AWGMGR_PRBS20 = 4, AWGMGR_PRBS23 = 5, AWGMGR_PRBS29 = 6, AWGMGR_PRBS31 = 7, AWGMGR_PRBS35 = 8, AWGMGR_PRBS39 = 9, AWGMGR_PRBS41 = 10, AWGMGR_PRBS47 = 11 };

    public enum AWGMGR_CLOCKSOURCE { AWGMGR_EXTERNALSRC = 0, AWGMGR_INTERNALSRC = 1, AWGMGR_EXTERNALTHRUPLL = 2 };

    public enum AWGMGR_CLOCKMODE { AWGMGR_PLLOUT = 0, AWGMGR_CLOCKSOURCEOUT = 1, AWGMGR_MONITOR_OVER1 = 2, AWGMGR_MONITOR_OVER2 = 3, AWGMGR_MONITOR_OVER4 = 4, AWGMGR_MONITOR_OVER8 = 5 };

    public enum AWGMGR_OSR { LOWOSR_LOWFILTER = 0, HIGHOSR_HIGHFILTER = 1 };

    /// <summary>
    /// Each member's number equals its own suffix, from 55 to 100, rather than counting up from 0.
    /// </summary>
    public enum AWGMGR_AMPLITUDESCALE { SCALE55 = 55, SCALE70 = 70, SCALE80 = 80, SCALE90 = 90, SCALE100 = 100 };

    public enum AWGMGR_MULTITONEPHASEDIST { AWGMGR_RANDOM = 0, AWGMGR_NEWMAN = 1, AWGMGR_SCHROEDER = 2, AWGMGR_FIXED = 3 };

    public enum AWGMGR_FILTERTYPE { AWGMGR_GAUSSIAN_FILTER = 0 };

    public enum AWGMGR_SIGMODULATION { AWGMGR_PAM4 = 0, AWGMGR_NRZ = 1 };

    public enum AWGMGR_PULSESHAPING { AWGMGR_RC = 0, AWGMGR_RRC = 1 };

    /// <summary>
    /// Numbering starts at 1, so default(AWGMGR_ROLLOFF), which is 0, matches no named member.
    /// </summary>
    public enum AWGMGR_ROLLOFF { AWGMGR_RO_0p1 = 1, AWGMGR_RO_0p2 = 2, AWGMGR_RO_0p3 = 3, AWGMGR_RO_0p4 = 4, AWGMGR_RO_0p5 = 5 };

    public enum Chirptype { Exponential = 0, Linear = 1 };

    public enum AWGMGR_WVFRMMODE { AWGMGR_FIXED_FREQUENCY = 0, AWGMGR_FIXED_LINERATE = 1 };

    /// <summary>
    /// Only 0 means success. statusToText names each value and sends any other to its default
    /// text.
    /// </summary>
    public enum AWGMGR_STATUS
    {
        AWGMGR_SUCCESS = 0, AWGMGR_FAILED = 1, AWGMGR_TIMEOUT = 2, AWGMGR_NOT_CONNECTED = 3, AWGMGR_INVALID_INPUT = 4,
		AWGMGR_INVALID_INSTANCE = 5, AWGMGR_INVALID_CALIBRATION = 6, AWGMGR_INCOMPATIBLE_CONFIG = 7, AWGMGR_UNINITIALIZED_INSTANCE = 8, AWGMGR_UNSUPPORTED_OPTION = 9
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct mlawgmgr_api_version {
		/// <summary>
		/// These fields have no access modifier and are therefore private, so only marshalling can
		/// set or read them.
		/// </summary>
		[MarshalAs(UnmanagedType.I4)]
		int major;
		[MarshalAs(UnmanagedType.I4)]
		int minor;
		[MarshalAs(UnmanagedType.I4)]
		int revision;
	};

	[StructLayout(LayoutKind.Sequential)]
	public struct evnoVoConnectionParams
    {
        /// <summary>
        /// ByValTStr stores the string inline in a fixed 256-character buffer that also holds the
        /// terminator, so longer strings are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string address;
    };

	[StructLayout(LayoutKind.Sequential)]
	public struct AWGMGR_CalibrationInfo
	{
		/// <summary>
		/// A fixed 20-character date buffer is followed by a single byte, in that order.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string date;
		[MarshalAs(UnmanagedType.I1)]
		public byte amplitudeCalStatus;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct AWGMGR_FwOptions
	{
		[MarshalAs(UnmanagedType.U2)]
		public UInt16 clockInOptions;
		[MarshalAs(UnmanagedType.U2)]
		public UInt16 clockOutOptions;
	};

	[StructLayout(LayoutKind.Sequential)]
    public struct BoardInfo
    {
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 boardID;
        /// <summary>
        /// The string widths 3, 12, 16, 16, 16, 18 and 21 lay each text field inline after boardID.
        /// The printed values are limited to those widths minus the terminator.
        /// </summary>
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
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct WaveformConfiguration
    {
        /// <summary>
        /// Sine receives this struct by value. Its enum fields are marshalled as four-byte integers
        /// between the doubles, so field order must not change.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public double DAClineRateIn;
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_OSR OSR;
        [MarshalAs(UnmanagedType.R8)]
        public double frequencyIn;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 amplitude;
        [MarshalAs(UnmanagedType.R8)]
        public double phase;
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_WVFRMMODE waveformMode;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct WaveformData
    {
        /// <summary>
        /// The samples are laid out inline as 33600 Int16 values, which is 67200 bytes, ahead of
        /// dataLength. This block makes up most of the struct's native size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33600, ArraySubType = UnmanagedType.I2)]
        public Int16[] data;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 dataLength;
        [MarshalAs(UnmanagedType.R8)]
        public double DACLineRateOut;
        [MarshalAs(UnmanagedType.I4)]
        public AWGMGR_OSR OSR;
        [MarshalAs(UnmanagedType.R8)]
        public double frequencyOut;
    };
}
