/*
 * Plain data holder for one light measurement: test time, reading type, position index, light,
 * colour-correction and blue LED values, plus ignore, edited and corrupt flags. The parameterised
 * constructor sets only the measured values; the flags start false and are set afterwards, as
 * SampleResult does when a database row fails to convert.
 */
namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public class Reading
	{
		private int m_testTime = 0;
		/// <summary>
		/// Defaults to Sample, so a reading that never gets its type set is filed with the sample
		/// readings by SampleResult.AddReading.
		/// </summary>
		private ReadingTypes m_readingType = ReadingTypes.Sample;
		private int m_dataIndex = 0;
		private double m_lightReading = 0.0;
		private double m_colorCorrection = 0.0;
		private double m_blueLED = 0.0;
		private bool m_ignore = false;
		private bool m_edited = false;
		private bool m_corruptData = false;

		public Reading()
		{
		}

		public Reading(int testTime, ReadingTypes readingType, int dataIndex, double lightReading, double colorCorrection, double blueLED)
		{
			m_testTime = testTime;
			m_readingType = readingType;
			m_dataIndex = dataIndex;
			m_lightReading = lightReading;
			m_colorCorrection = colorCorrection;
			m_blueLED = blueLED;
		}

		public int TestTime
		{
			get {return m_testTime;}
			set {m_testTime = value;}
		}

		public ReadingTypes ReadingType
		{
			get {return m_readingType;}
			set {m_readingType = value;}
		}

		public int DataIndex
		{
			get {return m_dataIndex;}
			set {m_dataIndex = value;}
		}

		public double LightReading
		{
			get {return m_lightReading;}
			set {m_lightReading = value;}
		}

		public double ColorCorrection
		{
			get {return m_colorCorrection;}
			set {m_colorCorrection = value;}
		}

		public double BlueLED
		{
			get {return m_blueLED;}
			set {m_blueLED = value;}
		}

		public bool Ignore
		{
			get {return m_ignore;}
			set {m_ignore = value;}
		}

		public bool Edited
		{
			get {return m_edited;}
			set {m_edited = value;}
		}

		public bool CorruptData
		{
			get {return m_corruptData;}
			set {m_corruptData = value;}
		}

	}
}
