using System;
using System.Text;
using System.Drawing;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{	
	/// <summary>
	/// This class provides the base definition of each slot within the incubator.
	/// </summary>
	public class IncubatorSlot
	{	
		/// <summary>
		/// One below 'A', so row 1 maps to 'A' and row 6 to 'F'.
		/// </summary>
		protected const byte AsciiUppercaseA = 64;

		/// <summary>Contains the coordinate region for this particular slot (i.e. A1, B5, F5, etc.).</summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.Coordinate"/>
		protected string m_coordinate;

		/// <summary>Based on protocol, can be reserved, sample, or control</summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.Type"/>
		protected SlotType m_type = IncubatorSlot.SlotType.Empty;

		/// <summary>
		/// Contains the sample concentration that is represented by this particular slot.
		/// The control well will always be 0.
		/// </summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.Concentration"/>
		protected double m_concentration	= 0.0;

		/// <summary>
		/// The last light reading taken in this slot.
		/// </summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.LightReading"/>
		protected double m_lightReading		= 0.0;

		/// <summary>
		///	Contains a data collection index relative to this slot.
		/// </summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.DataIndex"/>
		protected int m_dataIndex = 0;
		
		/// <summary>
		/// Defines the enumerated cell types for <c>IncubatorSlot</c>.
		/// </summary>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorSlot.SlotType"/>
		public enum SlotType
		{	Empty				= 0x00,
			/// <summary>
			/// The numeric values are fixed explicitly; keep them unchanged if they are stored or
			/// compared elsewhere.
			/// </summary>
			Reserved			= 0x01,
			Sample				= 0x02,
			Control				= 0x03,
			PositiveControl		= 0x04,
			SolventControl		= 0x05,
			ReferenceToxicant	= 0x06,
		}

		protected int m_row = 0;
		protected int m_col = 0;
		
		/// <summary>
		/// This constructor is used to build the map using the specified row and column.
		/// </summary>		
		/// <param name="row">The index of the well row (0-5).</param>
		/// <param name="col">The index of the well column (0-4).</param>
		/// <seealso cref="GARDETRA.MicrotoxOmni.Core.TestWell.IncubatorMap"/>
		public IncubatorSlot(int row, int col)
		{
			m_row = row;
			m_col = col;
			m_coordinate = IndexToCoordinate(row, col);
		}

		/// <summary>
		/// Gets or sets the type associated with the slot (i.e. empty, reserved, sample, or control).
		/// </summary>
		/// <value>Type is read-write</value>
		public SlotType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}
		
		/// <summary>
		///	Gets or sets a collection index for this object (used for collecting and storing readings).
		/// </summary>
		/// <value>This item is read-write</value>
		public int DataIndex
		{
			get { return m_dataIndex; }
			set { m_dataIndex = value; }
		}
		
		/// <summary>
		/// Gets the coordinate data for this slot (i.e. well location "A1" through "F5").
		/// </summary>
		/// <value>This item is read-only</value>
		public string Coordinate
		{
			get { return m_coordinate; }
		}

		/// <summary>
		/// Gets or sets the concentration for this slot.
		/// </summary>
		/// <value>This item is read-write</value>
		public double Concentration
		{
			get { return m_concentration; }
			set { m_concentration = value; }
		}

		/// <summary>
		/// Gets or sets the LightReading for this slot.
		/// </summary>
		/// <value>This item is read-write</value>
		public double LightReading
		{
			get { return m_lightReading; }
			set { m_lightReading = value; }
		}

		/// <summary>
		/// Gets the incubator map row (0-5).
		/// </summary>
		/// <value>Read-Only</value>
		public int Row
		{
			get	{ return m_row; }
		}
		
		/// <summary>
		/// Gets the incubator map column (0-4).
		/// </summary>
		/// <value>Read-Only</value>
		public int Column
		{
			get	{ return m_col; }
		}
		
		/// <summary>
		/// Gets the color based on the slot type.
		/// </summary>
		/// <value>Read-Only</value>
		public Color FillColor
		{
			get
			{	switch(Type)
				{	case SlotType.Control:
						return Color.Lime;
					case SlotType.Reserved:
						return Color.White;
					case SlotType.Sample:
						return Color.Cyan;
					case SlotType.PositiveControl:
						return Color.Red;
					case SlotType.SolventControl:
						return Color.Fuchsia;
					case SlotType.ReferenceToxicant:
						return Color.Orange;
					// Empty and any unlisted type draw as white, the same as Reserved.
					default:
						return Color.White;
				}
			}
		}

		/// <summary>
		/// Converts a 0-based index to a well label. Example: row 1, col 4 gives "B5".
		/// </summary>
		protected string IndexToCoordinate(int row, int col)
		{	//
			// convert rows from 1-6
			//
			row++;

			//
			// convert cols from 1-5
			//
			col++;

			char r = (char)(row + AsciiUppercaseA); // convert to ascii "A" thru "F"
			StringBuilder cc = new StringBuilder();
			cc.Append(r);
			cc.Append(col);

			return cc.ToString();
		}
	}
}
