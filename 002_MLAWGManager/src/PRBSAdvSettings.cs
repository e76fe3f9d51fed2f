/*
 * Holds the advanced settings for PRBS signal generation in a form that serves two uses: the
 * attributed private fields define a fixed memory layout for passing to native code, and the
 * public properties expose the same values to a PropertyGrid-style view. Because no StructLayout
 * attribute is given, the C# default of sequential layout applies, so the fields are marshalled in
 * declaration order. The properties do nothing beyond reading or writing their backing field, so
 * no check is made on ranges or array sizes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ML_AWG_Manager
{
    /// <summary>
    /// As a value type, assigning or passing this struct copies every field, but the taps array is
    /// a reference type, so copies share the same array. default(PRBSAdvSettings) leaves taps and
    /// sparamFilePath null.
    /// </summary>
    public struct PRBSAdvSettings
    {
        /// <summary>
        /// Each bool is marshalled as a single byte rather than the default four-byte Win32 BOOL,
        /// so the native side must use one-byte flags at these positions.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        private bool m_useTaps;
        /// <summary>
        /// The taps are laid out inline as exactly 15 four-byte ints; the marshaller expects the
        /// managed array to match that declared length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15, ArraySubType = UnmanagedType.I4)]
        private int[] m_taps;
        [MarshalAs(UnmanagedType.I1)]
        private bool m_addRN;
        [MarshalAs(UnmanagedType.R8)]
        private double m_RNStdDev;
        [MarshalAs(UnmanagedType.I1)]
        private bool m_addRJ;
        [MarshalAs(UnmanagedType.R8)]
        private double m_RJStdDev;
        [MarshalAs(UnmanagedType.I1)]
        private bool m_addSJ1;
        [MarshalAs(UnmanagedType.I1)]
        private bool m_addSJ2;
        [MarshalAs(UnmanagedType.R8)]
        private double m_SJ1pp;
        [MarshalAs(UnmanagedType.R8)]
        private double m_SJ2pp;
        [MarshalAs(UnmanagedType.I4)]
        private int m_SJ1FreqMult;
        [MarshalAs(UnmanagedType.I4)]
        private int m_SJ2FreqMult;
        [MarshalAs(UnmanagedType.I4)]
        private AWGMGR_FILTERTYPE m_filtertype;
        [MarshalAs(UnmanagedType.R8)]
        private double m_filterBandwidth;
        [MarshalAs(UnmanagedType.I1)]
        private bool m_addSineNoise;
        [MarshalAs(UnmanagedType.R8)]
        private double m_sineNoiseAmplitude;
        [MarshalAs(UnmanagedType.I4)]
        private int m_sineNoiseFreqMult;
        [MarshalAs(UnmanagedType.I1)]
        private bool m_addChannelEmulation;
        /// <summary>
        /// The path is stored inline in a 255-character buffer that includes the terminating null,
        /// so at most 254 characters reach native code and longer paths are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        private string m_sparamFilePath;
        [MarshalAs(UnmanagedType.I4)]
        private AWGMGR_PortOrderS4P m_portOrder;

        /// <summary>
        /// ReadOnly(true) makes the property grid display the value without allowing edits there;
        /// code can still assign it through the setter.
        /// </summary>
        [Category("Settings"), DisplayName("Enable Equalizer"), ReadOnly(true)]
        public bool useTaps
        {
            get { return m_useTaps; }
            set { m_useTaps = value; }
        }

        /// <summary>
        /// Browsable(false) keeps the tap array out of the property grid entirely, even though it
        /// is public.
        /// </summary>
        [Category("Settings"), ReadOnly(true)]
        [Browsable(false)]
        public int[] taps
        {
            // Returns the array itself rather than a copy, so writing to its elements changes this
            // struct's taps and those of any copy that shares the array.
            get { return m_taps; }
            set { m_taps = value; }
        }

        [Category("Settings"), DisplayName("Enable Noise"), ReadOnly(true)]
        public bool addRN
        {
            get { return m_addRN; }
            set { m_addRN = value; }
        }

        [Category("Settings"), DisplayName("Random Noise (RMS)"), ReadOnly(true)]
        public double RNStdDev
        {
            get { return m_RNStdDev; }
            set { m_RNStdDev = value; }
        }

        [Category("Settings"), DisplayName("Enable RJ"), ReadOnly(true)]
        public bool addRJ
        {
            get { return m_addRJ; }
            set { m_addRJ = value; }
        }

        [Category("Settings"), DisplayName("RJ Std Dev (ps)"), ReadOnly(true)]
        public double RJStdDev
        {
            get { return m_RJStdDev; }
            set { m_RJStdDev = value; }
        }

        [Category("Settings"), DisplayName("Enable SJ1"), ReadOnly(true)]
        public bool addSJ1
        {
            get { return m_addSJ1; }
            set { m_addSJ1 = value; }
        }

        [Category("Settings"), DisplayName("Enable SJ2"), ReadOnly(true)]
        public bool addSJ2
        {
            get { return m_addSJ2; }
            set { m_addSJ2 = value; }
        }

        [Category("Settings"), DisplayName("SJ1 pp (ps)"), ReadOnly(true)]
        public double SJ1pp
        {
            get { return m_SJ1pp; }
            set { m_SJ1pp = value; }
        }

        [Category("Settings"), DisplayName("SJ2 pp (ps)"), ReadOnly(true)]
        public double SJ2pp
        {
            get { return m_SJ2pp; }
            set { m_SJ2pp = value; }
        }

        [Category("Settings"), DisplayName("SJ1 Freq Multiplyer"), ReadOnly(true)]
        public int SJ1FreqMult
        {
            get { return m_SJ1FreqMult; }
            set { m_SJ1FreqMult = value; }
        }

        [Category("Settings"), DisplayName("SJ2 Freq Multiplyer"), ReadOnly(true)]
        public int SJ2FreqMult
        {
            get { return m_SJ2FreqMult; }
            set { m_SJ2FreqMult = value; }
        }

        [Category("Settings"), DisplayName("Filter Type"), ReadOnly(true)]
        public AWGMGR_FILTERTYPE filtertype
        {
            get { return m_filtertype; }
            set { m_filtertype = value; }
        }

        /// <summary>
        /// The display name gives the unit as GHz, while the jitter values above are labelled in
        /// ps.
        /// </summary>
        [Category("Settings"), DisplayName("Filter Bandwidth (GHz)"), ReadOnly(true)]
        public double filterBandwidth
        {
            get { return m_filterBandwidth; }
            set { m_filterBandwidth = value; }
        }

        [Category("Settings"), DisplayName("Add Sine Noise"), ReadOnly(true)]
        [Browsable(false)]
        public bool addSineNoise
        {
            get { return m_addSineNoise; }
            set { m_addSineNoise = value; }
        }

        [Category("Settings"), DisplayName("Sine Noise Amplitude"), ReadOnly(true)]
        [Browsable(false)]
        public double sineNoiseAmplitude
        {
            get { return m_sineNoiseAmplitude; }
            set { m_sineNoiseAmplitude = value; }
        }

        [Category("Settings"), DisplayName("Sine Noise Frequency Mult"), ReadOnly(true)]
        [Browsable(false)]
        public int sineNoiseFreqMult
        {
            get { return m_sineNoiseFreqMult; }
            set { m_sineNoiseFreqMult = value; }
        }

        /// <summary>
        /// This property is private and marked non-browsable, so it appears in neither the property
        /// grid nor outside code; the flag can only be set from within the struct.
        /// </summary>
        [Category("Settings"), DisplayName("Add Channel Emulation"), ReadOnly(true)]
        [Browsable(false)]
        private bool addChannelEmulation
        {
            get { return m_addChannelEmulation; }
            set { m_addChannelEmulation = value; }
        }

        [Category("Settings"), DisplayName("Sparam File Path"), ReadOnly(true)]
        [Browsable(false)]
        public string sparamFilePath
        {
            // This can be null, for example on a default instance.
            get { return m_sparamFilePath; }
            set { m_sparamFilePath = value; }
        }

        [Category("Settings"), DisplayName("Port Order"), ReadOnly(true)]
        [Browsable(false)]
        public AWGMGR_PortOrderS4P portOrder
        {
            get { return m_portOrder; }
            set { m_portOrder = value; }
        }
    }
}
