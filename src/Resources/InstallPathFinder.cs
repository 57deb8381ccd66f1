using System.IO;
using Microsoft.Win32;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Summary description for InstallPathFinder.
	/// </summary>
	public class InstallPathFinder
	{
		private InstallPathFinder()
		{
		}

		public static string GetInstallPath()
		{
			string retVal = "";
			RegistryKey rk = Registry.LocalMachine;
			// Opened read-only. Without the key an empty string is returned and no error is
			// raised.
			rk = rk.OpenSubKey(@"SOFTWARE\GARDETRA\MicrotoxOmni", false);
			if (rk != null)
			{
				// A key without an InstallPath value fails on ToString and is reported as
				// FileNotFoundException.
				try 
				{
					// get the "value" from this key, which is the install path
					retVal = rk.GetValue("InstallPath").ToString();
					rk.Close();
				}
				catch
				{
					rk.Close();
					throw new FileNotFoundException("You need to have a Release version installed for proper operation of the DatabaseSettings.cs file");
				}
			}
			return retVal;
		}
	}
}
