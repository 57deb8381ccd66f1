using System;
using System.Globalization;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Generate a dilution series of test concentrations as specified by a test protocol.
	/// </summary>

	public class DINConcentrationSeries : ConcentrationSeries
	{
		#region Declarations

		// DIN dilution series handling
		protected double[] m_precisionTable	 = new double[TableSize];
		protected int m_initConcIndex = 0;
		protected static readonly string[] HandleTable = 
			new string[] { "80", "50", "33.33", "25", "16.67", "12.5", "8.33", "6.25", "4.17", "3.13", "2.08", "1.56", "1.04", "0.78" };
		public const int HighPosition = 0;
		protected const double TableInitValue = 80;
		protected const int TableSize = 14;
		protected const int TableHeadSize = 4;
		protected const int TableTailStepScale = 2;

		#endregion

		#region Constructors
	
		/// <summary>
		///	Constructor to initialize the concentration series.
		/// </summary>
		/// <param name="protocol">Bioassay test procedure containing dilution protocol.</param>
		/// <exception cref="System.ArgumentException">If TestProtocol is not a DINTestProtocol.</exception>

		public DINConcentrationSeries(TestProtocol protocol) 
			: base()
		{
			// Only a DIN protocol carries a dilution factor and initial concentration that match
			// the fixed DIN table below.
			if (!(protocol is DINTestProtocol))
			{
				throw new System.ArgumentException();
			}

			m_dilutionFactor		= protocol.DilutionFactor;
			m_dilutions				= protocol.Dilutions;
			m_initConcentration		= protocol.InitialConcentration;
			m_replicates			= protocol.Replicates;

			// The initial concentration must match one of the display strings exactly, so 80
			// matches "80" but 33.3 does not match "33.33".
			if (!FindInitConcentration(m_initConcentration, out m_initConcIndex))
			{
				throw new System.ArgumentException();
			}

			// The table must exist before GenerateSeries runs, because the series is read from it
			// by index.
			m_precisionTable = this.CreateTable();

			GenerateSeries();
		}

		#endregion

		#region Methods

		/// <summary>
		///	Generate the DIN concentration series.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">If series is larger than current protocol can accommodate.</exception>

		protected override void GenerateSeries() 
		{
			// The series runs from the initial index toward the low end of the table. Starting at
			// index 10, for example, leaves 4 concentrations.
			int availConcentrations = m_precisionTable.Length - m_initConcIndex;
	  
			if (m_dilutions > availConcentrations)
			{
				throw new System.ArgumentOutOfRangeException();
			}

			// The series is emitted lowest concentration first, walking back up the table toward
			// the initial concentration.
			int pos = m_initConcIndex + m_dilutions - 1;		// Last dilution POS
			int i, j;
		
			for (i = 0; i < m_dilutions; i++) 
			{
				for (j = 0; j < m_replicates; j++)
				{
					// Each concentration repeats once per replicate, so the series length is
					// dilutions times replicates.
					m_series.Add(m_precisionTable[pos]);	// handle is used in order to preserve viewed precision
				}
				pos--;
			}
		}

		/// <summary>
		///	Create the handling series for DIN test protocol.
		/// </summary>
		/// <remarks>
		///	Series: 80%, 50%, 33.33%, 25%, then cumulative dilution steps of 2, 2, 4, 4, 8, 8, ...
		/// </remarks>
		/// <returns>Array of concentrations for DIN test procedure.</returns>
      
		protected double[] CreateTable() 
		{
			double[] table = new double[TableSize];
			int stepScale = 1; 
			bool stepToggle = true;
			double currentStep = 1;

			// Initial value
			table[0] = TableInitValue;

			// Calculate table
			for (int index = 1; index < TableSize; index++)
			{
				// The first four entries (80, 50, 33.33, 25) use a step of 1. After that the step
				// doubles on every second entry.
				if (currentStep >= TableHeadSize)
				{
					if (stepToggle) 
					{
						stepScale *= TableTailStepScale;
					}
					stepToggle = !stepToggle;
				}

				// With a running divisor of 1.25, 2, 3, 4, 6, 8, 12 and so on, each entry is 100 /
				// divisor. For example, 100 / 6 gives 16.67.
				currentStep += stepScale;	// cumulative dilution: 2, 3, 4, 6, 8, 12, 16 ...
				table[index] = 100 / currentStep;
			}

			return table;
		}

		public static string[] DisplayHandleTable
		{
			get
			{
				return HandleTable;
			}
		}

		/// <summary>
		/// The match is a string comparison against the display table. The index returned is shared
		/// with the numeric table, so the order of both tables must agree.
		/// </summary>
		public static bool FindInitConcentration(double concentration, out int index) 
		{
			for (int i = 0; i < HandleTable.Length; i++)
			{
				if (HandleTable[i] == concentration.ToString(CultureInfo.InvariantCulture))
				{
					index = i;
					return true;
				}
			}

			// On a miss the index is set to int.MinValue, so callers must check the return value
			// before using it.
			index = int.MinValue;
			return false;
		}

		#endregion
	}
}
