/*
 * A protocol type for ATP tests that adds nothing to TestProtocol. Both constructors only defer to
 * the base.
 */
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class ATPTestProtocol : TestProtocol
	{
		#region Construction

		public ATPTestProtocol()
		{
		}

		public ATPTestProtocol(int protocolID, string instrumentID) : base(protocolID, instrumentID)
		{
		}

		#endregion
	}
}
