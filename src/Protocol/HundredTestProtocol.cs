/*
 * Uses all of SolidPhaseTestProtocol's options, bounds and validation unchanged. It overrides
 * Clone so copies keep this type, and reports the same EC-xx and toxicity trend fields as its
 * base.
 */
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class HundredTestProtocol : SolidPhaseTestProtocol
	{
		#region Constructors

		public HundredTestProtocol()
		{
		}

		public HundredTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		#endregion
		
		public override object Clone()
		{
			HundredTestProtocol protocol = new HundredTestProtocol(ProtocolID, InstrumentID);
			protocol.CopyMembers(this);

			return protocol;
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
