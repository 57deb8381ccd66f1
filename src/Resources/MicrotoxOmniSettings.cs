/*
 * Keeps one shared settings object that loads a configuration file and a user file from the
 * application's startup folder on first use through Instance. The configuration file feeds the
 * database and serial sections. The user file feeds the interface, instrument, calculation and
 * trend-monitoring sections, and each section reads the attributes of its own element. A load that
 * fails leaves its flag false, so the next Instance call tries again. SaveSettings writes only the
 * user file, with the same element names LoadUserSettings looks for.
 */
using System;					// ArgumentException
using System.IO;				// FileNotFoundException
using System.Windows.Forms;
using System.Xml;				// XLM DOM document to read in settings
using System.Text;				// For "Encoding"
using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Summary description for MicrotoxOmniSettings.
	/// </summary>
	public class MicrotoxOmniSettings
	{
		// definition of static member (compile-time constant must be assigned here)
		private static readonly MicrotoxOmniSettings  m_settings = new MicrotoxOmniSettings();       
		private readonly string						  m_configurationSettingsFilename = "MicrotoxOmniPCSettings.xml";
		private readonly string						  m_userSettingsFilename = "MicrotoxOmniUserSettings.xml";
		/// <summary>
		/// Static flags shared by all callers; each is set only after its file was read, and for
		/// user settings also when the file is absent.
		/// </summary>
		private static bool							  m_configurationSettingsLoaded = false;
		private static bool							  m_userSettingsLoaded = false;
		/// <summary>
		/// Section objects are built with their defaults before any file is read, so a missing
		/// element or attribute leaves those defaults in place.
		/// </summary>
		private DatabaseSettings					  m_databaseSettings = new DatabaseSettings();
		private SerialCommSettings					  m_serialCommSettings = new SerialCommSettings();
		private TrendMonitoringSettings				  m_trendMonitorSettings = new TrendMonitoringSettings();
		private UserInterfaceSettings				  m_userInterfaceSettings = new UserInterfaceSettings();
		private UserInstrumentSettings				  m_instrumentSettings = new UserInstrumentSettings();
		private UserCalculationSettings				  m_calculationSettings = new UserCalculationSettings();

		public static MicrotoxOmniSettings Instance()
		{
			// Each file is retried independently, so a file that exists but cannot be read is
			// parsed again on every call.
			if(!m_configurationSettingsLoaded) {
				m_settings.LoadConfigurationSettings();
			}
			if(!m_userSettingsLoaded) {
				m_settings.LoadUserSettings();
			}
			return m_settings;
		}

		public void LoadConfigurationSettings()
		{
			string			sSettingsFile;
			XmlDocument		document = new XmlDocument();
			// With no resolver, Load does not fetch external resources such as DTDs named in the
			// file.
			document.XmlResolver = null;

			sSettingsFile = GetSettingsFilePath(m_configurationSettingsFilename);
			try 
			{
				document.Load(sSettingsFile);
			}
			catch (System.Exception)
			{
				// A missing or malformed file is treated as no file: the defaults stay and the
				// loaded flag stays false.
				document = null;
			}
			if(document != null)
			{
				XmlNodeList	nodeList = null;
				nodeList = document.GetElementsByTagName("Database");
				// Only the first element with each tag is used; any later duplicates are ignored.
				if(nodeList.Count > 0) {
					m_databaseSettings.LoadSettings(nodeList[0]);
				}
				nodeList = document.GetElementsByTagName("SerialCom");
				if(nodeList.Count > 0) {
					m_serialCommSettings.LoadSettings(nodeList[0]);
				}
				document = null;
				m_configurationSettingsLoaded = true;
			}
		}
		public void LoadUserSettings()
		{
			string			sSettingsFile;
			XmlDocument		document = new XmlDocument();
			document.XmlResolver = null;

			sSettingsFile = GetSettingsFilePath(m_userSettingsFilename);
			if(!File.Exists(sSettingsFile)) {
				m_userSettingsLoaded = true;			// Not an error, just use default settings.
				return;
			}
			try 
			{
				document.Load(sSettingsFile);
			}
			catch (System.Exception)
			{
				document = null;
			}
			if(document != null)
			{
				XmlNodeList	nodeList = null;

				nodeList = document.GetElementsByTagName("UserInterface");
				if(nodeList.Count > 0) {
					m_userInterfaceSettings.LoadSettings(nodeList[0]);
				}
				nodeList = document.GetElementsByTagName("Instrument");
				if(nodeList.Count > 0) {
					m_instrumentSettings.LoadSettings(nodeList[0]);
				}
				nodeList = document.GetElementsByTagName("Calculation");
				if(nodeList.Count > 0) {
					m_calculationSettings.LoadSettings(nodeList[0]);
				}
				nodeList = document.GetElementsByTagName("TrendMonitoringOptions");
				if(nodeList.Count > 0) {
					m_trendMonitorSettings.LoadSettings(nodeList[0]);
				}
				document = null;
				m_userSettingsLoaded = true;
			}
		}
		public void SaveSettings()
		{
			XmlTextWriter		writer = null;
			string              filename = GetSettingsFilePath(m_userSettingsFilename);

			try
			{
				// Creating the writer replaces any existing user file; Encoding.Default is the
				// system's ANSI code page.
				writer = new XmlTextWriter(filename, Encoding.Default);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteComment("GARDETRA MicrotoxOmni User Settings File.  Do not manually edit this file.");

				// The element names and their order here must match the tags LoadUserSettings
				// searches for, or saved values will not be read back.
				writer.WriteStartElement("Settings");
				writer.WriteStartElement("UserInterface");
				m_userInterfaceSettings.SaveSettings(writer);
				writer.WriteEndElement();
				writer.WriteStartElement("Instrument");
				m_instrumentSettings.SaveSettings(writer);
				writer.WriteEndElement();
				writer.WriteStartElement("Calculation");
				m_calculationSettings.SaveSettings(writer);
				writer.WriteEndElement();
				writer.WriteStartElement("TrendMonitoringOptions");
				m_trendMonitorSettings.SaveSettings(writer);
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteEndDocument();
				writer.Flush();
				writer.Close();
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		// Public properites
		public DatabaseSettings Database
		{
			get
			{
				return m_databaseSettings;
			}
		}
		public UserInterfaceSettings UserInterface
		{
			get
			{
				return m_userInterfaceSettings;
			}
		}
		public UserCalculationSettings Calculations
		{
			get
			{
				return m_calculationSettings;
			}
		}
		public UserInstrumentSettings Instrument
		{
			get
			{
				return m_instrumentSettings;
			}
		}
		public TrendMonitoringSettings TrendMonitoring
		{
			get
			{
				return m_trendMonitorSettings;
			}
		}
		public SerialCommSettings SerialComm
		{
			get
			{
				return m_serialCommSettings;
			}
		}

		// Private methods (PC variant)
		private string GetSettingsFilePath(string settingsFilename)
		{
			string			sSettingsFile = "";

			// StartupPath is the folder of the running executable, so both files are found beside
			// it whatever the current directory is.
			sSettingsFile = Application.StartupPath + "\\" + settingsFilename;
			return sSettingsFile;
		}
	}
}
