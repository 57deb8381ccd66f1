/*
 * Configures the solid-phase protocol: zero-time reading and all three assay switches are
 * disabled, and sample and control replicates are each limited to 3. Validate follows the same
 * order as the basic protocol: base checks, a dilution-factor check, incubator bounds, then the
 * concentration series. HundredTestProtocol reuses all of this unchanged.
 */
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class SolidPhaseTestProtocol : TestProtocol
	{
		#region Constructors

		public SolidPhaseTestProtocol()
		{
		}

		public SolidPhaseTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		#endregion

		public override object Clone()
		{
			// Each subclass overrides Clone so that a copy keeps its own runtime type.
			SolidPhaseTestProtocol protocol = new SolidPhaseTestProtocol(ProtocolID, InstrumentID);
			protocol.CopyMembers(this);

			return protocol;
		}

		#region Options

		public override bool IsEnabledZeroTimeReading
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

		public override int ReplicatesMax
		{
			get { return 3; }
		}

		public override int ControlReplicatesMax
		{
			get { return 3; }
		}

		#endregion

		public override void Validate()
		{
			base.Validate();

			// A dilution factor of zero or less throws here, before incubator bounds are checked.
			if (m_dilutionFactor <= 0)
			{
				throw new TestProtocolException(
					TestProtocolException.Code.DilutionFactorInvalid);
			}

			CheckIncubatorBounds();

			// The series is built last, so it only comes from a protocol that passed every check
			// above.
			m_series = CreateConcentrationSeries(this);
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
					TrendSite.MonitorField.Toxicity,
				};
			}
		}
	}
}
