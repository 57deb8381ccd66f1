using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.TestWell;
using GARDETRA.MicrotoxOmni.Core.UserMgmt;
using Xunit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void LoadSaveReload()
		{
			// Both files sit beside the executable: under dotnet test, the test host's folder.
			string userFile = Application.StartupPath + "\\MicrotoxOmniUserSettings.xml";
			byte[] kept = File.Exists(userFile) ? File.ReadAllBytes(userFile) : null;
			File.Delete(userFile);
			MicrotoxOmniSettings settings = MicrotoxOmniSettings.Instance();
			UserInterfaceSettings ui = settings.UserInterface;
			try
			{
				Assert.Equal("Admin", settings.Database.User);		// from the shipped PC settings file
				settings.LoadUserSettings();						// no user file: the defaults stay
				Assert.Equal(0, ui.TestProtocol_MRU_1);
				ui.AddTestProtocolMRU(7);
				settings.SaveSettings();
				ui.TestProtocol_MRU_1 = 0;
				settings.LoadUserSettings();
				Assert.Equal(7, ui.TestProtocol_MRU_1);
			}
			finally
			{
				ui.TestProtocol_MRU_1 = 0;
				if (kept == null) File.Delete(userFile); else File.WriteAllBytes(userFile, kept);
			}
		}
	}

	public class ResourceTests
	{
		[Fact]
		public void StringsAndErrorText()
		{
			Assert.Equal("Mean control I0: ", OmniResources.LoadString("StatFormat.MeanControlI0"));
			Assert.Equal("PC", OmniResources.LoadString("No.Such.Key", "PC"));
			Assert.Equal("Only a manager may do this.",
				new AccountException(AccountException.Code.UnauthorizedRequest).GetErrorDisplayString());
			// Every code of every exception class, and every recommendation, has its text.
			foreach (Type type in typeof(OmniResources).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(MicrotoxOmniException)))
				{
					foreach (object code in Enum.GetValues(type.GetNestedType("Code")))
					{
						MicrotoxOmniException e = (MicrotoxOmniException)Activator.CreateInstance(type, code);
						Assert.False(string.IsNullOrEmpty(e.GetErrorDisplayString()), type.Name + "." + code);
					}
				}
			}
			foreach (Regression.Recommendation r in Enum.GetValues(typeof(Regression.Recommendation)))
			{
				if (r != Regression.Recommendation.None)
				{
					Assert.False(string.IsNullOrEmpty(OmniResources.LoadString("StatFormat." + r)), r.ToString());
				}
			}
		}

		/// <summary>
		/// Shows the symbol the library's incubator picture loaded.
		/// </summary>
		private class SymbolProbe : IncubatorBitmap
		{
			public SymbolProbe() : base(new IncubatorBitmapLayout(new Size(150, 180), new Size(30, 30), 20))
			{
			}

			public Bitmap Symbol
			{
				get { return m_lightReadingBitmap; }
			}
		}

		[Fact]
		public void LightReadingBitmap()
		{
			// The helper looks in its caller's assembly, so the library's IncubatorBitmap finds it.
			using (SymbolProbe bitmap = new SymbolProbe())
			{
				Assert.Equal(new Size(11, 11), bitmap.Symbol.Size);
			}
		}
	}
}
