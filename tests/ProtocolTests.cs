using System;
using System.Globalization;
using System.Threading;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using Xunit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// Jobs 10 and 11: validating each protocol type with the series it builds, the rule each bad
	/// protocol breaks, and copying or converting a protocol.
	/// </summary>
	public class ProtocolTests
	{
		/// <summary>
		/// A protocol of the given type as a caller fills it in: one sample, one control, 5 and
		/// 15 minutes, 4 dilutions of 80 by a factor of 2.
		/// </summary>
		internal static T Make<T>(ProtocolEnum type) where T : TestProtocol, new()
		{
			T p = new T();
			p.ProtocolType = type;
			p.TestTime1 = 5;
			p.TestTime2 = 15;
			p.Controls = 1;
			p.ControlReps = 1;
			p.Samples = 1;
			p.Replicates = 1;
			p.Dilutions = 4;
			p.InitialConcentration = 80;
			p.DilutionFactor = 2;
			p.ZeroTimeReading = true;
			return p;
		}

		internal static MutatoxTestProtocol MakeMutatox()
		{
			MutatoxTestProtocol p = Make<MutatoxTestProtocol>(ProtocolEnum.Mutatox);
			p.TestTime1 = 16 * 60;
			p.TestTime2 = 0;
			p.ControlReps = 2;
			p.Replicates = 2;
			p.Dilutions = 5;
			p.SolventControls = 1;
			p.SolventControlReplicates = 1;
			p.SolventControlDilutions = 5;
			p.SolventControlInitialConcentration = 10;
			p.SolventControlDilutionFactor = 2;
			p.ReferenceToxicants = 1;
			p.ReferenceToxicantReplicates = 2;
			p.ReferenceToxicantDilutions = 2;
			p.ReferenceToxicantInitialConcentration = 4;
			p.ReferenceToxicantDilutionFactor = 4;
			return p;
		}

		static void AssertSeries(double[] expected, Calculations.ConcentrationSeries series)
		{
			Assert.Equal(expected.Length, series.Count);
			for (int i = 0; i < expected.Length; i++)
			{
				Assert.Equal(expected[i], series[i], 2);
			}
		}

		[Fact]
		public void ValidateBuildsEachTypesSeries()
		{
			BasicTestProtocol basic = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			basic.Replicates = 2;
			basic.Validate();
			AssertSeries(new double[] { 10, 10, 20, 20, 40, 40, 80, 80 }, basic.ConcentrationSeries);

			SolidPhaseTestProtocol solid = Make<SolidPhaseTestProtocol>(ProtocolEnum.SolidPhase);
			solid.Samples = 2;
			solid.Replicates = 3;
			solid.Validate();
			Assert.Equal(12, solid.ConcentrationSeries.Count);

			// 80% gives 2 controls and the 8 DIN steps down from 80.
			DINTestProtocol din = Make<DINTestProtocol>(ProtocolEnum.DIN);
			din.InitialConcentration = 80;
			din.Validate();
			Assert.Equal(2, din.Controls);
			AssertSeries(new double[] { 6.25, 8.33, 12.5, 16.67, 25, 33.33, 50, 80 }, din.ConcentrationSeries);
			din.InitialConcentration = 50;
			Assert.Equal(1, din.Controls);
			Assert.Equal(9, din.Dilutions);
			// Under a comma decimal separator 33.33 is still found in the DIN table.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				din.InitialConcentration = 33.33;
				din.Validate();
				Assert.Equal(33.33, din.ConcentrationSeries[din.ConcentrationSeries.Count - 1], 2);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}

			ComparisonTestProtocol comparison = Make<ComparisonTestProtocol>(ProtocolEnum.Comparison);
			comparison.Replicates = 5;
			comparison.ControlReps = 5;
			comparison.ComparisonAssay = true;
			comparison.Validate();
			ConfirmationTestProtocol confirmation = Make<ConfirmationTestProtocol>(ProtocolEnum.Confirmation);
			confirmation.Replicates = 5;
			confirmation.ControlReps = 5;
			confirmation.ConfirmationAssay = true;
			confirmation.Validate();

			// Screening runs at one concentration, so no series is built.
			ScreeningTestProtocol screening = Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			screening.Samples = 14;
			screening.Replicates = 1;
			screening.Validate();
			Assert.Null(screening.ConcentrationSeries);

			WMPTestProtocol wmp = Make<WMPTestProtocol>(ProtocolEnum.WMP);
			wmp.Controls = 0;
			wmp.Samples = 4;
			wmp.RetestConfirm = true;
			wmp.Validate();
			Assert.Equal(3, wmp.Replicates);

			MutatoxTestProtocol mutatox = MakeMutatox();
			mutatox.Validate();
			Assert.True(mutatox.TestTimeIsHours);
			AssertSeries(new double[] { 5, 5, 10, 10, 20, 20, 40, 40, 80, 80 }, mutatox.ConcentrationSeries);
			AssertSeries(new double[] { 0.625, 1.25, 2.5, 5, 10 }, mutatox.SolventControlSeries);
			AssertSeries(new double[] { 1, 1, 4, 4 }, mutatox.ReferenceToxicantSeries);
		}

		static void AssertRule(TestProtocolException.Code code, TestProtocol protocol)
		{
			TestProtocolException e = Assert.Throws<TestProtocolException>(() => protocol.Validate());
			Assert.Equal(code, e.ErrorCode);
		}

		[Fact]
		public void EachBadProtocolThrowsItsCode()
		{
			BasicTestProtocol p = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.TestTime2 = 5;
			AssertRule(TestProtocolException.Code.TestTimesInvalid, p);
			p = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.TestTime2 = 0;
			p.TestTime3 = 30;
			AssertRule(TestProtocolException.Code.TestTimesInvalid, p);

			ScreeningTestProtocol s = Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			s.Controls = 2;
			AssertRule(TestProtocolException.Code.MaxControlsExceeded, s);
			// 3 replicates plus the time-zero row leave one sample per column: 6 do not fit.
			s = Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			s.Replicates = 3;
			s.Samples = 5;
			AssertRule(TestProtocolException.Code.MaxSampleRepLengthExceeded, s);

			p = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.DilutionFactor = 0;
			AssertRule(TestProtocolException.Code.DilutionFactorInvalid, p);
			// Two samples of two rows of wells each, plus their time-zero rows, overflow 6 rows.
			p = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.Samples = 2;
			p.Dilutions = 9;
			AssertRule(TestProtocolException.Code.MaxSampleRepLengthExceeded, p);
			// Basic always has its time-zero rows, with or without the flag: 3 samples in
			// duplicate need 9 rows.
			p = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.ZeroTimeReading = false;
			p.Samples = 3;
			p.Replicates = 2;
			AssertRule(TestProtocolException.Code.MaxSampleRepLengthExceeded, p);

			DINTestProtocol din = Make<DINTestProtocol>(ProtocolEnum.DIN);
			din.InitialConcentration = 70;
			AssertRule(TestProtocolException.Code.InvalidInitialConcentration, din);

			// The comparison signature needs its own assay switch, not the confirmation one.
			ComparisonTestProtocol c = Make<ComparisonTestProtocol>(ProtocolEnum.Comparison);
			c.Replicates = 5;
			c.ControlReps = 5;
			c.ConfirmationAssay = true;
			AssertRule(TestProtocolException.Code.InvalidProtocolComparison, c);

			WMPTestProtocol wmp = Make<WMPTestProtocol>(ProtocolEnum.WMP);
			wmp.Controls = 0;
			wmp.Samples = 5;
			wmp.Replicates = 3;
			AssertRule(TestProtocolException.Code.MaxSampleRepLengthExceeded, wmp);

			MutatoxTestProtocol m = MakeMutatox();
			m.Samples = 0;
			m.ReferenceToxicants = 0;
			AssertRule(TestProtocolException.Code.MinSampleRefTox, m);
			m = MakeMutatox();
			m.SolventControlDilutionFactor = 0;
			AssertRule(TestProtocolException.Code.DilutionFactorInvalid, m);
			m = MakeMutatox();
			m.Samples = 2;
			AssertRule(TestProtocolException.Code.MaxSampleRepLengthExceeded, m);
			m = MakeMutatox();
			m.SolventControlDilutions = 4;
			AssertRule(TestProtocolException.Code.MaxSampleRepLengthExceeded, m);
		}

		[Fact]
		public void CopyAndConvertKeepValuesAndTakeTheNewType()
		{
			BasicTestProtocol basic = Make<BasicTestProtocol>(ProtocolEnum.Basic);
			basic.ProtocolID = 7;
			basic.TestName = "Phenol";
			basic.Validate();

			TestProtocol solid = ProtocolDefinitionRepository.Instance().CreateProtocolObject(basic, ProtocolEnum.SolidPhase);
			Assert.IsType<SolidPhaseTestProtocol>(solid);
			Assert.Equal(ProtocolEnum.SolidPhase, solid.ProtocolType);
			Assert.Equal(7, solid.ProtocolID);
			Assert.Equal("Phenol", solid.TestName);
			Assert.True(solid.CompareParameters(basic) == false);
			Assert.Null(ProtocolDefinitionRepository.Instance().CreateProtocolObject(null, ProtocolEnum.Basic));

			TestProtocol copy = (TestProtocol)basic.Clone();
			Assert.IsType<BasicTestProtocol>(copy);
			Assert.True(copy.CompareParameters(basic));
			Assert.Equal(80, copy.ConcentrationSeries[3]);

			// Types without a Clone of their own keep their type and fields.
			MutatoxTestProtocol mutatox = MakeMutatox();
			MutatoxTestProtocol mutatoxCopy = Assert.IsType<MutatoxTestProtocol>(mutatox.Clone());
			Assert.Equal(4, mutatoxCopy.ReferenceToxicantDilutionFactor);

			// A copy into a new object of the same type keeps that type's own fields.
			mutatoxCopy = (MutatoxTestProtocol)ProtocolDefinitionRepository.Instance().CreateProtocolObject(mutatox, ProtocolEnum.Mutatox);
			Assert.Equal(5, mutatoxCopy.SolventControlDilutions);
			Assert.Equal(4, mutatoxCopy.ReferenceToxicantDilutionFactor);
			KineticTestProtocol kinetic = Make<KineticTestProtocol>(ProtocolEnum.Kinetic);
			kinetic.ReadsPerMinute = 6;
			kinetic.MinutesPerTest = 10;
			KineticTestProtocol kineticCopy = (KineticTestProtocol)ProtocolDefinitionRepository.Instance().CreateProtocolObject(kinetic, ProtocolEnum.Kinetic);
			Assert.Equal(6, kineticCopy.ReadsPerMinute);
			Assert.Equal(10, kineticCopy.MinutesPerTest);

			// A WMP copy needs a WMP source for its own members.
			Assert.Throws<InvalidCastException>(() =>
				ProtocolDefinitionRepository.Instance().CreateProtocolObject(basic, ProtocolEnum.WMP));
		}
	}
}
