/*
 * Holds one trend site's identity: its own ID and instrument, a display name, and the protocol ID
 * and instrument that together select its test protocol. The protocol itself is not stored;
 * TrendSiteTestProtocol asks the protocol repository each time it is read.
 */
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
	public class TrendSite
	{
		public enum MonitorField { None=0, Ecxx, Toxicity, GLValue, AvgPercentEffect };

        #region Class Members
        private int m_trendSiteID = 0;
		/// <summary>
		/// Both instrument IDs start as "_MASTER" when the parameterless constructor is used.
		/// </summary>
		private string m_instrumentID = "_MASTER";
		private string m_siteName = "";
		private int m_protocolID = 0;
		private string m_protocolInstrumentID = "_MASTER";
        #endregion

		#region Constructors
		public TrendSite()
		{
		}

		public TrendSite(int siteID, string instrumentID, string siteName, int protocolID, string protocolInstrumentID)
		{
			m_trendSiteID = siteID;
			m_instrumentID = instrumentID;
			m_siteName = siteName;
			m_protocolID = protocolID;
			m_protocolInstrumentID = protocolInstrumentID;
        }
        #endregion

		#region Class Properties
		public int TrendSiteID { get { return m_trendSiteID; } set { m_trendSiteID = value; } }
		
		public string InstrumentID { get { return m_instrumentID; } set { m_instrumentID = value; } }
		
		public string SiteName { get { return m_siteName; } set { m_siteName = value; } }
		
		public int TestProtocolID { get { return m_protocolID; } set { m_protocolID = value; } }
		
		public string TestProtocolInstrumentID { get { return m_protocolInstrumentID; } set { m_protocolInstrumentID = value; } }

		/// <summary>
		/// Looks up by ID and instrument on every read, so repeated reads repeat the lookup.
		/// </summary>
		public TestProtocol TrendSiteTestProtocol
		{
			get
			{
				return ProtocolDefinitionRepository.Instance().GetProtocol(TestProtocolID,TestProtocolInstrumentID);
			}
        }
        #endregion

        /// <summary>
        /// E.g. site "North Basin" on instrument "A1" gives "North Basin &lt;A1&gt;".
        /// </summary>
        public override string ToString()
        {
            return SiteName + " <" + InstrumentID + ">";
        }
    }
}
