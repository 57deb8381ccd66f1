/*
 * Holds two user-interface flags and a five-slot most-recently-used list of protocol IDs, and
 * reads and writes them as XML attributes on one settings node. LoadSettings reads each attribute
 * on its own and keeps the field's current value when that attribute is absent, so defaults
 * survive partial files. SaveSettings writes all seven attributes onto whatever element the
 * caller's writer has open. AddTestProtocolMRU shifts the list through the public properties, so
 * slot 1 always holds the newest ID.
 */
using System;
using System.Xml;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	public class UserInterfaceSettings : IMicrotoxOmniSettings
	{
		private bool m_askTestSelectionAssistant = true;
		private bool m_useTestTutor = true; 
		/// <summary>
		/// The MRU slots start at 0 and stay 0 until a protocol ID is pushed in or loaded.
		/// </summary>
		private int m_testProtocol_MRU_1 = 0;
		private int m_testProtocol_MRU_2 = 0;
		private int m_testProtocol_MRU_3 = 0;
		private int m_testProtocol_MRU_4 = 0;
		private int m_testProtocol_MRU_5 = 0;

		public UserInterfaceSettings()
		{
		}

		public bool AskTestSelectionAssistant
		{
			get {return m_askTestSelectionAssistant;}
			set {m_askTestSelectionAssistant = value;}
		}

		public bool UseTestTutor
		{
			get {return m_useTestTutor;}
			set {m_useTestTutor = value;}
		}

		/// <summary>
		/// Copies run from slot 5 upward so each slot is read before it is overwritten, and slot
		/// 5's old value is discarded; e.g. slots 7,3,9,0,0 plus protocolID 4 give 4,7,3,9,0.
		/// Duplicates are not checked, so adding 7 next gives 7,4,7,3,9.
		/// </summary>
		public void AddTestProtocolMRU(int protocolID)
		{
			TestProtocol_MRU_5 = TestProtocol_MRU_4;
			TestProtocol_MRU_4 = TestProtocol_MRU_3;
			TestProtocol_MRU_3 = TestProtocol_MRU_2;
			TestProtocol_MRU_2 = TestProtocol_MRU_1;
			TestProtocol_MRU_1 = protocolID;
		}

		public int TestProtocol_MRU_1
		{
			get {return m_testProtocol_MRU_1;}
			set {m_testProtocol_MRU_1 = value;}
		}

		public int TestProtocol_MRU_2
		{
			get {return m_testProtocol_MRU_2;}
			set {m_testProtocol_MRU_2 = value;}
		}

		public int TestProtocol_MRU_3
		{
			get {return m_testProtocol_MRU_3;}
			set {m_testProtocol_MRU_3 = value;}
		}

		public int TestProtocol_MRU_4
		{
			get {return m_testProtocol_MRU_4;}
			set {m_testProtocol_MRU_4 = value;}
		}

		public int TestProtocol_MRU_5
		{
			get {return m_testProtocol_MRU_5;}
			set {m_testProtocol_MRU_5 = value;}
		}

		/// <summary>
		/// Convert.ToBoolean accepts "True"/"False" in any case and Convert.ToInt32 a decimal
		/// integer; a malformed value throws FormatException after earlier attributes have already
		/// been applied.
		/// </summary>
		public void LoadSettings(XmlNode settingNode) 
		{
			// validate parameter
			if (settingNode == null)
			{
				return;
			}

			XmlNode attribute = null;
			attribute = settingNode.Attributes["AskTestSelectionAssistant"];
			if (attribute != null) {m_askTestSelectionAssistant = Convert.ToBoolean(attribute.Value);}
			
			attribute = settingNode.Attributes["UseTestTutor"];
			if (attribute != null) {m_useTestTutor = Convert.ToBoolean(attribute.Value);}

			attribute = settingNode.Attributes["TestProtocol_MRU_1"];
			if (attribute != null) {m_testProtocol_MRU_1 = Convert.ToInt32(attribute.Value);}
			
			attribute = settingNode.Attributes["TestProtocol_MRU_2"];
			if (attribute != null) {m_testProtocol_MRU_2 = Convert.ToInt32(attribute.Value);}
			
			attribute = settingNode.Attributes["TestProtocol_MRU_3"];
			if (attribute != null) {m_testProtocol_MRU_3 = Convert.ToInt32(attribute.Value);}
			
			attribute = settingNode.Attributes["TestProtocol_MRU_4"];
			if (attribute != null) {m_testProtocol_MRU_4 = Convert.ToInt32(attribute.Value);}
			
			attribute = settingNode.Attributes["TestProtocol_MRU_5"];
			if (attribute != null) {m_testProtocol_MRU_5 = Convert.ToInt32(attribute.Value);}
		}

		/// <summary>
		/// Only attributes are written, so the writer must already be inside an open start element;
		/// bool.ToString yields "True"/"False", which LoadSettings reads back.
		/// </summary>
		public void SaveSettings(XmlTextWriter writer)
		{
			if (writer == null) {return;}
			writer.WriteAttributeString("AskTestSelectionAssistant", m_askTestSelectionAssistant.ToString());
			writer.WriteAttributeString("UseTestTutor", m_useTestTutor.ToString());
			writer.WriteAttributeString("TestProtocol_MRU_1", m_testProtocol_MRU_1.ToString());
			writer.WriteAttributeString("TestProtocol_MRU_2", m_testProtocol_MRU_2.ToString());
			writer.WriteAttributeString("TestProtocol_MRU_3", m_testProtocol_MRU_3.ToString());
			writer.WriteAttributeString("TestProtocol_MRU_4", m_testProtocol_MRU_4.ToString());
			writer.WriteAttributeString("TestProtocol_MRU_5", m_testProtocol_MRU_5.ToString());
		}
	}
}
