using GARDETRA.MicrotoxOmni.Core.Protocol;
using Xunit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	public class ProtocolTests
	{
		[Fact]
		public void BasicSeries()
		{
			BasicTestProtocol p = new BasicTestProtocol(1, "I");
			p.TestTime1 = 5; p.Controls = 1; p.ControlReps = 1; p.Samples = 1; p.Replicates = 1;
			p.Dilutions = 3; p.InitialConcentration = 90; p.DilutionFactor = 3; p.ZeroTimeReading = true;
			p.Validate();
			Assert.Equal(10.0, p.ConcentrationSeries[0], 6);
		}
	}
}
