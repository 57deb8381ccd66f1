/*
 * Loads, saves and deletes test protocol records through stored procedures, and maps each row to
 * the TestProtocol subclass named by its one-letter protocol code. Every database method takes the
 * object from OmniDatabase.Instance(), names the stored procedure, adds its parameters and then
 * executes, turning any database error into a TestProtocolException with a failure code. Reads
 * pick the subclass through ConvertProtocolCharToEnum and CreateProtocolObject, then fill its
 * fields with ReadProtocolRecord or ReadSampleResultParametersRecord; writes turn the enum back
 * into a letter with ConvertProtocolEnumToChar. Mutatox protocols carry a second set of
 * parameters, read from the same row and written by a separate stored procedure after the main
 * command.
 */
using System;
using System.Data;
using GARDETRA.MicrotoxOmni.Core.Database;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
    /// <summary>
    /// Holds no instance fields, so the shared instance from Instance() and any instance made with
    /// the public constructor behave the same.
    /// </summary>
    public class ProtocolDefinitionRepository
    {
        /// <summary>
        /// Created once when the type is initialized and handed out by Instance().
        /// </summary>
        private static readonly ProtocolDefinitionRepository m_protocols = new ProtocolDefinitionRepository();

        public ProtocolDefinitionRepository() { }

        public static ProtocolDefinitionRepository Instance()
        {
            return m_protocols;
        }

        /// <summary>
        /// Returns summaries for listing. The four template types are passed to the stored
        /// procedure as integer filters, and the procedure decides how they filter. A failed query
        /// is raised with Fatal severity, while the other methods here use the single-argument
        /// exception constructor.
        /// </summary>
        public TestProtocolItemCollection GetProtocolList(TemplateType filterTemplateType1,
            TemplateType filterTemplateType2,TemplateType filterTemplateType3,TemplateType filterTemplateType4)
        {
            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spGetProtocolList");

            db.AddParameter("@GetTemplateType1", (int)filterTemplateType1);
            db.AddParameter("@GetTemplateType2", (int)filterTemplateType2);
            db.AddParameter("@GetTemplateType3", (int)filterTemplateType3);
            db.AddParameter("@GetTemplateType4", (int)filterTemplateType4);

            DataTable retTable = null;
            try
            {
                retTable = db.ExecuteRecordset();
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.DatabaseQueryFailure,
                    Common.MicrotoxOmniException.Severity.Fatal);
            }
            
            TestProtocolItemCollection outList = new TestProtocolItemCollection();
            // These locals are reused across rows. Each one is reassigned in the try block before
            // an item is built, and an item is built only when all six conversions succeed.
            TestProtocolItem item = null;

            int id = 0;
            string instrumentID = "";
            string testName = "";
            ProtocolEnum protocolType = ProtocolEnum.Basic;
            TemplateType templateType = TemplateType.Master;
            string testDescription = "";

            foreach (DataRow row in retTable.Rows)
            {
                try
                {
                    id = OmniDatabase.ConvertToInt(row["TestProtocolID"]);
                    instrumentID = OmniDatabase.ConvertToString(row["InstrumentID"]);
                    testName = OmniDatabase.ConvertToString(row["TestName"]);
                    protocolType = ConvertProtocolCharToEnum(OmniDatabase.ConvertToString(row["Protocol"]));
                    // The integer is cast to TemplateType without a range check, so an unknown
                    // number becomes an enum value with no name instead of an error.
                    templateType = (TemplateType)OmniDatabase.ConvertToInt(row["TemplateTypeID"]);
                    testDescription = OmniDatabase.ConvertToString(row["TestDescription"]);
                }
                catch (Exception)
                {
                    // A row whose fields cannot be converted is skipped, including one whose
                    // protocol code is not exactly one character. One bad row drops out of the
                    // list instead of failing the whole call.
                    continue;
                }
                item = new TestProtocolItem(id, instrumentID, testName, protocolType,templateType,testDescription);
                outList.Add(item);
            }
            return outList;
        }
        /// <summary>
        /// Looks up one protocol by ID and instrument and returns it as the subclass for its
        /// protocol code. Only the first row is used.
        /// </summary>
        public TestProtocol GetProtocol(int protocolID, string instrumentID)
        {
            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spGetProtocol");

            db.AddParameter("@GetProtocolID", protocolID);
            db.AddParameter("@GetInstrumentID", instrumentID);

            DataTable retTable = null;
            try
            {
                retTable = db.ExecuteRecordset();
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.DatabaseQueryFailure);
            }

            TestProtocol outProtocol = null;

            // A null table or zero rows leaves outProtocol null, so callers must handle a null
            // result.
            if (retTable != null && retTable.Rows.Count > 0)
            {
                DataRow row = retTable.Rows[0];
                try
                {
                    // These two columns are read with Convert.ToInt32 and ToString instead of the
                    // OmniDatabase helpers. A DBNull ID makes Convert.ToInt32 throw, and the catch
                    // below reports that as ProtocolReadFailure.
                    int id = Convert.ToInt32(row["TestProtocolID"]);
                    string inst = row["InstrumentID"].ToString();

                    string pChar = OmniDatabase.ConvertToString(row["Protocol"]);
                    ProtocolEnum pType = ConvertProtocolCharToEnum(pChar);

                    // The object is created before its fields are read because the runtime
                    // subclass decides which extra columns ReadProtocolRecord reads.
                    outProtocol = CreateProtocolObject(id, inst, pType);
                }
                catch (Exception)
                {
                    throw new TestProtocolException(TestProtocolException.Code.ProtocolReadFailure);
                }
                // ReadProtocolRecord wraps each of its failures in a TestProtocolException, so
                // this catch passes every such failure on to the caller.
                try
                {
                    ReadProtocolRecord(outProtocol, row);
                }
                catch (TestProtocolException ex)
                {
                    throw ex;
                }
            }

            return outProtocol;
        }

        /// <summary>
        /// Rebuilds a protocol from the parameter columns that Core_spGetSampleResultParameters
        /// returns for one result, and returns null when there is no row. The subclass comes from
        /// the result row's Protocol column.
        /// </summary>
        public TestProtocol GetSampleResultProtocol(int resultID, string instrumentID)
        {
            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spGetSampleResultParameters");

            db.AddParameter("@GetResultID", resultID);
            db.AddParameter("@GetInstrumentID", instrumentID);

            DataTable retTable = null;
            try
            {
                retTable = db.ExecuteRecordset();
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.DatabaseQueryFailure);
            }
            
            TestProtocol outProtocol = null;
            if (retTable != null && retTable.Rows.Count > 0)
            {
                DataRow row = retTable.Rows[0];

                //note, the protocol ID is not read from the result record, so the
                //  protocol object is created with an ID of 0 and the caller's instrument ID
                try
                {
                    int id = 0;
  
                    string pChar = OmniDatabase.ConvertToString(row["Protocol"]);
                    ProtocolEnum pType = ConvertProtocolCharToEnum(pChar);

                    outProtocol = CreateProtocolObject(id, instrumentID, pType);
                }
                catch (Exception)
                {
                    throw new TestProtocolException(TestProtocolException.Code.ProtocolReadFailure);
                }

                try
                {
                    // This reader fills fewer master fields than ReadProtocolRecord, but it adds
                    // the WMP and Kinetic columns.
                    ReadSampleResultParametersRecord(outProtocol, row);
                }
                catch (TestProtocolException ex)
                {
                    throw ex;
                }
            }
            
            return outProtocol;
        }
        /// <summary>
        /// Maps the protocol enum to its subclass. For example, Kinetic yields a
        /// KineticTestProtocol. Any enum value without a case, such as Undefined, gives a plain
        /// TestProtocol.
        /// </summary>
        private TestProtocol CreateProtocolObject(int id, string instrument, ProtocolEnum pType)
        {
            TestProtocol outProtocol = null;
                        
            switch(pType)
            {
                case ProtocolEnum.Basic:
                    outProtocol = new BasicTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.SolidPhase:
                    outProtocol = new SolidPhaseTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.HundredPercent:
                    outProtocol = new HundredTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.Comparison:
                    outProtocol = new ComparisonTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.Confirmation:
                    outProtocol = new ConfirmationTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.Screening:
                    outProtocol = new ScreeningTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.DIN:
                    outProtocol = new DINTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.ATP:
                    outProtocol = new ATPTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.Kinetic:
                    outProtocol = new KineticTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.WMP:
                    outProtocol = new WMPTestProtocol(id,instrument);
                    break;
                case ProtocolEnum.Mutatox:
                    outProtocol = new MutatoxTestProtocol(id,instrument);
                    break;
                default:
                    outProtocol = new TestProtocol(id,instrument);
                    break;
            }
            // Set after construction so the object always carries the requested enum, including in
            // the default case, where the base class starts at Undefined.
            outProtocol.ProtocolType = pType;
            
            return outProtocol;
       }
        /// <summary>
        /// Create a new protocol object as a copy of an existing protocol
        /// </summary>
        /// <param name="copyProtocol"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        public TestProtocol CreateProtocolObject(TestProtocol copyProtocol, ProtocolEnum pType)
        {
            // A null source gives null rather than an exception.
            if (copyProtocol == null)
            {
                return null;
            }

            // The new object keeps the source's ID and instrument, but its subclass is chosen by
            // pType and may differ from the source's. For example, a Basic source with pType
            // Screening gives a ScreeningTestProtocol.
            TestProtocol outProtocol = this.CreateProtocolObject(copyProtocol.ProtocolID,
                copyProtocol.InstrumentID, pType);

            //copy master record properties
            outProtocol.CopyMembers(copyProtocol);
            // CopyMembers also copies the source's protocol type, so the type is set again here.
            // Without this line, the Screening copy in the example would report Basic.
            outProtocol.ProtocolType = pType;

            return outProtocol;
        }
        /// <summary>
        /// Inserts the master record and returns the new identity, which is also written back to
        /// protocol.ProtocolID. A failed insert throws ProtocolSaveFailure, so a failed call never
        /// returns the starting -1.
        /// </summary>
        public int AddProtocol(TestProtocol protocol)
        {
            int newID = -1;

            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spAddProtocol");

            db.AddParameter("@InstrumentID",protocol.InstrumentID);
            db.AddParameter("@TestName",protocol.TestName);
            db.AddParameter("@TemplateTypeID",(int)protocol.TemplateType);
            db.AddParameter("@TestDescription",protocol.TestDescription);
            db.AddParameter("@Toxicant",protocol.Toxicant);
            // An enum value with no letter, such as Undefined, is sent as an empty string.
            db.AddParameter("@Protocol",ConvertProtocolEnumToChar(protocol.ProtocolType));
            db.AddParameter("@TestTutorFolder",protocol.TestTutorFolder);
            db.AddParameter("@TestTime1",protocol.TestTime1);
            db.AddParameter("@TestTime2",protocol.TestTime2);
            db.AddParameter("@TestTime3",protocol.TestTime3);
            db.AddParameter("@Controls",protocol.Controls);
            db.AddParameter("@ControlReps",protocol.ControlReps);
            db.AddParameter("@Samples",protocol.Samples);
            db.AddParameter("@Replicates",protocol.Replicates);
            db.AddParameter("@Dilutions",protocol.Dilutions);
            db.AddParameter("@InitialConcentration",protocol.InitialConcentration);
            db.AddParameter("@DilutionFactor",protocol.DilutionFactor);
            db.AddParameter("@ConcentrationUnits",protocol.ConcentrationUnits);
            db.AddParameter("@ZeroTimeReading",protocol.ZeroTimeReading);
            db.AddParameter("@ComparisonAssay",protocol.ComparisonAssay);
            db.AddParameter("@ConfirmationAssay",protocol.ConfirmationAssay);
            db.AddParameter("@SolidPhaseAssay",protocol.SolidPhaseAssay);
            db.AddParameter("@Model500",protocol.Model500);
            db.AddParameter("@Model700",protocol.Model700);
            db.AddParameter("@CreatedDate",protocol.CreationDate);
            db.AddParameter("@ColorCorrectionMode",(int)protocol.ColorCorrection);
            
            try
            {
                db.ExecuteNonQuery();
                newID = db.LastIdentity;
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolSaveFailure);
            }

            // The ID must be assigned before StoreMutatoxTestProtocolParameters runs, because that
            // method sends protocol.ProtocolID to find the row it updates.
            protocol.ProtocolID = newID;

            // Only Mutatox protocols have the extra parameter set, which is written as an update
            // keyed to the record just inserted.
            if (protocol is MutatoxTestProtocol)
            {
                MutatoxTestProtocol mutatox = (MutatoxTestProtocol)protocol;
                StoreMutatoxTestProtocolParameters(mutatox);
            }

            return newID;
        }

        /// <summary>
        /// Writes the solvent control and reference toxicant settings of a Mutatox protocol, keyed
        /// by its protocol ID and instrument ID. AddProtocol and UpdateProtocol both call it after
        /// their main command succeeds, so ProtocolID is already set.
        /// </summary>
        private void StoreMutatoxTestProtocolParameters(MutatoxTestProtocol mutatox)
        {
            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spUpdateMutatoxProtocol");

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
            db.AddParameter("@TestProtocolID", mutatox.ProtocolID);
            db.AddParameter("@InstrumentID", mutatox.InstrumentID);
           
            try
            {
                db.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolSaveFailure);
            }
        }
        /// <summary>
        /// Writes the editable fields of an existing protocol, which is located by ProtocolID and
        /// InstrumentID. Template type, tutor folder, the model flags, creation date and color
        /// correction are not among the parameters sent.
        /// </summary>
        public void UpdateProtocol(TestProtocol protocol)
        {
            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spUpdateProtocol");

            db.AddParameter("@TestName",protocol.TestName);
            db.AddParameter("@TestDescription",protocol.TestDescription);
            db.AddParameter("@Toxicant",protocol.Toxicant);
            db.AddParameter("@Protocol",ConvertProtocolEnumToChar(protocol.ProtocolType));
            db.AddParameter("@TestTime1",protocol.TestTime1);
            db.AddParameter("@TestTime2",protocol.TestTime2);
            db.AddParameter("@TestTime3",protocol.TestTime3);
            db.AddParameter("@Controls",protocol.Controls);
            db.AddParameter("@ControlReps",protocol.ControlReps);
            db.AddParameter("@Samples",protocol.Samples);
            db.AddParameter("@Replicates",protocol.Replicates);
            db.AddParameter("@Dilutions",protocol.Dilutions);
            db.AddParameter("@InitialConcentration",protocol.InitialConcentration);
            db.AddParameter("@DilutionFactor",protocol.DilutionFactor);
            db.AddParameter("@ConcentrationUnits",protocol.ConcentrationUnits);
            db.AddParameter("@ZeroTimeReading",protocol.ZeroTimeReading);
            db.AddParameter("@ComparisonAssay",protocol.ComparisonAssay);
            db.AddParameter("@ConfirmationAssay",protocol.ConfirmationAssay);
            db.AddParameter("@SolidPhaseAssay",protocol.SolidPhaseAssay);
            db.AddParameter("@TestProtocolID",protocol.ProtocolID);
            db.AddParameter("@InstrumentID",protocol.InstrumentID);
            
            try
            {
                db.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolSaveFailure);
            }

            // Update Mutatox protocol if needed
            if (protocol is MutatoxTestProtocol)
            {
                MutatoxTestProtocol mutatox = (MutatoxTestProtocol)protocol;
                StoreMutatoxTestProtocolParameters(mutatox);
            }
        }

        /// <summary>
        /// Removes the protocol identified by ID and instrument. Any database error becomes
        /// ProtocolDeleteFailure.
        /// </summary>
        public void DeleteProtocol(int protocolID, string instrumentID)
        {
            IOmniDatabase db = OmniDatabase.Instance();

            db.SetStoredProcedure("Core_spDeleteProtocol");

            db.AddParameter("@DeleteProtocolID", protocolID);
            db.AddParameter("@DeleteInstrumentID", instrumentID);

            try
            {
                db.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolDeleteFailure);
            }
        }

        /// <summary>
        /// Fills every master field from a Core_spGetProtocol row. A column the row lacks makes the
        /// DataRow indexer throw, and that or any failed conversion is reported as
        /// ProtocolReadFailure, so callers see one error code for any bad row.
        /// </summary>
        private void ReadProtocolRecord(TestProtocol protocol, DataRow row)
        {
            try
            {
                protocol.TestName = OmniDatabase.ConvertToString(row["TestName"]);
                protocol.TemplateType = (TemplateType)OmniDatabase.ConvertToInt(row["TemplateTypeID"]);
                protocol.TestDescription = OmniDatabase.ConvertToString(row["TestDescription"]);
                protocol.Toxicant = OmniDatabase.ConvertToString(row["Toxicant"]);
                protocol.TestTutorFolder = OmniDatabase.ConvertToString(row["TestTutorFolder"]);
                protocol.TestTime1 = OmniDatabase.ConvertToInt(row["TestTime1"]);
                protocol.TestTime2 = OmniDatabase.ConvertToInt(row["TestTime2"]);
                protocol.TestTime3 = OmniDatabase.ConvertToInt(row["TestTime3"]);
                protocol.Controls = OmniDatabase.ConvertToInt(row["Controls"]);
                protocol.ControlReps = OmniDatabase.ConvertToInt(row["ControlReps"]);
                protocol.Samples = OmniDatabase.ConvertToInt(row["Samples"]);
                protocol.Replicates = OmniDatabase.ConvertToInt(row["Replicates"]);
                protocol.Dilutions = OmniDatabase.ConvertToInt(row["Dilutions"]);
                protocol.InitialConcentration = OmniDatabase.ConvertToDouble(row["InitialConcentration"]);
                protocol.DilutionFactor = OmniDatabase.ConvertToDouble(row["DilutionFactor"]);
                protocol.ConcentrationUnits = OmniDatabase.ConvertToString(row["ConcentrationUnits"]);
                protocol.ZeroTimeReading = OmniDatabase.ConvertToBool(row["ZeroTimeReading"]);
                protocol.ComparisonAssay = OmniDatabase.ConvertToBool(row["ComparisonAssay"]);
                protocol.ConfirmationAssay = OmniDatabase.ConvertToBool(row["ConfirmationAssay"]);
                protocol.SolidPhaseAssay = OmniDatabase.ConvertToBool(row["SolidPhaseAssay"]);
                protocol.Model500 = OmniDatabase.ConvertToBool(row["Model500"]);
                protocol.Model700 = OmniDatabase.ConvertToBool(row["Model700"]);
                protocol.ColorCorrection = (ColorCorrectionMode)OmniDatabase.ConvertToInt(row["ColorCorrectionMode"]);
                // SynchronizedDate is read from the Synchronized column, but AddProtocol and
                // UpdateProtocol do not write it.
                protocol.SynchronizedDate = OmniDatabase.ConvertToDateTime(row["Synchronized"]);

                // The Mutatox columns must be in the same row. If they are missing for a Mutatox
                // protocol, the whole read fails.
                if (protocol is MutatoxTestProtocol)
                {
                    MutatoxTestProtocol mutatox = (MutatoxTestProtocol)protocol;
                    ReadMutatoxProtocolParamtersRecord(row, mutatox);
                }
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolReadFailure);

            }	
        }

        /// <summary>
        /// Reads a result's parameter row. Template type, tutor folder, model flags, color
        /// correction and synchronized date are not read here, so those fields keep the values they
        /// had at construction.
        /// </summary>
        private void ReadSampleResultParametersRecord(TestProtocol protocol, DataRow row)
        {
            try
            {
                protocol.TestName = OmniDatabase.ConvertToString(row["TestName"]);
                protocol.TestDescription = OmniDatabase.ConvertToString(row["TestDescription"]);
                protocol.Toxicant = OmniDatabase.ConvertToString(row["Toxicant"]);
                protocol.TestTime1 = OmniDatabase.ConvertToInt(row["TestTime1"]);
                protocol.TestTime2 = OmniDatabase.ConvertToInt(row["TestTime2"]);
                protocol.TestTime3 = OmniDatabase.ConvertToInt(row["TestTime3"]);
                protocol.Controls = OmniDatabase.ConvertToInt(row["Controls"]);
                protocol.ControlReps = OmniDatabase.ConvertToInt(row["ControlReps"]);
                protocol.Samples = OmniDatabase.ConvertToInt(row["Samples"]);
                protocol.Replicates = OmniDatabase.ConvertToInt(row["Replicates"]);
                protocol.Dilutions = OmniDatabase.ConvertToInt(row["Dilutions"]);
                protocol.InitialConcentration = OmniDatabase.ConvertToDouble(row["InitialConcentration"]);
                protocol.DilutionFactor = OmniDatabase.ConvertToDouble(row["DilutionFactor"]);
                protocol.ConcentrationUnits = OmniDatabase.ConvertToString(row["ConcentrationUnits"]);
                protocol.ZeroTimeReading = OmniDatabase.ConvertToBool(row["ZeroTimeReading"]);
                protocol.ComparisonAssay = OmniDatabase.ConvertToBool(row["ComparisonAssay"]);
                protocol.ConfirmationAssay = OmniDatabase.ConvertToBool(row["ConfirmationAssay"]);
                protocol.SolidPhaseAssay = OmniDatabase.ConvertToBool(row["SolidPhaseAssay"]);

                //special conditions
                if (protocol is WMPTestProtocol)
                {
                    WMPTestProtocol wmp = (WMPTestProtocol)protocol;
                    wmp.PercentEffectThreshold = OmniDatabase.ConvertToDouble(row["PercentEffectThreshold"]);
                    wmp.SamplingPeriod = OmniDatabase.ConvertToString(row["SamplingPeriod"]);
                }
                if (protocol is KineticTestProtocol)
                {
                    KineticTestProtocol ktp = (KineticTestProtocol)protocol;
                    ktp.ReadsPerMinute = OmniDatabase.ConvertToInt(row["KineticReadsPerMinute"]);
                    ktp.MinutesPerTest = OmniDatabase.ConvertToInt(row["KineticMinutesPerTest"]);
                }
                if (protocol is MutatoxTestProtocol)
                {
                    MutatoxTestProtocol mutatox = (MutatoxTestProtocol)protocol;
                    ReadMutatoxProtocolParamtersRecord(row, mutatox);
                }
            }
            catch (Exception)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolReadFailure);

            }
        }

        /// <summary>
        /// Has no try block of its own. Both callers run it inside theirs, so any failure here
        /// becomes ProtocolReadFailure. Some column names differ from the property names; for
        /// example, SolventReplicates fills SolventControlReplicates.
        /// </summary>
        private void ReadMutatoxProtocolParamtersRecord(DataRow row, MutatoxTestProtocol mutatox)
        {
            mutatox.SolventControls = OmniDatabase.ConvertToInt(row["SolventControls"]);
            mutatox.SolventControlReplicates = OmniDatabase.ConvertToInt(row["SolventReplicates"]);
            mutatox.SolventControlDilutions = OmniDatabase.ConvertToInt(row["SolventDilutions"]);
            mutatox.SolventControlInitialConcentration = OmniDatabase.ConvertToDouble(row["SolventInitialConcentration"]);
            mutatox.SolventControlUnits = OmniDatabase.ConvertToString(row["SolventUnits"]);
            mutatox.SolventControlDilutionFactor = OmniDatabase.ConvertToDouble(row["SolventDilutionFactor"]);
            mutatox.ReferenceToxicants = OmniDatabase.ConvertToInt(row["ReferenceToxicants"]);
            mutatox.ReferenceToxicantReplicates = OmniDatabase.ConvertToInt(row["ToxicantReplicates"]);
            mutatox.ReferenceToxicantDilutions = OmniDatabase.ConvertToInt(row["ToxicantDilutions"]);
            mutatox.ReferenceToxicantInitialConcentration = OmniDatabase.ConvertToDouble(row["ToxicantInitialConcentration"]);
            mutatox.ReferenceToxicantUnits = OmniDatabase.ConvertToString(row["ToxicantUnits"]);
            mutatox.ReferenceToxicantDilutionFactor = OmniDatabase.ConvertToDouble(row["ToxicantDilutionFactor"]);
        }

        /// <summary>
        /// Turns the stored one-letter code into the enum. A null string throws
        /// NullReferenceException at the Length check, and any length other than one throws
        /// ProtocolReadFailure. Matching is case-sensitive, so an unlisted single character, such
        /// as a lower-case k, falls through to Basic, and Undefined is never returned.
        /// </summary>
        public static ProtocolEnum ConvertProtocolCharToEnum(string protocolChar)
        {
            ProtocolEnum retVal = ProtocolEnum.Basic;
                
            if(protocolChar.Length != 1)
            {
                throw new TestProtocolException(TestProtocolException.Code.ProtocolReadFailure);
            }

            switch(protocolChar)
            {
                case "K":
                    retVal = ProtocolEnum.Basic;
                    break;
                case "S":
                    retVal = ProtocolEnum.SolidPhase;
                    break;
                case "D":
                    retVal = ProtocolEnum.DIN;
                    break;
                case "M":
                    retVal = ProtocolEnum.Mutatox;
                    break;
                case "R":
                    retVal = ProtocolEnum.Screening;
                    break;
                case "C":
                    retVal = ProtocolEnum.Comparison;
                    break;
                case "Z":
                    retVal = ProtocolEnum.Confirmation;
                    break;
                case "E":
                    retVal = ProtocolEnum.HundredPercent;
                    break;
                case "A":
                    retVal = ProtocolEnum.ATP;
                    break;
                case "T":
                    retVal = ProtocolEnum.Kinetic;
                    break;
                case "W":
                    retVal = ProtocolEnum.WMP;
                    break;
            }

            return retVal;
        }
        /// <summary>
        /// The inverse of ConvertProtocolCharToEnum for the eleven listed types, so a round trip
        /// such as Kinetic to T and back is exact. An enum value with no case returns an empty
        /// string, which ConvertProtocolCharToEnum would reject at its length check.
        /// </summary>
        public static string ConvertProtocolEnumToChar(ProtocolEnum protocolEnum)
        {
            string retVal = "";

            switch(protocolEnum)
            {
                case ProtocolEnum.Basic:
                    retVal = "K";
                    break;
                case ProtocolEnum.SolidPhase:
                    retVal = "S";
                    break;
                case ProtocolEnum.DIN:
                    retVal = "D";
                    break;
                case ProtocolEnum.Mutatox:
                    retVal = "M";
                    break;
                case ProtocolEnum.Screening:
                    retVal = "R";
                    break;
                case ProtocolEnum.Comparison:
                    retVal = "C";
                    break;
                case ProtocolEnum.Confirmation:
                    retVal = "Z";
                    break;
                case ProtocolEnum.HundredPercent:
                    retVal = "E";
                    break;
                case ProtocolEnum.ATP:
                    retVal = "A";
                    break;
                case ProtocolEnum.Kinetic:
                    retVal = "T";
                    break;
                case ProtocolEnum.WMP:
                    retVal = "W";
                    break;
            }

            return retVal;
        }
    }
}
