namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	/// <summary>
	/// Protocol whose samples are read repeatedly over each test: ReadsPerMinute readings for
	/// MinutesPerTest minutes.
	/// </summary>
	public class KineticTestProtocol : TestProtocol
	{
		#region Constructors

		public KineticTestProtocol()
		{
		}

		public KineticTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		#endregion

		/// <summary>
		/// The source must be a KineticTestProtocol, or the cast throws InvalidCastException after
		/// the base members are already copied.
		/// </summary>
		public override void CopyMembers(TestProtocol source)
		{
			base.CopyMembers(source);
			KineticTestProtocol kineticSource = (KineticTestProtocol)source;
			m_readsPerMinute = kineticSource.ReadsPerMinute;
			m_minutesPerTest = kineticSource.MinutesPerTest;
		}

		#region Parameters

		public int ReadsPerMinute { get { return m_readsPerMinute; } set { m_readsPerMinute = value; } }
		public int MinutesPerTest { get { return m_minutesPerTest; } set { m_minutesPerTest = value; } }

		#endregion

		#region Members

		private int m_readsPerMinute = 1;
		private int m_minutesPerTest = 0;

		#endregion
	}
}
