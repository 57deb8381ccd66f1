/*
 * Lets an object load its settings from XML and write them back.
 */
namespace GARDETRA.MicrotoxOmni.Core.Resources
{
	public interface IMicrotoxOmniSettings
	{
		void LoadSettings(System.Xml.XmlNode settingNode);
		void SaveSettings(System.Xml.XmlTextWriter writer);
    }
}
