using System;
using System.Linq;
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;
using Xunit;
using GraphTypes = GARDETRA.MicrotoxOmni.Core.Format.GraphFormat.GraphTypes;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// Jobs 18, 19, 20, 24 and 27: a result of each test type read as the well reading stores it,
	/// put through SampleResultFormatter, then its grid, statistics and charts read back; then the
	/// rules those rest on. The calculation settings are pinned to their defaults for each test
	/// and put back afterwards.
	/// </summary>
	public class CalculationTests : IDisposable
	{
		readonly UserCalculationSettings m_calc = MicrotoxOmniSettings.Instance().Calculations;
		readonly int m_ec;
		readonly bool m_autoCalc, m_tu, m_reverse, m_bestFit;

		public CalculationTests()
		{
			m_ec = m_calc.DefaultECValue;
			m_autoCalc = m_calc.AutoCalc;
			m_tu = m_calc.CalcToxicityUnits;
			m_reverse = m_calc.UseReverseRegression;
			m_bestFit = m_calc.PlotBestFitLine;
			m_calc.DefaultECValue = 50;
			m_calc.AutoCalc = false;
			m_calc.CalcToxicityUnits = false;
			m_calc.UseReverseRegression = false;
			m_calc.PlotBestFitLine = true;
		}

		public void Dispose()
		{
			m_calc.DefaultECValue = m_ec;
			m_calc.AutoCalc = m_autoCalc;
			m_calc.CalcToxicityUnits = m_tu;
			m_calc.UseReverseRegression = m_reverse;
			m_calc.PlotBestFitLine = m_bestFit;
		}

		#region Builders

		/// <summary>
		/// A validated one-time Basic protocol of four dilutions: 0.1, 1, 10 and 100 %.
		/// </summary>
		static BasicTestProtocol Basic(int controls)
		{
			BasicTestProtocol p = ProtocolTests.Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.TestTime2 = 0;
			p.Controls = controls;
			p.InitialConcentration = 100;
			p.DilutionFactor = 10;
			p.ConcentrationUnits = "%";
			p.Validate();
			return p;
		}

		/// <summary>
		/// A Basic result read at time zero and at 5 minutes, formatted.
		/// </summary>
		static SampleResultFormatter TimeZero(BasicTestProtocol p, double[] c0, double[] ct, double[] s0, double[] st)
		{
			SampleResult r = new SampleResult();
			r.Protocol = p;
			FormatTests.Read(r, 0, ReadingTypes.Control, c0);
			FormatTests.Read(r, 0, ReadingTypes.Sample, s0);
			FormatTests.Read(r, 5, ReadingTypes.Control, ct);
			FormatTests.Read(r, 5, ReadingTypes.Sample, st);
			return FormatTests.Format(r);
		}

		static string Cell(GridFormat grid, int row, int col)
		{
			return grid.GetDataTable().Rows[row][col].ToString();
		}

		static C1Chart Chart(GraphFormat graph, GraphTypes type)
		{
			C1Chart chart = new C1Chart();
			graph.RenderChart(chart, type);
			return chart;
		}

		static ChartDataSeries Series(C1Chart chart, int index)
		{
			return chart.ChartGroups.Group0.ChartData.SeriesList[index];
		}

		static void AssertValues(double[] expected, ChartDataArray actual)
		{
			Assert.Equal(expected.Length, actual.Count);
			for (int i = 0; i < expected.Length; i++)
			{
				Assert.Equal(expected[i], actual[i], 2);
			}
		}

		/// <summary>
		/// The job 18 readings: one control with no drift (factor 1) and samples read 170 at time
		/// zero, giving gammas 1/16, 0.2879, 1 and 4 at 0.1, 1, 10 and 100 %. But for the 1 % one
		/// they lie on the line log G = log 4 (log C - 1).
		/// </summary>
		static SampleResultFormatter BasicRun()
		{
			return TimeZero(Basic(1), new double[] { 100 }, new double[] { 100 },
				new double[] { 170, 170, 170, 170 }, new double[] { 160, 132, 85, 34 });
		}

		#endregion

		#region Jobs

		/// <summary>
		/// Job 18. In logs, x = -1, 0, 1, 2 and y = log G: least squares gives log C = 1.676 log G +
		/// 0.9787, EC50 = 9.522 %, r squared 0.9985. With t(2) = 4.303 over the four points the
		/// confidence factor is 1.388 (range 6.862 to 13.21), and the TU range takes t = 3.182:
		/// TU50 10.50, 8.243 to 13.38. Reverse regression solves log G = 0.5959 log C - 0.5837 for
		/// C: a limit line at 80 % (gamma 4) lies at 97.66 %, one at gamma 1/4 at 0.93 %, and the
		/// TU range comes from the concentrations' spread: 9.074 to 12.11.
		/// </summary>
		[Fact]
		public void BasicTestGivesEC50WithItsRangeGridAndCharts()
		{
			m_calc.CalcToxicityUnits = true;
			SampleResultFormatter f = BasicRun();

			string stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("9.522%", stats);
			Assert.Contains("6.862", stats);
			Assert.Contains("13.21", stats);
			Assert.Contains("1.388", stats);
			Assert.Contains("LOG C = 1.676 x LOG G +0.9787", stats);
			Assert.Contains("(TU50): 10.50 (8.243 to 13.38)", stats);
			Assert.Contains("0.9985", stats);

			GridFormat grid = f.GridFormats[0];
			Assert.Equal(5, grid.GetDataTable().Rows.Count);
			Assert.Equal("1.000#", Cell(grid, 0, 4));
			Assert.Equal("0.10", Cell(grid, 1, 1));
			Assert.Equal("170", Cell(grid, 1, 2));
			Assert.Equal("0.0625#", Cell(grid, 1, 4));
			Assert.Equal("5.88%", Cell(grid, 1, 5));
			Assert.Equal("4.000#", Cell(grid, 4, 4));
			Assert.Equal("80.00%", Cell(grid, 4, 5));
			Assert.Null(grid.GetReadingForRowCol(1, 4));

			GraphFormat graph = f.GraphFormats[0];
			Assert.Equal("9.52", graph.LimitLineConcentration);
			C1Chart gamma = Chart(graph, GraphTypes.Gamma);
			Assert.Equal(3, gamma.ChartGroups.Group0.ChartData.SeriesList.Count);
			AssertValues(new double[] { 0.1, 1, 10, 100 }, Series(gamma, 0).X);
			AssertValues(new double[] { 0.0625, 0.2879, 1, 4 }, Series(gamma, 0).Y);
			Assert.Equal(0.1, gamma.ChartArea.AxisX.Min, 6);
			Assert.Equal(100, gamma.ChartArea.AxisX.Max, 6);
			AssertValues(new double[] { 1, 1 }, Series(gamma, 1).Y);
			// Best fit, drawn from the axis minimum: 10^(-0.5959 - 0.5837).
			Assert.Equal(0.06613, Series(gamma, 2).Y[0], 4);
			Assert.Equal("4#", gamma.ChartLabels.LabelsCollection[3].Text);

			C1Chart effect = Chart(graph, GraphTypes.PercentEffect);
			AssertValues(new double[] { 5.88, 22.35, 50, 80 }, Series(effect, 0).Y);
			AssertValues(new double[] { 50, 50 }, Series(effect, 1).Y);
			Assert.Equal(100, effect.ChartArea.AxisX.Max, 6);

			m_calc.UseReverseRegression = true;
			f = BasicRun();
			Assert.Contains("(TU50): 10.48 (9.074 to 12.11)", f.StatFormats[0].GetStatistics());
			graph = f.GraphFormats[0];
			graph.LimitLinePercentEffect = "80";
			Assert.Equal("97.66", graph.LimitLineConcentration);
			graph.LimitLineGamma = "0.25";
			Assert.Equal("0.93", graph.LimitLineConcentration);
		}

		/// <summary>
		/// Job 19. Time-T reduction: the mean control light is the factor and gamma = factor/It - 1.
		/// At 5 minutes the controls average 120 and gamma = C/20 (EC50 20); at 15 minutes they
		/// average 90 and gamma = C/10 (EC50 10). Both times share the charts.
		/// </summary>
		[Fact]
		public void SolidPhaseTestReducesEachTimeAgainstItsMeanControl()
		{
			SolidPhaseTestProtocol p = ProtocolTests.Make<SolidPhaseTestProtocol>(ProtocolEnum.SolidPhase);
			p.ZeroTimeReading = false;
			p.Controls = 2;
			p.Validate();
			SampleResult r = new SampleResult();
			r.Protocol = p;
			FormatTests.Read(r, 5, ReadingTypes.Control, 110, 130);
			FormatTests.Read(r, 5, ReadingTypes.Sample, 80, 60, 40, 24);
			FormatTests.Read(r, 15, ReadingTypes.Control, 90, 90);
			FormatTests.Read(r, 15, ReadingTypes.Sample, 45, 30, 18, 10);
			SampleResultFormatter f = FormatTests.Format(r);

			string stats5 = f.StatFormats[0].GetStatistics();
			Assert.Contains("20.00", stats5);
			Assert.Contains("120.0", stats5);
			string stats15 = f.StatFormats[1].GetStatistics();
			Assert.Contains("10.00", stats15);
			Assert.Contains("90.00", stats15);

			GridFormat grid = f.GridFormats[0];
			Assert.Equal(6, grid.GetDataTable().Rows.Count);
			Assert.Equal("130", Cell(grid, 1, 2));
			Assert.Equal("", Cell(grid, 1, 3));
			Assert.Equal("0.5000#", Cell(grid, 2, 3));
			Assert.Equal("33.33%", Cell(grid, 2, 4));
			Assert.Equal("4.000#", Cell(f.GridFormats[1], 4, 3));
			Assert.Null(grid.GetReadingForRowCol(2, 3));

			C1Chart gamma = Chart(f.GraphFormats[1], GraphTypes.Gamma);
			Assert.Equal(4, gamma.ChartGroups.Group0.ChartData.SeriesList.Count);
			Assert.Equal("5", Series(gamma, 0).Label);
			AssertValues(new double[] { 0.5, 1, 2, 4 }, Series(gamma, 0).Y);
			Assert.Equal("15", Series(gamma, 1).Label);
			AssertValues(new double[] { 1, 2, 4, 8 }, Series(gamma, 1).Y);
			// Labels go on the series of the format's own test time.
			Assert.Equal(1, gamma.ChartLabels.LabelsCollection[0].AttachMethodData.SeriesIndex);
		}

		/// <summary>
		/// Job 20. Duplicates at 10, 20, 40 and 80 % whose gammas are C/20 times 1.25 and divided
		/// by 1.25 (controls average 100), so the reverse regression runs through gamma = C/20:
		/// EC50 20 %. With d = log 1.25 the residual variance is 8d²/6 = 0.0125, the standard error
		/// at log 20 is d x sqrt(0.2) and with t(6) = 2.447 the factor is 1.277: range 15.67 to
		/// 25.53; r = sqrt(10L²/(10L² + 8d²)) = 0.9610 with L = log 2.
		/// </summary>
		[Fact]
		public void HundredPercentTestFitsTheWETReverseRegression()
		{
			SampleResult r = Wet(new double[] { 1.25, 0.8, 1.25, 0.8, 1.25, 0.8, 1.25, 0.8 });
			SampleResultFormatter f = FormatTests.Format(r);

			string stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("20.00", stats);
			Assert.Contains("15.67", stats);
			Assert.Contains("25.53", stats);
			Assert.Contains("1.277", stats);
			Assert.Contains("LOG C = (LOG G - (-1.301))/1.000", stats);
			Assert.Contains("100.0", stats);
			Assert.Contains("0.9610", stats);
			Assert.Contains("0.0125", stats);

			GridFormat grid = f.GridFormats[0];
			Assert.Equal(12, grid.GetDataTable().Rows.Count);
			Assert.Equal("0.6250#", Cell(grid, 4, 3));
			Assert.Equal("55.56%", Cell(grid, 6, 4));
		}

		/// <summary>
		/// A 100% test: two controls, each read once per replicate (averaging 100), and replicates
		/// at 10, 20, 40 and 80 % whose gammas are C/20 times the given factors.
		/// </summary>
		static SampleResult Wet(double[] factors)
		{
			HundredTestProtocol p = ProtocolTests.Make<HundredTestProtocol>(ProtocolEnum.HundredPercent);
			p.TestTime2 = 0;
			p.ZeroTimeReading = false;
			p.Controls = 2;
			p.ControlReps = 2;
			p.Replicates = factors.Length / 4;
			p.Validate();
			SampleResult r = new SampleResult();
			r.Protocol = p;
			FormatTests.Read(r, 5, ReadingTypes.Control, new double[] { 98, 102, 99, 101, 100, 100 }.Take(2 * p.Replicates).ToArray());
			double[] light = new double[factors.Length];
			for (int i = 0; i < light.Length; i++)
			{
				light[i] = 100 / (1 + p.ConcentrationSeries[i] / 20 * factors[i]);
			}
			FormatTests.Read(r, 5, ReadingTypes.Sample, light);
			return r;
		}

		/// <summary>
		/// Job 24. DIN at 80 %: two control groups of duplicates, G1 = (0.90 + 0.92)/2 = 0.91 and
		/// G2 = (0.80 + 0.82)/2 = 0.81. Samples read 100 at time zero; the readings make gamma =
		/// C/40 with G2 for every dilution but the 80 % pair, which takes G1. EC50 is 40 %; the
		/// effect is under 20 % up to 8.33 % (G 12), so GL is 12.
		/// </summary>
		[Fact]
		public void DINTestGivesG1G2FactorsGLValueAndDINGrid()
		{
			SampleResultFormatter f = FormatTests.Format(Din());

			string stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("40.00", stats);
			Assert.Contains(": 12\r\n", stats);
			Assert.Contains("90/100 = 0.9000\r\n92/100 = 0.9200\r\n", stats);
			Assert.Contains(" = 0.9100", stats);
			Assert.Contains("80/100 = 0.8000\r\n82/100 = 0.8200\r\n", stats);
			Assert.Contains(" = 0.8100", stats);

			GridFormat grid = f.GridFormats[0];
			Assert.Equal(16, grid.GetDataTable().Rows.Count);
			Assert.Equal("6.25", Cell(grid, 0, 0));
			Assert.Equal("16", Cell(grid, 0, 1));
			Assert.Equal("100", Cell(grid, 0, 2));
			Assert.Equal("81.00", Cell(grid, 0, 3));
			Assert.Equal("13.51", Cell(grid, 0, 5));
			Assert.Equal("", Cell(grid, 0, 6));
			Assert.StartsWith("13.51", Cell(grid, 1, 6));
			Assert.EndsWith("0.00", Cell(grid, 1, 6));
			Assert.Equal("1", Cell(grid, 15, 1));
			Assert.Equal("66.67", Cell(grid, 15, 5));
			Assert.Null(grid.GetReadingForRowCol(0, 5));
		}

		/// <summary>
		/// The job 24 result, read at 30 minutes.
		/// </summary>
		static SampleResult Din()
		{
			DINTestProtocol p = ProtocolTests.Make<DINTestProtocol>(ProtocolEnum.DIN);
			p.TestTime1 = 30;
			p.TestTime2 = 0;
			p.Replicates = 2;
			p.ControlReps = 2;
			p.InitialConcentration = 80;
			p.Validate();
			SampleResult r = new SampleResult();
			r.Protocol = p;
			FormatTests.Read(r, 0, ReadingTypes.Control, 100, 100, 100, 100);
			FormatTests.Read(r, 30, ReadingTypes.Control, 90, 92, 80, 82);
			int count = p.ConcentrationSeries.Count;
			double[] time0 = new double[count];
			double[] light = new double[count];
			for (int i = 0; i < count; i++)
			{
				double factor = (i < count - 2) ? 0.81 : 0.91;
				time0[i] = 100;
				light[i] = factor * 100 / (1 + p.ConcentrationSeries[i] / 40);
			}
			FormatTests.Read(r, 0, ReadingTypes.Sample, time0);
			FormatTests.Read(r, 30, ReadingTypes.Sample, light);
			return r;
		}

		/// <summary>
		/// Job 27. Deleting the 1 % row of the job 18 result (gamma 0.2879, off the line) leaves
		/// the line log G = log 4 (log C - 1): EC50 10.00 %. Restoring it brings back 9.522 %.
		/// </summary>
		[Fact]
		public void DeletingAndRestoringAPointRecalculatesOnRefresh()
		{
			SampleResultFormatter f = BasicRun();
			GridFormat grid = f.GridFormats[0];
			Assert.False(grid.CanDeleteRow(0));
			Assert.True(grid.CanDeleteRow(2));

			grid.DeleteRow(2);
			f.Refresh();
			Assert.Contains("10.00%", f.StatFormats[0].GetStatistics());
			Assert.Equal("0.2879D", Cell(f.GridFormats[0], 2, 4));
			Assert.Equal("2D", Chart(f.GraphFormats[0], GraphTypes.Gamma).ChartLabels.LabelsCollection[1].Text);
			Assert.True(grid.CanRestoreRow(2));

			grid.RestoreRow(2);
			f.Refresh();
			Assert.Contains("9.522%", f.StatFormats[0].GetStatistics());
			Assert.Equal("0.2879#", Cell(f.GridFormats[0], 2, 4));
		}

		#endregion

		#region Rules

		/// <summary>
		/// Time-zero correction factor at 5 minutes (3 % spread): ratios 0.90, 0.91, 0.89, 0.60
		/// and 0.10. The 0.10 never counts (under 0.20); 0.60 is furthest from the mean 0.825 and
		/// is dropped, leaving 0.90. With every ratio under 0.20 there is no factor at all. A grid
		/// whose calculations are cleared reports no error.
		/// </summary>
		[Fact]
		public void CorrectionFactorRejectsControlsOutOfRange()
		{
			SampleResultFormatter f = TimeZero(Basic(5), new double[] { 100, 100, 100, 100, 100 },
				new double[] { 90, 91, 89, 60, 10 }, new double[] { 100, 100, 100, 100 },
				new double[] { 80, 60, 30, 10 });
			GridFormat grid = f.GridFormats[0];
			Assert.Contains("0.9000", f.StatFormats[0].GetStatistics());
			Assert.Equal("0.9000#", Cell(grid, 0, 4));
			Assert.Equal("0.6000*", Cell(grid, 3, 4));
			Assert.Equal("0.1000*", Cell(grid, 4, 4));
			Assert.Equal("0.1250#", Cell(grid, 5, 4));
			Assert.False(grid.CalculationErrors);
			grid.Refresh();
			Assert.False(grid.CalculationErrors);

			f = TimeZero(Basic(2), new double[] { 100, 100 }, new double[] { 10, 15 },
				new double[] { 100, 100, 100, 100 }, new double[] { 45, 45, 18, 9 });
			Assert.True(f.GridFormats[0].CalculationErrors);
			Assert.True(f.GraphFormats[0].CalculationErrors);
			Assert.Equal("0.1500*", Cell(f.GridFormats[0], 1, 4));
		}

		/// <summary>
		/// Too few valid gammas (0.05 to 100) for a standard fit. Two points (0.5 at 1 %, 2 at
		/// 10 %) give the exact line through them, EC50 10^0.5 = 3.162 %, still drawn; one point
		/// gives only the correction factor and its effect, 33.33 %. Gammas 0.1, 1, 1 and 10 fit
		/// with a confidence factor of 11.91, over 1.5: no EC50, only the highest effect.
		/// </summary>
		[Fact]
		public void TooFewValidPointsOrAPoorFitGiveTheirRegressionExceptionInTheStatistics()
		{
			SampleResultFormatter f = TimeZero(Basic(1), new double[] { 100 }, new double[] { 100 },
				new double[] { 120, 120, 120, 120 }, new double[] { 119, 80, 40, 1 });
			string stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("3.162%", stats);
			Assert.Contains("LOG C = 1.661 x LOG G +0.5000", stats);
			Assert.Equal("0.0084*", Cell(f.GridFormats[0], 1, 4));
			Assert.Equal("2.000#", Cell(f.GridFormats[0], 3, 4));
			Assert.True(f.GridFormats[0].CalculationErrors);
			Assert.False(f.GraphFormats[0].CalculationErrors);
			Assert.Equal(3, Chart(f.GraphFormats[0], GraphTypes.Gamma).ChartGroups.Group0.ChartData.SeriesList.Count);

			f = TimeZero(Basic(1), new double[] { 100 }, new double[] { 100 },
				new double[] { 120, 120, 120, 120 }, new double[] { 119, 80, 1, 1 });
			stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("33.33%", stats);
			Assert.Contains("1.000", stats);
			Assert.True(f.GraphFormats[0].CalculationErrors);

			f = TimeZero(Basic(1), new double[] { 100 }, new double[] { 100 },
				new double[] { 110, 110, 110, 110 }, new double[] { 100, 55, 55, 10 });
			stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("The confidence factor is out of range.", stats);
			Assert.Contains("90.91%", stats);
			Assert.True(f.GridFormats[0].CalculationErrors);
		}

		/// <summary>
		/// AutoCalc over eight dilutions of 100 % by 2 whose gammas bend upward (time zero 100, the
		/// first well deleted): the nearest valid gamma to the EC gamma centres the windows it
		/// tries. EC50 takes wells 4 to 7 (the deleted first well, gamma 1, is not the nearest):
		/// 10.99 %. The same regression reused for EC50 after EC80 (wells 4 to 8) keeps no mark
		/// on the eighth well.
		/// </summary>
		[Fact]
		public void AutoCalcFitsTheBestWindowAroundTheNearestValidPoint()
		{
			m_calc.AutoCalc = true;
			BasicTestProtocol p = ProtocolTests.Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.TestTime2 = 0;
			p.Dilutions = 8;
			p.InitialConcentration = 100;
			p.DilutionFactor = 2;
			p.Validate();
			SampleResult r = new SampleResult();
			r.Protocol = p;
			FormatTests.Read(r, 0, ReadingTypes.Control, 100);
			FormatTests.Read(r, 0, ReadingTypes.Sample, 100, 100, 100, 100, 100, 100, 100, 100);
			FormatTests.Read(r, 5, ReadingTypes.Control, 100);
			FormatTests.Read(r, 5, ReadingTypes.Sample, 50, 93, 84, 64, 47, 30, 17, 9);
			r.Time1Samples[0].Ignore = true;
			Assert.Contains("EC50 concentration: 10.99", FormatTests.Format(r).StatFormats[0].GetStatistics());

			TimeZeroReduction reduction = new TimeZeroReduction(Reduction.TimePeriod.Time1, r);
			Regression regression = new Regression(reduction);
			reduction.Calculate();
			regression.Calculate(80);
			Assert.True(reduction.SamplePoints[7].UsedInCalculation);
			regression.Calculate(50);
			Assert.Equal(10.99, regression.EcConcentration, 2);
			Assert.False(reduction.SamplePoints[7].UsedInCalculation);
		}

		/// <summary>
		/// Every sample brighter than at time zero (gammas -0.2, -0.2, -0.375, -0.2): hormesis, no
		/// valid point, the lowest effect (-60 %) shown, and no gamma to plot.
		/// </summary>
		[Fact]
		public void HormesisShowsTheLowestEffectAndPlotsNoGamma()
		{
			SampleResultFormatter f = TimeZero(Basic(1), new double[] { 100 }, new double[] { 100 },
				new double[] { 100, 100, 100, 100 }, new double[] { 125, 125, 160, 125 });
			Assert.Contains("-60.00%", f.StatFormats[0].GetStatistics());
			Assert.Equal("-25.00%", Cell(f.GridFormats[0], 1, 5));
			C1Chart gamma = Chart(f.GraphFormats[0], GraphTypes.Gamma);
			Assert.Equal(2, gamma.ChartGroups.Group0.ChartData.SeriesList.Count);
			Assert.Equal(SeriesDisplayEnum.Hide, Series(gamma, 0).Display);
			Assert.Equal(-100, Chart(f.GraphFormats[0], GraphTypes.PercentEffect).ChartArea.AxisY.Min, 6);
		}

		/// <summary>
		/// WET filtering of a concentration set: with triplicates the third point at 10 % (effect
		/// 60 % against 35 % and 31 %, above 1.3 times their mean with it) is a rogue and leaves
		/// the fit, which still runs through gamma = C/20. Fewer than two valid points left in a set fails the coverage check, and
		/// a top set whose mean gamma is under 1 fails the high-concentration check.
		/// </summary>
		[Fact]
		public void WETDropsRoguesAndChecksCoverage()
		{
			SampleResultFormatter f = FormatTests.Format(Wet(new double[] { 1.1, 1 / 1.1, 3, 1.25, 0.8, 1, 1.25, 0.8, 1, 1.25, 0.8, 1 }));
			Assert.Contains("20.00", f.StatFormats[0].GetStatistics());
			Assert.Equal("1.500*", Cell(f.GridFormats[0], 8, 3));
			Assert.False(f.GridFormats[0].CalculationErrors);

			f = FormatTests.Format(Wet(new double[] { 1.25, 0.8, 1.25, 0.8, 1.25, 0.8, 1.25, 0.001 }));
			Assert.True(f.GridFormats[0].CalculationErrors);
			Assert.False(f.GraphFormats[0].CalculationErrors);
			Assert.Equal("0.0040*", Cell(f.GridFormats[0], 11, 3));
		}

		/// <summary>
		/// Deleting the 8.33 % duplicates of the DIN result removes the whole group from GL, which
		/// falls to the 6.25 % group (G 16).
		/// </summary>
		[Fact]
		public void DINDeleteRemovesTheReplicateGroupFromGL()
		{
			SampleResultFormatter f = FormatTests.Format(Din());
			GridFormat grid = f.GridFormats[0];
			Assert.False(grid.CanDeleteRow(3));
			grid.DeleteRow(2);
			f.Refresh();
			Assert.Contains(": 16\r\n", f.StatFormats[0].GetStatistics());
			Assert.True(grid.CanRestoreRow(2));
		}

		#endregion
	}
}
