/*
 * Opens the compiled help file for a protocol through the shell and keeps the started process, so
 * a later Start or Stop can close that window first.
 */
using System;
using System.IO;
using System.Diagnostics;

using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.TestTutor
{
	public class TestTutorManager
	{
		protected const String ContentDirectory = "\\TestTutorContent";
		protected const String PercentString = "Percent";
		protected const String PercentSymbol = "%";
		protected const String FileExtension = ".chm";

		/// <summary>
		/// Single shared instance; the protected constructor keeps others from being created
		/// outside derived classes.
		/// </summary>
		public static readonly TestTutorManager Instance = new TestTutorManager();

		protected Process m_process = null;
		protected Boolean m_killPrevious = true;

		protected TestTutorManager()
		{
		}

		public void Start(String protocolName)
		{
			// KillPrevious defaults to true, so the earlier help window is closed before a new one
			// opens.
			if (KillPrevious)
				Stop();

			ProcessStartInfo psiStartInfo;
			psiStartInfo = new ProcessStartInfo();
			// BuildPath also changes the process-wide current directory.
			psiStartInfo.WorkingDirectory = BuildPath();
			psiStartInfo.FileName = BuildFilename( protocolName );
			psiStartInfo.WindowStyle = ProcessWindowStyle.Normal;
			psiStartInfo.UseShellExecute = true;

			m_process = Process.Start( psiStartInfo );
		}

		public void Stop()
		{
			if (m_process == null)
				return;

			// An exited process only needs its handle released.
			if (m_process.HasExited)
			{
				m_process.Close();
				m_process = null;
				return;
			}

			// This asks the window to close; it does not force the process to end.
			m_process.CloseMainWindow();
			m_process.Close();
			m_process = null;
		}

		public Boolean KillPrevious
		{
			get { return m_killPrevious; }
			set { m_killPrevious = value; }
		}

		protected String BuildPath()
		{
			// first get installation path
			String path = InstallPathFinder.GetInstallPath();

			// set working directory to installation path (if found)
			if (path.Length > 0)
				Directory.SetCurrentDirectory( path );

			// return CWD + test content directory
			return Directory.GetCurrentDirectory() + ContentDirectory;
		}

		protected String BuildFilename( String protocolName )
		{
			// For example, "Test 10%" becomes "Test 10Percent.chm".
			return protocolName.Replace( PercentSymbol, PercentString ) + FileExtension;
		}
	}
} // namespace
