/*
 * Reads, adds, deletes and groups trend site definitions through stored procedures on the shared
 * database object. GetTrendSiteList turns each result row into a TrendSite.
 * GetTrendSiteListGrouped builds on that list to bundle sites that share a name and equivalent
 * protocol parameters. Database failures surface as a TrendException whose code names the
 * operation, and a failure of the list query is marked fatal.
 */
using System;
using System.Collections;
using System.Data;

using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
	public class TrendDefinitionRepository
	{
		public TrendDefinitionRepository()
		{
		}

		/// <summary>
		/// Returns the single instance held in the static field, although the public constructor
		/// still lets callers create others.
		/// </summary>
		public static TrendDefinitionRepository Instance()
		{
			return m_trendRepository;
		}

		public ArrayList GetTrendSiteList()
		{
			const string CoreSpGetTrendSiteList = "Core_spGetTrendSiteList";
			const string CoreSpGetTrendSiteListTrendSiteID = "TrendSiteID";
			const string CoreSpGetTrendSiteListInstrumentID = "InstrumentID";
			const string CoreSpGetTrendSiteListTrendSiteName = "TrendSiteName";
			const string CoreSpGetTrendSiteListTestProtocolID = "TestProtocolID";
			const string CoreSpGetTrendSiteListTestProtocolInstrumentID = "TestProtocolInstrumentID";
			
			IOmniDatabase db = OmniDatabase.Instance();
			db.SetStoredProcedure(CoreSpGetTrendSiteList);
			DataTable dt = null;
			try
			{
				dt = db.ExecuteRecordset();
			}
			catch (Exception)
			{
				throw new TrendException(TrendException.Code.DatabaseQueryFailure,
					Common.MicrotoxOmniException.Severity.Fatal);
			}

			ArrayList siteArray = new ArrayList();
			TrendSite newSite;

			int trendSiteID = 0;
			// Every row that converts overwrites these starting values, and a row that fails is
			// skipped, so the starting values never reach a TrendSite.
			string instrumentID = "_MASTER";
			string trendSiteName = "";
			int testProtocolID = 0;
			string testProtocolInstrumentID = "_MASTER";
			
			// An empty table gives an empty list. Sites come back in row order, and a row whose
			// columns fail to convert is skipped without being reported.
			foreach (DataRow row in dt.Rows)
			{
				try
				{
					trendSiteID = OmniDatabase.ConvertToInt(row[CoreSpGetTrendSiteListTrendSiteID]);
					instrumentID = OmniDatabase.ConvertToString(row[CoreSpGetTrendSiteListInstrumentID]);
					trendSiteName = OmniDatabase.ConvertToString(row[CoreSpGetTrendSiteListTrendSiteName]);
					testProtocolID = OmniDatabase.ConvertToInt(row[CoreSpGetTrendSiteListTestProtocolID]);
					testProtocolInstrumentID = OmniDatabase.ConvertToString(row[CoreSpGetTrendSiteListTestProtocolInstrumentID]);
				}
				catch (Exception)
				{
					continue;
				}

				newSite = new TrendSite(trendSiteID, instrumentID, trendSiteName, testProtocolID, testProtocolInstrumentID);

				siteArray.Add(newSite);
			}
			return siteArray;
		}

		public void AddTrendSite(TrendSite site)
		{
			const string CoreSpAddTrendSite = "Core_spAddTrendSite";
			const string CoreSpAddTrendSiteAddInstrumentID = "@AddInstrumentID";
			const string CoreSpAddTrendSiteAddTrendSiteName = "@AddTrendSiteName";
			const string CoreSpAddTrendSiteAddTestProtocolID = "@AddTestProtocolID";
			const string CoreSpAddTrendSiteAddTestProtocolInstrumentID = "@AddTestProtocolInstrumentID";
			const string CoreSpAddTrendSiteCreationDate = "@CreationDate";
			const string CoreSpAddTrendSiteSynchronized = "@Synchronized";
			
			IOmniDatabase db = OmniDatabase.Instance();
			db.SetStoredProcedure(CoreSpAddTrendSite);
			// The instrument ID stored is this device's ID from settings, not the site's own
			// InstrumentID.
			db.AddParameter(CoreSpAddTrendSiteAddInstrumentID, MicrotoxOmniSettings.Instance().Instrument.DeviceInstrumentID);
			db.AddParameter(CoreSpAddTrendSiteAddTrendSiteName, site.SiteName);
			db.AddParameter(CoreSpAddTrendSiteAddTestProtocolID, site.TestProtocolID);
			db.AddParameter(CoreSpAddTrendSiteAddTestProtocolInstrumentID, site.TestProtocolInstrumentID);
			// The creation date is local time from DateTime.Now, and Synchronized is sent as an
			// explicit null.
			db.AddParameter(CoreSpAddTrendSiteCreationDate, DateTime.Now);
			db.AddNullParameter(CoreSpAddTrendSiteSynchronized);
			try
			{
				db.ExecuteNonQuery();
			}
			catch (Exception)
			{
				// Unlike the list query, this error carries no severity, so the base exception's
				// default applies.
				throw new TrendException(TrendException.Code.AddTrendSiteFailure);
			}
		}

		public void DeleteTrendSite(int trendSiteID, string instrumentID)
		{
			const string CoreSpDeleteTrendSite = "Core_spDeleteTrendSite";
			const string CoreSpDeleteTrendSiteDeleteTrendSiteID = "@DeleteTrendSiteID";
			const string CoreSpDeleteTrendSiteDeleteInstrumentID = "@DeleteInstrumentID";
			
			IOmniDatabase db = OmniDatabase.Instance();
			db.SetStoredProcedure(CoreSpDeleteTrendSite);
			// A site is identified by the pair of its ID and its instrument ID.
			db.AddParameter(CoreSpDeleteTrendSiteDeleteTrendSiteID, trendSiteID);
			db.AddParameter(CoreSpDeleteTrendSiteDeleteInstrumentID, instrumentID);
			try
			{
				db.ExecuteNonQuery();
			}
			catch (Exception)
			{
				throw new TrendException(TrendException.Code.DeleteTrendSiteFailure);
			}
		}

		public ArrayList GetTrendSiteListGrouped()
		{
			ArrayList groupList = new ArrayList();

			ArrayList siteList = GetTrendSiteList();
			for (int siteIndex = 0; siteIndex < siteList.Count; siteIndex++)
			{
				bool matchFound = false;
				TrendSite site = (TrendSite)siteList[siteIndex];

				// A site joins the first group whose name matches exactly (ordinal,
				// case-sensitive) and whose protocol parameters compare equal. For example, site A
				// with protocol p, then B with p, then A with parameters equal to p gives two
				// groups: A with two sites and B with one. A later A with different parameters
				// starts a third group with the same name.
				foreach (TrendSiteGroup group in groupList)
				{
					if (group.TrendSiteName == site.SiteName)
					{
						TestProtocol protocol = site.TrendSiteTestProtocol;
						if (protocol.CompareParameters(group.TrendSiteTestProtocol))
						{
							group.AddTrendSite(site);
							matchFound = true;
							break;
						}
					}
				}

				// No group matched, so the site starts a new group, and groups keep the order in
				// which their first site appeared.
				if (!matchFound)
				{
					TrendSiteGroup group = new TrendSiteGroup();
					group.AddTrendSite(site);
					groupList.Add(group);
				}
			}

			return groupList;
		}
        /// <summary>
        /// Created once by the type initializer and returned by Instance.
        /// </summary>
        private static readonly TrendDefinitionRepository m_trendRepository = new TrendDefinitionRepository();
	}
}
