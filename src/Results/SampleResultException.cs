/*
 * Exception for sample-result failures that carries one of five error codes; both constructors use
 * the code's enum name as the message, and the second also passes a severity to the base
 * exception.
 */
using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public class SampleResultException : MicrotoxOmniException
	{
		public enum Code 
		{
			ProtocolInvalidFailure,
			DatabaseQueryFailure,
			DatabaseSaveFailure,
			DatabaseDeleteFailure,
			ManualDataEntryError
		}

		private Code m_code;

		public SampleResultException(Code error)	: base(error.ToString())
		{
			m_code = error;
		}

		public SampleResultException(Code error, Severity severity)	: base(error.ToString(), severity)
		{
			m_code = error;
		}

		public Code ErrorCode
		{
			get {return m_code;}
		}

	}
}
