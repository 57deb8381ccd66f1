-- The results database: its tables and the saved queries the library runs by name.
-- Create a database file with:  sqlite3 MicrotoxOmni.mdb < src/Database/MicrotoxOmni.sql
-- Saved queries take their parameters by position: @p1 is the first one the caller adds.
-- Booleans are 0/1; dates are text as 'yyyy-MM-dd HH:mm:ss', so they compare in date order.

CREATE TABLE UserAccounts (
	UserID TEXT PRIMARY KEY,
	Password TEXT NOT NULL DEFAULT '',
	AccessLevel INTEGER NOT NULL,
	SystemAccount BIT NOT NULL DEFAULT 0);

CREATE TABLE TestProtocols (
	TestProtocolID INTEGER PRIMARY KEY AUTOINCREMENT,
	InstrumentID TEXT NOT NULL,
	TestName TEXT, TemplateTypeID INTEGER, TestDescription TEXT, Toxicant TEXT, Protocol TEXT,
	TestTutorFolder TEXT, TestTime1 INTEGER, TestTime2 INTEGER, TestTime3 INTEGER, Controls INTEGER,
	ControlReps INTEGER, Samples INTEGER, Replicates INTEGER, Dilutions INTEGER,
	InitialConcentration DOUBLE, DilutionFactor DOUBLE, ConcentrationUnits TEXT, ZeroTimeReading BIT,
	ComparisonAssay BIT, ConfirmationAssay BIT, SolidPhaseAssay BIT, Model500 BIT, Model700 BIT,
	CreationDate DATETIME, ColorCorrectionMode INTEGER, Synchronized DATETIME,
	SolventControls INTEGER, SolventReplicates INTEGER, SolventDilutions INTEGER,
	SolventInitialConcentration DOUBLE, SolventUnits TEXT, SolventDilutionFactor DOUBLE,
	ReferenceToxicants INTEGER, ToxicantReplicates INTEGER, ToxicantDilutions INTEGER,
	ToxicantInitialConcentration DOUBLE, ToxicantUnits TEXT, ToxicantDilutionFactor DOUBLE);

CREATE TABLE SampleResults (
	ResultID INTEGER PRIMARY KEY AUTOINCREMENT,
	InstrumentID TEXT NOT NULL,
	TestResultName TEXT, TestDate DATETIME, SampleName TEXT, CustomSampleNames TEXT,
	TestLocation TEXT, TrendSiteID INTEGER, TrendSiteInstrumentID TEXT, QATestName TEXT,
	ReagentLotNumber TEXT, UserID TEXT, InstrumentModel TEXT, ColorCorrectionMode INTEGER,
	Synchronized DATETIME);

-- The protocol as it was when the result was made: one row per result.
CREATE TABLE SampleResultParameters (
	ResultID INTEGER NOT NULL,
	InstrumentID TEXT NOT NULL,
	Protocol TEXT, TestName TEXT, TestDescription TEXT, Toxicant TEXT,
	TestTime1 INTEGER, TestTime2 INTEGER, TestTime3 INTEGER, Controls INTEGER, ControlReps INTEGER,
	Samples INTEGER, Replicates INTEGER, Dilutions INTEGER, InitialConcentration DOUBLE,
	DilutionFactor DOUBLE, ConcentrationUnits TEXT, ZeroTimeReading BIT, ComparisonAssay BIT,
	ConfirmationAssay BIT, SolidPhaseAssay BIT, PercentEffectThreshold DOUBLE, SamplingPeriod TEXT,
	KineticReadsPerMinute INTEGER, KineticMinutesPerTest INTEGER,
	SolventControls INTEGER, SolventReplicates INTEGER, SolventDilutions INTEGER,
	SolventInitialConcentration DOUBLE, SolventUnits TEXT, SolventDilutionFactor DOUBLE,
	ReferenceToxicants INTEGER, ToxicantReplicates INTEGER, ToxicantDilutions INTEGER,
	ToxicantInitialConcentration DOUBLE, ToxicantUnits TEXT, ToxicantDilutionFactor DOUBLE,
	PRIMARY KEY (ResultID, InstrumentID));

-- Readings are read back in the order they were stored (rowid).
CREATE TABLE Readings (
	ResultID INTEGER NOT NULL,
	InstrumentID TEXT NOT NULL,
	TestTime INTEGER, DataTypeID INTEGER, DataIndex INTEGER, Reading DOUBLE,
	ColorCorrection DOUBLE, BlueLED DOUBLE, Edited BIT);

CREATE TABLE TrendSites (
	TrendSiteID INTEGER PRIMARY KEY AUTOINCREMENT,
	InstrumentID TEXT NOT NULL,
	TrendSiteName TEXT, TestProtocolID INTEGER, TestProtocolInstrumentID TEXT,
	CreationDate DATETIME, Synchronized DATETIME);

-- A result's parameters and readings go with it.
CREATE TRIGGER SampleResultsDelete AFTER DELETE ON SampleResults
BEGIN
	DELETE FROM SampleResultParameters WHERE ResultID = OLD.ResultID AND InstrumentID = OLD.InstrumentID;
	DELETE FROM Readings WHERE ResultID = OLD.ResultID AND InstrumentID = OLD.InstrumentID;
