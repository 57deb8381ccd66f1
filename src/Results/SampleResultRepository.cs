using System;
using System.Data;
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.Results
{
    /// <summary>
    /// Responsible for loading, saving and deleting Sample test results. Also declares a singleton
    /// instance that allows access and reuse across the application.
    /// </summary>
    public class SampleResultRepository
    {
        #region Fields

        static readonly SampleResultRepository m_resultRepository = new SampleResultRepository();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SampleResultRepository()
        {
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Returns the singleton instance
        /// </summary>
        /// <returns>SampleResultRepository</returns>
        public static SampleResultRepository Instance()
        {
            return m_resultRepository;
        }

        #endregion

        #region Create

        /// <summary>
        /// Creates a sample results collection from the sample names, user and protocol information
        /// </summary>
        /// <param name="protocol">TestProtocol</param>
        /// <param name="sampleNames">string[]</param>
        /// <param name="testLocation">string</param>
        /// <param name="trendSiteID">int</param>
        /// <param name="trendSiteInstrumentID">string</param>
        /// <returns>SampleResultCollection</returns>
        /// <requires>valid test protocol has been selected</requires>
        /// <requires>list of sample names is supplied</requires>
        public SampleResultCollection Create(Protocol.TestProtocol protocol, string[] sampleNames, string testLocation, int trendSiteID, string trendSiteInstrumentID)
        {
            if (protocol == null)
            {
                throw new SampleResultException(SampleResultException.Code.ProtocolInvalidFailure);
            }

            // Create a new sample result collection
            SampleResultCollection results = new SampleResultCollection();

            // Samples from the protocol sets how many results are created. Screening and WMP
            // protocols override it to one below, and Mutatox may add reference toxicants on top.
            int numberOfResults = protocol.Samples;

            // Screening protocols only allow a single sample name
            if (protocol is Protocol.ScreeningTestProtocol || protocol is Protocol.WMPTestProtocol)
            {
                numberOfResults = 1;
            }

            // Must add reference toxicant results for Mutatox protocols
            Protocol.MutatoxTestProtocol mutatoxProtocol = protocol as Protocol.MutatoxTestProtocol;
            
            bool isMutatox = (mutatoxProtocol != null);
            bool hasRefTox = false;
            int numRefTox = 0;
            // For a Mutatox run with reference toxicants, the first ReferenceToxicants results are
            // reference toxicant slots and the caller's names follow. For example, with 2
            // toxicants and 3 samples there are 5 results: indices 0 and 1 are "Reference
            // Toxicant" and indices 2 to 4 take sampleNames[0..2].
            if (isMutatox)
            {
                // Determine if the run has the reference toxicant and the number allowed
                hasRefTox = (mutatoxProtocol.ReferenceToxicants > mutatoxProtocol.ReferenceToxicantsMin);                
                if (hasRefTox)
                {
                    numberOfResults += mutatoxProtocol.ReferenceToxicants;
                    numRefTox = mutatoxProtocol.ReferenceToxicants;
                }
            }

            // sampleNames must hold at least protocol.Samples entries, or one entry for screening
            // and WMP. Otherwise the indexing below throws IndexOutOfRangeException.
            for (int i = 0; i < numberOfResults; i++)
            {
                // Create the new sample result object
                SampleResult result = new SampleResult();

                // OmniSetting instance
                result.InstrumentID = Resources.MicrotoxOmniSettings.Instance().Instrument.DeviceInstrumentID;

                // Use the default test result name as the name of the result
                string defaultName = Resources.OmniResources.LoadString("SampleResultRepository.DefaultTestResultName");
                result.TestResultName = defaultName;
                // Every result in the collection gets the same location, trend site, QA name,
                // reagent lot, user and protocol; only the sample name differs between them.
                result.TestLocation = testLocation;

                // Check for reference toxiant and supply the samples
                if (isMutatox && hasRefTox != false)
                {
                    if (i < numRefTox)
                    {
                        result.SampleName = "Reference Toxicant";
                    }
                    else
                    {
                        // Subtracting numRefTox shifts the index back so the first real sample
                        // takes sampleNames[0].
                        result.SampleName = sampleNames[i - numRefTox];
                    }
                }
                else
                {
                    result.SampleName = sampleNames[i];
                }

                // Setup trend site identifiers
                result.TrendSiteID = trendSiteID;
                result.TrendSiteInstrumentID = trendSiteInstrumentID;
                result.QATestName = protocol.QATestName;
                result.ReagentLotNumber = protocol.ReagentLotNumber;

                // Assign the current user
                UserMgmt.UserAccount user = UserMgmt.UserAccountManager.Instance().CurrentUser;
                // With no logged-in user, UserID stays at the SampleResult default.
                if (user != null)
                {
                    result.UserID = user.UserID;
                }

                result.Protocol = protocol;

                results.AddSampleResult(result);
            }

            // Because there is a single sample name string list we need to make it work with multiple child results
            // Custom sample names are stored for the parent sample results and copied when loading
            // We need to make sure to save these names in the parent results for all of the child results
            if (protocol is Protocol.ScreeningTestProtocol || protocol is Protocol.WMPTestProtocol)
            {
                // Only the first result keeps the full name list, because screening and WMP runs
                // produce that single result. Passing an empty sampleNames throws here, and at
                // index 0 above.
                results[0].CustomSampleNames = sampleNames;
            }

            return results;
        }

        #endregion

        #region Get List Methods

        /// <summary>
        /// Returns the complete list of sample test results stored in the database
        /// </summary>
        /// <returns>SampleResultCollection</returns>
        public SampleResultCollection GetSampleResultList()
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spGetSampleResults");

            // Queries requiring multiple records requires multiple parameters and is tougher than
            // using a stored procedure. Instead we pass in wildcards and get back the complete
            // list of all the results (which is what we want for this method anyway).
            db.AddParameter("@GetResultID", Database.OmniDatabase.Instance().Wildcard_AnyString);
            db.AddParameter("@GetInstrumentID", Database.OmniDatabase.Instance().Wildcard_AnyString);

            DataTable table = null;
            try
            {
                table = db.ExecuteRecordset();
            }
            catch (Exception ex)
            {
                // The original exception is dropped. Callers see only the fatal query failure
                // code.
                throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            // Create the collection based on the fetched records
            SampleResultCollection results = CreateSampleResultCollection(table);

            // Final result collection
            return results;
        }

        /// <summary>
        /// Returns the list of sample test results stored in the database that match the trend
        /// site id and instrument id for a specific date range.  If date range is not passed then
        /// all results for the trend site are returned.
        /// </summary>
        /// <param name="trendSiteId">int</param>
        /// <param name="trendSiteInstrumentId">string</param>
        /// <param name="userIDList">string[] User ID List</param>
        /// <param name="startDate">DateTime</param>
        /// <param name="endDate">DateTime</param>
        /// <returns>SampleResultCollection</returns>
        public SampleResultCollection GetSampleResultsTrendSite(int trendSiteId, string trendSiteInstrumentId, string[] userIDList, DateTime startDate, DateTime endDate)
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spGetSampleResultsTrendSite");

            db.AddParameter("@TrendSiteID", trendSiteId);
            db.AddParameter("@TrendSiteInstrumentID", trendSiteInstrumentId);
            // Create the user id list filter parameters
            AddUserIDFilterParameters(db, userIDList);
            db.AddParameter("@TestDateStart", startDate);
            // The end date is moved forward one day so results from any time on the last selected
            // day are included. For example, an end of 5 March becomes 6 March 00:00, which
            // presumably acts as the upper bound.
            db.AddParameter("@TestDateEnd", endDate.AddDays(1));

            DataTable table = null;
            try
            {
                table = db.ExecuteRecordset();
            }
            catch (Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            // Create the collection based on the fetched records
            SampleResultCollection results = CreateSampleResultCollection(table);

            // Final result collection
            return results;
        }

        /// <summary>
        /// Returns the list of sample test results stored in the database that match the qa test
        /// name for a specific date range.  If date range is not passed then
        /// all results for the qa test name are returned.
        /// </summary>
        /// <param name="qaTestName">string QATestName</param>
        /// <param name="userIDList">string[] User ID List</param>
        /// <param name="startDate">DateTime</param>
        /// <param name="endDate">DateTime</param>
        /// <returns>SampleResultCollection</returns>
        public SampleResultCollection GetSampleResultsTrendQA(string qaTestName, string[] userIDList, DateTime startDate, DateTime endDate)
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spGetSampleResultsTrendQA");

            db.AddParameter("@QATestName", qaTestName);
            // Create the user id list filter parameters
            AddUserIDFilterParameters(db, userIDList);
            db.AddParameter("@TestDateStart", startDate);
            // This widens the end date by one day for the same reason as the trend-site query, so
            // the whole last day is covered.
            db.AddParameter("@TestDateEnd", endDate.AddDays(1));

            DataTable table = null;
            try
            {
                table = db.ExecuteRecordset();
            }
            catch (Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            // Create the collection based on the fetched records
            SampleResultCollection results = CreateSampleResultCollection(table);

            // Final result collection
            return results;
        }

        /// <summary>
        /// Overloaded sample results filter by user id function. This is used by both GetSampleResultsTrendSite and
        /// GetSampleResultsTrendQA. This populates the database with either a wildcard or a specific number of parameters
        /// from a fixed list. This allows us to specify up to 10 users in the screening trend window and have 
        /// this data included in the trend graph and statistics.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="userIDList"></param>
        void AddUserIDFilterParameters(Database.IOmniDatabase db, string[] userIDList)
        {
            // No filters
            if (userIDList == null || userIDList.Length == 0 || (userIDList.Length == 1 && userIDList[0] == ""))
            {
                db.AddParameter("@UserID", Database.OmniDatabase.Instance().Wildcard_AnyString);
                db.AddNullParameter("@UserID1");
                db.AddNullParameter("@UserID2");
                db.AddNullParameter("@UserID3");
                db.AddNullParameter("@UserID4");
                db.AddNullParameter("@UserID5");
                db.AddNullParameter("@UserID6");
                db.AddNullParameter("@UserID7");
                db.AddNullParameter("@UserID8");
                db.AddNullParameter("@UserID9");
                db.AddNullParameter("@UserID10");
            }
            else
            {
                // This is basically a paramterized in memory collection of comparison parameters
                db.AddNullParameter("@UserID");
                if (userIDList.Length > 0) db.AddParameter("@UserID1", userIDList[0]); else db.AddParameter("@UserID1", "");
                if (userIDList.Length > 1) db.AddParameter("@UserID2", userIDList[1]); else db.AddParameter("@UserID2", "");
                if (userIDList.Length > 2) db.AddParameter("@UserID3", userIDList[2]); else db.AddParameter("@UserID3", "");
                if (userIDList.Length > 3) db.AddParameter("@UserID4", userIDList[3]); else db.AddParameter("@UserID4", "");
                if (userIDList.Length > 4) db.AddParameter("@UserID5", userIDList[4]); else db.AddParameter("@UserID5", "");
                if (userIDList.Length > 5) db.AddParameter("@UserID6", userIDList[5]); else db.AddParameter("@UserID6", "");
                if (userIDList.Length > 6) db.AddParameter("@UserID7", userIDList[6]); else db.AddParameter("@UserID7", "");
                if (userIDList.Length > 7) db.AddParameter("@UserID8", userIDList[7]); else db.AddParameter("@UserID8", "");
                if (userIDList.Length > 8) db.AddParameter("@UserID9", userIDList[8]); else db.AddParameter("@UserID9", "");
                if (userIDList.Length > 9) db.AddParameter("@UserID10", userIDList[9]); else db.AddParameter("@UserID10", "");
            }
        }

        /// <summary>
        /// Returns the list of sample test results stored in the database that match the filter criteria
        /// </summary>
        /// <param name="filter">ResultFilter</param>
        /// <returns>SampleResultCollection</returns>
        public SampleResultCollection GetFilteredList(SampleResultFilter filter)
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            // The QA flag picks a different stored procedure, but both receive the same six filter
            // parameters.
            if (filter.QATests)
            {
                db.SetStoredProcedure("Core_spGetSampleResultsFilteredQA");
            }
            else
            {
                db.SetStoredProcedure("Core_spGetSampleResultsFiltered");
            }

            // An empty instrument, location, user or protocol value is replaced by the wildcard,
            // so that criterion matches everything. Null values throw NullReferenceException on
            // .Length.
            db.AddParameter("@FilterInstrument]", filter.InstrumentID.Length > 0 ? filter.InstrumentID : db.Wildcard_AnyString);
            db.AddParameter("@FilterDateStart]", filter.DateStart);
            // The end date is extended by one day so the whole last day is included.
            db.AddParameter("@FilterDateEnd]", filter.DateEnd.AddDays(1));
            db.AddParameter("@FilterLocation]", filter.Location.Length > 0 ? filter.Location : db.Wildcard_AnyString);
            db.AddParameter("@FilterUser]", filter.UserID.Length > 0 ? filter.UserID : db.Wildcard_AnyString);
            string protocol = Protocol.ProtocolDefinitionRepository.ConvertProtocolEnumToChar(filter.Protocol);
            db.AddParameter("@FilterProtocol]", protocol.Length > 0 ? protocol : db.Wildcard_AnyString);

            DataTable table = null;
            try
            {
                table = db.ExecuteRecordset();
            }
            catch (Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            // Create the collection based on the fetched records
            SampleResultCollection results = CreateSampleResultCollection(table);

            // Final result collection
            return results;
        }

        /// <summary>
        /// Returns the list of sample test results stored in the database that match a single result
        /// </summary>
        /// <param name="resultID">int</param>
        /// <param name="instrumentID">string</param>
        /// <returns>SampleResult</returns>
        public SampleResult GetSampleResult(int resultID, string instrumentID)
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spGetSampleResults");

            db.AddParameter("@GetResultID", resultID);
            db.AddParameter("@GetInstrumentID", instrumentID);

            DataTable table = null;
            try
            {
                table = db.ExecuteRecordset();
            }
            catch (Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            SampleResult result = null;
            // Returns null when no row matches the result and instrument pair.
            if (table.Rows.Count > 0)
            {
                result = LoadSampleResult(table.Rows[0]);
            }

            // Final result collection
            return result;
        }

        #endregion

        #region Save

        /// <summary>
        /// Stores the sample result in the database
        /// </summary>
        /// <param name="result">SampleResult</param>
        public void Store(SampleResult result)
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spAddSampleResult");
            db.AddParameter("@InstrumentID", result.InstrumentID);            
            db.AddParameter("@TestResultName", result.TestResultName);
            db.AddParameter("@TestDate", result.TestDate);
            db.AddParameter("@SampleName", result.SampleName);
            db.AddParameter("@TestLocation", result.TestLocation);
            db.AddParameter("@TrendSiteID", result.TrendSiteID);
            db.AddParameter("@TrendSiteInstrumentID", result.TrendSiteInstrumentID);
            db.AddParameter("@QATestName", result.QATestName);
            db.AddParameter("@ReagentLotNumber", result.ReagentLotNumber);
            db.AddParameter("@UserID", result.UserID);
            db.AddParameter("@InstrumentModel", result.InstrumentModel);

            // Store the color correction mode at which the result was generated
            db.AddParameter("@ColorCorrectionMode", (int)result.ColorCorrection);

            // Check if the result has been synchronized already
            if (result.Synchronized)
            {
                // A null @Synchronized marks a result that has not been synchronized; otherwise
                // the sync date is stored.
                db.AddParameter("@Synchronized", result.SynchronizedDate);
            }
            else
            {
                db.AddNullParameter("@Synchronized");
            }
            
            db.AddParameter("@CustomSampleNames", result.CustomSampleNameField);

            try
            {
                db.ExecuteNonQuery();

                // Get and assign the result ID
                result.ResultID = db.LastIdentity;
            }
            catch(Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            // Runs after ResultID is set, because the protocol and reading rows reference it.
            StoreTestProtocol(result);
            
            StoreReadings(result);
        }

        /// <summary>
        /// Stores both reference and sample readings
        /// </summary>
        /// <param name="result">SampleResult</param>
        void StoreReadings(SampleResult result)
        {
            ReadingCollection readings = result.GetAllReadings();
            Reading reading = null;
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            for (int i = 0; i < readings.Count; i++)
            {
                reading = readings[i];

                // The procedure and parameters are set again for each reading, so each row is
                // inserted separately. A failure partway through leaves the earlier readings
                // stored.
                db.SetStoredProcedure("Core_spAddReading");
                db.AddParameter("@ResultID", result.ResultID);
                db.AddParameter("@InstrumentID", result.InstrumentID);
                db.AddParameter("@TestTime", reading.TestTime);
                
                db.AddParameter("@DataTypeID", (int)reading.ReadingType);
                db.AddParameter("@DataIndex", reading.DataIndex);
                db.AddParameter("@Reading", reading.LightReading);
                db.AddParameter("@ColorCorrection", reading.ColorCorrection);
                db.AddParameter("@BlueLED", reading.BlueLED);

                // Added in 1.2 - initialize as false in code, set to true when editing the container
                db.AddParameter("@Edited", reading.Edited);

                try
                {
                    db.ExecuteNonQuery();
                }
                catch(Exception ex)
                {
                    throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Fatal);
                }
            }
        }

        /// <summary>
        /// Stores the test protocol
        /// </summary>
        /// <param name="result">SampleResult</param>
        public void StoreTestProtocol(SampleResult result)
        {
            Protocol.TestProtocol protocol = result.Protocol;

            Database.IOmniDatabase db = Database.OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spAddSampleResultParameters");
            db.AddParameter("@ResultID", result.ResultID);
            db.AddParameter("@InstrumentID", result.InstrumentID);
            db.AddParameter("@Protocol", Protocol.ProtocolDefinitionRepository.ConvertProtocolEnumToChar(protocol.ProtocolType));
            db.AddParameter("@TestName", protocol.TestName);
            db.AddParameter("@TestDescription", protocol.TestDescription);
            db.AddParameter("@Toxicant", protocol.Toxicant);
            db.AddParameter("@TestTime1", protocol.TestTime1);
            db.AddParameter("@TestTime2", protocol.TestTime2);
            db.AddParameter("@TestTime3", protocol.TestTime3);
            db.AddParameter("@Controls", protocol.Controls);
            db.AddParameter("@ControlReps", protocol.ControlReps);
            db.AddParameter("@Samples", protocol.Samples);
            db.AddParameter("@Replicates", protocol.Replicates);
            db.AddParameter("@Dilutions", protocol.Dilutions);
            db.AddParameter("@InitialConcentration", protocol.InitialConcentration);
            db.AddParameter("@DilutionFactor", protocol.DilutionFactor);
            db.AddParameter("@ConcentrationUnits", protocol.ConcentrationUnits);
            db.AddParameter("@ZeroTimeReading", protocol.ZeroTimeReading);
            db.AddParameter("@ComparisonAssay", protocol.ComparisonAssay);
            db.AddParameter("@ConfirmationAssay", protocol.ConfirmationAssay);
            db.AddParameter("@SolidPhaseAssay", protocol.SolidPhaseAssay);

            // WMP protocol specific variables
            if (protocol is Protocol.WMPTestProtocol)
            {
                Protocol.WMPTestProtocol wmp = (Protocol.WMPTestProtocol)protocol;
                db.AddParameter("@PercentEffectThreshold", wmp.PercentEffectThreshold);
                db.AddParameter("@SamplingPeriod", wmp.SamplingPeriod);
            }
            else
            {
                db.AddNullParameter("@PercentEffectThreshold");
                db.AddNullParameter("@SamplingPeriod");
            }

            // Kinetic protocol specific variables
            if (protocol is Protocol.KineticTestProtocol)
            {
                Protocol.KineticTestProtocol kin = (Protocol.KineticTestProtocol)protocol;
                db.AddParameter("@KineticReadsPerMinute", kin.ReadsPerMinute);
                db.AddParameter("@KineticMinutesPerTest", kin.MinutesPerTest);
            }
            else
            {
                db.AddNullParameter("@KineticReadsPerMinute");
                db.AddNullParameter("@KineticMinutesPerTest");
            }

            try
            {
                db.ExecuteNonQuery();
            }
            catch(Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }

            // Store the mutatox parameters
            if(protocol is Protocol.MutatoxTestProtocol)
            {
                Protocol.MutatoxTestProtocol mutatox = (Protocol.MutatoxTestProtocol)protocol;
                StoreMutatoxTestProtocolParameters(result.ResultID, result.InstrumentID, mutatox);
            }
        }

        /// <summary>
        /// Stores the mutatox specific parameters
        /// </summary>
        /// <param name="resultID">int</param>
        /// <param name="instrumentID">string</param>
        /// <param name="mutatox">MutatoxTestPrtocol</param>
        void StoreMutatoxTestProtocolParameters(int resultID, string instrumentID, Protocol.MutatoxTestProtocol mutatox)
        {
            // Mutatox Parameters
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spAddMutatoxSampleResultParameters");

            db.AddParameter("@SolventControls", mutatox.SolventControls);
            db.AddParameter("@SolventReplicates", mutatox.SolventControlReplicates);
            db.AddParameter("@SolventDilutions", mutatox.SolventControlDilutions);
            db.AddParameter("@SolventInitialConcentration", mutatox.SolventControlInitialConcentration);
            db.AddParameter("@SolventUnits", mutatox.SolventControlUnits);
            db.AddParameter("@SolventDilutionFactor", mutatox.SolventControlDilutionFactor);
            db.AddParameter("@ReferenceToxicants", mutatox.ReferenceToxicants);
            db.AddParameter("@ToxicantReplicates", mutatox.ReferenceToxicantReplicates);
            db.AddParameter("@ToxicantDilutions", mutatox.ReferenceToxicantDilutions);
            db.AddParameter("@ToxicantInitialConcentration", mutatox.ReferenceToxicantInitialConcentration);
            db.AddParameter("@ToxicantUnits", mutatox.ReferenceToxicantUnits);
            db.AddParameter("@ToxicantDilutionFactor", mutatox.ReferenceToxicantDilutionFactor);
            db.AddParameter("@ResultID", resultID);
            db.AddParameter("@InstrumentID", instrumentID);
            
            try
            {
                db.ExecuteNonQuery();
            }
            catch(Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Fatal);
            }
        }
        #endregion

        #region Delete

        /// <summary>
        /// Delete the result component matching the ID and InstrumentID. This 
        /// delete event will cascade and delete all of the result components.
        /// </summary>
        /// <param name="resultID">int</param>
        /// <param name="instrumentID">string</param>
        public void Delete(int resultID, string instrumentID)
        {
            SampleResultCollection myRes = new SampleResultCollection();
            // This wraps the key pair in a result object so the single-item delete reuses the
            // collection path. Only ResultID and InstrumentID are used.
            SampleResult myr = new SampleResult(resultID, instrumentID);
            myRes.AddSampleResult(myr);
            Delete(myRes);
        }

        /// <summary>
        /// Delete the result components in the collection 
        /// from the result collection passed in. This 
        /// delete event will cascade and delete all of the result components.
        /// </summary>
        /// <param name="deleteResults">ResultCollection</param>
        public void Delete(SampleResultCollection deleteResults)
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            // The whole loop shares one try block, so a failure stops the remaining deletes while
            // keeping the ones already done. Any failure is reported with Normal severity, not
            // Fatal.
            try
            {
                SampleResult result = null;
                for (int i = 0; i < deleteResults.Count; i++)
                {
                    result = deleteResults[i];
                    db.SetStoredProcedure("Core_spDeleteSampleResult");
                    db.AddParameter("@DeleteResultID", result.ResultID);
                    db.AddParameter("@DeleteInstrumentID", result.InstrumentID);

                    db.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseDeleteFailure, Common.MicrotoxOmniException.Severity.Normal);
            }
        }
        #endregion

        #region Static Loading Methods

        /// <summary>
        /// Create the sample results collection from the data returned by the query
        /// </summary>
        /// <param name="table">DataTable</param>
        /// <returns>SampleResultCollection</returns>
        SampleResultCollection CreateSampleResultCollection(DataTable table)
        {
            SampleResultCollection results = new SampleResultCollection();

            SampleResult result;
            foreach(DataRow row in table.Rows)
            {
                result = LoadSampleResult(row);
                results.AddSampleResult(result);
            }

            return results;
        }

        /// <summary>
        /// Loads a single row from the database to create a sample result
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>SampleResult</returns>
        SampleResult LoadSampleResult(DataRow row)
        {
            SampleResult result = null;
            // If a column is missing or a value fails to convert, the fields read so far are kept
            // and the result is flagged CorruptData instead of throwing. If the failure happens
            // before the constructor runs, result is still null and the catch throws
            // NullReferenceException.
            try
            {
                int resultId = Database.OmniDatabase.ConvertToInt(row["ResultID"]);
                string instrumentId = Database.OmniDatabase.ConvertToString(row["InstrumentID"]);
                result = new SampleResult(resultId, instrumentId);
                result.TestResultName = Database.OmniDatabase.ConvertToString(row["TestResultName"]);
                result.TestDate = Database.OmniDatabase.ConvertToDateTime(row["TestDate"]);
                result.SampleName = Database.OmniDatabase.ConvertToString(row["SampleName"]);
                result.CustomSampleNameField = Database.OmniDatabase.ConvertToString(row["CustomSampleNames"]);
                result.TestLocation = Database.OmniDatabase.ConvertToString(row["TestLocation"]);
                result.TrendSiteID = Database.OmniDatabase.ConvertToInt(row["TrendSiteID"]);
                result.TrendSiteInstrumentID = Database.OmniDatabase.ConvertToString(row["TrendSiteInstrumentID"]);
                result.ReagentLotNumber = Database.OmniDatabase.ConvertToString(row["ReagentLotNumber"]);
                result.QATestName = Database.OmniDatabase.ConvertToString(row["QATestName"]);
                result.UserID = Database.OmniDatabase.ConvertToString(row["UserID"]);
                result.ProtocolTestName = Database.OmniDatabase.ConvertToString(row["TestName"]);
                result.InstrumentModel = Database.OmniDatabase.ConvertToString(row["InstrumentModel"]);
                result.ColorCorrection = (Protocol.ColorCorrectionMode)Database.OmniDatabase.ConvertToInt(row["ColorCorrectionMode"]);
                result.SynchronizedDate = Database.OmniDatabase.ConvertToDateTime(row["Synchronized"]);
            }
            catch(Exception ex)
            {
                result.CorruptData = true;
            }

            return result;
        }

        #endregion

        #region Get Location Methods

        public ArrayList GetResultLocationList()
        {
            Database.IOmniDatabase db = Database.OmniDatabase.Instance();
            db.SetStoredProcedure("Core_spGetLocationList");
            
            DataTable table = null;
            try
            {
                table = db.ExecuteRecordset();
            }
            catch (Exception ex)
            {
                throw new SampleResultException(SampleResultException.Code.DatabaseQueryFailure, Common.MicrotoxOmniException.Severity.Normal);
            }

            ArrayList locations = new ArrayList();
            string temp;
            // Empty locations are skipped, and a row that throws is silently skipped as well.
            foreach (DataRow row in table.Rows)
            {
                try
                {
                    temp = row["TestLocation"].ToString();
                    if (temp != null && temp.Length > 0)
                    {
                        locations.Add(temp);
                    }
                }
                catch (Exception ex)
                {}
            }

            return locations;
        }

		#endregion

		#region Update Reading Column Data Methods

		/// <summary>
		/// Update Reading
		/// </summary>
		/// <param name="result">SampleResult</param>
		/// <param name="reading">Reading</param>
		public void UpdateReading(SampleResult result, Reading reading)
		{
			Database.IOmniDatabase db = Database.OmniDatabase.Instance();
			db.SetStoredProcedure("Core_spUpdateReading");

			db.AddParameter("@UpdateReading", reading.LightReading);

			// Added in 1.2; do not call this method unless the readings have been edited
			db.AddParameter("@UpdateEdited", reading.Edited);

			// A reading is identified by result, instrument, test time, data type and data index
			// together.
			db.AddParameter("@ResultID", result.ResultID);
			db.AddParameter("@InstrumentID", result.InstrumentID);
			db.AddParameter("@TestTime", reading.TestTime);
			db.AddParameter("@DataTypeID", (int)reading.ReadingType);
			db.AddParameter("@DataIndex", reading.DataIndex);

			try
			{
				db.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Normal);
			}
		}

		/// <summary>
		/// Update Reading Color Correction
		/// </summary>
		/// <param name="result">SampleResult</param>
		/// <param name="reading">Reading</param>
		public void UpdateColorCorrection(SampleResult result, Reading reading)
		{
			Database.IOmniDatabase db = Database.OmniDatabase.Instance();
			db.SetStoredProcedure("Core_spUpdateReadingColorCorrection");

			db.AddParameter("@UpdateColorCorrection", reading.ColorCorrection);
			db.AddParameter("@ResultID", result.ResultID);
			db.AddParameter("@InstrumentID", result.InstrumentID);
			db.AddParameter("@TestTime", reading.TestTime);
			db.AddParameter("@DataTypeID", (int)reading.ReadingType);
			db.AddParameter("@DataIndex", reading.DataIndex);

			try
			{
				db.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Normal);
			}
		}

		/// <summary>
		/// Update Result's Color Correction mode (e.g. NONE, REFERENCE, ALL)
		/// </summary>
		/// <param name="result">SampleResult</param>
		/// <param name="mode">ColorCorrectionMode</param>
		public void UpdateColorCorrectionMode(SampleResult result, Protocol.ColorCorrectionMode mode)
		{
			Database.IOmniDatabase db = Database.OmniDatabase.Instance();
			db.SetStoredProcedure("Core_spUpdateResultColorCorrectionMode");

			// The value written is mode; the result only names the row to update.
			db.AddParameter("@UpdateColorCorrection", (int)mode);
			db.AddParameter("@ResultID", result.ResultID);
			db.AddParameter("@InstrumentID", result.InstrumentID);

			try
			{
				db.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				throw new SampleResultException(SampleResultException.Code.DatabaseSaveFailure, Common.MicrotoxOmniException.Severity.Normal);
			}
		}
		#endregion
	}
}
