/*
 * Represents one test result: descriptive fields plus readings split into four time slots (time 0
 * and the protocol's three test times) and into control and sample readings. Readings and the
 * protocol load lazily: a result built with an ID marks readings unloaded, and the first access to
 * a TimeN getter or GetAllReadings runs the stored procedure. That query loads the protocol first,
 * because rows are routed by comparing their test time with the protocol's times. A result from
 * the default constructor is treated as new and gets readings only through AddReading. Results
 * sort by test date through CompareTo.
 */
using System;
using System.Data;
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public class SampleResult : IComparable
	{
		/// <summary>
		/// Index 0 is time zero; indexes 1 to 3 match the protocol's TestTime1 to TestTime3.
		/// </summary>
		private const int m_numTimes = 4;

		private DateTime m_synchronized;
		/// <summary>
		/// CreateReadingCollection fills every slot with an empty collection, so these arrays hold
		/// no nulls after construction.
		/// </summary>
		private ReadingCollection[] m_sampleReadings = new ReadingCollection[m_numTimes];
		private ReadingCollection[] m_controlReadings = new ReadingCollection[m_numTimes];
		private bool[] m_plotTestTime = new bool[m_numTimes];
		private bool m_readingsLoaded = false;
		private bool m_protocolLoaded = false;
		private TestProtocol m_testProtocol = null;
		private int m_resultID = 0;			
		private string m_instrumentID = "";
		private string m_resultName = "";
		private DateTime m_testDate = DateTime.Now;
		private string m_sampleName = "";
		/// <summary>
		/// Index 0 mirrors the main sample name and custom names start at index 1, which is why
		/// CustomSampleNameField skips index 0.
		/// </summary>
		private string[] m_customSampleNames = new string[] {""}; 
		private string m_testLocation = "";
		private int m_trendSiteID = 0;
		private string m_trendSiteInstrumentID = "";
		private string m_QATestName = "";
		private string m_reagentLotNumber = "";
		private string	m_userID = "";
		private string m_protocolTestName = "";
		private bool m_corruptData = false;
		private string m_instrumentModel = InstrumentModel500;
		private ColorCorrectionMode m_colorCorrectionMode = ColorCorrectionMode.None;

		public static readonly char SampleNameDelimiter = '|';
		public static readonly string InstrumentModel500 = "500";
		public static readonly string InstrumentModel700 = "700";

		// default constructor
		public SampleResult()
		{
			// A new result has nothing stored yet, so readings are marked loaded to keep the
			// getters from querying the database.
			m_readingsLoaded = true;
			CreateReadingCollection();
		}

		// constructor where we know the resultID
		public SampleResult(int resultID, string instrumentID)
		{
			m_resultID = resultID;
			m_instrumentID = instrumentID;
			// didn't load readings yet - wait until user requests it
			m_readingsLoaded = false;
			CreateReadingCollection();
		}

		/// <summary>
		/// All plot flags start true, including index 0, which no property exposes.
		/// </summary>
		private void CreateReadingCollection()
		{
			for (int i = 0; i < m_numTimes; i++) 
			{
				m_controlReadings[i] = new ReadingCollection();
				m_sampleReadings[i] = new ReadingCollection();
				m_plotTestTime[i] = true;
			}
		}

		/// <summary>
		/// Any database failure becomes a fatal DatabaseQueryFailure; m_readingsLoaded then stays
		/// false, so the next getter access retries the query.
		/// </summary>
		public void LoadReadings()
		{
			// need test protocol info
			if (!m_protocolLoaded) {LoadTestProtocol();}
			IOmniDatabase db = OmniDatabase.Instance();
			db.SetStoredProcedure("Core_spGetSampleReadings");
			db.AddParameter("@GetResultID", m_resultID);
			db.AddParameter("@GetInstrumentID", m_instrumentID);
			DataTable table = null;
			try 
			{
				table = db.ExecuteRecordset();
			}
			catch (Exception) 
			{
				throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Fatal);
			}
			// Set before filling because AddReading reaches the TimeN getters through
			// GetReadingCollection, and with the flag still false each getter would call
			// LoadReadings again without end.
			m_readingsLoaded = true;
			FillReadingsCollection(table);
		}

		/// <summary>
		/// A row whose columns fail to convert is still added, flagged CorruptData, keeping the
		/// fields set before the failure; if TestTime itself fails, the reading keeps time 0 and
		/// type Sample and lands in Time0Samples.
		/// </summary>
		private void FillReadingsCollection(DataTable table)
		{
			Reading r;
			// loop thru the rows and create each reading
			foreach (DataRow row in table.Rows)
			{
				r = new Reading();
				try 
				{
					r.TestTime = OmniDatabase.ConvertToInt(row["TestTime"]);
					r.ReadingType = (ReadingTypes) OmniDatabase.ConvertToInt(row["DataTypeID"]);
					r.DataIndex = OmniDatabase.ConvertToInt(row["DataIndex"]);
					r.LightReading = OmniDatabase.ConvertToDouble(row["Reading"]);
					r.ColorCorrection = OmniDatabase.ConvertToDouble(row["ColorCorrection"]);
					r.BlueLED = OmniDatabase.ConvertToDouble(row["BlueLED"]);
					r.Edited = OmniDatabase.ConvertToBool(row["Edited"]);
				}
				catch (Exception) 
				{
					r.CorruptData = true;
				}
				AddReading(r);
			}
		}

		/// <summary>
		/// A reading whose time matches no slot, or whose type is neither a control nor a sample
		/// type, is dropped without notice.
		/// </summary>
		public void AddReading(Reading reading)
		{
			// get the proper reading collection for the specified time
			ReadingCollection readings = GetReadingCollection(reading.TestTime, reading.ReadingType);
			if (readings != null)
			{
				readings.AddReading(reading);
			}
		}

		/// <summary>
		/// Control and SolventControl map to the control collections, Sample and ReferenceToxicant
		/// to the sample collections, and any other type gives null. Time 0 is tested first and
		/// equal protocol times resolve to the earlier slot; e.g. with TestTime1 = 5, a Control
		/// reading at time 5 returns Time1Controls. Reading Protocol may load it from the
		/// repository, and the TimeN getters may load readings.
		/// </summary>
		public ReadingCollection GetReadingCollection(int testTime, ReadingTypes readingType)
		{
			bool isControlType = (readingType == ReadingTypes.Control || readingType == ReadingTypes.SolventControl);
			bool isSampleType = (readingType == ReadingTypes.Sample || readingType == ReadingTypes.ReferenceToxicant);

			if (testTime == 0)					// time 0
			{
				if (isControlType) {return this.Time0Controls;}
				if (isSampleType) {return this.Time0Samples;}
			}
			else if (testTime == this.Protocol.TestTime1)	// time 1
			{
				if (isControlType) {return this.Time1Controls;}
				if (isSampleType) {return this.Time1Samples;}
			}
			else if (testTime == this.Protocol.TestTime2)	// time 2
			{
				if (isControlType) {return this.Time2Controls;}
				if (isSampleType) {return this.Time2Samples;}
			}
			else if (testTime == this.Protocol.TestTime3)	// time 3
			{
				if (isControlType) {return this.Time3Controls;}
				if (isSampleType) {return this.Time3Samples;}
			}
			return null;
		}

		/// <summary>
		/// dataIndex is a position in the collection, not a match on Reading.DataIndex; a position
		/// past the end gives null.
		/// </summary>
		public Reading GetReading(int timePeriod, ReadingTypes readingType, int dataIndex)
		{
			ReadingCollection readings = GetReadingCollection(timePeriod, readingType);
			if (readings != null)
			{
				return readings[dataIndex];
			}
			else {return null;}
		}

		/// <summary>
		/// Output is ordered by time slot, and within each slot control readings come before sample
		/// readings.
		/// </summary>
		public ReadingCollection GetAllReadings()
		{
			if (!m_readingsLoaded) {LoadReadings();}
			ReadingCollection allReadings = new ReadingCollection();
			int i = 0;
			for (i = 0; i < m_numTimes; i++) 
			{
				foreach (Reading reading in m_controlReadings[i])
				{
					allReadings.AddReading(reading);
				}
				foreach (Reading reading in m_sampleReadings[i])
				{
					allReadings.AddReading(reading);
				}
			}
			return allReadings;
		}

		/// <summary>
		/// Time 0 and any unmatched time give false; a time shared by two protocol slots uses the
		/// earlier slot's flag.
		/// </summary>
		public bool GetPlotTestTime(int testTime)
		{
			TestProtocol test = this.Protocol;
			if (test.TestTime1 == testTime) {return PlotTestTime1;}
			else if (test.TestTime2 == testTime) {return PlotTestTime2;}
			else if (test.TestTime3 == testTime) {return PlotTestTime3;}
			else {return false;}
		}

		// readings
		public ReadingCollection Time0Controls
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_controlReadings[0];
			}
		}

		public ReadingCollection Time0Samples
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_sampleReadings[0];
			}
		}

		public bool PlotTestTime1
		{
			get {return m_plotTestTime[1];}
			set {m_plotTestTime[1] = value;}
		}

		public ReadingCollection Time1Controls
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_controlReadings[1];
			}
		}

		public ReadingCollection Time1Samples
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_sampleReadings[1];
			}
		}

		public bool PlotTestTime2
		{
			get {return m_plotTestTime[2];}
			set {m_plotTestTime[2] = value;}
		}

		public ReadingCollection Time2Controls
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_controlReadings[2];
			}
		}

		public ReadingCollection Time2Samples
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_sampleReadings[2];
			}
		}

		public bool PlotTestTime3
		{
			get {return m_plotTestTime[3];}
			set {m_plotTestTime[3] = value;}
		}

		public ReadingCollection Time3Controls
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_controlReadings[3];
			}
		}

		public ReadingCollection Time3Samples
		{
			get 
			{
				if (!m_readingsLoaded) {LoadReadings();}
				return m_sampleReadings[3];
			}
		}

		public int ResultID
		{
			get {return m_resultID;}
			set {m_resultID = value;}
		}

		public string InstrumentID
		{
			get {return m_instrumentID;}
			set {m_instrumentID = value;}
		}

		public string TestResultName
		{
			get {return m_resultName;}
			set {m_resultName = value;}
		}

		public DateTime TestDate
		{
			get {return m_testDate;}
			set {m_testDate = value;}
		}

		public string SampleName
		{
			get {return m_sampleName;}
			set {m_sampleName = value;}
		}

		public string CustomSampleNameField
		{
			// Names from index 1 on are joined with '|'; e.g. {"S","a","b"} gives "a|b". The
			// delimiter is added only once the text is non-empty, so leading empty names drop out:
			// {"S","","b"} gives "b".
			get 
			{
				// combine the custom sample names into a field for rdlc report display
				string customNameField = "";
				for (int i = 1; i < m_customSampleNames.Length; i++)
				{
					if (customNameField.Length > 0) 
					{customNameField += SampleNameDelimiter;}
					customNameField += m_customSampleNames[i];
				}
				return customNameField;
			}
			// The current SampleName is copied into index 0, so SampleName should be set before
			// this field; "a|b" gives {SampleName,"a","b"}, and an empty string gives
			// {SampleName,""}.
			set 
			{
				// decompose the custom sample name field into custom sample names (only for database retrieval)
				string[] names = value.Split(SampleNameDelimiter);
				m_customSampleNames = new string[names.Length + 1];
				m_customSampleNames[0] = m_sampleName;
				for (int i = 1; i < m_customSampleNames.Length; i++) 
				{
					m_customSampleNames[i] = names[i-1];
				}
			}
		}

		public string[] CustomSampleNames
		{
			get {return m_customSampleNames;}
			set {m_customSampleNames = value;}
		}

		public string TestLocation
		{
			get {return m_testLocation;}
			set {m_testLocation = value;}
		}

		public int TrendSiteID
		{
			get {return m_trendSiteID;}
			set {m_trendSiteID = value;}
		}

		public string TrendSiteInstrumentID
		{
			get {return m_trendSiteInstrumentID;}
			set {m_trendSiteInstrumentID = value;}
		}

		public string QATestName
		{
			get {return m_QATestName;}
			set {m_QATestName = value;}
		}

		public string ReagentLotNumber
		{
			get {return m_reagentLotNumber;}
			set {m_reagentLotNumber = value;}
		}

		public string UserID
		{
			get {return m_userID;}
			set {m_userID = value;}
		}

		/// <summary>
		/// True when SynchronizedDate differs from the database layer's null-date value; each read
		/// asks the OmniDatabase singleton.
		/// </summary>
		public bool Synchronized
		{
			get {return m_synchronized != OmniDatabase.Instance().DateTime_Null;}
		}

		public DateTime SynchronizedDate
		{
			get {return m_synchronized;}
			set {m_synchronized = value;}
		}

		public string ProtocolTestName
		{
			get {return m_protocolTestName;}
			set {m_protocolTestName = value;}
		}

		/// <summary>
		/// The getter loads from the repository on first use. Assigning null stores null without
		/// changing the loaded flag, so the getter reloads only if nothing had been loaded before.
		/// </summary>
		public TestProtocol Protocol
		{
			get 
			{
				if (!m_protocolLoaded) {LoadTestProtocol();}
				return m_testProtocol;
			}
			set
			{
				m_testProtocol = value;
				if (m_testProtocol != null) 
				{
					m_protocolLoaded = true;
					// update the name in local also - so name change is reflected in display if necessary
					ProtocolTestName = m_testProtocol.TestName;
				}
			}
		}

		/// <summary>
		/// Validate runs before the loaded flag is set, so a protocol that fails validation throws
		/// and is fetched again on the next access, while m_testProtocol still refers to the
		/// rejected object.
		/// </summary>
		private void LoadTestProtocol()
		{
			try
			{
				m_testProtocol = ProtocolDefinitionRepository.Instance().GetSampleResultProtocol(m_resultID, m_instrumentID);
				m_testProtocol.Validate();
			}
			catch (TestProtocolException testProtocolException)
			{
				throw testProtocolException;
			}
			m_protocolLoaded = true;
		}

		public bool CorruptData
		{
			get {return m_corruptData;}
			set {m_corruptData = value;}
		}

		public string InstrumentModel
		{
			get {return m_instrumentModel;}
			set {m_instrumentModel = value;}
		}

		public ColorCorrectionMode ColorCorrection
		{
			get {return m_colorCorrectionMode; }
			set { m_colorCorrectionMode = value; }
		}

		// object overrides
		public override string ToString()
		{
			return m_sampleName;
		}
		// this implements the ability to sort sampleresults
		public int CompareTo(Object obj)
		{
			// obj is cast without a check, so a non-SampleResult throws InvalidCastException;
			// earlier test dates sort first.
			return m_testDate.CompareTo(((SampleResult) obj).TestDate);
		}

	}
}