END;

-- The columns of every result list.
CREATE VIEW ResultList AS
	SELECT r.ResultID, r.InstrumentID, r.TestResultName, r.TestDate, r.SampleName,
		r.CustomSampleNames, r.TestLocation, r.TrendSiteID, r.TrendSiteInstrumentID,
		r.ReagentLotNumber, r.QATestName, r.UserID, p.TestName, r.InstrumentModel,
		r.ColorCorrectionMode, r.Synchronized
	FROM SampleResults r LEFT JOIN SampleResultParameters p
		ON p.ResultID = r.ResultID AND p.InstrumentID = r.InstrumentID;

-- The system account, with Manager access: the first one to log in and add users.
INSERT INTO UserAccounts (UserID, Password, AccessLevel, SystemAccount) VALUES ('Admin', 'admin', 2, 1);

CREATE TABLE SavedQueries (Name TEXT PRIMARY KEY, SQL TEXT NOT NULL);

INSERT INTO SavedQueries (Name, SQL) VALUES
('Core_spGetUserAccountList',
 'SELECT UserID, AccessLevel, Password, SystemAccount FROM UserAccounts ORDER BY UserID'),
('Core_spUserLogin',
 'SELECT AccessLevel FROM UserAccounts WHERE UserID = @p1 AND Password = @p2'),
('Core_spDeleteUserAccount',
 'DELETE FROM UserAccounts WHERE UserID = @p1'),
('Core_spAddUserAccount',
 'INSERT INTO UserAccounts (UserID, Password, AccessLevel, SystemAccount) VALUES (@p1, @p2, @p3, @p4)'),
('Core_spChangeUserPassword',
 'UPDATE UserAccounts SET Password = @p1 WHERE UserID = @p2'),

('Core_spGetProtocolList',
 'SELECT TestProtocolID, InstrumentID, TestName, Protocol, TemplateTypeID, TestDescription
  FROM TestProtocols WHERE TemplateTypeID IN (@p1, @p2, @p3, @p4) ORDER BY TestName'),
('Core_spGetProtocol',
 'SELECT * FROM TestProtocols WHERE TestProtocolID = @p1 AND InstrumentID = @p2'),
('Core_spAddProtocol',
 'INSERT INTO TestProtocols (InstrumentID, TestName, TemplateTypeID, TestDescription, Toxicant,
  Protocol, TestTutorFolder, TestTime1, TestTime2, TestTime3, Controls, ControlReps, Samples,
  Replicates, Dilutions, InitialConcentration, DilutionFactor, ConcentrationUnits, ZeroTimeReading,
  ComparisonAssay, ConfirmationAssay, SolidPhaseAssay, Model500, Model700, CreationDate,
  ColorCorrectionMode) VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13,
  @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25, @p26)'),
