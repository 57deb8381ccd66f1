/*
 * Extends the base statistics text with DIN figures: the GL value, then per-control light ratios
 * and correction factors for one or two control groups. The DIN block is appended both to the
 * normal stats and to the stats shown after a regression exception. The base correction factor
 * line is replaced by an empty string.
 */
using System;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class DINStatFormat : StatFormat
	{
		#region fields
		protected const int NumDecPlaces = 4;   //Number of decimal places in stats format
		protected const int SingleControl = 1;
		#endregion fields

		#region methods

		public DINStatFormat(	SampleResult result, int testTime)
			: base(result, testTime)
		{
		}

		protected override string GetStatsNoException()
		{
			return base.GetStatsNoException() + GetDINStats();
		}

		protected override string GetCorrectionFactor()
		{
			return String.Empty;
		}

		protected override string GetStatsRegressionException(RegressionException exception)
		{
			return base.GetStatsRegressionException(exception) + this.GetDINStats();
		}

		#endregion methods

		#region IStatFormat implementation

		public virtual string GetDINStats()
		{
			string stats;
			DINReduction reduction = m_reduction as DINReduction;
			// GetDINStats works only with DIN reduction and regression objects, and any other type
			// ends in a NullReferenceException.
			if (reduction == null) throw new System.NullReferenceException();

			DINRegression regression = m_regression as DINRegression;
			if (regression == null) throw new System.NullReferenceException();

			
			// ControlReps is used as the size of each control group, so with 3 reps the first
			// group covers controls 0 to 2 and the second covers controls 3 to 5.
			int numReplicates = m_result.Protocol.ControlReps;
			DataPointCollection controlPoints = reduction.ControlPoints;

            stats = OmniResources.LoadString("StatFormat.GLValue") + Colon;
			if (regression.IsTooToxic)
			{
				stats += OmniResources.LoadString("StatFormat.TooToxic") + "\r\n\r\n";
			}
			else
			{
				stats += regression.GL + "\r\n\r\n";
			}
			stats += this.GetGOutput(controlPoints, 0, numReplicates, 
				reduction.G1CorrectionFactor, "StatFormat.ControlG1") + "\r\n\r\n";
			// With one control group the text ends after the first block, keeping its trailing
			// blank line. The second block is added only when Controls exceeds one.
			if (m_result.Protocol.Controls <= SingleControl) return stats;
			stats += this.GetGOutput(controlPoints, numReplicates, numReplicates,
				reduction.G2CorrectionFactor, "StatFormat.ControlG2") + CRLF;

			return stats;
		}

		#endregion IStatFormat implementation

		protected virtual string GetControlStats(DataPointCollection controls, int startIndex, int endIndex)
		{
			string stats = string.Empty;

			// endIndex is exclusive. Each control yields a line of time-T reading / time-0 reading
			// = control quotient, given to four decimal places.
			for (int i = startIndex; i < endIndex; i++)
			{
				stats += FormatUtility.FormatLightReading(controls[i].TimeTReading) + "/"
					+ FormatUtility.FormatLightReading(controls[i].Time0Reading) + Equal
					+ FormatUtility.FormatDecimalPlaces(controls[i].ControlQuotent, NumDecPlaces) + CRLF;
			}
			return stats;
		}

		protected virtual string GetGOutput(DataPointCollection controls, int startIndex, int replicates, double gCorrectionFactor,
			string gResId)
		{
			// A heading of the G label, DinI, test time, "/" and I0, then one line per control of
			// the group starting at startIndex, then FK = factor to 4 decimal places.
			return OmniResources.LoadString(gResId) + OmniResources.LoadString("GridFormat.DinI")
				+ this.m_testTime + "/" + OmniResources.LoadString("GridFormat.I0") + ": \r\n"
				+ GetControlStats(controls, startIndex, startIndex + replicates)
				+ OmniResources.LoadString("StatFormat.FK") + Equal
                + FormatUtility.FormatDecimalPlaces(gCorrectionFactor, NumDecPlaces);
		}
	}
}
