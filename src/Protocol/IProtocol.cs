/*
 * Enumerations shared by protocol code: colour correction modes, template kinds and protocol
 * types, each starting with a zero-valued None or Undefined member.
 */
using System;

namespace GARDETRA.MicrotoxOmni.Core.Protocol
{
    public enum ColorCorrectionMode { None = 0, Manual, BlueLED };

    public enum TemplateType { None = 0, Master, Custom, TrendSite, QATest, Specialty };

    public enum ProtocolEnum
	{
		Undefined = 0, 
		Basic = 1, 
		SolidPhase = 2, 
		DIN = 3, 
		Mutatox = 4, 
		Screening = 5, 
		Comparison = 6, 
		Confirmation = 7, 
		HundredPercent = 8, 
		ATP = 9, 
		Kinetic = 10, 
        WMP = 11
    }
}
