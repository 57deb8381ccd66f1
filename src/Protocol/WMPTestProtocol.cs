/*
 * Screening protocol variant that adds a percent-effect threshold, a sampling period and a
 * retest-confirm switch to its base. It caps samples at 100 and replicates at 3, and enables only
 * the sampling-period and threshold fields. Clone builds a new instance from the protocol and
 * instrument IDs, then CopyMembers copies the base state before the three extra fields. Validate
 * runs the base checks first, then checks that samples times replicates fit the incubator grid.
 */
using GARDETRA.MicrotoxOmni.Core.TestWell;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	/// <summary>
	/// Summary description for WMPTestProtocol.
	/// </summary>
	public class WMPTestProtocol : ScreeningTestProtocol
	{
		// Constructors
		public WMPTestProtocol()
		{
		}
		public WMPTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}

		// Constants
		public static readonly int TestProtocolID = 22; 
		public static readonly double PositiveControlSpecificationCheck = 90.0;

		public override object Clone()
		{
			WMPTestProtocol wmpProtocol = new WMPTestProtocol(this.ProtocolID, this.InstrumentID);
			wmpProtocol.CopyMembers(this);
			return wmpProtocol;
		}
		public override void CopyMembers(TestProtocol source)
		{
			base.CopyMembers (source);
			// The cast throws InvalidCastException when source is a different protocol type, so
			// members may be copied only between instances of this class.
			WMPTestProtocol wmpSource = (WMPTestProtocol)source;
			m_percentEffectThreshold = wmpSource.PercentEffectThreshold;
			m_samplingPeriod = wmpSource.SamplingPeriod;
			m_retestConfirm = wmpSource.RetestConfirm;
		}
		// Properities
		public double PercentEffectThreshold
		{
			get
			{
				return m_percentEffectThreshold;
			}
			set
			{
				m_percentEffectThreshold = value;
			}
		}
		public string SamplingPeriod
		{
			get
			{
				return m_samplingPeriod;
			}
			set
			{
				m_samplingPeriod = value;
			}
		}
		public bool RetestConfirm
		{
			get
			{
				return m_retestConfirm;
			}
			set
			{
				m_retestConfirm = value;
				// Turning confirmation on forces three replicates, the same as ReplicatesMax;
				// turning it off leaves Replicates unchanged.
				if(m_retestConfirm) {
					Replicates = 3;
				}
			}
		}
		public override int SamplesMax {get {return 100;}}
		public override int ReplicatesMax { get { return 3;}}
		protected override int GetSampleControlValidationCount() 
		{
			// Counts controls, samples and the one negative control; for example 2 controls and 10
			// samples give 13.
			return m_controls + m_samples + 1;  // 1 for negative control
		}
		public override bool IsEnabledControls {get {return false;}}
		public override bool IsEnabledControlReplicates {get {return false;}}
		public override bool IsEnabledSampleReplicate {get {return false;}}
		public override bool IsEnabledTime1 {get {return false;}}
		public override bool IsEnabledTime2 {get {return false;}}
		public override bool IsEnabledTime3 {get {return false;}}
		public override bool IsEnabledZeroTimeReading {get {return false;}}
		public override bool IsEnabledDilutions {get {return false;}}
		public override bool IsEnabledInitialConcentration {get {return false;}}
		public override bool IsEnabledDilutionFactor {get {return false;}}
		public override bool IsEnabledConcentrationUnits { get { return false;}}
		public override bool IsEnabledComparisonAssay {get {return false;}}
		public override bool IsEnabledConfirmationAssay {get {return false;}}
		public override bool IsEnabledSolidPhaseAssay {get {return false;}}
		public override bool IsEnabledSamplingPeriod {get {return true;}}
		public override bool IsEnabledPercentEffectThreshold {get {return true;}}
		public override bool IsEnabledSaveCustom {get {return false;}}

		public override void Validate()
		{
			base.Validate();
			// For example 40 samples with 3 replicates need 120 positions, which must not exceed
			// MaxRows times MaxCols.
			if(m_samples * m_replicates > IncubatorMap.MaxRows * IncubatorMap.MaxCols) {
				throw new TestProtocolException(TestProtocolException.Code.MaxSampleRepLengthExceeded);
			}
		}

		// Private Members
		private double						m_percentEffectThreshold = 50;
		private string						m_samplingPeriod = "";
		private bool						m_retestConfirm = false;
	}
}
