/*
 * Configures a general protocol: zero-time reading and the comparison, confirmation and
 * solid-phase assay options are disabled, dilutions are capped at 14, and EC-xx and toxicity are
 * reported as trend values. Validate runs the base checks, then its own dilution-factor and
 * incubator checks, and builds the concentration series only after all of them pass.
 */
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class BasicTestProtocol : TestProtocol
	{
		#region Constructors

		public BasicTestProtocol()
		{
		}

		public BasicTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		#endregion

		public override object Clone()
		{
			// Only the two IDs go through the constructor; CopyMembers then brings over the rest
			// of this instance's settings into the new object.
			BasicTestProtocol protocol = new BasicTestProtocol(ProtocolID, InstrumentID);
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

		public override int DilutionsMax
		{
			get { return 14; }
		}

		#endregion

		public override void Validate()
		{
			base.Validate();
			
			// A dilution factor of zero or less is rejected here, before CreateConcentrationSeries
			// is called.
			if (m_dilutionFactor <= 0)
			{
				throw new TestProtocolException(TestProtocolException.Code.DilutionFactorInvalid);
			}

			CheckIncubatorBounds();

			// If any earlier check throws, this line is not reached and m_series is left
			// unchanged.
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
