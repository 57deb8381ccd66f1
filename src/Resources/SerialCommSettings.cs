/*
 * Holds serial link settings as strings. They start at the defaults below and are replaced by
 * attributes of the configuration file's SerialCom element when those are present.
 */
using System;
using System.IO;				// To retrieve current directory
using System.Xml;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Summary description for SerialCommSettings.
	/// </summary>
	public class SerialCommSettings : IMicrotoxOmniSettings
	{
		private string            m_DataArivalTimeout = "5000";
		private string            m_DataCollectionTimeout = "25";
		private string            m_Baud = "9600";

		public SerialCommSettings()
		{
		}

		public string DataArivalTimeout
		{
			get
			{
				return m_DataArivalTimeout;
			}
		}

		public string DataCollectionTimeout
		{
			get
			{
				return m_DataCollectionTimeout;
			}
		}

		public string Baud
		{
			get
			{
				return m_Baud;
			}
		}

		public bool IsUserSettings()
		{
			// Marks these as configuration values; MicrotoxOmniSettings loads them from the
			// configuration file, not the user file.
			return false;
		}

		public void LoadSettings(System.Xml.XmlNode settingNode)
		{
			XmlNode	node = null;

			// Attribute values are copied as text without parsing, so any text is kept as given; a
			// missing attribute leaves the current value.
			node = settingNode.Attributes["DataArivalTimeout"];
			if(node != null) {
				m_DataArivalTimeout = node.Value;
			}

			node = settingNode.Attributes["DataCollectionTimeout"];
			if(node != null) {
				m_DataCollectionTimeout = node.Value;
			}

			node = settingNode.Attributes["Baud"];
			if(node != null) {
				m_Baud = node.Value;
			}
		}

		public void SaveSettings(System.Xml.XmlTextWriter writer)
		{
			throw new Exception();
		}
	}
}
