/*
 * Collects trend sites in insertion order and reports the group's name and protocol from its first
 * site. Enumeration yields the stored TrendSite objects in that order.
 */
using System;
using System.Collections;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
	public class TrendSiteGroup : IEnumerable
	{
		#region Constructors
		public TrendSiteGroup()
		{
		}
        #endregion

		#region Class Properties
		public int Count { get { return m_trendSites.Count; } }
		#endregion

		#region Public Methods
		public void ClearAll() { m_trendSites.Clear(); }
		
		public void AddTrendSite(TrendSite site) { m_trendSites.Add(site); }
		
		/// <summary>
		/// Returns null for an index at or past Count instead of throwing; a negative index still
		/// reaches ArrayList, which throws.
		/// </summary>
		public TrendSite this[int index]
		{
			get { if (index < m_trendSites.Count) return (TrendSite) m_trendSites[index];
				else return null; }
		}

		#region IEnumerable Members
		public IEnumerator GetEnumerator()
		{
			return m_trendSites.GetEnumerator();
		}
        #endregion

        #endregion

        #region Class Members
        private ArrayList m_trendSites = new ArrayList();
        #endregion

        public override string ToString()
        {
            return TrendSiteName;
        }

        #region Read Only Properties
        /// <summary>
        /// Name of the first site, or an empty string for an empty group.
        /// </summary>
        public string TrendSiteName
		{
			get
			{
				if (m_trendSites.Count > 0)
					return this[0].SiteName;
				else
					return "";
			}
		}

		/// <summary>
		/// Protocol looked up from the first site's protocol ID and instrument; null when the group
		/// is empty.
		/// </summary>
		public TestProtocol TrendSiteTestProtocol
		{
			get
			{
				TestProtocol protocol = null;
				if (m_trendSites.Count > 0)
				{
					int id = this[0].TestProtocolID;
					string instrumentID = this[0].TestProtocolInstrumentID;
					protocol = ProtocolDefinitionRepository.Instance().GetProtocol(id, instrumentID);
				}
				return protocol;
			}
        }
        #endregion
	}
}
