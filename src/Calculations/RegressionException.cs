using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	///	Exceptions thrown by Regression class and derived classes are mapped and stored here.
	/// </summary>
	
	public class RegressionException : Common.MicrotoxOmniException
	{
		#region Member Enums

		/// <summary>
		/// Member names are passed through ToString into resource keys, so renaming one changes the
		/// displayed error.
		/// </summary>
		public enum Code
		{	
			// Number of datapoints
			NumDataPoints0,
			NumDataPoints1,
			NumDataPoints2,
			NumDataPoints2WithReplicate,
			NumDataPoints2WithSameGamma,
	
			ZeroVariance,
			InvalidConfidenceFactor,
            
			// WET Specific
			InvalidWETConcentrationCoverage,
			InvalidWETHighConcentration
		}

		#endregion

		#region Declarations

		private Code m_code;
	
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor, initializes the error code.
		/// </summary>
		/// <param name="error">Error code.</param>
		public RegressionException(Code error)
			: base(error.ToString())
		{
			m_code = error;
		}

		/// <summary>
		/// Constructor, initializes the error code and the severity.
		/// </summary>
		/// <param name="error">Error code.</param>
		/// <param name="severity">Severity of error.</param>
		public RegressionException(Code error, GARDETRA.MicrotoxOmni.Core.Common.MicrotoxOmniException.Severity severity)
			: base(error.ToString(), severity)
		{
			m_code = error;
		}
	
		#endregion
	
		#region Properties

		/// <summary>
		///	Get the specific RegresssionException error code.
		/// </summary>
		public Code ErrorCode 
		{ 
			get { return m_code; } 
		}

		#endregion
	}
}
