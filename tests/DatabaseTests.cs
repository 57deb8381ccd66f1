/*
 * Exercises the user, protocol, result and trend-site stores against a real SQLite file. The
 * constructor builds a fresh file from the schema script, opens it as the process-wide database
 * and clears the logged-in user. The helpers build fixed Basic and Mutatox protocols, store
 * one-sample runs with fifteen readings, and flatten protocols, readings and result names into
 * strings so each assertion compares one value. A few checks read the file through a separate
 * connection to see what the repositories left behind.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Trending;
using GARDETRA.MicrotoxOmni.Core.UserMgmt;
using Mono.Data.Sqlite;
using Xunit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// The database jobs, each on a fresh database file made from the shipped schema. The open
	/// database, the logged-in user and the repositories are process-wide, so these tests share
	/// one collection.
	/// </summary>
	public class DatabaseTests : IDisposable
	{
		/// <summary>
		/// Passed wherever a protocol's or a trend site's instrument ID is asked for; the tests
		/// expect it back unchanged, for example as a trend site's TestProtocolInstrumentID.
		/// </summary>
		const string Master = "_MASTER";
		/// <summary>The instrument results and trend sites are made on.</summary>
		static readonly string Instrument = MicrotoxOmniSettings.Instance().Instrument.DeviceInstrumentID;
		/// <summary>
		/// xUnit makes a new instance for each test, so the Guid gives every test its own database
		/// file.
		/// </summary>
		readonly string m_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
		readonly UserAccountManager m_users = UserAccountManager.Instance();
		readonly ProtocolDefinitionRepository m_protocols = ProtocolDefinitionRepository.Instance();
		readonly SampleResultRepository m_results = SampleResultRepository.Instance();

		public DatabaseTests()
		{
			// The schema script runs before CreateInstance because opening the connection creates
			// the file, and CreateInstance throws FileNotFoundException on a missing path, as
			// OpenDatabaseAndListUsers checks.
			Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicrotoxOmni.sql")));
			OmniDatabase.CreateInstance(m_path);
			// The account manager is a singleton, so a login left by an earlier test would
			// otherwise carry over.
			m_users.CurrentUser = null;
		}

		public void Dispose()
		{
			File.Delete(m_path);
		}

		/// <summary>
		/// Uses its own connection, apart from the repositories, and returns ExecuteScalar's first
		/// column of the first row; a COUNT comes back as a long, hence 15L in DeleteResults.
		/// </summary>
		object Sql(string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + m_path))
			{
				connection.Open();
				return new SqliteCommand(sql, connection).ExecuteScalar();
			}
		}

		/// <summary>
		/// ID 0 leaves the number to the store: AddProtocol assigns one and writes it back, as
		/// AddLoadUpdateDeleteProtocol asserts.
		/// </summary>
		static BasicTestProtocol Basic(string name, TemplateType template)
		{
			BasicTestProtocol p = new BasicTestProtocol(0, Master);
			p.ProtocolType = ProtocolEnum.Basic; p.TemplateType = template; p.TestName = name;
			p.TestDescription = "d"; p.Toxicant = "phenol"; p.TestTutorFolder = "tutor";
			p.TestTime1 = 5; p.TestTime2 = 15; p.Controls = 1; p.ControlReps = 1; p.Samples = 1;
			p.Replicates = 1; p.Dilutions = 4; p.InitialConcentration = 81.9; p.DilutionFactor = 2;
			p.ConcentrationUnits = "%"; p.ZeroTimeReading = true; p.Model500 = true;
			p.ColorCorrection = ColorCorrectionMode.BlueLED;
			return p;
		}

		static MutatoxTestProtocol Mutatox()
		{
			MutatoxTestProtocol p = new MutatoxTestProtocol(0, Master);
			p.ProtocolType = ProtocolEnum.Mutatox; p.TemplateType = TemplateType.Specialty; p.TestName = "Geno";
			p.TestTutorFolder = "mx"; p.Model700 = true; p.ColorCorrection = ColorCorrectionMode.Manual;
			p.TestDescription = "genotoxicity"; p.Toxicant = "x"; p.TestTime1 = 16; p.TestTime2 = 24;
			p.Controls = 1; p.ControlReps = 2; p.Samples = 1; p.Replicates = 2; p.Dilutions = 4;
			p.InitialConcentration = 50; p.DilutionFactor = 2;
			p.SolventControls = 1; p.SolventControlReplicates = 1; p.SolventControlDilutions = 5;
			p.SolventControlInitialConcentration = 10.5; p.SolventControlUnits = "ml";
			p.SolventControlDilutionFactor = 3; p.ReferenceToxicants = 1; p.ReferenceToxicantReplicates = 2;
			p.ReferenceToxicantDilutions = 3; p.ReferenceToxicantInitialConcentration = 0.25;
			p.ReferenceToxicantUnits = "mg/L"; p.ReferenceToxicantDilutionFactor = 4;
			return p;
		}

		/// <summary>The parameters a result keeps of its protocol, and a Mutatox one's series.</summary>
		static string Parameters(TestProtocol p)
		{
			// Joining every field into one string makes a mismatch show as a single readable
			// difference; TestTime3 is joined even though the builders leave it unset.
			string text = string.Join(",", p.ProtocolType, p.TestName, p.TestDescription, p.Toxicant, p.TestTime1,
				p.TestTime2, p.TestTime3, p.Controls, p.ControlReps, p.Samples, p.Replicates, p.Dilutions,
				p.InitialConcentration, p.DilutionFactor, p.ConcentrationUnits, p.ZeroTimeReading,
				p.ComparisonAssay, p.ConfirmationAssay, p.SolidPhaseAssay);
			MutatoxTestProtocol m = p as MutatoxTestProtocol;
			return m == null ? text : string.Join(",", text, m.SolventControls, m.SolventControlReplicates,
				m.SolventControlDilutions, m.SolventControlInitialConcentration, m.SolventControlUnits,
				m.SolventControlDilutionFactor, m.ReferenceToxicants, m.ReferenceToxicantReplicates,
				m.ReferenceToxicantDilutions, m.ReferenceToxicantInitialConcentration, m.ReferenceToxicantUnits,
				m.ReferenceToxicantDilutionFactor);
		}

		/// <summary>A stored protocol: its parameters and what only the protocol table keeps.</summary>
		static string Stored(TestProtocol p)
		{
			return string.Join(",", Parameters(p), p.TemplateType, p.TestTutorFolder, p.Model500, p.Model700,
				p.ColorCorrection);
		}

		static string Readings(IEnumerable readings)
		{
			// Each reading becomes time:type:index:light:correction:blue:edited, so an edited
			// second sample at 15 minutes reads 15:Sample:2:777:0.75:0.4:True.
			return string.Join(" ", readings.Cast<Reading>().Select(r => string.Join(":", r.TestTime, r.ReadingType,
				r.DataIndex, r.LightReading, r.ColorCorrection, r.BlueLED, r.Edited)));
		}

		static string Names(SampleResultCollection results)
		{
			return string.Join(",", results.Cast<SampleResult>().Select(r => r.SampleName));
		}

		/// <summary>Runs a one-sample test and stores it with a control and four samples per time.</summary>
		SampleResult Run(TestProtocol p, string sample, string location, int site, DateTime date)
		{
			// A Basic protocol with one sample name yields one result, taken at index 0.
			SampleResult r = m_results.Create(p, new[] { sample }, location, site, Master)[0];
			r.TestDate = date;
			// For the Basic builder the times are 0, 5 and 15; each gets one control and four
			// samples, 15 readings in all, as StoreAndReloadResult counts.
			foreach (int time in new[] { 0, p.TestTime1, p.TestTime2 })
			{
				r.AddReading(new Reading(time, ReadingTypes.Control, 1, 1000 + time, 0, 0.5));
				for (int i = 1; i <= 4; i++)
				{
					// Light falls by 100 per sample and rises with time: at 5 minutes sample 1
					// reads 805 and sample 4 reads 505, with correction 0.1 times i and blue 0.2
					// times i.
					r.AddReading(new Reading(time, ReadingTypes.Sample, i, 900 - 100 * i + time, 0.1 * i, 0.2 * i));
				}
			}
			m_results.Store(r);
			return r;
		}

		SampleResult Run(string sample, string location, DateTime date)
		{
			// Trend site 7 matches the site the trend tests query.
			return Run(Basic("Basic", TemplateType.Master), sample, location, 7, date);
		}

		[Fact]
		public void OpenDatabaseAndListUsers()
		{
			// The schema ships with exactly one account, the Admin manager, read here straight
			// from the file path.
			UserAccount account = (UserAccount)Assert.Single(m_users.GetUserList(m_path));
			Assert.Equal("Admin admin Manager True", string.Join(" ", account.UserID, account.Password,
				account.Access, account.SystemAccount));
			Assert.Throws<FileNotFoundException>(() => OmniDatabase.CreateInstance(m_path + ".missing"));
		}

		[Fact]
		public void LogIn()
		{
			m_users.UserLogin("Admin", "admin");
			Assert.True(m_users.CurrentUser.IsManager());
			// The password compare is case-sensitive: "Admin" instead of "admin" fails as a lookup
			// failure, the same code an unknown user would give.
			AccountException e = Assert.Throws<AccountException>(() => m_users.UserLogin("Admin", "Admin"));
			Assert.Equal(AccountException.Code.UserAccountLookupFailure, e.ErrorCode);
		}

		[Fact]
		public void AddAndDeleteUserAsManager()
		{
			m_users.UserLogin("Admin", "admin");
			m_users.AddUser("ann", "pw", UserAccountManager.AccessLevel.User);
			// A second account with an existing ID fails at the save, not with a separate
			// duplicate code.
			Assert.Equal(AccountException.Code.DatabaseSaveFailure, Assert.Throws<AccountException>(
				() => m_users.AddUser("ann", "other", UserAccountManager.AccessLevel.Manager)).ErrorCode);
			m_users.UserLogin("ann", "pw");
			Assert.Equal(UserAccountManager.AccessLevel.User, m_users.CurrentUser.Access);
			// A User-level login can neither add nor delete accounts.
			Assert.Equal(AccountException.Code.UnauthorizedRequest, Assert.Throws<AccountException>(
				() => m_users.AddUser("bob", "pw", UserAccountManager.AccessLevel.User)).ErrorCode);
			Assert.Equal(AccountException.Code.UnauthorizedRequest, Assert.Throws<AccountException>(
				() => m_users.DeleteUser("Admin")).ErrorCode);

			m_users.UserLogin("Admin", "admin");
			m_users.DeleteUser("ann");
			// An account's string form is its user ID, so the join lists the remaining IDs.
			Assert.Equal("Admin", string.Join(",", m_users.GetUserList().Cast<UserAccount>()));
			Assert.Throws<AccountException>(() => m_users.UserLogin("ann", "pw"));
		}

		[Fact]
		public void ChangePassword()
		{
			// No one is logged in here, so the password change goes through without a manager
			// login.
			m_users.ChangePassword("Admin", "n3w");
			m_users.UserLogin("Admin", "n3w");
			Assert.Throws<AccountException>(() => m_users.UserLogin("Admin", "admin"));
		}

		[Fact]
		public void ListProtocolsByTemplateType()
		{
			int master = m_protocols.AddProtocol(Basic("B master", TemplateType.Master));
			m_protocols.AddProtocol(Basic("C site", TemplateType.TrendSite));
			int custom = m_protocols.AddProtocol(Mutatox());

			// The four template slots are filled with None where unused; the TrendSite protocol is
			// left out of the list.
			TestProtocolItemCollection list = m_protocols.GetProtocolList(TemplateType.Master, TemplateType.Specialty,
				TemplateType.None, TemplateType.None);
			Assert.Equal(2, list.Count);
			Assert.Equal("B master " + master + " Basic Master", string.Join(" ", list[0].TestName,
				list[0].ProtocolID, list[0].ProtocolType, list[0].TestTemplateType));
			Assert.Equal("Geno " + custom + " Mutatox Specialty", string.Join(" ", list[1].TestName,
				list[1].ProtocolID, list[1].ProtocolType, list[1].TestTemplateType));
		}

		[Fact]
		public void AddLoadUpdateDeleteProtocol()
		{
			MutatoxTestProtocol added = Mutatox();
			int id = m_protocols.AddProtocol(added);
			Assert.Equal(id, added.ProtocolID);
			// The load returns the Mutatox subtype, so the cast and the full comparison including
			// series fields hold.
			MutatoxTestProtocol loaded = (MutatoxTestProtocol)m_protocols.GetProtocol(id, Master);
			Assert.Equal(Stored(added), Stored(loaded));

			loaded.TestName = "Geno 2"; loaded.TestTime3 = 48; loaded.Dilutions = 5; loaded.DilutionFactor = 1.5;
			loaded.SolventControlUnits = "%"; loaded.ReferenceToxicantDilutions = 2;
			m_protocols.UpdateProtocol(loaded);
			Assert.Equal(Stored(loaded), Stored(m_protocols.GetProtocol(id, Master)));

			m_protocols.DeleteProtocol(id, Master);
			// A deleted protocol loads as null rather than throwing.
			Assert.Null(m_protocols.GetProtocol(id, Master));
		}

		[Fact]
		public void CreateRunResults()
		{
			m_users.UserLogin("Admin", "admin");
			BasicTestProtocol basic = Basic("Basic", TemplateType.Master);
			basic.Samples = 2; basic.ReagentLotNumber = "LOT7";
			// Two sample names give two results in the order given; location, site, site
			// instrument and lot come from the arguments, the user ID from the login.
			SampleResultCollection run = m_results.Create(basic, new[] { "River", "Lake" }, "Dock", 3, "site");
			Assert.Equal("River,Lake", Names(run));
			SampleResult lake = run[1];
			Assert.Equal(Instrument + " Dock 3 site LOT7 Admin Basic", string.Join(" ", lake.InstrumentID,
				lake.TestLocation, lake.TrendSiteID, lake.TrendSiteInstrumentID, lake.ReagentLotNumber, lake.UserID,
				lake.ProtocolTestName));
			// The result holds the very protocol instance passed to Create.
			Assert.Same(basic, lake.Protocol);

			// A Mutatox run's reference toxicants come first.
			Assert.Equal("Reference Toxicant,Well", Names(m_results.Create(Mutatox(), new[] { "Well" }, "", 0, "")));
		}

		[Fact]
		public void StoreAndReloadResult()
		{
			m_users.UserLogin("Admin", "admin");
			// The date carries a time of day, and the reload is checked to the minute.
			SampleResult stored = Run("River", "Dock", new DateTime(2024, 3, 5, 10, 30, 0));
			SampleResult loaded = m_results.GetSampleResult(stored.ResultID, stored.InstrumentID);

			Assert.Equal("River Dock Admin Basic 2024-03-05 10:30", string.Join(" ", loaded.SampleName,
				loaded.TestLocation, loaded.UserID, loaded.ProtocolTestName, loaded.TestDate.ToString("yyyy-MM-dd HH:mm")));
			// A newly stored result is not marked synchronized.
			Assert.False(loaded.Synchronized);
			Assert.Equal(Parameters(stored.Protocol), Parameters(loaded.Protocol));
			Assert.IsType<BasicTestProtocol>(loaded.Protocol);
			Assert.Equal(15, loaded.GetAllReadings().Count);
			Assert.Equal(Readings(stored.GetAllReadings()), Readings(loaded.GetAllReadings()));
		}

		[Fact]
		public void ListAndFilterResults()
		{
			m_users.UserLogin("Admin", "admin");
			// C is dated 10 March at 15:30 with no location, A is 1 March at Dock, and B is a QA
			// test on 5 March at Pier.
			Run("C", "", new DateTime(2024, 3, 10, 15, 30, 0));
			Run("A", "Dock", new DateTime(2024, 3, 1));
			BasicTestProtocol qa = Basic("QA", TemplateType.QATest);
			qa.QATestName = "QA1";
			Run(qa, "B", "Pier", 0, new DateTime(2024, 3, 5));

			SampleResultCollection all = m_results.GetSampleResultList();
			Assert.Equal("A,B,C", Names(all));
			// The table rows follow the collection order, so row 1 is the QA result B.
			DataTable table = all.GetResultListDataTable();
			Assert.Equal("QA Pier " + all[1].ResultID, string.Join(" ", table.Rows[1]["Protocol"],
				table.Rows[1]["Location"], table.Rows[1]["ResultID"]));
			// The empty location of C is not listed.
			Assert.Equal(new[] { "Dock", "Pier" }, m_results.GetResultLocationList().Cast<string>());

			SampleResultFilter filter = new SampleResultFilter();
			// A default filter leaves out QA tests.
			Assert.Equal("A,C", Names(m_results.GetFilteredList(filter)));
			filter.DateStart = new DateTime(2024, 3, 2);
			filter.DateEnd = new DateTime(2024, 3, 10);
			// C at 15:30 on the end date is still kept, so the end date covers that whole day; A
			// falls before the start.
			Assert.Equal("C", Names(m_results.GetFilteredList(filter)));
			filter.QATests = true;
			// With QATests set only the QA result is returned, not the QA result added to the
			// others.
			Assert.Equal("B", Names(m_results.GetFilteredList(filter)));
			filter.Location = "Dock";
			Assert.Equal("", Names(m_results.GetFilteredList(filter)));
			filter = new SampleResultFilter();
			// Location, protocol type and user combine, and each must match.
			filter.Location = "Dock"; filter.Protocol = ProtocolEnum.Basic; filter.UserID = "Admin";
			Assert.Equal("A", Names(m_results.GetFilteredList(filter)));
			filter.Protocol = ProtocolEnum.DIN;
			Assert.Equal("", Names(m_results.GetFilteredList(filter)));
		}

		[Fact]
		public void EditReadingInGrid()
		{
			SampleResult stored = Run("River", "Dock", new DateTime(2024, 3, 5));
			SampleResult result = m_results.GetSampleResult(stored.ResultID, stored.InstrumentID);
			result.ColorCorrection = ColorCorrectionMode.Manual;
			m_results.UpdateColorCorrectionMode(result, ColorCorrectionMode.Manual);
			SampleResultFormatter formatter = new SampleResultFormatter(result);
			formatter.CreateFormatObjects();
			// The second grid holds five rows, the control and the four samples of one reading
			// time.
			GridFormat grid = formatter.GridFormats[1];
			Assert.Equal(5, grid.GetDataTable().Rows.Count);

			// Row 2 is the second sample; columns 3 and 6 are It and the colour correction.
			Assert.False(grid.ValidateCell(2, 6, "4.5"));
			Assert.True(grid.ValidateCell(2, 3, "777"));
			// The edits reach the database without a Store call, since the reload below sees them.
			grid.UpdateCell(2, 3, "777");
			grid.UpdateCell(2, 6, "0.75");

			SampleResult reloaded = m_results.GetSampleResult(stored.ResultID, stored.InstrumentID);
			Assert.Equal(ColorCorrectionMode.Manual, reloaded.ColorCorrection);
			Assert.Equal("15:Sample:2:777:0.75:0.4:True", Readings(new[] { reloaded.GetReading(15, ReadingTypes.Sample, 1) }));

			// The mode passed is the one stored.
			m_results.UpdateColorCorrectionMode(reloaded, ColorCorrectionMode.None);
			Assert.Equal(ColorCorrectionMode.None, m_results.GetSampleResult(stored.ResultID, stored.InstrumentID).ColorCorrection);
		}

		[Fact]
		public void DeleteResults()
		{
			SampleResult a = Run("A", "", new DateTime(2024, 3, 1));
			SampleResult b = Run("B", "", new DateTime(2024, 3, 2));
			SampleResult c = Run("C", "", new DateTime(2024, 3, 3));
			Run("D", "", new DateTime(2024, 3, 4));
			// One result is deleted by ID and instrument, two more as a collection.
			m_results.Delete(a.ResultID, a.InstrumentID);
			SampleResultCollection bc = new SampleResultCollection();
			bc.AddSampleResult(b);
			bc.AddSampleResult(c);
			m_results.Delete(bc);

			Assert.Equal("D", Names(m_results.GetSampleResultList()));
			// Deleting a result also removes the protocol parameters kept for it.
			Assert.Null(m_protocols.GetSampleResultProtocol(b.ResultID, b.InstrumentID));
			// 15 readings are D's alone, so the deleted results' readings are gone from the table.
			Assert.Equal(15L, Sql("SELECT COUNT(*) FROM Readings"));
		}

		[Fact]
		public void MutatoxResultParametersFollowTheirResult()
		{
			// After a delete, the next parameters row no longer has its result's number.
			SampleResult first = Run("A", "", new DateTime(2024, 3, 1));
			m_results.Delete(first.ResultID, first.InstrumentID);
			MutatoxTestProtocol mutatox = Mutatox();
			// Index 1 is the Well sample, because a Mutatox run puts its reference toxicant first.
			SampleResult stored = m_results.Create(mutatox, new[] { "Well" }, "", 0, "")[1];
			m_results.Store(stored);
			Assert.Equal(Parameters(mutatox), Parameters(m_results.GetSampleResult(stored.ResultID, stored.InstrumentID).Protocol));
		}

		[Fact]
		public void TrendSiteAndQAResults()
		{
			m_users.UserLogin("Admin", "admin");
			m_users.AddUser("ann", "pw", UserAccountManager.AccessLevel.User);
			BasicTestProtocol qa = Basic("QA", TemplateType.QATest);
			qa.QATestName = "QA1";
			// Site 7 gets A1 on 1 March and A9 on 9 March at 14:00 from Admin and N5 on 5 March
			// from ann; A5 is on site 8, and the QA results are Q4 from Admin and Q2 from ann.
			Run(Basic("Basic", TemplateType.TrendSite), "A1", "", 7, new DateTime(2024, 3, 1));
			Run(Basic("Basic", TemplateType.TrendSite), "A9", "", 7, new DateTime(2024, 3, 9, 14, 0, 0));
			Run(Basic("Basic", TemplateType.TrendSite), "A5", "", 8, new DateTime(2024, 3, 5));
			Run(qa, "Q4", "", 0, new DateTime(2024, 3, 4));
			m_users.UserLogin("ann", "pw");
			Run(Basic("Basic", TemplateType.TrendSite), "N5", "", 7, new DateTime(2024, 3, 5));
			Run(qa, "Q2", "", 0, new DateTime(2024, 3, 2));

			DateTime start = new DateTime(2024, 3, 2), end = new DateTime(2024, 3, 9);
			// Nine days before the start takes in A1; A9 at 14:00 on the end date is kept, and
			// results come in date order.
			Assert.Equal("A1,N5,A9", Names(m_results.GetSampleResultsTrendSite(7, Master, null, start.AddDays(-9), end)));
			// An array holding only an empty string returns results of both users, while the start
			// of 2 March drops A1.
			Assert.Equal("N5,A9", Names(m_results.GetSampleResultsTrendSite(7, Master, new[] { "" }, start, end)));
			// The unknown user x matches nothing, leaving only Admin's A9.
			Assert.Equal("A9", Names(m_results.GetSampleResultsTrendSite(7, Master, new[] { "x", "Admin" }, start, end)));
			// Q2 on the start date itself is included, so the start is inclusive.
			Assert.Equal("Q2,Q4", Names(m_results.GetSampleResultsTrendQA("QA1", null, start, end)));
			Assert.Equal("Q2", Names(m_results.GetSampleResultsTrendQA("QA1", new[] { "ann" }, start, end)));
			// Moving the start to 3 March drops Q2.
			Assert.Equal("Q4", Names(m_results.GetSampleResultsTrendQA("QA1", null, start.AddDays(1), end)));
		}

		[Fact]
		public void ManageTrendSites()
		{
			int p1 = m_protocols.AddProtocol(Basic("Site", TemplateType.TrendSite));
			// The second and third protocols differ from the first only in name and in TestTime2
			// respectively.
			int same = m_protocols.AddProtocol(Basic("Same", TemplateType.TrendSite));
			BasicTestProtocol longer = Basic("Site", TemplateType.TrendSite);
			longer.TestTime2 = 30;
			int other = m_protocols.AddProtocol(longer);
			TrendDefinitionRepository trends = TrendDefinitionRepository.Instance();
			// In a fresh database the sites get IDs 1 to 4 in the order added: River on p1, River
			// on other, River on same, Lake on p1.
			trends.AddTrendSite(new TrendSite(0, "", "River", p1, Master));
			trends.AddTrendSite(new TrendSite(0, "", "River", other, Master));
			trends.AddTrendSite(new TrendSite(0, "", "River", same, Master));
			trends.AddTrendSite(new TrendSite(0, "", "Lake", p1, Master));

			ArrayList sites = trends.GetTrendSiteList();
			// The list is ordered by site name, so Lake comes first; its string form is the name
			// followed by the instrument in angle brackets.
			TrendSite lake = (TrendSite)sites[0];
			Assert.Equal("Lake <" + Instrument + "> " + p1 + " _MASTER", lake + " " + lake.TestProtocolID + " " + lake.TestProtocolInstrumentID);
			// River sites 1 and 3 share a group although their protocols are named differently,
			// while site 2, whose protocol differs in TestTime2, stands apart.
			Assert.Equal("Lake:4 River:1,3 River:2", string.Join(" ", trends.GetTrendSiteListGrouped().Cast<TrendSiteGroup>()
				.Select(g => g.TrendSiteName + ":" + string.Join(",", g.Cast<TrendSite>().Select(s => s.TrendSiteID)))));

			// Deleting Lake leaves the three River sites untouched.
			trends.DeleteTrendSite(lake.TrendSiteID, lake.InstrumentID);
			Assert.Equal("River,River,River", string.Join(",", trends.GetTrendSiteList().Cast<TrendSite>().Select(s => s.SiteName)));
		}
	}
}
