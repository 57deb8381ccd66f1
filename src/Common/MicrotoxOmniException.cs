using System;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Common
{
	/// <summary>
	///	Base exception class extended to handle the complex requirements of the application.
	/// </summary>

	public class MicrotoxOmniException : System.ApplicationException
	{
		#region Member Enums

		/// <summary>
		/// Determines how MicrotoxOmni processes the exception.
		/// </summary>
		public enum Severity 
		{
			/// <summary>
			/// The numeric values order the levels from least to most severe.
			/// </summary>
			Hidden	= 0,		// Exception is ignored (used for UI control)
			Normal	= 1,		// Exception is handled normally
			Fatal	= 2,		// Exception is critial
		}

		#endregion

		#region Declarations

		// Local variables
		private string			m_errorEnum = "";

		private Severity		m_severity = Severity.Normal;

		#endregion

		#region Constructors

		/// <summary>
		///	Constructor to initialize application exception.
		/// </summary>
		/// <param name="errorEnum">Parameterless enum message that is the error message.</param>

		public MicrotoxOmniException(string errorEnum)
		{
			m_errorEnum	= errorEnum;
			m_severity	= Severity.Normal;
		}

		/// <summary>
		///	Constructor to initialize application exception.
		/// </summary>
		/// <param name="errorEnum">Parameterless enum message that is the error message.</param>
		/// <param name="severity">Severity indicator of exception.</param>

		public MicrotoxOmniException(string errorEnum, Severity severity)
		{
			m_errorEnum	= errorEnum;
			m_severity	= severity;
		}

		#endregion 

		#region Properties

		/// <summary>
		/// Get the MicrotoxOmni-specific error enum string.
		/// </summary>
		public string ErrorEnum
		{
			get { return m_errorEnum; }
		}

		/// <summary>
		/// Determines how MicrotoxOmni treats the exception.
		/// </summary>
		public Severity ErrorSeverity
		{
			get { return m_severity; }
		}

		/// <summary>
		/// Indicates the severity level of the exception.
		/// </summary>
		public bool IsFatal
		{
			get { return (m_severity == Severity.Fatal); }
		}

		/// <summary>
		/// Indicates the severity level of the exception.
		/// </summary>
		public bool IsHidden
		{
			get { return (m_severity == Severity.Hidden); }
		}

		/// <summary>
		/// Indicates the severity level of the exception.
		/// </summary>
		public bool IsNormal
		{
			get { return (m_severity == Severity.Normal); }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Builds the resource key and loads the error display string through the resources.
		/// </summary>
		public string GetErrorDisplayString()
		{
			// The resource key has the form "Error.<runtime type name>.<enum>", so renaming a
			// subclass or an enum member breaks the lookup.
			string key	= "Error." + GetType().Name + "." + ErrorEnum;

			return OmniResources.LoadString(key);
		}

		#endregion
	}
}
