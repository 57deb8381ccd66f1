using System;
using System.Collections.Generic;
using System.Reflection;
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Format;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Trending;
using Xunit;
using ControlLimit = GARDETRA.MicrotoxOmni.Core.Trending.TrendGraphFilter.ControlLimit;

namespace GARDETRA.MicrotoxOmni.Core.Tests
{
	/// <summary>
	/// Jobs 30 and 31: the trend chart with its control limits and SPC flags, the trend grid
	/// points, and the SPC rules they rest on.
	/// </summary>
	public class TrendTests
	{
		/// <summary>
		/// The results of one trend site, one Basic run each, with the readings the well reading
		/// stores: control 100 then 90 at 5 minutes, and each dilution c read so that its gamma
		/// is c / EC50, which puts the fitted EC50 at the given value.
		/// </summary>
		static SampleResultCollection Site(params double[] ec50s)
		{
			BasicTestProtocol p = ProtocolTests.Make<BasicTestProtocol>(ProtocolEnum.Basic);
			p.Validate();
			SampleResultCollection site = new SampleResultCollection();
			for (int n = 0; n < ec50s.Length; n++)
			{
				SampleResult r = SampleResultRepository.Instance().Create(p, new string[] { "Outfall" }, "River", 7, "_MASTER")[0];
				r.TestDate = new DateTime(2024, 1, 1).AddDays(n);
				r.AddReading(new Reading(0, ReadingTypes.Control, 1, 100, 0, 0));
				r.AddReading(new Reading(5, ReadingTypes.Control, 1, 90, 0, 0));
				for (int i = 0; i < p.Dilutions; i++)
				{
					r.AddReading(new Reading(0, ReadingTypes.Sample, i + 1, 100, 0, 0));
					r.AddReading(new Reading(5, ReadingTypes.Sample, i + 1, 90 / (1 + p.ConcentrationSeries[i] / ec50s[n]), 0, 0));
				}
				site.AddSampleResult(r);
			}
			return site;
		}

		/// <summary>
		/// Twenty limit points alternating 24 and 26 (mean 25, every moving range 2), then the
		/// given values, through the filter with 3-sigma limits.
		/// </summary>
		static TrendDataPointCollection Filter(ControlLimit limit, bool rule1, bool rule2, bool rule3, params double[] after)
		{
			List<double> values = new List<double>();
			for (int i = 0; i < 20; i++)
			{
				values.Add(i % 2 == 0 ? 24 : 26);
			}
			values.AddRange(after);
			TrendGraphFilter filter = new TrendGraphFilter(Site(values.ToArray()));
			filter.NumPlotPoints = values.Count;
			filter.ControlLimitSetting = limit;
			filter.NumLimitPoints = 20;
			filter.StandardDeviations = 3;
			filter.ApplySpcRule1 = rule1;
			filter.ApplySpcRule2 = rule2;
			filter.ApplySpcRule3 = rule3;
			filter.MonitorEcxx = 50;
			filter.Execute(Reduction.TimePeriod.Time1, TrendSite.MonitorField.Ecxx);
			return filter.TrendDataPoints;
		}

		static string Labels(TrendDataPointCollection points, int from)
		{
			string s = "";
			for (int i = from; i < points.Count; i++)
			{
				s += "[" + points[i].SpcLabel + "]";
			}
			return s;
		}

