using System;
using System.IO;					// To retrieve current directory
using GARDETRA.MicrotoxOmni.Core.Database;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Class which contains and reads in the information required to access the database.
	/// </summary>
	public class DatabaseSettings : IMicrotoxOmniSettings
	{
		// Constructors
		public DatabaseSettings()
		{
			/* change directory to install path so the below code will work right
			   when start up is from a place other than the install dir */
			string installPath = InstallPathFinder.GetInstallPath();
			// With no install path found the current directory is left unchanged, so relative file
			// names resolve against wherever the program started.
			if (installPath.Length > 0)
			{
				Directory.SetCurrentDirectory(installPath);
			}
		}

		// Properties
		public string ProviderString
		{
			get
			{
				return m_dbProvider;
			}
		}
		public string DataSourceString
		{
			get
			{
				return m_dbDataSource;
			}
		}
		public string User
		{
			get
			{
				return m_dbUser;
			}
		}
		public string Password
		{
			get
			{
				return m_dbPassword;
			}
		}
		public string TestSelectionAssistantFile
		{
			get
			{
				return m_TestSelectionAssistantFile;
			}
		}

		// Methods
		public void LoadSettings(System.Xml.XmlNode settingNode)
		{
			// Each attribute is optional; a missing one keeps the default set below. The data
			// source is never read from the file.
			System.Xml.XmlNode	node = null;

			node = settingNode.Attributes["ProviderString"];
			if(node != null)
			{
				m_dbProvider = node.Value;
			}
			node = settingNode.Attributes["DatabaseUser"];
			if(node != null)
			{
				m_dbUser = node.Value;
			}

			node = settingNode.Attributes["DatabasePassword"];
			if(node != null)
			{
				m_dbPassword = node.Value;
			}

			node = settingNode.Attributes["TestSelectionAssistantFile"];
			if(node != null)
			{
				m_TestSelectionAssistantFile = node.Value;
			}
		}
		public void SaveSettings(System.Xml.XmlTextWriter writer)
		{
			throw new Exception();
		}

		// Private Members
		private string m_dbProvider = @"Microsoft.Jet.OLEDB.4.0";
		/// <summary>
		/// Taken from the database class when this object is constructed, so a later change to the
		/// selected database is not reflected here.
		/// </summary>
		private string m_dbDataSource = OmniDatabase.SelectedDatabaseFullPath;
		private string m_dbUser = @"admin";
		private string m_dbPassword = @"";
		private string m_TestSelectionAssistantFile = "TestSelection.xml";
	}
}
