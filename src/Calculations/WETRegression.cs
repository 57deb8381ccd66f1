/*
 * Adds WET-specific checks to the base regression. After base.Calculate, it walks the reduction's
 * SamplePoints in runs of equal concentration, which assumes points are ordered so that equal
 * concentrations sit next to each other. Every run must keep at least two valid points. The
 * highest-concentration run with two valid points must also have a mean Gamma above EcGamma.
 * Either failure throws a RegressionException with its own code.
 */
using System;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Summary description for WETRegression.
	/// </summary>
	public class WETRegression : Regression
	{
		/// <summary>
		/// WET Min points for a valid calculation
		/// </summary>
		protected const int WETSamplePointMin = 10;
	
		public WETRegression(Reduction reduction) : base(reduction) { }

		/// <summary>
		/// Perform a regression on the reduction object.
		/// </summary>
		public override void Calculate(double ec)
		{
			base.Calculate(ec);
			// Coverage is checked first, so when both checks would fail the caller sees
			// InvalidWETConcentrationCoverage.
			if(!ValidateConcentrationCoverage())
			{
				throw new RegressionException(RegressionException.Code.InvalidWETConcentrationCoverage);
			}
			if(!ValidateHighConcentration())
			{
				throw new RegressionException(RegressionException.Code.InvalidWETHighConcentration);
			}

		}

		protected override bool ValidConfidenceFactor
		{
			get
			{
				// The limit is strict: a factor exactly equal to MaxConfFactor is rejected.
				return (m_confFactor < MaxConfFactor);
			}
		}

		protected bool ValidateConcentrationCoverage()
		{
			const int	MinPoints = 2;
			DataPointCollection	concentrations = new DataPointCollection();
            DataPointCollection samples = m_reduction.SamplePoints;
			int loopIndex = 0;
			double concValue = 0.0;
			
			loopIndex = 0;

			// An empty sample list has no runs and passes.
			while(loopIndex < samples.Count)
			{
				concValue = samples[loopIndex].Concentration;
				concentrations.Clear();
				while((loopIndex < samples.Count) && (concValue == samples[loopIndex].Concentration))
				{
					DataPoint point = samples[loopIndex++];
					if(!point.Invalid)
					{
						concentrations.Add(point);
					}
				}
				if(concentrations.Count < MinPoints)
				{
					return false;
				}
			}

			return true;
		}

		protected virtual bool ValidateHighConcentration()
		{
			DataPointCollection concentrations = new DataPointCollection();
            DataPointCollection samples;
			int pointIndex = 0;
			double gammaSum = 0.0;
			double gammaMean = 0.0;
			double concValue = 0.0;

			samples = m_reduction.SamplePoints;
			pointIndex =  samples.Count - 1;

			while(pointIndex > 0)
			{
				concValue = samples[pointIndex].Concentration;
				concentrations.Clear();
				while((pointIndex >= 0) && (concValue == samples[pointIndex].Concentration))
				{
					DataPoint point = samples[pointIndex--];
					if(!point.Invalid)
					{
						concentrations.Add(point);
					}
				}
				// Runs with fewer than two valid points are skipped, and the search moves to the
				// next lower concentration. Example: gammas 1.2 and 1.6 give a mean of 1.4, which
				// passes only if EcGamma is below 1.4.
				if(concentrations.Count >= 2)
				{
					gammaSum = 0.0;
					foreach(DataPoint point in concentrations)
					{
						gammaSum += point.Gamma;
					}
					gammaMean = gammaSum / concentrations.Count;
					break;
				}
			}

			// If no run qualified, gammaMean stays 0 and the result is 0 > EcGamma.
			return (gammaMean > EcGamma);
		}

		public override bool IsReverseRegression
		{
			get
			{
				return true;
			}
		}
    }
}
