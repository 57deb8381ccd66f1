/*
 * Defines a protocol with a fixed shape, or signature: exactly one sample with five replicates,
 * one control with five replicates, zero-time reading switched on, and an assay switch chosen by
 * CheckAdvancedSwitch. The IsEnabled overrides all return false, so none of those parameters can
 * be edited, and the replicate maxima are tied to the signature counts. Validate runs the base
 * checks and then rejects any protocol that does not match the signature. Subclasses change only
 * which switch CheckAdvancedSwitch reads.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Trending;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
	public class ComparisonTestProtocol : TestProtocol
	{
		#region Constructors
		
		public ComparisonTestProtocol()
		{
		}

		public ComparisonTestProtocol(int protocolID, string instrumentID)
			: base(protocolID, instrumentID)
		{
		}
		
		#endregion

		#region Protocol Signature

		// Comparison Test protocol signature
		protected static int SigSamples = 1;
		/// <summary>
		/// These counts are static, so this class and every subclass share the same values.
		/// </summary>
		protected static int SigReplicates = 5;
		protected static int SigControls = 1;
		protected static int SigControlReps = 5;

		/// <summary>
		/// CheckAdvancedSwitch is virtual, so this static check uses the override of the protocol
		/// it is passed: a ConfirmationTestProtocol is tested against ConfirmationAssay. For
		/// example, Samples = 1, Replicates = 5, Controls = 1 and ControlReps = 4 returns false.
		/// </summary>
		public static bool CheckSignature(TestProtocol protocol)
		{
			return protocol.ZeroTimeReading &&
				protocol.CheckAdvancedSwitch() &&
				protocol.Samples == SigSamples &&
				protocol.Replicates == SigReplicates &&
				protocol.Controls == SigControls &&
				protocol.ControlReps == SigControlReps;
		}
		#endregion

		public override object Clone()
		{
			ComparisonTestProtocol protocol = new ComparisonTestProtocol(ProtocolID, InstrumentID);
			protocol.CopyMembers(this);

			return protocol;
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

		public override bool IsEnabledSamples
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

		public override bool IsEnabledInitialConcentration
		{
			get { return false; }
		}

		public override bool IsEnabledDilutionFactor
		{
			get { return false; }
		}

		public override bool IsEnabledConcentrationUnits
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

		/// <summary>
		/// The maximum equals the signature count, so the bound never allows more replicates than
		/// the signature requires.
		/// </summary>
		public override int ReplicatesMax
		{
			get { return SigReplicates; }
		}

		public override int ControlReplicatesMax
		{
			get { return SigControlReps; }
		}

		#endregion

		public override void Validate()
		{
			base.Validate();

			// This check runs after base.Validate, so any base-class failure is raised first.
			if (!CheckSignature(this))
			{
				throw new TestProtocolException(TestProtocolException.Code.InvalidProtocolComparison);
			}
		}

		/// <summary>
		/// For this class, the comparison assay flag is the switch the signature requires to be
		/// set.
		/// </summary>
		public override bool CheckAdvancedSwitch()
		{
			return ComparisonAssay;
		}

		public override TrendSite.MonitorField[] TrendValuesToMonitor
		{
			get
			{
				return new TrendSite.MonitorField[]
				{
					TrendSite.MonitorField.AvgPercentEffect
				};
			}
		}
	}
}