		[Fact]
		public void ChartPlotsTheSiteWithRollingLimitsAndFlagsAnOutlier()
		{
			TrendMonitoringSettings options = MicrotoxOmniSettings.Instance().TrendMonitoring;
			Dictionary<PropertyInfo, object> saved = new Dictionary<PropertyInfo, object>();
			foreach (PropertyInfo property in typeof(TrendMonitoringSettings).GetProperties())
			{
				saved[property] = property.GetValue(options, null);
			}
			try
			{
				// The options screen: 100 points shown, rolling 3-sigma limits over 20 points,
				// every rule on, the Y axis scaled to the data.
				options.DataPointsDisplayed = 100;
				options.ControlLimitsRolling = true;
				options.ControlLimitsFixed = false;
				options.ControlLimitsSwitchedOff = false;
				options.NumberOfLimitPoints = 20;
				options.StandardDeviations = 3;
				options.SpcRule1 = options.SpcRule2 = options.SpcRule3 = true;
				options.AutoScaleYaxis = true;

				List<double> ec50s = new List<double>();
				for (int i = 0; i < 20; i++)
				{
					ec50s.Add(i % 2 == 0 ? 24 : 26);
				}
				ec50s.Add(24);
				ec50s.Add(40);
				C1Chart chart = new C1Chart();
				new TrendGraphFormat(Site(ec50s.ToArray()), 5, TrendSite.MonitorField.Ecxx, 50).RenderChart(chart);

				// The data series, then the upper, mean and lower limits.
				List<ChartDataSeries> series = chart.ChartGroups.Group0.ChartData.SeriesList;
				Assert.Equal(4, series.Count);
				Assert.Equal(22, series[0].Y.Count);
				Assert.Equal(22, series[0].X[21]);
				Assert.Equal(26, series[0].Y[1], 6);
				Assert.Equal(40, series[0].Y[21], 6);

				// The limit points are holes; point 21 has mean 25 and 3 x (40 / 19) / 1.128
				// either side of it; the outlier breaks rule 1, so it is a hole too.
				double hole = TrendGraphFormat.GraphHoleValue;
				Assert.Equal(hole, chart.ChartGroups.Group0.ChartData.Hole);
				Assert.Equal(hole, series[1].Y[19]);
				Assert.Equal(30.5991, series[1].Y[20], 4);
				Assert.Equal(25, series[2].Y[20], 6);
				Assert.Equal(19.4009, series[3].Y[20], 4);
				Assert.Equal(hole, series[1].Y[21]);

				Label label = Assert.Single(chart.ChartLabels.LabelsCollection);
				Assert.Equal("1", label.Text);
				Assert.Equal(0, label.AttachMethodData.SeriesIndex);
				Assert.Equal(21, label.AttachMethodData.PointIndex);

				// Scaled from 0 to the outlier plus 10%.
				Assert.Equal(0, chart.ChartArea.AxisY.Min);
				Assert.Equal(44, chart.ChartArea.AxisY.Max, 6);
			}
			finally
			{
				foreach (KeyValuePair<PropertyInfo, object> value in saved)
				{
					value.Key.SetValue(options, value.Value, null);
				}
			}
		}

		[Fact]
		public void GridPointsGiveEachMonitoredValueAndSkipAResultWithFailedControls()
		{
			SampleResultCollection site = Site(20, 30, 40);
			// The second run's control fell to a tenth: no correction factor, so no point.
			site[1].Time1Controls[0].LightReading = 10;
			TrendGridFilter grid = new TrendGridFilter(site);
			grid.MonitorEcxx = 20;
			grid.Execute(Reduction.TimePeriod.Time1);

			TrendDataPointCollection points = grid.TrendDataPoints;
			Assert.Equal(2, points.Count);
			// EC20 is a quarter of EC50 on a slope of 1; toxicity is 100 / EC50.
			Assert.Equal(5, points[0].GetMonitorValue(TrendSite.MonitorField.Ecxx), 6);
			Assert.Equal(10, points[1].GetMonitorValue(TrendSite.MonitorField.Ecxx), 6);
			Assert.Equal(5, points[0].GetMonitorValue(TrendSite.MonitorField.Toxicity), 6);
			Assert.Equal(2.5, points[1].GetMonitorValue(TrendSite.MonitorField.Toxicity), 6);
			// Gammas 0.5, 1, 2, 4 are effects of 33.3, 50, 66.7 and 80%.
			Assert.Equal(57.5, points[0].GetMonitorValue(TrendSite.MonitorField.AvgPercentEffect), 6);
			Assert.Equal(42.5, points[1].GetMonitorValue(TrendSite.MonitorField.AvgPercentEffect), 6);
			Assert.True(double.IsNaN(points[0].GetMonitorValue(TrendSite.MonitorField.GLValue)));
			Assert.Equal(site[2].TestDate, points[1].TestTime);
			Assert.Throws<ArgumentException>(() => points[0].GetMonitorValue(TrendSite.MonitorField.None));
		}

