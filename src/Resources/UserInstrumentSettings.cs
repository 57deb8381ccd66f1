/*
 * Holds instrument preferences. IncubatorCount, KeyboardReading and Port go to and from the user
 * file's Instrument element, while DeviceInstrumentID keeps its default unless it is set through
 * its property.
 */
using System;
using System.Xml;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Summary description for UserInstrumentSettings.
	/// </summary>
	public class UserInstrumentSettings : IMicrotoxOmniSettings
	{
		public const int MinIncubatorCount = 1;
		public const int MaxIncubatorCount = 3;

		// Members
		private string					m_deviceInstrumentID = "_MASTER";		// Careful, this is also in PCResources.
		private int						m_incubatorCount = 1;
		private bool                    m_keyboardReading = false;
		private int						m_Port = 1;

		// Constructors
		public UserInstrumentSettings()
		{
		}

		public int IncubatorCount
		{
			get
			{
				return m_incubatorCount;
			}
			set
			{
				// Values outside MinIncubatorCount to MaxIncubatorCount are ignored, so setting 4
				// leaves the count as it was.
				if(value >= MinIncubatorCount && value <= MaxIncubatorCount) {
					m_incubatorCount = value;
				}
			}
		}

		public bool KeyboardReading
		{
			get
			{
				return m_keyboardReading;
			}
			set
			{
				m_keyboardReading = value;
			}
		}

		public string DeviceInstrumentID
		{
			get 
			{ 
				return m_deviceInstrumentID;
			} 
			set 
			{ 
				// Null or empty text is ignored and the previous ID stays.
				if(value != null && value.Length > 0) {
					m_deviceInstrumentID = value;
				}
			}
		}

		public int Port 
		{ 
			get 
			{ 
				return m_Port;
			} 
			set 
			{ 
				m_Port = value;
			}
		}

		public void LoadSettings(System.Xml.XmlNode settingNode)
		{
			System.Xml.XmlNode	node = null;
			node = settingNode.Attributes["IncubatorCount"];
			if(node != null)
			{
				try{
					// Text that is not a valid integer, such as "two", is caught and leaves the
					// stored count unchanged.
					m_incubatorCount	= Convert.ToInt32(node.Value);
				}
				catch(Exception)
				{
				}
			}
			node = settingNode.Attributes["KeyboardReading"];
			if(node != null)
			{
				try{
					m_keyboardReading	= Convert.ToBoolean(node.Value);
				}
				catch(Exception)
				{
				}
			}
			node = settingNode.Attributes["Port"];
			if(node != null)
			{
				try{
					// Assigned through the property, which accepts any integer.
					this.Port = Convert.ToInt32(node.Value);
				}
				catch(Exception)
				{
				}
			}
		}

		public void SaveSettings(XmlTextWriter writer)
		{
			// The attribute names match those LoadSettings reads, so a saved file loads back the
			// same three values.
			writer.WriteAttributeString("IncubatorCount", m_incubatorCount.ToString());
			writer.WriteAttributeString("KeyboardReading", m_keyboardReading.ToString());
			writer.WriteAttributeString("Port", this.Port.ToString());
		}
	}
}
