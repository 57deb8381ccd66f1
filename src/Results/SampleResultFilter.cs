/*
 * Holds the criteria for selecting sample results: date range, instrument, protocol, QA flag, user
 * and location. The date bounds start at the database layer's wildcard begin and end dates, the
 * string criteria start empty and Protocol starts as Undefined. The class only stores these
 * values, so how each default is treated is decided by the query that reads the filter.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public class SampleResultFilter
	{
		private DateTime m_filterDateStart;
		private DateTime m_filterDateEnd;
		private string m_filterInstrumentID = "";
		private ProtocolEnum m_filterProtocol = ProtocolEnum.Undefined;
		private bool m_filterQATests = false;
		private string m_filterUserID = "";
		private string m_filterLocation = "";

		/// <summary>
		/// Reads the OmniDatabase singleton twice, so that instance must be available whenever a
		/// filter is created.
		/// </summary>
		public SampleResultFilter()
		{
			m_filterDateStart = OmniDatabase.Instance().Wildcard_DateBegin;
			m_filterDateEnd = OmniDatabase.Instance().Wildcard_DateEnd;
		}

		// properties
		public string InstrumentID
		{
			get {return m_filterInstrumentID;}
			set {m_filterInstrumentID = value;}
		}

		public ProtocolEnum Protocol
		{
			get {return m_filterProtocol;}
			set {m_filterProtocol = value;}
		}

		public bool QATests
		{
			get {return m_filterQATests;}
			set {m_filterQATests = value;}
		}

		public string UserID
		{
			get {return m_filterUserID;}
			set {m_filterUserID = value;}
		}

		public DateTime DateStart
		{
			get {return m_filterDateStart;}
			set {m_filterDateStart = value;}
		}

		public DateTime DateEnd
		{
			get {return m_filterDateEnd;}
			set {m_filterDateEnd = value;}
		}

		public string Location
		{
			get {return m_filterLocation;}
			set {m_filterLocation = value;}
		}
	}
}
