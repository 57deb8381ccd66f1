using System;
using System.Data;
using System.Linq;
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;
using Xunit;
using Types = GARDETRA.MicrotoxOmni.Core.Results.ReadingTypes;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// Jobs 21-23, 25, 26 and 28: each test type's readings through SampleResultFormatter (or the
	/// raw formats) to its grid, statistics and chart, then the rules those rest on.
	/// </summary>
	public class FormatTests
	{
		#region Builders

		/// <summary>
		/// A new result of the protocol, as the well reading leaves it before it is stored.
		/// </summary>
		static SampleResult Result(TestProtocol protocol, params string[] names)
		{
			protocol.Validate();
			SampleResult result = new SampleResult();
			result.Protocol = protocol;
			result.CustomSampleNames = names;
			return result;
		}

		/// <summary>
		/// Stores readings of one type and time as the well reading does: in read order, DataIndex
		/// from 1.
		/// </summary>
		internal static void Read(SampleResult result, int time, Types type, params double[] lights)
		{
			for (int i = 0; i < lights.Length; i++)
			{
				result.AddReading(new Reading(time, type, i + 1, lights[i], 0, 0));
			}
		}

		internal static SampleResultFormatter Format(SampleResult result)
		{
			SampleResultFormatter formatter = new SampleResultFormatter(result);
			formatter.CreateFormatObjects();
			return formatter;
		}

		/// <summary>
		/// One column of a grid, its cells joined by '|'.
		/// </summary>
		static string Column(DataTable table, int col, int fromRow = 0)
		{
			return string.Join("|", table.Rows.Cast<DataRow>().Skip(fromRow).Select(r => r[col].ToString()));
		}

		static ChartDataSeriesCollection Chart(GraphFormat graph)
		{
			C1Chart chart = new C1Chart();
			graph.RenderChart(chart, GraphFormat.GraphTypes.PercentEffect);
			return chart.ChartGroups.Group0.ChartData.SeriesList;
		}

		/// <summary>
		/// The values of a series coordinate, rounded to 2 places and joined by '|'.
		/// </summary>
		static string Values(ChartDataArray values)
		{
			return string.Join("|", values.Select(v => Math.Round(v, 2)));
		}

		/// <summary>
		/// Asserts each value ends a line of the statistics text (the labels come from the string
		/// table).
		/// </summary>
		static void EndsLines(string stats, params string[] values)
		{
			foreach (string value in values)
			{
				Assert.Contains(value + "\r\n", stats);
			}
		}

		#endregion

		/// <summary>
		/// The comparison layout as IncubatorMap lays it: 5 control and 5 sample wells (the
		/// samples 5% darker) read at time 0, then at 5 and, when given, 15 minutes: each time's
		/// 5 controls followed by its 5 samples.
		/// </summary>
		static SampleResult Comparison<T>(ProtocolEnum type, double[] at5, double[] at15 = null)
			where T : ComparisonTestProtocol, new()
		{
			T p = ProtocolTests.Make<T>(type);
			p.TestTime2 = at15 == null ? 0 : 15;
			p.Replicates = 5;
			p.ControlReps = 5;
			p.ComparisonAssay = type == ProtocolEnum.Comparison;
			p.ConfirmationAssay = type == ProtocolEnum.Confirmation;
			SampleResult r = Result(p, "Effluent");
			Read(r, 0, Types.Control, 100, 100, 100, 100, 100);
			Read(r, 0, Types.Sample, 95, 95, 95, 95, 95);
			foreach (double[] lights in new[] { at5, at15 }.Where(l => l != null))
			{
				int time = lights == at5 ? 5 : 15;
				Read(r, time, Types.Control, lights.Take(5).ToArray());
				Read(r, time, Types.Sample, lights.Skip(5).ToArray());
			}
			return r;
		}

		static readonly double[] At5 = { 90, 92, 88, 90, 90, 60, 62, 58, 60, 60 };
		static readonly double[] At15 = { 80, 82, 78, 80, 80, 40, 42, 38, 40, 40 };

		[Fact]
		public void ComparisonShowsPercentDifferenceWithItsSignificanceAndTheMeans()
		{
			SampleResultFormatter f = Format(Comparison<ComparisonTestProtocol>(ProtocolEnum.Comparison, At5, At15));

			// Samples start 5% darker, so the factor 1.05 lifts their time-T mean 60 to 63:
			// (90 - 63) / 90 = 30%, +/- 2.306 x mean SD 1.4496 / 90.
			string stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("30.00 (26.29 ", stats);
			Assert.Contains(" 33.71)", stats);
			EndsLines(stats, "100.0", "90.00", "95.00", "63.00", "1.050");
			Assert.Contains("47.50 (", f.StatFormats[1].GetStatistics());

			// Controls first, then samples; gamma = 0.9 x 95 / It - 1. A gamma cell holds no reading.
			DataTable grid = f.GridFormats[0].GetDataTable();
			Assert.Null(f.GridFormats[0].GetReadingForRowCol(5, 3));
			Assert.Equal("100|100|100|100|100|95|95|95|95|95", Column(grid, 1));
			Assert.Equal("90|92|88|90|90|60|62|58|60|60", Column(grid, 2));
			Assert.Equal("|||||0.4250#|0.3790#|0.4741#|0.4250#|0.4250#", Column(grid, 3));
			Assert.Equal("|||||29.82%|27.49%|32.16%|29.82%|29.82%", Column(grid, 4));

			// One series per test time, the samples by their index.
			ChartDataSeriesCollection series = Chart(f.GraphFormats[0]);
			Assert.Equal(2, series.Count);
			Assert.Equal("5", series[0].Label);
			Assert.Equal("1|2|3|4|5", Values(series[0].X));
			Assert.Equal("29.82|27.49|32.16|29.82|29.82", Values(series[0].Y));
			Assert.Equal("15", series[1].Label);
			Assert.Equal("47.37|44.74|50|47.37|47.37", Values(series[1].Y));
		}

		[Fact]
		public void ConfirmationShowsTheRawSampleMeanMeanEffectAndControlDrift()
		{
			SampleResultFormatter f = Format(Comparison<ConfirmationTestProtocol>(ProtocolEnum.Confirmation, At5, At15));

			// Unlike comparison the sample time-T mean is not corrected: 60, not 63.
			EndsLines(f.StatFormats[0].GetStatistics(), "100.0", "90.00", "95.00", "60.00", "29.82", "0.90");
			EndsLines(f.StatFormats[1].GetStatistics(), "80.00", "40.00", "47.37", "0.80");
			Assert.False(f.GridFormats[0].CalculationErrors);
		}

		[Fact]
		public void ComparisonSignificanceFollowsTheVarianceTestAndFlagsBrighterSamples()
		{
			// Control variance 50 over sample variance 0.55 passes the critical F 9.6, so the
			// wider t 2.776 applies: 30 +/- 2.776 x (7.071 + 0.742) / 2 / 90.
			SampleResultFormatter f = Format(Comparison<ComparisonTestProtocol>(ProtocolEnum.Comparison,
				new double[] { 80, 100, 90, 90, 90, 59, 61, 60, 60, 60 }));
			string stats = f.StatFormats[0].GetStatistics();
			Assert.Contains("30.00 (17.95 ", stats);
			Assert.Contains(" 42.05)", stats);

			// Samples without spread give no significance.
			f = Format(Comparison<ComparisonTestProtocol>(ProtocolEnum.Comparison,
				new double[] { 90, 92, 88, 90, 90, 60, 60, 60, 60, 60 }));
			Assert.DoesNotContain("30.00", f.StatFormats[0].GetStatistics());
			Assert.True(f.GridFormats[0].CalculationErrors);

			// Samples brighter than the controls: a negative difference is hormesis.
			f = Format(Comparison<ComparisonTestProtocol>(ProtocolEnum.Comparison,
				new double[] { 90, 92, 88, 90, 90, 90, 92, 88, 90, 90 }));
			Assert.Contains("-5.000 (-8.714 ", f.StatFormats[0].GetStatistics());
			Assert.True(f.GridFormats[0].CalculationErrors);
		}

		/// <summary>
		/// Three samples in duplicate at 5 minutes beside a duplicate control; the time-zero row
		/// is read only when the protocol asks for it.
		/// </summary>
		static SampleResult Screening(bool zeroTime)
		{
			ScreeningTestProtocol p = ProtocolTests.Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			p.TestTime2 = 0;
			p.Samples = 3;
			p.Replicates = 2;
			p.ZeroTimeReading = zeroTime;
			SampleResult r = Result(p, "A", "B", "C");
			if (zeroTime)
			{
				Read(r, 0, Types.Control, 100, 100);
				Read(r, 0, Types.Sample, 80, 80, 100, 100, 100, 100);
			}
			Read(r, 5, Types.Control, 90, 90);
			Read(r, 5, Types.Sample, 60, 60, 45, 45, 75, 100);
			return r;
		}

		[Fact]
		public void ScreeningReducesAgainstTimeZeroOrAgainstTheControlLight()
		{
			// With time zero: gamma = 0.9 x I0 / It - 1, and gammas under 0.05 are invalid (*).
			SampleResultFormatter f = Format(Screening(true));
			DataTable grid = f.GridFormats[0].GetDataTable();
			Assert.Equal("A|A|B|B|C|C", Column(grid, 0));
			Assert.Equal("80.00|80.00|80.00|80.00|80.00|80.00", Column(grid, 1));
			Assert.Equal("0.2000|0.2000|1.000|1.000|0.2000|-0.1000*", Column(grid, 2));
			Assert.Equal("16.67%|16.67%|50.00%|50.00%|16.67%|-11.11%", Column(grid, 3));
			Assert.Equal("|16.67%||50.00%||2.78%", Column(grid, 4));
			ChartDataSeriesCollection series = Chart(f.GraphFormats[0]);
			Assert.Equal("1|2|3|4|5|6", Values(series[0].X));
			Assert.Equal("16.67|16.67|50|50|16.67|-11.11", Values(series[0].Y));

			// Without it: gamma = mean control 90 / It - 1, every point valid.
			grid = Format(Screening(false)).GridFormats[0].GetDataTable();
			Assert.Equal("0.5000|0.5000|1.000|1.000|0.2000|-0.1000", Column(grid, 2));
			Assert.Equal("|33.33%||50.00%||2.78%", Column(grid, 4));
		}

		[Fact]
		public void ScreeningFactorDropsTheStrayControlAndManualColorCorrectionScalesGamma()
		{
			// Control ratios 0.9, 0.6, 0.9 at 5 minutes spread over 3%: the farthest (well 2)
			// goes, leaving the factor 0.9 (gamma 0.9 x 100 / 60 - 1).
			ScreeningTestProtocol p = ProtocolTests.Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			p.TestTime2 = 0;
			p.Replicates = 3;
			SampleResult r = Result(p, "A");
			Read(r, 0, Types.Control, 100, 100, 100);
			Read(r, 0, Types.Sample, 100, 100, 100);
			Read(r, 5, Types.Control, 90, 60, 90);
			Read(r, 5, Types.Sample, 60, 60, 60);
			Assert.Equal("0.5000|0.5000|0.5000", Column(Format(r).GridFormats[0].GetDataTable(), 2));

			// Manual mode multiplies by (1 - e^-x) / x, x = 1.75 x absorbance, shown in the last
			// column (4 without replicates).
			p = ProtocolTests.Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			p.TestTime2 = 0;
			p.Samples = 2;
			r = Result(p, "A", "B");
			r.ColorCorrection = ColorCorrectionMode.Manual;
			Read(r, 0, Types.Control, 100);
			Read(r, 0, Types.Sample, 100, 100);
			Read(r, 5, Types.Control, 90);
			r.AddReading(new Reading(5, Types.Sample, 1, 60, 0.2, 0));
			r.AddReading(new Reading(5, Types.Sample, 2, 60, 0.4, 0));
			GridFormat grid = Format(r).GridFormats[0];
			DataTable table = grid.GetDataTable();
			Assert.Equal(4, grid.ColorCorrectionColumn);
			Assert.Equal("0.2000|0.4000", Column(table, 4));
			Assert.Equal("0.2656|0.0787", Column(table, 2));

			// Without time zero a single dark control gives no factor.
			p = ProtocolTests.Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			p.TestTime2 = 0;
			p.ZeroTimeReading = false;
			r = Result(p, "A");
			Read(r, 5, Types.Control, 0);
			Read(r, 5, Types.Sample, 60);
			Assert.True(Format(r).GridFormats[0].CalculationErrors);

			// Every well left brighter than the control (gamma 90 / 100 - 1) beside a deleted
			// one: hormesis.
			p = ProtocolTests.Make<ScreeningTestProtocol>(ProtocolEnum.Screening);
			p.TestTime2 = 0;
			p.ZeroTimeReading = false;
			p.Replicates = 3;
			r = Result(p, "A");
			Read(r, 5, Types.Control, 90);
			Read(r, 5, Types.Sample, 100, 100, 60);
			r.Time1Samples[2].Ignore = true;
			Assert.True(Format(r).GridFormats[0].CalculationErrors);
		}

		/// <summary>
		/// A WMP run at 15 minutes: the negative control, the positive control and three samples,
		/// each in triplicate, the controls holding their light (factor 1).
		/// </summary>
		static SampleResult Wmp(double positiveControlLight)
		{
			WMPTestProtocol p = ProtocolTests.Make<WMPTestProtocol>(ProtocolEnum.WMP);
			p.TestTime1 = 15;
			p.TestTime2 = 0;
			p.Samples = 3;
			p.RetestConfirm = true;
			SampleResult r = Result(p, "A", "B", "C");
			Read(r, 0, Types.Control, 100, 100, 100);
			Read(r, 0, Types.Sample, Enumerable.Repeat(100.0, 12).ToArray());
			Read(r, 15, Types.Control, 100, 100, 100);
			double pc = positiveControlLight;
			Read(r, 15, Types.Sample, pc, pc, pc, 50, 50, 50, 80, 80, 80, 110, 110, 110);
			return r;
		}

		[Fact]
		public void WmpChecksThePositiveControlAndMarksSamplesAtTheThreshold()
		{
			// The positive control's effect 90% just meets its specification; A's 50% reaches the
			// threshold (+).
			SampleResultFormatter f = Format(Wmp(10));
			DataTable grid = f.GridFormats[0].GetDataTable();
			Assert.Equal("A|A|A|B|B|B|C|C|C", Column(grid, 0, 3));
			Assert.Equal("9.000|9.000|9.000|1.000|1.000|1.000|0.2500|0.2500|0.2500|-0.0909*|-0.0909*|-0.0909*",
				Column(grid, 1));
			Assert.Equal("|||+|+|+|-|-|-|-|-|-", Column(grid, 3));
			Assert.Equal("||90.00%|||50.00%|||20.00%|||-10.00%", Column(grid, 4));
			Assert.False(f.GridFormats[0].CalculationErrors);

			// The chart leaves out effects outside 0..100 (sample C); the samples are labelled by
			// their index, after the positive control's labels.
			C1Chart chart = new C1Chart();
			f.GraphFormats[0].RenderChart(chart, GraphFormat.GraphTypes.PercentEffect);
			ChartDataSeries series = chart.ChartGroups.Group0.ChartData.SeriesList[0];
			Assert.Equal("1|2|3|4|5|6|7|8|9", Values(series.X));
			Assert.Equal("90|90|90|50|50|50|20|20|20", Values(series.Y));
			Assert.Equal("4|5|6|7|8|9",
				string.Join("|", chart.ChartLabels.LabelsCollection.Skip(3).Select(l => l.Text)));

			// At 89% the positive control fails.
			Assert.True(Format(Wmp(11)).GridFormats[0].CalculationErrors);
		}

		/// <summary>
		/// One result of a 16-hour Mutatox run: the controls and the five solvent controls are
		/// stored with every result, as the well reading stores them.
		/// </summary>
		static SampleResult Mutatox(MutatoxTestProtocol p, double[] controls, Types type, params double[] lights)
		{
			SampleResult r = Result(p, "Sample");
			Read(r, 960, Types.Control, controls);
			if (p.SolventControls > 0)
			{
				Read(r, 960, Types.SolventControl, 8, 9, 10, 30, 11);
			}
			Read(r, 960, type, lights);
			return r;
		}

		static readonly double[] MutatoxLights = { 15, 25, 30, 20, 23, 24, 21, 50, 40, 23 };

		[Fact]
		public void MutatoxCountsPositivesAgainstControlsAndSolventControls()
		{
			MutatoxTestProtocol p = ProtocolTests.MakeMutatox();
			p.SolventControlInitialConcentration = 16;

			// A well is positive above twice its baseline: the control mean 11, or for the last
			// five (one per solvent control) that solvent control when it is brighter (30).
			SampleResultFormatter f = Format(Mutatox(p, new double[] { 10, 12 }, Types.Sample, MutatoxLights));
			DataTable grid = f.GridFormats[0].GetDataTable();
			Assert.Equal("16", grid.TableName);
			Assert.Equal("1.00|2.00|4.00|8.00|16.00|5.00|5.00|10.00|10.00|20.00|20.00|40.00|40.00|80.00|80.00",
				Column(grid, 1));
			Assert.Equal("8|9|10|30|11|15|25|30|20|23|24|21|50|40|23", Column(grid, 2));
			Assert.Equal("|||||11|11|11|11|11|11|11|11|30|11", Column(grid, 3));
			Assert.Equal("|||||-|+|+|-|+|+|-|+|-|+", Column(grid, 4));
			string stats = f.StatFormats[0].GetStatistics();
			EndsLines(stats, ": 6", ": 11.00");
			Assert.EndsWith("\r\n10; 12; ", stats);

			// The reference toxicant takes its own series, all four beside solvent controls.
			f = Format(Mutatox(p, new double[] { 10, 12 }, Types.ReferenceToxicant, 5, 30, 40, 60));
			grid = f.GridFormats[0].GetDataTable();
			Assert.Equal("1.00|1.00|4.00|4.00", Column(grid, 1, 5));
			Assert.Equal("11|11|11|30", Column(grid, 3, 5));
			Assert.Equal("-|+|+|-", Column(grid, 4, 5));
		}

		[Fact]
		public void MutatoxDeletedWellLeavesTheOtherBaselinesAndControlsAboveFiftyAreDropped()
		{
			MutatoxTestProtocol p = ProtocolTests.MakeMutatox();
			p.SolventControlInitialConcentration = 16;
			SampleResultFormatter f = Format(Mutatox(p, new double[] { 10, 12 }, Types.Sample, MutatoxLights));

			// Grid row 11 is sample well 7, after the 5 solvent-control rows; the wells after it
			// keep their own solvent controls (well 9 still against 30).
			f.GridFormats[0].DeleteRow(11);
			f.Refresh();
			DataTable grid = f.GridFormats[0].GetDataTable();
			Assert.Equal("|||||11|11|11|11|11|11|-|11|30|11", Column(grid, 3));
			Assert.Equal("|||||-|+|+|-|+|+|D|+|-|+", Column(grid, 4));

			// Without solvent controls every well is held against the control mean; of three
			// controls the pre-filter drops the one above 50.
			p = ProtocolTests.MakeMutatox();
			p.SolventControls = 0;
			p.ControlReps = 3;
			f = Format(Mutatox(p, new double[] { 10, 12, 80 }, Types.Sample, MutatoxLights));
			grid = f.GridFormats[0].GetDataTable();
			Assert.Equal("11|11|11|11|11|11|11|11|11|11", Column(grid, 3));
			Assert.Equal("-|+|+|-|+|+|-|+|+|+", Column(grid, 4));
			EndsLines(f.StatFormats[0].GetStatistics(), ": 7", ": 11.00");
		}

		/// <summary>
		/// A kinetic run of 2 minutes read 4 times a minute.
		/// </summary>
		static SampleResult Kinetic()
		{
			KineticTestProtocol p = new KineticTestProtocol();
			p.ProtocolType = ProtocolEnum.Kinetic;
			p.TestTime1 = 2;
			p.MinutesPerTest = 2;
			p.ReadsPerMinute = 4;
			SampleResult r = Result(p);
			r.TestResultName = "Kinetic 1";
			Read(r, 2, Types.Sample, 1000.7, 990, 985, 980, 975, 970, 965, 960);
			return r;
		}

		[Fact]
		public void RawGridsListTheReadingsAndTheirTimes()
		{
			SampleResult r = Kinetic();
			DataTable raw = new RawGridFormat(r, 2).GetDataTable();
			Assert.Equal("1|2|3|4|5|6|7|8", Column(raw, 0));
			Assert.Equal("1000|990|985|980|975|970|965|960", Column(raw, 1));

			// Read n was taken n x 60 / 4 seconds into the test.
			DataTable timed = new RawTimedGridFormat(r, 2).GetDataTable();
			Assert.Equal("00:15|00:30|00:45|01:00|01:15|01:30|01:45|02:00", Column(timed, 1));
			Assert.Equal("1000|990|985|980|975|970|965|960", Column(timed, 2));
		}

		/// <summary>
		/// The chart finds the grid's columns by their heading texts, so this fails until the
		/// string table (GridFormat.RawTimeStamp, GridFormat.RawLightValue) is merged.
		/// </summary>
		[Fact]
		public void RawTimedChartPlotsTheReadingsByReadWithTheFirstAndLastTimes()
		{
			SampleResult r = Kinetic();
			RawTimedGraphFormat graph = new RawTimedGraphFormat(r, 2);
			graph.SetGraphData(new RawTimedGridFormat(r, 2).GetDataTable());
			C1Chart chart = new C1Chart();
			graph.RenderChart(chart);
			ChartDataSeries series = chart.ChartGroups.Group0.ChartData.SeriesList.Single();
			Assert.Equal("0|1|2|3|4|5|6|7", Values(series.X));
			Assert.Equal("1000|990|985|980|975|970|965|960", Values(series.Y));
			Assert.Equal("0 00:15|7 02:00",
				string.Join("|", chart.ChartArea.AxisX.ValueLabels.Select(l => l.Key + " " + l.Value)));
			Assert.Equal("Kinetic 1", chart.Header.Text);
		}
	}
}
