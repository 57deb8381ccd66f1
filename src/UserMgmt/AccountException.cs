/*
 * Account error carrying a Code. The code's enum name becomes the base exception message, and the
 * second constructor also passes a severity to the base.
 */
using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.UserMgmt
{
	public class AccountException : MicrotoxOmniException
	{
		public enum Code { DatabaseQueryFailure, DatabaseSaveFailure, DatabaseDeleteFailure,
						   UserAccountLookupFailure, ChangePasswordFailure,UnauthorizedRequest }

		#region Constructors
		public AccountException(AccountException.Code error)
			: base(error.ToString())
		{
			m_code = error;
		}

		public AccountException(AccountException.Code error, MicrotoxOmniException.Severity severity)
			: base(error.ToString(), severity)
		{
			m_code = error;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Lets callers branch on the failure kind without parsing the message.
		/// </summary>
		public AccountException.Code ErrorCode { get { return m_code; } }
        #endregion

        #region Class members
        private AccountException.Code m_code;
        #endregion
    }
}
