using System;
using System.Drawing;
using System.Reflection;

namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	/// <summary>
	/// Summary description for GraphicsHelper.
	/// </summary>
	public class GraphicsHelper
	{
		public GraphicsHelper()
		{
		}

		public static Bitmap LoadBitmapResource(string strName)
		{
			// initially need to look here
			Assembly assem = Assembly.GetExecutingAssembly();

			// The calling assembly replaces the executing one, so resources are looked up in
			// whichever assembly called this method.
			assem = Assembly.GetCallingAssembly();

			string strFullName = "GARDETRA.MicrotoxOmni.PC.Resources." + strName;
			System.IO.Stream stream = null;
			Bitmap		retVal = null;
			// Looks first under the PC resources namespace, then under the Core one; if both fail,
			// null is returned.
			try
			{
				stream = assem.GetManifestResourceStream(strFullName);
				retVal = new Bitmap(stream);
			}
			catch (Exception)
			{
				try
				{
					strFullName = "GARDETRA.MicrotoxOmni.Core.Resources." + strName;
					stream = assem.GetManifestResourceStream(strFullName);
					retVal = new Bitmap(stream);
				}
				catch 
				{
					retVal = null;
				}
			}
			// A bitmap reads from its stream for as long as it lives, so the last stream opened is
			// closed here only when no bitmap was made from it.
			if(stream != null && retVal == null)
			{
				stream.Close();
			}
			return retVal;
		}

		public static void DisposeBitmap(Bitmap bmp)
		{
			if (bmp != null)
			{
				bmp.Dispose();		
			}
			// Clearing the parameter has no effect on the caller's variable; the caller must drop
			// its own reference.
			bmp = null;
		}	
	}
}
