/*
 * Defines a screening test protocol. It switches off controls, dilutions, the dilution factor,
 * concentration units and the comparison, confirmation and solid-phase assays. It caps samples at
 * 14 and controls at 1, and pins the dilution factor range to 1.0. Validation checks that samples
 * plus controls fit the incubator grid once each entry's replicate rows are counted.
 */
using System;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class ScreeningTestProtocol : TestProtocol
	{
		public ScreeningTestProtocol()
			: base()
		{
		}

		public ScreeningTestProtocol( int protocolID, string instrumentID )
			: base( protocolID, instrumentID )
		{
		}

		override public Object Clone()
		{
			ScreeningTestProtocol clone = new ScreeningTestProtocol( this.ProtocolID, this.InstrumentID );
			// The constructor sets only the IDs, so CopyMembers is needed to bring over the rest
			// of this protocol's state.
			clone.CopyMembers( this );

			return clone;
		}

		override public Boolean IsEnabledControls
		{
			get { return false; }
		}

		override public Boolean IsEnabledDilutions
		{
			get { return false; }
		}

		override public Boolean IsEnabledDilutionFactor
		{
			get { return false; }
		}

		override public Boolean IsEnabledConcentrationUnits
		{
			get { return false; }
		}

		override public Boolean IsEnabledComparisonAssay
		{
			get { return false; }
		}

		override public Boolean IsEnabledConfirmationAssay
		{
			get { return false; }
		}

		override public Boolean IsEnabledSolidPhaseAssay
		{
			get { return false; }
		}

		override public Int32 SamplesMax
		{
			get { return 14; }
		}

		override public Int32 ControlsMax
		{
			get { return 1; }
		}

		override public Double DilutionFactorMin
		{
			get { return 1.0; }
		}

		override public Double DilutionFactorMax
		{
			get { return 1.0; }
		}

		override public void Validate()
		{
			Int32 repCount = m_replicates;

			base.Validate();

			if( m_dilutionFactor <= 0 )
			{
				throw new TestProtocolException( TestProtocolException.Code.DilutionFactorInvalid );
			}

			if( m_zeroTimeReading == true )
			{
				// A zero-time reading takes one more row per entry.
				repCount = m_replicates + 1;
			}

			// Integer division rounds down. For example, with 8 rows and a repCount of 3, each
			// column holds 2 entries.
			Int32 maxRows = TestWell.IncubatorMap.MaxRows / repCount;
			if( (GetSampleControlValidationCount()) > (maxRows * TestWell.IncubatorMap.MaxCols) )
			{
				throw new TestProtocolException( TestProtocolException.Code.MaxSampleRepLengthExceeded );
			}
		}

		/// <summary>
		/// Derived protocols can override this to change which entries count toward the grid
		/// capacity check.
		/// </summary>
		protected virtual Int32 GetSampleControlValidationCount()
		{
			return( m_controls + m_samples );
		}

		/// <summary>
		/// Screening Tests allow for manual color correction.
		/// </summary>
		/// <returns>True</returns>
		public override Boolean AllowManualColorCorrection()
		{
			return true;
		}
	}
}
