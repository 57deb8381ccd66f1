/*
 * Uses the comparison protocol's fixed signature, locked parameters, trend field and validation
 * unchanged. It differs only in CheckAdvancedSwitch, which requires the confirmation assay flag in
 * place of the comparison one.
 */
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class ConfirmationTestProtocol : ComparisonTestProtocol
	{
		#region Constructors

		public ConfirmationTestProtocol()
		{
		}

		public ConfirmationTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}
		#endregion

		public override object Clone()
		{
			ConfirmationTestProtocol protocol = new ConfirmationTestProtocol(ProtocolID, InstrumentID);
			protocol.CopyMembers(this);

			return protocol;
		}

		public override bool CheckAdvancedSwitch()
		{
			return ConfirmationAssay;
		}
	}
}
