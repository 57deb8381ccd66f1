/*
 * Configures a protocol whose concentration series is built by DINConcentrationSeries. Setting
 * InitialConcentration also sets Controls and Dilutions, which cannot be edited directly. Validate
 * runs the base checks and incubator bounds, then builds the series and turns any failure there
 * into an invalid-initial-concentration error.
 */
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class DINTestProtocol : TestProtocol
	{
		#region Constructors

		public DINTestProtocol()
		{
		}

		public DINTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		#endregion

		public override object Clone()
		{
			DINTestProtocol protocol = new DINTestProtocol(ProtocolID, InstrumentID);
			protocol.CopyMembers(this);

			return protocol;
		}

		public override double InitialConcentration
		{
			get
			{
				return m_initialConcentration;
			}
			set
			{
				m_initialConcentration = value;

				// The match is made on the double's string form, so it depends on how the value
				// formats as text.
				if (m_initialConcentration.ToString()
					== DINConcentrationSeries.DisplayHandleTable[0])
				{
					// A match selects 2 controls and 8 dilutions, the ControlsMax and DilutionsMin
					// values below. Any other value selects ControlsMin and 9 dilutions.
					Controls = ControlsMax;
					Dilutions = DilutionsMin;
				}
				else
				{
					Controls = ControlsMin;
					Dilutions = DilutionsMax;
				}
			}
		}

		#region Parameters

		public override bool IsEnabledControls
		{
			get { return false; }
		}

		public override bool IsEnabledControlReplicates
		{
			get { return false; }
		}

		public override bool IsEnabledSampleReplicate
		{
			get { return false; }
		}

		public override bool IsEnabledZeroTimeReading
		{
			get { return false; }
		}

		public override bool IsEnabledDilutions
		{
			get { return false; }
		}

		public override bool IsEnabledDilutionFactor
		{
			get { return false; }
		}

		public override bool IsEnabledComparisonAssay
		{
			get { return false; }
		}

		public override bool IsEnabledConfirmationAssay
		{
			get { return false; }
		}

		public override bool IsEnabledSolidPhaseAssay
		{
			get { return false; }
		}
		#endregion

		#region Bounds

		public override int ControlsMax
		{
			get { return 2; }
		}

		public override int DilutionsMin
		{
			get { return 8; }
		}

		public override int DilutionsMax
		{
			get { return 9; }
		}

		#endregion

		public override void Validate()
		{
			base.Validate();

			CheckIncubatorBounds();

			try
			{
				// Any exception from building the series is replaced with
				// InvalidInitialConcentration, and the original exception is not passed on.
				m_series = CreateConcentrationSeries(this);
			}
			catch
			{
				throw new TestProtocolException(
					TestProtocolException.Code.InvalidInitialConcentration);
			}
		}

		public override bool AllowSampleDeletion()
		{
			return true;
		}

		public override bool AllowManualColorCorrection()
		{
			return true;
		}

		public override TrendSite.MonitorField[] TrendValuesToMonitor
		{
			get
			{
				return new TrendSite.MonitorField[]
				{
					TrendSite.MonitorField.Ecxx,
					TrendSite.MonitorField.GLValue,
				};
			}
		}

		#region Internals

		/// <summary>
		/// Because of this override, Validate stores a DINConcentrationSeries in m_series.
		/// </summary>
		protected override ConcentrationSeries CreateConcentrationSeries(TestProtocol protocol)
		{
			return new DINConcentrationSeries(protocol);
		}

		#endregion
	}
}