('Core_spUpdateMutatoxProtocol',
 'UPDATE TestProtocols SET SolventControls = @p1, SolventReplicates = @p2, SolventDilutions = @p3,
  SolventInitialConcentration = @p4, SolventUnits = @p5, SolventDilutionFactor = @p6,
  ReferenceToxicants = @p7, ToxicantReplicates = @p8, ToxicantDilutions = @p9,
  ToxicantInitialConcentration = @p10, ToxicantUnits = @p11, ToxicantDilutionFactor = @p12
  WHERE TestProtocolID = @p13 AND InstrumentID = @p14'),
('Core_spUpdateProtocol',
 'UPDATE TestProtocols SET TestName = @p1, TestDescription = @p2, Toxicant = @p3, Protocol = @p4,
  TestTime1 = @p5, TestTime2 = @p6, TestTime3 = @p7, Controls = @p8, ControlReps = @p9,
  Samples = @p10, Replicates = @p11, Dilutions = @p12, InitialConcentration = @p13,
  DilutionFactor = @p14, ConcentrationUnits = @p15, ZeroTimeReading = @p16, ComparisonAssay = @p17,
  ConfirmationAssay = @p18, SolidPhaseAssay = @p19 WHERE TestProtocolID = @p20 AND InstrumentID = @p21'),
('Core_spDeleteProtocol',
 'DELETE FROM TestProtocols WHERE TestProtocolID = @p1 AND InstrumentID = @p2'),
('Core_spGetSampleResultParameters',
 'SELECT * FROM SampleResultParameters WHERE ResultID = @p1 AND InstrumentID = @p2'),

-- Result lists: '%' in a LIKE parameter matches any value; the end date is exclusive.
('Core_spGetSampleResults',
 'SELECT * FROM ResultList WHERE ResultID LIKE @p1 AND InstrumentID LIKE @p2 ORDER BY TestDate'),
('Core_spGetSampleResultsTrendSite',
 'SELECT * FROM ResultList WHERE TrendSiteID = @p1 AND TrendSiteInstrumentID = @p2
  AND (UserID LIKE @p3 OR UserID IN (@p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13))
  AND TestDate >= @p14 AND TestDate < @p15 ORDER BY TestDate'),
('Core_spGetSampleResultsTrendQA',
 'SELECT * FROM ResultList WHERE QATestName = @p1
  AND (UserID LIKE @p2 OR UserID IN (@p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12))
  AND TestDate >= @p13 AND TestDate < @p14 ORDER BY TestDate'),
('Core_spGetSampleResultsFiltered',
 'SELECT l.* FROM ResultList l JOIN SampleResultParameters p
  ON p.ResultID = l.ResultID AND p.InstrumentID = l.InstrumentID
  WHERE l.InstrumentID LIKE @p1 AND l.TestDate >= @p2 AND l.TestDate < @p3
  AND l.TestLocation LIKE @p4 AND l.UserID LIKE @p5 AND p.Protocol LIKE @p6
  AND IFNULL(l.QATestName, '''') = '''' ORDER BY l.TestDate'),
('Core_spGetSampleResultsFilteredQA',
 'SELECT l.* FROM ResultList l JOIN SampleResultParameters p
  ON p.ResultID = l.ResultID AND p.InstrumentID = l.InstrumentID
  WHERE l.InstrumentID LIKE @p1 AND l.TestDate >= @p2 AND l.TestDate < @p3
  AND l.TestLocation LIKE @p4 AND l.UserID LIKE @p5 AND p.Protocol LIKE @p6
  AND IFNULL(l.QATestName, '''') <> '''' ORDER BY l.TestDate'),

('Core_spAddSampleResult',
 'INSERT INTO SampleResults (InstrumentID, TestResultName, TestDate, SampleName, TestLocation,
  TrendSiteID, TrendSiteInstrumentID, QATestName, ReagentLotNumber, UserID, InstrumentModel,
  ColorCorrectionMode, Synchronized, CustomSampleNames)
  VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)'),
('Core_spAddSampleResultParameters',
 'INSERT INTO SampleResultParameters (ResultID, InstrumentID, Protocol, TestName, TestDescription,
  Toxicant, TestTime1, TestTime2, TestTime3, Controls, ControlReps, Samples, Replicates, Dilutions,
  InitialConcentration, DilutionFactor, ConcentrationUnits, ZeroTimeReading, ComparisonAssay,
  ConfirmationAssay, SolidPhaseAssay, PercentEffectThreshold, SamplingPeriod, KineticReadsPerMinute,
  KineticMinutesPerTest) VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12,
  @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25)'),
('Core_spAddMutatoxSampleResultParameters',
 'UPDATE SampleResultParameters SET SolventControls = @p1, SolventReplicates = @p2,
  SolventDilutions = @p3, SolventInitialConcentration = @p4, SolventUnits = @p5,
  SolventDilutionFactor = @p6, ReferenceToxicants = @p7, ToxicantReplicates = @p8,
  ToxicantDilutions = @p9, ToxicantInitialConcentration = @p10, ToxicantUnits = @p11,
  ToxicantDilutionFactor = @p12 WHERE ResultID = @p13 AND InstrumentID = @p14'),
('Core_spAddReading',
 'INSERT INTO Readings (ResultID, InstrumentID, TestTime, DataTypeID, DataIndex, Reading,
  ColorCorrection, BlueLED, Edited) VALUES (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)'),
('Core_spGetSampleReadings',
 'SELECT TestTime, DataTypeID, DataIndex, Reading, ColorCorrection, BlueLED, Edited FROM Readings
  WHERE ResultID = @p1 AND InstrumentID = @p2 ORDER BY rowid'),
('Core_spUpdateReading',
 'UPDATE Readings SET Reading = @p1, Edited = @p2 WHERE ResultID = @p3 AND InstrumentID = @p4
  AND TestTime = @p5 AND DataTypeID = @p6 AND DataIndex = @p7'),
('Core_spUpdateReadingColorCorrection',
 'UPDATE Readings SET ColorCorrection = @p1 WHERE ResultID = @p2 AND InstrumentID = @p3
  AND TestTime = @p4 AND DataTypeID = @p5 AND DataIndex = @p6'),
('Core_spUpdateResultColorCorrectionMode',
 'UPDATE SampleResults SET ColorCorrectionMode = @p1 WHERE ResultID = @p2 AND InstrumentID = @p3'),
('Core_spDeleteSampleResult',
 'DELETE FROM SampleResults WHERE ResultID = @p1 AND InstrumentID = @p2'),
('Core_spGetLocationList',
 'SELECT DISTINCT TestLocation FROM SampleResults WHERE TestLocation <> '''' ORDER BY TestLocation'),

('Core_spGetTrendSiteList',
 'SELECT TrendSiteID, InstrumentID, TrendSiteName, TestProtocolID, TestProtocolInstrumentID
  FROM TrendSites ORDER BY TrendSiteName, TrendSiteID'),
('Core_spAddTrendSite',
 'INSERT INTO TrendSites (InstrumentID, TrendSiteName, TestProtocolID, TestProtocolInstrumentID,
  CreationDate, Synchronized) VALUES (@p1, @p2, @p3, @p4, @p5, @p6)'),
('Core_spDeleteTrendSite',
 'DELETE FROM TrendSites WHERE TrendSiteID = @p1 AND InstrumentID = @p2');
