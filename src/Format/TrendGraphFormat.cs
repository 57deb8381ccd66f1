/*
 * Draws a trend chart of one monitored value across a collection of sample results at a single
 * test time, with optional statistical process control limits. The constructor configures a
 * TrendGraphFilter from application settings and executes it once. RenderChart turns the filter's
 * data points into a DataTable, plots them as a numbered series with SPC labels, and adds upper,
 * mean and lower control-limit series when limits are on. The filter is the shared state that
 * every rendering step reads, so it must be configured before Execute runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Trending;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format
{
	public class TrendGraphFormat
	{
		/// <summary>
		/// Y value that marks a gap. CreateControlLimitChartSeries also sets it as the chart's hole
		/// value, so control-limit points carrying it are left undrawn rather than plotted at a
		/// huge value.
		/// </summary>
		public static readonly double GraphHoleValue = float.MaxValue;
		public const int SuggestedMaxGraphPoints = 100;
		protected const int XAxisRot = 90;  
		private static readonly Color PointUpperColor = Color.LimeGreen; 
		private static readonly Color PointLowerColor = Color.Red;  
		private static readonly Color PointMeanColor = Color.Aqua; 

		/// <summary>
		/// Column positions in the table built by GetGraphData; the numeric values double as
		/// indexes when rows are written and read back.
		/// </summary>
		private enum ColumnNames
		{
			TimeStamp = 0, 
			Result,
			SPCLabel
		}
		protected SampleResultCollection m_sampleCollection = null;
		protected DataTable m_trendData = null;
		protected TrendGraphFilter m_trendFilter = null;
		protected TrendSite.MonitorField m_filterValueType = TrendSite.MonitorField.Ecxx;
		protected string m_strValueToMonitor = "";
		protected int m_testTime = 0;
		protected int m_ecxxValue = 50;
		/// <summary>
		/// The first sample in the collection decides which period the test time maps to, so the
		/// collection must hold at least one sample. Settings are applied and MonitorEcxx is set
		/// before Execute so the filter runs with them.
		/// </summary>
		public TrendGraphFormat ( SampleResultCollection sampleCollection, int testTime, TrendSite.MonitorField filterValueType, int ecxxValue )
		{
			m_testTime = testTime;
			m_sampleCollection = sampleCollection;
			m_ecxxValue = ecxxValue;
			m_filterValueType = filterValueType;
			m_trendFilter = new TrendGraphFilter ( m_sampleCollection );
			Reduction.TimePeriod timePeriod = GetTimePeriod ( m_sampleCollection [ 0 ], testTime );
			SetGraphOptions ();
			m_trendFilter.MonitorEcxx = m_ecxxValue;
			m_trendFilter.Execute ( timePeriod, m_filterValueType );
		}

		/// <summary>
		/// Result values are stored as strings formatted to four significant digits, and
		/// RenderChart parses them back to doubles, so the plotted value is the formatted one.
		/// </summary>
		private DataTable GetGraphData ()
		{
			DataTable table = new DataTable ( m_testTime.ToString () );
            SetColumnHeadings(table);

			TrendDataPointCollection dataPoints = m_trendFilter.TrendDataPoints;
			foreach ( TrendDataPoint dataPoint in dataPoints )
			{
				DataRow dataRow = table.NewRow ();

	            // Short date and short time are joined directly into a single timestamp cell.
	            dataRow[(int) ColumnNames.TimeStamp] = dataPoint.TestTime.ToShortDateString() + dataPoint.TestTime.ToShortTimeString();
                switch (m_filterValueType)
				{
					case TrendSite.MonitorField.Ecxx:
	                    dataRow[(int) ColumnNames.Result] = FormatUtility.FormatSignificantDigits(dataPoint.Ecxx, 4);
						break;
					case TrendSite.MonitorField.Toxicity:
	                    dataRow[(int) ColumnNames.Result] = FormatUtility.FormatSignificantDigits(dataPoint.ToxicityConcentration, 4);
						break;
					case TrendSite.MonitorField.GLValue:
	                    dataRow[(int) ColumnNames.Result] = FormatUtility.FormatSignificantDigits(dataPoint.GL, 4);
						break;
					case TrendSite.MonitorField.AvgPercentEffect:
	                    dataRow[(int) ColumnNames.Result] = FormatUtility.FormatSignificantDigits(dataPoint.MeanPercentEffect, 4);
						break;

				}

	            dataRow[(int) ColumnNames.SPCLabel] = dataPoint.SpcLabel;

	            table.Rows.Add(dataRow);
			}	

			return table;
		}
    
		/// <summary>
		/// Zero until RenderChart has built the table; after that, the number of plotted rows.
		/// </summary>
		public int DataPointCount
		{
			get
			{
				if ( m_trendData != null )
					return m_trendData.Rows.Count;
				return 0;
			}
		}

	    public virtual void RenderChart ( C1Chart chart )
		{
			// The chart is reset and its series and labels cleared so repeated renders do not
			// stack. The data series is added first, so control-limit series added later follow it
			// in the series list.
			chart.Reset ();
	        chart.BackColor = Color.White;
	        chart.ChartGroups.Group0.ChartType = Chart2DTypeEnum.XYPlot;
	        chart.Legend.Visible = false;
			chart.ChartGroups.Group0.ChartData.SeriesList.Clear ();
			chart.ChartLabels.LabelsCollection.Clear ();

			string xAxisTitle = OmniResources.LoadString ( "TrendMonitoring.DataNumber" );
			string yAxisTitle = FormatTrendMonitorField ( m_filterValueType, (int) m_trendFilter.MonitorEcxx );
			chart.ChartArea.AxisX.Text = xAxisTitle;
			chart.ChartArea.AxisX.AnnotationRotation = XAxisRot;
			chart.ChartArea.AxisY.Text = yAxisTitle;

			// Set margins
			chart.ChartArea.Margins.Left = 2;
			chart.ChartArea.Margins.Top = 2;
			chart.ChartArea.Margins.Right = 2;
			chart.ChartArea.Margins.Bottom = 2;
			chart.ChartArea.AxisX.AnnoFormat = FormatEnum.NumericGeneral;
			chart.ChartArea.AxisX.AutoMajor = true;
			chart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
			chart.ChartArea.AxisY.IsLogarithmic = false;
	        // The Y-axis range comes from either the filter's automatic bounds or the manual
	        // bounds copied in by SetGraphOptions.
	        if (m_trendFilter.AutoScaleYAxis)
			{
		        chart.ChartArea.AxisY.Min = m_trendFilter.AutoScaleYAxisMin;
		        chart.ChartArea.AxisY.Max = m_trendFilter.AutoScaleYAxisMax;
			}
			else
			{
				chart.ChartArea.AxisY.Min = m_trendFilter.ManualYAxisMin;
				chart.ChartArea.AxisY.Max = m_trendFilter.ManualYAxisMax;
			}
			m_trendData = GetGraphData ();

			int numberValues = m_trendData.Rows.Count;
			int[] intX = new int[numberValues];
			double[] dblY = new double[numberValues];

			int rowNumber = 0;
	        ChartDataSeries dataSeries = new ChartDataSeries();

	        int index = chart.ChartGroups.Group0.ChartData.SeriesList.Add(dataSeries);

			foreach ( DataRow dataRow in m_trendData.Rows )
			{
				// X values are 1-based positions, not timestamps: three rows give X values 1, 2
				// and 3. Each SPC label is attached to the same zero-based point index.
				intX [ rowNumber ] = rowNumber + 1;
				dblY [ rowNumber ] = Convert.ToDouble ( dataRow [ (int) ColumnNames.Result ] );
				AddDataPointLabel ( chart, index, rowNumber, dataRow[(int) ColumnNames.SPCLabel].ToString());
				rowNumber ++;
			}
			dataSeries.X.CopyDataIn ( intX );
			dataSeries.Y.CopyDataIn ( dblY );
			SetSeriesDisplayProperties ( dataSeries );

			// Too few limit points only triggers a warning message; the control-limit series are
			// still added.
			if ( m_trendFilter.ControlLimitSetting != TrendGraphFilter.ControlLimit.SwitchOff )
			{
				if ( m_trendFilter.NumLimitPoints < TrendGraphFilter.MinControlLimitPoints )
				{
					MessageBox.Show ( OmniResources.LoadString ( "TrendMonitoring.ControlLimitWarning" ), OmniResources.LoadString ( "Message.DialogCaption" ) );
				}
				CreateControlLimitChartSeries ( chart );
			}
		}

		public static Reduction.TimePeriod GetTimePeriod ( SampleResult sample, int testTime )
		{
			Reduction.TimePeriod timePeriod = Reduction.TimePeriod.Time1;
			if ( sample.Protocol.TestTime1 == testTime )
			{
				timePeriod = Reduction.TimePeriod.Time1;
			}
			else if ( sample.Protocol.TestTime2 == testTime )
			{
				timePeriod = Reduction.TimePeriod.Time2;
			}
			else if ( sample.Protocol.TestTime3 == testTime )
			{
				timePeriod = Reduction.TimePeriod.Time3;
			}
			return timePeriod;
		}

		/// <summary>
		/// Builds the axis and column title for a monitored field. For Ecxx the integer is appended
		/// to the EC/IC prefix, so 50 gives that prefix followed by 50. Any other field gives an
		/// empty string.
		/// </summary>
		public static string FormatTrendMonitorField ( TrendSite.MonitorField valueToMonitor, int ecxxValue )
		{
			string str = "";
			switch ( valueToMonitor )
			{
				case TrendSite.MonitorField.Ecxx:
					string ec = GridFormat.GetECICString();
					str = ec + ecxxValue;
					break;
				case TrendSite.MonitorField.Toxicity:
					str = OmniResources.LoadString ( "TrendMonitoring.Toxicity" );
					break;
				case TrendSite.MonitorField.GLValue:
					str = OmniResources.LoadString ( "TrendMonitoring.GLValue" );
					break;
				case TrendSite.MonitorField.AvgPercentEffect:
					str = OmniResources.LoadString ( "TrendMonitoring.AvgPercentEffect" );
					break;
			}
			return str;
		}

		protected void SetSeriesDisplayProperties ( ChartDataSeries series )
		{
			series.LineStyle.Pattern = LinePatternEnum.Solid;
			series.LineStyle.Color = Color.Blue;
			ChartSymbolStyle symbolStyle = new ChartSymbolStyle {Shape = SymbolShapeEnum.Triangle, Color = Color.Blue};
			series.SymbolStyle = symbolStyle;		
		}

		/// <summary>
		/// Headings follow ColumnNames order, and the third heading is the enum name itself.
		/// </summary>
		protected void SetColumnHeadings(DataTable table)
		{
			// First column
			table.Columns.Add(OmniResources.LoadString("TrendMonitoring.DateTime"));

			// Second column
			table.Columns.Add(FormatTrendMonitorField(m_filterValueType, m_ecxxValue));

			// Third column
			table.Columns.Add(ColumnNames.SPCLabel.ToString());
		}

		/// <summary>
		/// Copies trend settings into the filter; when no settings instance exists, the filter
		/// keeps its own defaults.
		/// </summary>
		protected void SetGraphOptions ()
		{
			MicrotoxOmniSettings settings = MicrotoxOmniSettings.Instance();

			if ( settings != null )
			{
				// The plotted point count is capped at the number of samples: with 100 points
				// requested and 40 samples, 40 are used.
				if (settings.TrendMonitoring.DataPointsDisplayed <= m_sampleCollection.Count)
				{
				    m_trendFilter.NumPlotPoints = settings.TrendMonitoring.DataPointsDisplayed;
				}
				else
				{
				    m_trendFilter.NumPlotPoints = m_sampleCollection.Count;
				}
				// Rolling takes precedence over Fixed, and SwitchedOff is checked last so it
				// overrides either. If none is set, the filter's existing setting stays.
				if ( settings.TrendMonitoring.ControlLimitsRolling )
				{
				    m_trendFilter.ControlLimitSetting = TrendGraphFilter.ControlLimit.Rolling;
				}
				else if ( settings.TrendMonitoring.ControlLimitsFixed )
				{
				    m_trendFilter.ControlLimitSetting = TrendGraphFilter.ControlLimit.Fixed;
				}
		        if ( settings.TrendMonitoring.ControlLimitsSwitchedOff )
				{
		            m_trendFilter.ControlLimitSetting = TrendGraphFilter.ControlLimit.SwitchOff;
				}
		        m_trendFilter.NumLimitPoints = settings.TrendMonitoring.NumberOfLimitPoints;
		        m_trendFilter.StandardDeviations = settings.TrendMonitoring.StandardDeviations;
		        m_trendFilter.ApplySpcRule1 = settings.TrendMonitoring.SpcRule1;
		        m_trendFilter.ApplySpcRule2 = settings.TrendMonitoring.SpcRule2;
		        m_trendFilter.ApplySpcRule3 = settings.TrendMonitoring.SpcRule3;
		        m_trendFilter.AutoScaleYAxis = settings.TrendMonitoring.AutoScaleYaxis;
		        m_trendFilter.ManualYAxisMin = settings.TrendMonitoring.MinYaxisValue;
		        m_trendFilter.ManualYAxisMax = settings.TrendMonitoring.MaxYaxisValue;
			}
		}

		/// <summary>
		/// Builds upper, mean and lower limit series on the same 1-based X positions as the data
		/// series, so each limit point lines up with its data point.
		/// </summary>
		protected void CreateControlLimitChartSeries ( C1Chart chart )
		{
			chart.ChartGroups.Group0.ChartData.Hole = GraphHoleValue;
			TrendDataPointCollection dataPoints = m_trendFilter.TrendDataPoints;
			int numDataPoints = dataPoints.Count;
			int[] intX = new int[numDataPoints];
			double[] dblY = new double[numDataPoints];
			int[] spcIntX = new int[numDataPoints];
			double[] spcdblY = new double[numDataPoints];
			int[] meanIntX = new int[numDataPoints];
			double[] meandblY = new double[numDataPoints];
			int count = 0;
			foreach ( TrendDataPoint dataPoint in dataPoints )
			{
				intX [ count ] = count + 1;
				spcIntX [ count ] = count + 1;
				meanIntX [ count ] = count + 1;
				// A hole point puts the gap value into all three series at once, so the limit
				// lines break together.
				if ( dataPoint.IsGraphHole )
				{
					spcdblY [ count ] = GraphHoleValue;
					meandblY [ count ] = GraphHoleValue;
					dblY [ count++ ] = GraphHoleValue;
				}
				else
				{
					spcdblY [ count ] = dataPoint.Upper;
					meandblY [ count ] = dataPoint.Mean;

					dblY [ count++ ] = dataPoint.Lower;
				}
			}
	        ChartDataSeries upperDataSeries = new ChartDataSeries();
	        ChartDataSeries meanDataSeries = new ChartDataSeries();
	        ChartDataSeries lowerDataSeries = new ChartDataSeries();

	        chart.ChartGroups.Group0.ChartData.SeriesList.Add(upperDataSeries);
	        chart.ChartGroups.Group0.ChartData.SeriesList.Add(meanDataSeries);
	        chart.ChartGroups.Group0.ChartData.SeriesList.Add(lowerDataSeries);

	        SetSeriesDisplayPropertiesSPC ( upperDataSeries, PointUpperColor );
	        SetSeriesDisplayPropertiesSPC ( meanDataSeries, PointMeanColor );
	        SetSeriesDisplayPropertiesSPC ( lowerDataSeries, PointLowerColor );

			upperDataSeries.X.CopyDataIn ( spcIntX );
			upperDataSeries.Y.CopyDataIn ( spcdblY );
			meanDataSeries.X.CopyDataIn ( meanIntX );
			meanDataSeries.Y.CopyDataIn ( meandblY );
			lowerDataSeries.X.CopyDataIn ( intX );
			lowerDataSeries.Y.CopyDataIn ( dblY );
		}

		protected void SetSeriesDisplayPropertiesSPC ( ChartDataSeries series, Color symbolColor )
		{
			series.LineStyle.Pattern = LinePatternEnum.Solid;
			series.LineStyle.Color = symbolColor;
			ChartSymbolStyle symbolStyle = new ChartSymbolStyle {Shape = SymbolShapeEnum.Plus, Color = symbolColor};
			series.SymbolStyle = symbolStyle;		
		}

		/// <summary>
		/// Only non-empty SPC labels become chart labels. Each is attached by data index to the
		/// given series and point so it follows that point, and is drawn just above it without a
		/// connector line.
		/// </summary>
		protected virtual void AddDataPointLabel ( C1Chart chart, int seriesIndex, int pointIndex, string spcLabel )
		{
			if ( spcLabel.Length > 0 )
			{
				C1.Win.C1Chart.Label label = chart.ChartLabels.LabelsCollection.AddNewLabel ();
				label.AttachMethod = AttachMethodEnum.DataIndex;
				label.AttachMethodData.GroupIndex = 0;
				label.AttachMethodData.SeriesIndex = seriesIndex;
				label.AttachMethodData.PointIndex = pointIndex;
				label.Connected = false;
				label.Offset = 5;
				label.Compass = LabelCompassEnum.North;
				label.Text = spcLabel;
				label.Visible = true;
			}
		}
	}
}