		[Fact]
		public void FixedLimitsKeepTheFirstPointsLimitsWhileRollingOnesFollowTheData()
		{
			// 31 is past the fixed upper limit 30.32 but inside the rolling one, 31.55.
			TrendDataPointCollection points = Filter(ControlLimit.Fixed, true, false, false, 24, 31);
			Assert.Equal(30.3191, points[19].Upper, 4);
			Assert.Equal(30.3191, points[20].Upper, 4);
			Assert.Equal(19.6809, points[21].Lower, 4);
			Assert.Equal(25, points[20].Mean, 6);
			Assert.Equal("[][][1]", Labels(points, 19));
			Assert.False(points[20].IsGraphHole);
			Assert.True(points[21].IsGraphHole);

			points = Filter(ControlLimit.Rolling, true, false, false, 24, 31);
			Assert.Equal(30.5991, points[20].Upper, 4);
			Assert.Equal(31.5490, points[21].Upper, 4);
			Assert.Equal("[][][]", Labels(points, 19));

			points = Filter(ControlLimit.SwitchOff, true, true, true, 24, 40);
			Assert.Equal("[][][]", Labels(points, 19));
			Assert.Equal(0, points[21].Upper);
		}

		[Fact]
		public void Rule2FlagsFiveOnOneSideOfTheMeanAndRule3FiveRisesOrFalls()
		{
			// Point 19 (26) starts a run above the mean; the fifth and sixth in it are flagged,
			// and a point below the mean ends it.
			TrendDataPointCollection points = Filter(ControlLimit.Rolling, false, true, false, 27, 28, 27, 28, 27, 22);
			Assert.Equal("[][][][][2][2][]", Labels(points, 19));
			Assert.Equal(25.5, points[23].Mean, 6);

			// 24 to 26 starts a rise; the fifth rise is flagged, a fall starts the other way.
			points = Filter(ControlLimit.Rolling, false, false, true, 26.5, 27, 27.5, 28, 23, 22.5, 22, 21.5, 21);
			Assert.Equal("[][][][][3][][][][][3]", Labels(points, 19));
		}

		[Fact]
		public void AResultWhoseFitHasTwoPointsIsStillTrended()
		{
			// At EC50 500 only the 40 and 80 dilutions have a gamma in range.
			SampleResultCollection site = Site(24, 26, 500);
			TrendGraphFilter filter = new TrendGraphFilter(site);
			filter.NumPlotPoints = 3;
			filter.ControlLimitSetting = ControlLimit.Rolling;
			filter.NumLimitPoints = 20;
			filter.MonitorEcxx = 50;
			filter.Execute(Reduction.TimePeriod.Time1, TrendSite.MonitorField.Ecxx);
			Assert.Equal(3, filter.TrendDataPoints.Count);
			Assert.Equal(500, filter.TrendDataPoints[2].MonitorValue, 6);
			Assert.Equal(550 / 3.0, filter.TrendDataPoints[2].Mean, 6);

			// At EC50 100000 no dilution has a gamma in range: there is no EC50, so no point.
			filter.SampleResults = Site(24, 26, 100000);
			filter.Execute(Reduction.TimePeriod.Time1, TrendSite.MonitorField.Ecxx);
			Assert.Equal(2, filter.TrendDataPoints.Count);
			Assert.Equal(25, filter.TrendDataPoints[1].Mean, 6);
		}
	}
}
