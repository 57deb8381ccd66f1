using GARDETRA.MicrotoxOmni.Core.Common;


namespace GARDETRA.MicrotoxOmni.Core.Calculations
{
	/// <summary>
	/// Exceptions thrown by the reduction classes when the data cannot be reduced.
	/// </summary>

	public class ReductionException : Common.MicrotoxOmniException
	{
		#region Member Enums

		public enum Code
		{
			/// <summary>
			/// The names are used as resource key parts through ToString, so renaming a member
			/// needs a matching resource entry.
			/// </summary>
			ReadingCollectionError,		// Unable to create the initial datapoint collection
			InvalidCorrectionFactor		// Invalid Ti (time T) correction factor for reduction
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
		public ReductionException(Code error)
			: base(error.ToString())
		{
			m_code = error;
        }

		/// <summary>
		/// Constructor, initializes the error code and the severity.
		/// </summary>
		/// <param name="error">Error code.</param>
		/// <param name="severity">Severity of error.</param>
		public ReductionException(Code error, GARDETRA.MicrotoxOmni.Core.Common.MicrotoxOmniException.Severity severity)
			: base(error.ToString(), severity)
		{
			m_code = error;
		}
		#endregion
	
		#region Properties

		/// <summary>
		///	Get the specific ReductionException error code.
		/// </summary>
		public Code ErrorCode 
		{ 
			get { return m_code; } 
		}
		#endregion


	}
}
