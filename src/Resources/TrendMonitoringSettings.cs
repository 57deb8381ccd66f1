/*
 * Carries trend and control-chart options: SPC rule switches, control-limit mode, limit point
 * count, standard deviations, plot range and y-axis scaling. LoadSettings and SaveSettings
 * exchange eight of these values as attributes of the user file's TrendMonitoringOptions element,
 * using the same attribute names in both directions. The plot and axis values are held only in
 * memory through their properties. The fields have no initialisers, so before loading they hold
 * false, zero or DateTime.MinValue.
 */
using System;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Encapsulates all the values necessary for trend and/or control monitoring defaults.
	/// </summary>
	public class TrendMonitoringSettings : IMicrotoxOmniSettings
	{
		// Members
		private int				m_dataPointsDisplayed;
		/// <summary>
		/// PlotAllData and PlotDateRange are separate switches; PlotFromDate and PlotToDate are
		/// kept even when the range switch is off.
		/// </summary>
		private bool			m_plotAllData;
		private bool			m_plotDateRange;
		private DateTime		m_fromDate;
		private DateTime		m_toDate;
		private bool			m_spcRule1;
		private bool			m_spcRule2;
		private bool			m_spcRule3;
		/// <summary>
		/// Rolling, fixed and switched-off are stored as independent flags; setting one does not
		/// clear the others.
		/// </summary>
		private bool			m_controlLimitsRolling;
		private bool			m_controlLimitsFixed;
		private bool			m_controlLimitsSwitchedOff;
		private int				m_numOfLimitPoints;
		private int				m_stdDeviations;
		/// <summary>
		/// Auto and manual y-axis scaling are likewise independent flags.
		/// </summary>
		private bool			m_autoScaleYaxis;
		private bool			m_manualScaleYaxis;
		private int				m_minYaxisValue;
		private int				m_maxYaxisValue;

		// Properties
		public int	DataPointsDisplayed
		{
			get
			{
				return m_dataPointsDisplayed;
			}
			set
			{
				m_dataPointsDisplayed = value;
			}
		}

		public bool PlotAllData
		{
			get
			{
				return m_plotAllData;
			}
			set
			{
				m_plotAllData = value;
			}
		}
		
		public bool PlotDateRange
		{
			get
			{
				return m_plotDateRange;
			}
			set
			{
				m_plotDateRange = value;
			}
		}

		public DateTime PlotFromDate
		{
			get
			{
				return m_fromDate;
			}
			set
			{
				m_fromDate = value;
			}
		}

		public DateTime PlotToDate
		{
			get
			{
				return m_toDate;
			}
			set
			{
				m_toDate = value;
			}
		}

		public bool SpcRule1
		{
			get
			{
				return m_spcRule1;
			}
			set
			{
				m_spcRule1 = value;
			}
		}

		public bool SpcRule2
		{
			get
			{
				return m_spcRule2;
			}
			set
			{
				m_spcRule2 = value;
			}
		}

		public bool SpcRule3
		{
			get
			{
				return m_spcRule3;
			}
			set
			{
				m_spcRule3 = value;
			}
		}

		public bool ControlLimitsRolling
		{
			get
			{
				return m_controlLimitsRolling;
			}
			set
			{
				m_controlLimitsRolling = value;
			}
		}

		public bool ControlLimitsFixed
		{
			get
			{
				return m_controlLimitsFixed;
			}
			set
			{
				m_controlLimitsFixed = value;
			}
		}

		public bool ControlLimitsSwitchedOff
		{
			get
			{
				return m_controlLimitsSwitchedOff;
			}
			set
			{
				m_controlLimitsSwitchedOff = value;
			}
		}

		public int NumberOfLimitPoints
		{
			get
			{
				return m_numOfLimitPoints;
			}
			set
			{
				m_numOfLimitPoints = value;
			}
		}

		public int StandardDeviations
		{
			get
			{
				return m_stdDeviations;
			}
			set
			{
				m_stdDeviations = value;
			}
		}
		public bool AutoScaleYaxis
		{
			get
			{
				return m_autoScaleYaxis;
			}
			set
			{
				m_autoScaleYaxis = value;
			}
		}
		public bool ManualScaleYaxis
		{
			get
			{
				return m_manualScaleYaxis;
			}
			set
			{
				m_manualScaleYaxis = value;
			}
		}
		public int MinYaxisValue
		{
			get
			{
				return m_minYaxisValue;
			}
			set
			{
				m_minYaxisValue = value;
			}
		}
		public int MaxYaxisValue
		{
			get
			{
				return m_maxYaxisValue;
			}
			set
			{
				m_maxYaxisValue = value;
			}
		}

		// Methods
		public void LoadSettings(System.Xml.XmlNode settingNode)
		{
			System.Xml.XmlNode	node = null;

			// Each attribute is parsed on its own. A value Convert cannot read, such as "yes", is
			// swallowed and leaves the field unchanged, so one bad attribute does not stop the
			// rest.
			node = settingNode.Attributes["SpcRule1"];
			if(node != null)
			{
				try{
					// Convert.ToBoolean accepts True or False in any letter case, which covers
					// what SaveSettings writes.
					m_spcRule1	= Convert.ToBoolean(node.Value);
				}
				catch(Exception)
				{
				}
			}

			node = settingNode.Attributes["SpcRule2"];
			if(node != null)
			{
				try{
					m_spcRule2	= Convert.ToBoolean(node.Value);
				}
				catch (Exception)
				{
				}
			}

			node = settingNode.Attributes["SpcRule3"];
			if(node != null)
			{
				try{
					m_spcRule3	= Convert.ToBoolean(node.Value);
				}
				catch (Exception)
				{
				}
			}

			node = settingNode.Attributes["ControlLimitsRolling"];
			if(node != null)
			{
				try{
					m_controlLimitsRolling	= Convert.ToBoolean(node.Value);
				}
				catch(Exception)
				{
				}
			}

			node = settingNode.Attributes["ControlLimitsFixed"];
			if(node != null)
			{
				try{
					m_controlLimitsFixed	= Convert.ToBoolean(node.Value);
				}
				catch (Exception)
				{
				}
			}

			node = settingNode.Attributes["ControlLimitsSwitchedOff"];
			if(node != null)
			{
				try{
					m_controlLimitsSwitchedOff	= Convert.ToBoolean(node.Value);
				}
				catch (Exception)
				{
				}
			}

			node = settingNode.Attributes["NumberOfLimitPoints"];
			if(node != null)
			{
				try{
					// Convert.ToInt32 throws on non-numeric text and on values outside the int
					// range, for example "3000000000", and the old count is then kept.
					m_numOfLimitPoints	= Convert.ToInt32(node.Value);
				}
				catch (Exception)
				{
				}
			}

			node = settingNode.Attributes["StandardDeviations"];
			if(node != null)
			{
				try{
					m_stdDeviations	= Convert.ToInt32(node.Value);
				}
				catch(Exception)
				{
				}
			}
		}

		/// <summary>
		/// Writes attributes only, so the caller must have opened the element and must close it
		/// afterwards; WriteAttributeString fails if element content has already been written.
		/// </summary>
		public void SaveSettings(System.Xml.XmlTextWriter writer)
		{
			// bool.ToString writes True or False and int.ToString writes plain digits, the forms
			// LoadSettings parses back.
			writer.WriteAttributeString("SpcRule1", m_spcRule1.ToString());
			writer.WriteAttributeString("SpcRule2", m_spcRule2.ToString());
			writer.WriteAttributeString("SpcRule3", m_spcRule3.ToString());
			writer.WriteAttributeString("ControlLimitsRolling", m_controlLimitsRolling.ToString());
			writer.WriteAttributeString("ControlLimitsFixed", m_controlLimitsFixed.ToString());
			writer.WriteAttributeString("ControlLimitsSwitchedOff", m_controlLimitsSwitchedOff.ToString());
			writer.WriteAttributeString("NumberOfLimitPoints", m_numOfLimitPoints.ToString());
			writer.WriteAttributeString("StandardDeviations", m_stdDeviations.ToString());
		}
	}
}
