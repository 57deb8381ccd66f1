/*
 * Database error carrying one of three codes. The code's name becomes the base exception message,
 * and ErrorCode returns the code so callers can branch on it.
 */
namespace GARDETRA.MicrotoxOmni.Core.Database
{
	//------------------------------------------------------------------------
	//
	//					class OmniDatabaseException
	//
	//------------------------------------------------------------------------
	public class OmniDatabaseException : GARDETRA.MicrotoxOmni.Core.Common.MicrotoxOmniException
	{
		public	enum Code
		{
			OpenConnectionFailure,
			StoredProcedureInvalid,
			RunStoredProcedureFailure,
		};
		
		private	Code	m_code;
		
		public OmniDatabaseException(Code error)
			: base(error.ToString())
		{
			m_code	= error;
		}

		/// <summary>
		/// Same as the constructor above, but also passes a severity through to the base exception.
		/// </summary>
		public OmniDatabaseException(Code error, Common.MicrotoxOmniException.Severity severity)
			: base(error.ToString(), severity)
		{
			m_code	= error;
		}
	
		public Code ErrorCode
		{
			get{ return m_code; }
		}
	}
}
