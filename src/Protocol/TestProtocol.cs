/*
 * Defines the base test protocol that holds a test's parameters, together with its exception type
 * and a read-only summary item used for lists. TestProtocol keeps its fields behind properties.
 * Subclasses override the virtual options, bounds, validation and series factory, while Clone,
 * CopyMembers and CompareParameters work on the shared fields. Validate and CheckIncubatorBounds
 * raise TestProtocolException with a Code that callers read through ErrorCode, and
 * TestProtocolItem only carries the six values given to its constructor.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.TestWell;
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	/// <summary>
	/// The parameters of a test: its test times, controls, samples, replicates and dilution series.
	/// Unknown protocol types use this class as it is; each test type derives from it and overrides
	/// the options, bounds and validation that differ.
	/// </summary>
	public class TestProtocol
	{
		#region Constructors

		/// <summary>
		/// Leaves the ID at 0 and the instrument empty, as set by the field initializers.
		/// </summary>
		public TestProtocol()
		{
		}

		public TestProtocol(int protocolID, string instrumentID)
		{
			m_protocolID = protocolID;
			m_instrumentID = instrumentID;
		}

		#endregion

		#region Copy

		/// <summary>
		/// A member-wise copy, so the copy keeps the runtime type and the fields of every subclass.
		/// </summary>
		public virtual object Clone()
		{
			// MemberwiseClone is shallow. The clone shares reference fields with the original,
			// such as the series in m_series, while value fields and the immutable strings act as
			// separate copies.
			return MemberwiseClone();
		}

		/// <summary>
		/// Copies every shared member except the protocol and instrument IDs, which the target was
		/// constructed with.
		/// </summary>
		public virtual void CopyMembers(TestProtocol source)
		{
			// The protocol type is copied too, and the repository's CreateProtocolObject
			// overwrites it afterwards. m_series is copied as a reference, so both protocols then
			// share one series object.
			m_protocolType = source.m_protocolType;
			m_testName = source.m_testName;
			m_templateType = source.m_templateType;
			m_testDescription = source.m_testDescription;
			m_toxicant = source.m_toxicant;
			m_testTutorFolder = source.m_testTutorFolder;
			m_testTime1 = source.m_testTime1;
			m_testTime2 = source.m_testTime2;
			m_testTime3 = source.m_testTime3;
			m_controls = source.m_controls;
			m_controlReps = source.m_controlReps;
			m_samples = source.m_samples;
			m_replicates = source.m_replicates;
			m_dilutions = source.m_dilutions;
			m_initialConcentration = source.m_initialConcentration;
			m_dilutionFactor = source.m_dilutionFactor;
			m_concentrationUnits = source.m_concentrationUnits;
			m_zeroTimeReading = source.m_zeroTimeReading;
			m_comparisonAssay = source.m_comparisonAssay;
			m_confirmationAssay = source.m_confirmationAssay;
			m_solidPhaseAssay = source.m_solidPhaseAssay;
			m_model500 = source.m_model500;
			m_model700 = source.m_model700;
			m_creationDate = source.m_creationDate;
			m_colorCorrection = source.m_colorCorrection;
			m_synchronizedDate = source.m_synchronizedDate;
			m_qaTestName = source.m_qaTestName;
			m_reagentLotNumber = source.m_reagentLotNumber;
			m_series = source.m_series;
		}

		/// <summary>
		/// True when both protocols are of the same type and run the same test: the same test
		/// times, layout, dilution series and assay switches. Names and descriptions are not
		/// compared.
		/// </summary>
		public bool CompareParameters(TestProtocol other)
		{
			// Doubles and strings are compared with ==, so concentrations must match exactly (2.0
			// and 2.0000001 differ) and units compare case-sensitively. A null other gives false.
			// Model flags, color correction and template type are not compared.
			return other != null &&
				m_protocolType == other.m_protocolType &&
				m_testTime1 == other.m_testTime1 &&
				m_testTime2 == other.m_testTime2 &&
				m_testTime3 == other.m_testTime3 &&
				m_controls == other.m_controls &&
				m_controlReps == other.m_controlReps &&
				m_samples == other.m_samples &&
				m_replicates == other.m_replicates &&
				m_dilutions == other.m_dilutions &&
				m_initialConcentration == other.m_initialConcentration &&
				m_dilutionFactor == other.m_dilutionFactor &&
				m_concentrationUnits == other.m_concentrationUnits &&
				m_zeroTimeReading == other.m_zeroTimeReading &&
				m_comparisonAssay == other.m_comparisonAssay &&
				m_confirmationAssay == other.m_confirmationAssay &&
				m_solidPhaseAssay == other.m_solidPhaseAssay;
		}

		#endregion

		#region Validation

		/// <summary>
		/// Checks the test times and the control count. Time 1 must be set; a later time is either
		/// unused (0) or after the one before it, and time 3 needs time 2.
		/// </summary>
		public virtual void Validate()
		{
			// For example, times 5, 15, 0 pass. Times 5, 0, 15 fail because time 3 is set without
			// time 2, and 15, 5, 0 fail because time 2 is not after time 1.
			if (m_testTime1 <= 0 || m_testTime2 < 0 || m_testTime3 < 0 ||
				(m_testTime2 > 0 && m_testTime2 <= m_testTime1) ||
				(m_testTime3 > 0 && (m_testTime2 <= 0 || m_testTime3 <= m_testTime2)))
			{
				throw new TestProtocolException(TestProtocolException.Code.TestTimesInvalid);
			}

			// ControlsMax is virtual, so the limit applied is the runtime subclass's. ControlsMin
			// and the other bounds are not checked here.
			if (m_controls > ControlsMax)
			{
				throw new TestProtocolException(TestProtocolException.Code.MaxControlsExceeded);
			}
		}

		/// <summary>
		/// Each sample fills rows of the incubator: its controls and dilutions wrap every MaxCols
		/// wells, each such row is repeated per replicate, and the time-zero map that Basic and DIN
		/// use reserves one more row above it. All samples must fit in MaxRows.
		/// </summary>
		protected void CheckIncubatorBounds()
		{
			// Ceiling division of wells by row width. If a row held 10 wells, 2 controls and 9
			// dilutions (11 wells) would take 2 rows, and with 2 replicates a Basic protocol would
			// take 2 * (2 + 1) = 6 rows per sample.
			int rowsPerReplicate = (m_controls + m_dilutions + IncubatorMap.MaxCols - 1) / IncubatorMap.MaxCols;
			// Decided by runtime type, not by ProtocolType, so a plain TestProtocol whose
			// ProtocolType is Basic gets no extra row.
			bool time0Map = this is BasicTestProtocol || this is DINTestProtocol;
			int rowsPerSample = rowsPerReplicate * (m_replicates + (time0Map ? 1 : 0));

			if (m_samples * rowsPerSample > IncubatorMap.MaxRows)
			{
				throw new TestProtocolException(TestProtocolException.Code.MaxSampleRepLengthExceeded);
			}
		}

		/// <summary>
		/// Factory for the series that subclasses can override to supply another series type. It
		/// builds from the protocol passed as an argument, not from this.
		/// </summary>
		protected virtual ConcentrationSeries CreateConcentrationSeries(TestProtocol protocol)
		{
			return new ConcentrationSeries(protocol);
		}

		/// <summary>
		/// The base protocol allows no sample deletion, no manual color correction and no advanced
		/// switch; subclasses override these to return true.
		/// </summary>
		public virtual bool AllowSampleDeletion()
		{
			return false;
		}

		public virtual bool AllowManualColorCorrection()
		{
			return false;
		}

		/// <summary>
		/// The advanced assay switch that a comparison-type signature requires; none here.
		/// </summary>
		public virtual bool CheckAdvancedSwitch()
		{
			return false;
		}

		public virtual TrendSite.MonitorField[] TrendValuesToMonitor
		{
			// Builds a new empty array on each get, so the base protocol monitors no trend values
			// and no array is shared between callers.
			get { return new TrendSite.MonitorField[0]; }
		}

		#endregion

		#region Test Times

		/// <summary>
		/// The number of test times in use: time 1, then time 2 and time 3 while they are set.
		/// </summary>
		public int TestTimeCount
		{
			// Time 3 is ignored when time 2 is unset. For example, times 5, 0, 30 count as 1,
			// while 5, 15, 30 count as 3.
			get
			{
				if (m_testTime2 <= 0)
				{
					return 1;
				}
				return (m_testTime3 > 0) ? 3 : 2;
			}
		}

		/// <summary>
		/// The test time in minutes at index 0 to 2.
		/// </summary>
		public int GetTestTime(int index)
		{
			// Returns the stored value even when that time is unused (0), so callers bound the
			// index with TestTimeCount. Any index outside 0 to 2 throws
			// ArgumentOutOfRangeException.
			switch (index)
			{
				case 0:
					return m_testTime1;
				case 1:
					return m_testTime2;
				case 2:
					return m_testTime3;
			}
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Test times are kept in minutes; true when they are shown in hours.
		/// </summary>
		public virtual bool TestTimeIsHours
		{
			get { return false; }
		}

		#endregion

		#region Parameters

		public int ProtocolID { get { return m_protocolID; } set { m_protocolID = value; } }
		/// <summary>
		/// Has no setter: the instrument is fixed by the constructor, and CopyMembers does not
		/// change it.
		/// </summary>
		public string InstrumentID { get { return m_instrumentID; } }
		public ProtocolEnum ProtocolType { get { return m_protocolType; } set { m_protocolType = value; } }
		public string TestName { get { return m_testName; } set { m_testName = value; } }
		public TemplateType TemplateType { get { return m_templateType; } set { m_templateType = value; } }
		public string TestDescription { get { return m_testDescription; } set { m_testDescription = value; } }
		public string Toxicant { get { return m_toxicant; } set { m_toxicant = value; } }
		public string TestTutorFolder { get { return m_testTutorFolder; } set { m_testTutorFolder = value; } }
		public int TestTime1 { get { return m_testTime1; } set { m_testTime1 = value; } }
		public int TestTime2 { get { return m_testTime2; } set { m_testTime2 = value; } }
		public int TestTime3 { get { return m_testTime3; } set { m_testTime3 = value; } }
		public int Controls { get { return m_controls; } set { m_controls = value; } }
		public int ControlReps { get { return m_controlReps; } set { m_controlReps = value; } }
		public int Samples { get { return m_samples; } set { m_samples = value; } }
		public int Replicates { get { return m_replicates; } set { m_replicates = value; } }
		public int Dilutions { get { return m_dilutions; } set { m_dilutions = value; } }
		/// <summary>
		/// Virtual, unlike the properties around it, so a subclass can change how the initial
		/// concentration is read or set.
		/// </summary>
		public virtual double InitialConcentration { get { return m_initialConcentration; } set { m_initialConcentration = value; } }
		public double DilutionFactor { get { return m_dilutionFactor; } set { m_dilutionFactor = value; } }
		public string ConcentrationUnits { get { return m_concentrationUnits; } set { m_concentrationUnits = value; } }
		public bool ZeroTimeReading { get { return m_zeroTimeReading; } set { m_zeroTimeReading = value; } }
		public bool ComparisonAssay { get { return m_comparisonAssay; } set { m_comparisonAssay = value; } }
		public bool ConfirmationAssay { get { return m_confirmationAssay; } set { m_confirmationAssay = value; } }
		public bool SolidPhaseAssay { get { return m_solidPhaseAssay; } set { m_solidPhaseAssay = value; } }
		public bool Model500 { get { return m_model500; } set { m_model500 = value; } }
		public bool Model700 { get { return m_model700; } set { m_model700 = value; } }
		public DateTime CreationDate { get { return m_creationDate; } set { m_creationDate = value; } }
		public ColorCorrectionMode ColorCorrection { get { return m_colorCorrection; } set { m_colorCorrection = value; } }
		public DateTime SynchronizedDate { get { return m_synchronizedDate; } set { m_synchronizedDate = value; } }
		public string QATestName { get { return m_qaTestName; } set { m_qaTestName = value; } }
		public string ReagentLotNumber { get { return m_reagentLotNumber; } set { m_reagentLotNumber = value; } }

		/// <summary>
		/// Built by Validate; null until the protocol has been validated.
		/// </summary>
		public ConcentrationSeries ConcentrationSeries { get { return m_series; } }

		#endregion

		#region Options

		/// <summary>
		/// Every input is enabled by default except sampling period and percent effect threshold,
		/// which the repository reads only for WMP protocols.
		/// </summary>
		public virtual bool IsEnabledControls { get { return true; } }
		public virtual bool IsEnabledControlReplicates { get { return true; } }
		public virtual bool IsEnabledSamples { get { return true; } }
		public virtual bool IsEnabledSampleReplicate { get { return true; } }
		public virtual bool IsEnabledTime1 { get { return true; } }
		public virtual bool IsEnabledTime2 { get { return true; } }
		public virtual bool IsEnabledTime3 { get { return true; } }
		public virtual bool IsEnabledZeroTimeReading { get { return true; } }
		public virtual bool IsEnabledDilutions { get { return true; } }
		public virtual bool IsEnabledInitialConcentration { get { return true; } }
		public virtual bool IsEnabledDilutionFactor { get { return true; } }
		public virtual bool IsEnabledConcentrationUnits { get { return true; } }
		public virtual bool IsEnabledComparisonAssay { get { return true; } }
		public virtual bool IsEnabledConfirmationAssay { get { return true; } }
		public virtual bool IsEnabledSolidPhaseAssay { get { return true; } }
		public virtual bool IsEnabledSamplingPeriod { get { return false; } }
		public virtual bool IsEnabledPercentEffectThreshold { get { return false; } }
		public virtual bool IsEnabledSaveCustom { get { return true; } }

		#endregion

		#region Bounds

		/// <summary>
		/// The sample and control limits follow the incubator map size. Of these bounds, only
		/// ControlsMax is checked by the base Validate.
		/// </summary>
		public virtual int SamplesMax { get { return IncubatorMap.MaxRows; } }
		public virtual int ControlsMax { get { return IncubatorMap.MaxCols; } }
		public virtual int ControlsMin { get { return 1; } }
		public virtual int ReplicatesMax { get { return 2; } }
		public virtual int ControlReplicatesMax { get { return 2; } }
		public virtual int DilutionsMin { get { return 1; } }
		public virtual int DilutionsMax { get { return 9; } }
		public virtual double DilutionFactorMin { get { return 1.1; } }
		public virtual double DilutionFactorMax { get { return 10.0; } }

		#endregion

		#region Members

		private int m_protocolID = 0;
		private string m_instrumentID = "";
		/// <summary>
		/// Starts as Undefined; the repository sets the real type right after construction.
		/// </summary>
		private ProtocolEnum m_protocolType = ProtocolEnum.Undefined;
		private string m_testName = "";
		private TemplateType m_templateType = TemplateType.Custom;
		private string m_testDescription = "";
		private string m_toxicant = "";
		private string m_testTutorFolder = "";
		private int m_testTime1 = 0;
		private int m_testTime2 = 0;
		private int m_testTime3 = 0;
		private int m_controlReps = 0;
		private int m_dilutions = 0;
		private string m_concentrationUnits = "";
		private bool m_comparisonAssay = false;
		private bool m_confirmationAssay = false;
		private bool m_solidPhaseAssay = false;
		private bool m_model500 = false;
		private bool m_model700 = false;
		/// <summary>
		/// Set to the local time when the object is constructed; CopyMembers overwrites it with the
		/// source's date.
		/// </summary>
		private DateTime m_creationDate = DateTime.Now;
		private ColorCorrectionMode m_colorCorrection = ColorCorrectionMode.None;
		/// <summary>
		/// Stays MinValue until it is read from the Synchronized column of a protocol record.
		/// </summary>
		private DateTime m_synchronizedDate = DateTime.MinValue;
		private string m_qaTestName = "";
		private string m_reagentLotNumber = "";

		/// <summary>
		/// Protected so subclasses can use these values directly, bypassing the property setters.
		/// </summary>
		protected double m_dilutionFactor = 0.0;
		protected double m_initialConcentration = 0.0;
		protected int m_replicates = 0;
		protected int m_controls = 0;
		protected int m_samples = 0;
		protected bool m_zeroTimeReading = false;
		protected ConcentrationSeries m_series = null;

		#endregion
	}

    /// <summary>
    /// Carries a Code value and passes the code's name to the base exception as its message; for
    /// example, Code.TestTimesInvalid gives the message TestTimesInvalid.
    /// </summary>
    public class TestProtocolException : Common.MicrotoxOmniException
    {
        public enum Code
        {
            DatabaseQueryFailure,
            ProtocolReadFailure,
            ProtocolSaveFailure,
            ProtocolDeleteFailure,
            TestTimesInvalid,
            DilutionFactorInvalid,
            MaxControlsExceeded,
            MaxSampleRepLengthExceeded,
            InvalidProtocolComparison,
            InvalidInitialConcentration,
            MinSampleRefTox
        }

        private Code m_code;

        public TestProtocolException(Code error) : base(error.ToString()) 
        {
            m_code = error;
        }

        public TestProtocolException(Code error, Common.MicrotoxOmniException.Severity severity) :
            base(error.ToString(), severity) 
        {
            m_code = error;
        }

        /// <summary>
        /// Lets callers branch on the kind of failure instead of parsing the message.
        /// </summary>
        public Code ErrorCode
        {
            get
            {
                return m_code;
            }
        }
    }

    /// <summary>
    /// summary holder for use in listing protocols
    /// </summary>
    public class TestProtocolItem
    {
        /// <summary>
        /// These initializers never survive, because the only constructor assigns all six fields.
        /// </summary>
        int m_protocolID=0;
        string m_instrumentID="_MASTER";
        ProtocolEnum m_protocolType = ProtocolEnum.Basic;
        string m_testName = "";
        string m_testDescription = "";
        TemplateType m_templateType = TemplateType.Master;

        public TestProtocolItem(int protocolID, string instrumentID, 
            string testName, ProtocolEnum protocolType, TemplateType templateType, string testDescription)
        {
            m_protocolID = protocolID;
			m_instrumentID = instrumentID;
			m_testName = testName;
			m_protocolType = protocolType;
			m_templateType = templateType;
			m_testDescription = testDescription;
        }

        public int ProtocolID
        {
            get
            {
                return m_protocolID;
            }
        }

        public string InstrumentID
        {
            get
            {
                return m_instrumentID;
            }
        }

        public string TestName
        {
            get
            {
                return m_testName;
            }
        }

        public ProtocolEnum ProtocolType
        {
            get
            {
                return m_protocolType;
            }
        }

        /// <summary>
        /// Named TestTemplateType here, while TestProtocol calls the same value TemplateType.
        /// </summary>
        public TemplateType TestTemplateType
        {
            get
            {
                return m_templateType;
            }
        }
        public string TestDescription
        {
            get
            {
                return m_testDescription;
            }
        }

        /// <summary>
        /// Returns only the test name, so the item appears as that name wherever it is converted to
        /// a string.
        /// </summary>
        public override string ToString()
        {
            return m_testName;
        }
    }
}
