/*
 * Error raised by the trend repository, with one Code for each database operation that can fail.
 * The code's name becomes the message, and an optional severity is passed to the base exception.
 */
using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.Trending
{
	public class TrendException : MicrotoxOmniException
	{
		public enum Code
		{
			DatabaseQueryFailure,

			AddTrendSiteFailure,

			DeleteTrendSiteFailure,
		}

		private Code m_code;

		public TrendException(Code error) : base(error.ToString())
		{
			m_code = error;
		}
		public TrendException(Code error, Severity severity) : base(error.ToString(), severity)
		{
			m_code = error;
		}

		public Code ErrorCode
		{
			get { return m_code; }
		}
	}
}
