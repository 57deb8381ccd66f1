/*
 * Error raised by well states. It carries a Code whose name becomes the message, for example
 * ReadingCollectionError, and an optional severity that is passed to the base exception.
 */
using GARDETRA.MicrotoxOmni.Core.Common;

namespace GARDETRA.MicrotoxOmni.Core.TestWell
{
	public class WellStateException : MicrotoxOmniException
	{
		public enum Code
		{
			UnhandledStateEvent,
			ReadingCollectionError,
			ReadSequenceError,
			IncubatorSlotError,
			IncubatorMapError,
			IncubatorBitmapError,
		}

		private Code m_code;

		public WellStateException(Code error) : base(error.ToString())
		{
			m_code = error;
		}
		public WellStateException(Code error, Severity severity) : base(error.ToString(), severity)
		{
			m_code = error;
		}

		public Code ErrorCode
		{
			get { return m_code; }
		}
	}
}
