/*
 * Holds calculation preferences for the user file's Calculation element; LoadSettings reads them
 * and SaveSettings writes them back under the same attribute names. EC and IC selection share one
 * flag, so the two properties always read as opposites.
 */
using System;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Summary description for UserCalculationSettings.
	/// </summary>
	public class UserCalculationSettings : IMicrotoxOmniSettings
	{
		// Members
		private bool			m_useEC = true;						// or use IC
		/// <summary>
		/// Stored and exchanged with the file as DefaultECValue; no range check is applied on
		/// either path.
		/// </summary>
		private int				m_valueECXX = 50;
		private bool			m_autoCalc = false;
		private bool			m_allowDeletionDataPoints = true;
		private bool			m_calcToxicityUnits = false;
		private bool			m_useReverseRegression = false;
		private bool			m_plotBestFitLine = true;

		// Constructors
		public UserCalculationSettings()
		{
		}

		// Properties
		public bool UseEC
		{
			get
			{
				return m_useEC;
			}
			set
			{
				m_useEC = value;
			}
		}

		public bool UseIC
		{
			get
			{
				// UseIC reads and writes the same field inverted: setting UseIC true stores false,
				// so UseEC then reads false.
				return !m_useEC;
			}
			set
			{
				m_useEC = !value;
			}
		}

		public int DefaultECValue
		{
			get
			{
				return m_valueECXX;
			}
			set
			{
				m_valueECXX = value;
			}
		}

		public bool AutoCalc
		{
			get
			{
				return m_autoCalc;
			}
			set
			{
				m_autoCalc = value;
			}
		}

		public bool AllowDeletionDataPoints
		{
			get
			{
				return m_allowDeletionDataPoints;
			}
			set
			{
				m_allowDeletionDataPoints = value;
			}
		}

		public bool CalcToxicityUnits
		{
			get
			{
				return m_calcToxicityUnits;
			}
			set
			{
				m_calcToxicityUnits = value;
			}
		}

		public bool UseReverseRegression
		{
			get
			{
				return m_useReverseRegression;
			}
			set
			{
				m_useReverseRegression = value;
			}
		}

		public bool PlotBestFitLine
		{
			get
			{
				return m_plotBestFitLine;
			}
			set
			{
				m_plotBestFitLine = value;
			}
		}

		// Methods
		public void LoadSettings(System.Xml.XmlNode settingNode)
		{
			// A null node leaves every setting at its current value.
			if(settingNode == null) {
				return;
			}
			System.Xml.XmlNode	node = null;
			node = settingNode.Attributes["UseEC"];
			if(node != null) {
				// Unlike the sections that catch conversion errors, a bad value here throws
				// FormatException out of LoadSettings. The attributes before it have already been
				// applied, and the later ones are not read.
				UseEC = Convert.ToBoolean(node.Value);
			}
			node = settingNode.Attributes["DefaultECValue"];
			if(node != null) {
				m_valueECXX = Convert.ToInt32(node.Value);
			}

			node = settingNode.Attributes["AutoCalc"];
			if(node != null) {
				m_autoCalc = Convert.ToBoolean(node.Value);
			}

			// The attribute name AllowDeletion differs from the property name; SaveSettings writes
			// the same name, so both must change together.
			node = settingNode.Attributes["AllowDeletion"];
			if(node != null) {
				m_allowDeletionDataPoints = Convert.ToBoolean(node.Value);
			}

			node = settingNode.Attributes["CalcToxicityUnits"];
			if(node != null) {
				m_calcToxicityUnits = Convert.ToBoolean(node.Value);
			}

			node = settingNode.Attributes["UseReverseRegression"];
			if(node != null) {
				m_useReverseRegression = Convert.ToBoolean(node.Value);
			}

			node = settingNode.Attributes["PlotBestFitLine"];
			if(node != null) {
				m_plotBestFitLine = Convert.ToBoolean(node.Value);
			}
		}

		public void SaveSettings(System.Xml.XmlTextWriter writer)
		{
			// A null writer writes nothing instead of throwing.
			if(writer == null) {
				return;
			}
			// Booleans are written as True or False, which Convert.ToBoolean reads back in
			// LoadSettings.
			writer.WriteAttributeString("UseEC", m_useEC.ToString());
			writer.WriteAttributeString("DefaultECValue", m_valueECXX.ToString());
			writer.WriteAttributeString("AutoCalc", m_autoCalc.ToString());
			writer.WriteAttributeString("AllowDeletion", m_allowDeletionDataPoints.ToString());
			writer.WriteAttributeString("CalcToxicityUnits", m_calcToxicityUnits.ToString());
			writer.WriteAttributeString("UseReverseRegression", m_useReverseRegression.ToString());
			writer.WriteAttributeString("PlotBestFitLine", m_plotBestFitLine.ToString());
		}
	}
}
