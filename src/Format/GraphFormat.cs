using System;
using System.Drawing;

using C1.Win.C1Chart;

using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Results;
using GARDETRA.MicrotoxOmni.Core.Resources;

namespace GARDETRA.MicrotoxOmni.Core.Format {
	/// <summary>
	/// Handles tasks of formatting the Graphs control.  Each instance is specific to
	/// one 'test time' of one result.
	/// </summary>
	public class GraphFormat {
		#region Enumerations
		/// <summary>
		/// Define the types of graphs that can be rendered with the
		/// RenderChart() method.
		/// </summary>
		public enum GraphTypes {
			Gamma, PercentEffect
		};
		#endregion

		#region Construction
		/// <summary>
		/// Initialize a new instance
		/// </summary>
		/// <param name="result">The result to be rendered</param>
		/// <param name="testTime">The test time [s] to be rendered</param>
		public GraphFormat(SampleResult result, int testTime) {
			m_result = result;
			m_testTime = testTime;
		}
		#endregion

		#region Operations
		/// <summary>
		/// Sets the calculation objects used by the Format to do it's rendering.
		/// </summary>
		public virtual void SetGraphData(GammaGraphData gammaGraphData, PercentEffectGraphData percentEffectGraphData, MicrotoxOmniException statException) {
			m_gammaData = gammaGraphData;
			m_percentEffectData = percentEffectGraphData;
			m_statException = statException;
		}
		/// <summary>
		/// Render a Chart using the data
		/// </summary>
		/// <param name="chart">The chart to render into</param>
		/// <param name="graphType">Determines whether gamma or percent effect is plotted</param>
		public virtual void RenderChart(C1Chart chart, GraphTypes graphType) {
			switch (graphType) {
				case GraphTypes.Gamma:
					RenderGammaChart(chart);
					break;
				case GraphTypes.PercentEffect:
					RenderPercentEffectChart(chart);
					break;
			}
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Setting this recalculates the percent effect and concentration of the limit line from
		/// the gamma value. Text that does not parse as a double is ignored and leaves all three
		/// limit values unchanged.
		/// </summary>
		public string LimitLineGamma {
			get { return FormatUtility.FormatSignificantDigits(m_limitLineGamma, 4); }
			set {
				try {
					m_limitLineGamma = Convert.ToDouble(value);
				}
				catch {
					return;
				}
				CalculateGammaGraphStats();
			}
		}
		/// <summary>
		/// Setting this recalculates the gamma and concentration of the limit line. Text that does
		/// not parse is ignored, so the earlier values stay in place.
		/// </summary>
		public string LimitLinePercentEffect {
			get { return FormatUtility.FormatDecimalPlaces(m_limitLinePercentEffect, 2); }
			set {
				try {
					m_limitLinePercentEffect = Convert.ToDouble(value);
				}
				catch {
					return;
				}
				CalculatePercentEffectGraphStats();
			}
		}
		/// <summary>
		/// Read-only because it is always derived from whichever limit line value was set last.
		/// </summary>
		public string LimitLineConcentration {
			get { return FormatUtility.FormatDecimalPlaces(m_limitLineConcentration, 2); }
		}
		/// <summary>
		/// Returns true if the value is a valid value on the gamma axis, false if it is not.
		/// </summary>
		/// <param name="gammaStr">The string being validated</param>
		/// <returns>True if the value is in range.</returns>
		public bool ValidateGamma(string gammaStr) {
			double gamma = 0.0;
			try {
				gamma = Convert.ToDouble(gammaStr);
			}
			catch{
				return false;
			}
			// The bounds are inclusive, so a value equal to the axis minimum or maximum is
			// accepted. This needs SetGraphData to have been called first.
			if (gamma < m_gammaData.YAxisMin || gamma > m_gammaData.YAxisMax) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns true if the value is a valid value on the percent effect axis, false if it is not.
		/// </summary>
		/// <param name="percentEffectStr">The string being validated</param>
		/// <returns></returns>
		public bool ValidatePercentEffect(string percentEffectStr) {
			double percent = 0.0;
			try {
				percent = Convert.ToDouble(percentEffectStr);
			}
			catch{
				return false;
			}
			// Inclusive bounds: for example, with an axis of 0 to 100, both 0 and 100 pass.
			if (percent < m_percentEffectData.YAxisMin || percent > m_percentEffectData.YAxisMax) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Corrects range problems in M_limitLineGamma
		/// </summary>
		public void RangeCorrectLimitLineGamma() {
			if (m_limitLineGamma < m_gammaData.YAxisMin) {
				// Clamping goes through the property setter, so the percent effect and
				// concentration are recalculated to match the clamped gamma.
				LimitLineGamma = m_gammaData.YAxisMin.ToString();
			}
			else if (m_limitLineGamma > m_gammaData.YAxisMax) {
				LimitLineGamma = m_gammaData.YAxisMax.ToString();
			}
		}
		/// <summary>
		/// Set to true if there are reduction calculation errors, false if there are no calculation errors
		/// </summary>
		public bool CalculationErrors {
			get { return m_calculationErrors; }
			set { m_calculationErrors = value; }
		}
		#endregion

		#region Public virtual
		/// <summary>
		/// Returns true if the RenderChart method supports the specified graphType
		/// </summary>
		/// <param name="graphType"></param>
		/// <returns></returns>
		public virtual bool IsGraphSupported(GraphTypes graphType) {
			switch (graphType) {
				case GraphTypes.Gamma:
					return true;
				case GraphTypes.PercentEffect:
					return true;
			}
			// Reached only by a value outside the enum, such as a cast integer.
			throw new ArgumentException();
		}
		/// <summary>
		/// True if whatever criteria defines that plot time is supported.  False if plot time
		/// cannot be plotted based on settings.  Default method always returns true.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsPlotTimeSupported() {
			return true;
		}
		/// <summary>
		/// True if whatever criteria defines that statistics are supported.  False
		/// if statistics cannot be plotted based on settings.  Default method always
		/// returns true.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsStatSupported() {
			return true;
		}
		#endregion

		#region Protected virtual - data calculations
		/// <summary>
		/// Render the gamma chart
		/// </summary>
		/// <param name="chart"></param>
		protected virtual void RenderGammaChart(C1Chart chart) {
			chart.ChartGroups.Group0.ChartType = Chart2DTypeEnum.XYPlot;
			chart.ChartGroups.Group0.ChartData.SeriesList.Clear();
			chart.ChartLabels.LabelsCollection.Clear();
			// Gamma is plotted on log-log axes, so the axis minimums from the graph data have to
			// be positive for the chart to draw.
			chart.ChartArea.AxisX.IsLogarithmic = true;
			chart.ChartArea.AxisX.Min = m_gammaData.XAxisMin;
			chart.ChartArea.AxisX.Max = m_gammaData.XAxisMax;
			chart.ChartArea.AxisX.AnnotationRotation = XAxisRot;
			chart.ChartArea.AxisX.Text = GetXAxisLabel();
			chart.ChartArea.AxisY.IsLogarithmic = true;
			chart.ChartArea.AxisY.Min = m_gammaData.YAxisMin;
			chart.ChartArea.AxisY.Max = m_gammaData.YAxisMax;
			string gammaLabel = OmniResources.LoadString("GraphFormat.Gamma");
			chart.ChartArea.AxisY.Text = gammaLabel;
			// Loop through all possible time periods and add each
			int timeCount = m_result.Protocol.TestTimeCount;
			// Every protocol time is plotted, not just m_testTime. Only the series for m_testTime
			// gets point labels.
			for (int i = 0; i < timeCount; ++i) {
				int time = m_result.Protocol.GetTestTime(i);
				Reduction.TimePeriod timePeriod = GetTimePeriod(time);
				DataPointCollection dataPoints = null;
				try {
					// A time period with no data makes GetSeries throw. An empty collection is
					// used instead, so CreateTimeSeries adds a hidden placeholder series.
					dataPoints = m_gammaData.GetSeries(timePeriod);
				}
				catch {
					dataPoints = new DataPointCollection();
				}
				bool addLabels = (time == m_testTime);
				ChartDataSeries series = new ChartDataSeries();
				// The series is added before its points are filled so that its index is known.
				// Point labels attach by that index.
				int index = chart.ChartGroups.Group0.ChartData.SeriesList.Add(series);
				SetSeriesDisplayProperties(series, timePeriod);
				CreateTimeSeries(chart, series, index, dataPoints, GraphTypes.Gamma, addLabels);
				if (m_result.Protocol.TestTimeIsHours) {
					// Test times are divided by 60 for display when the protocol uses hours.
					// Integer division truncates, so 90 shows as 1.
					series.Label = (time / 60).ToString();
				}
				else {
					series.Label = time.ToString();
				}
			}
			// Create the limit line
			if (IsStatSupported()) {
				// The limit line is drawn before the trend line, so both come after all the time
				// series and do not shift the time series indices used by the labels.
				DrawLimitLine(chart, GraphTypes.Gamma);
			}
			// Create the regression line
			DrawTrendLine(chart, GraphTypes.Gamma);
		}
		/// <summary>
		/// Render the percent effect graph
		/// </summary>
		/// <param name="chart"></param>
		protected virtual void RenderPercentEffectChart(C1Chart chart) {
			chart.ChartGroups.Group0.ChartType = Chart2DTypeEnum.XYPlot;
			chart.ChartGroups.Group0.ChartData.SeriesList.Clear();
			chart.ChartLabels.LabelsCollection.Clear();
			// Percent effect uses linear axes, unlike the log-log gamma chart.
			chart.ChartArea.AxisX.IsLogarithmic = false;
			chart.ChartArea.AxisX.Min = m_percentEffectData.XAxisMin;
			chart.ChartArea.AxisX.Max = m_percentEffectData.XAxisMax;
			chart.ChartArea.AxisX.Text = GetXAxisLabel();
			chart.ChartArea.AxisX.AnnotationRotation = XAxisRot;
			chart.ChartArea.AxisY.IsLogarithmic = false;
			chart.ChartArea.AxisY.Min = m_percentEffectData.YAxisMin;
			chart.ChartArea.AxisY.Max = m_percentEffectData.YAxisMax;
			string effectLabel = OmniResources.LoadString("GraphFormat.PercentEffect");
			chart.ChartArea.AxisY.Text = effectLabel;
			// Loop through all possible time periods and add each
			int timeCount = m_result.Protocol.TestTimeCount;
			for (int i = 0; i < timeCount; ++i) {
				int time = m_result.Protocol.GetTestTime(i);
				Reduction.TimePeriod timePeriod = GetTimePeriod(time);
				DataPointCollection dataPoints = null;
				try {
					dataPoints = m_percentEffectData.GetSeries(timePeriod);
				}
				catch {
					dataPoints = new DataPointCollection();
				}
				bool addLabels = (time == m_testTime);
				ChartDataSeries series = new ChartDataSeries();
				int index = chart.ChartGroups.Group0.ChartData.SeriesList.Add(series);
				SetSeriesDisplayProperties(series, timePeriod);
				CreateTimeSeries(chart, series, index, dataPoints, GraphTypes.PercentEffect, addLabels);
				if (m_result.Protocol.TestTimeIsHours) {
					series.Label = (time / 60).ToString();
				}
				else {
					series.Label = time.ToString();
				}
			}
			// Create the limit line
			if (IsStatSupported()) {
				DrawLimitLine(chart, GraphTypes.PercentEffect);
			}
		}
		#endregion

		#region Data Series Creation
		/// <summary>
		/// Get the time period from the result based on the test time
		/// </summary>
		protected Reduction.TimePeriod GetTimePeriod(int testTime) {
			// A time that matches none of the three protocol times falls back to Time1.
			Reduction.TimePeriod timePeriod = Reduction.TimePeriod.Time1;
			if (m_result.Protocol.TestTime1 == testTime) {
				timePeriod = Reduction.TimePeriod.Time1;
			}
			else if (m_result.Protocol.TestTime2 == testTime) {
				timePeriod = Reduction.TimePeriod.Time2;
			}
			else if (m_result.Protocol.TestTime3 == testTime) {
				timePeriod = Reduction.TimePeriod.Time3;
			}
			return timePeriod;
		}
		/// <summary>
		/// Set display properties of a data series (Color, shape, ect)
		/// </summary>
		/// <param name="series"></param>
		/// <param name="timePeriod"></param>
		protected void SetSeriesDisplayProperties(ChartDataSeries series, Reduction.TimePeriod timePeriod) {
			switch (timePeriod) {
				case Reduction.TimePeriod.Time1:
					series.SymbolStyle.Color = TestTime1Color;
					series.SymbolStyle.Shape = TestTime1Shape;
					break;
				case Reduction.TimePeriod.Time2:
					series.SymbolStyle.Color = TestTime2Color;
					series.SymbolStyle.Shape = TestTime2Shape;
					break;
				case Reduction.TimePeriod.Time3:
					series.SymbolStyle.Color = TestTime3Color;
					series.SymbolStyle.Shape = TestTime3Shape;
					break;
			}
			// With no line pattern, the points appear as a scatter of symbols only.
			series.LineStyle.Pattern = LinePatternEnum.None;
		}
		/// <summary>
		/// Create data series for the plot
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="timeSeries"></param>
		/// <param name="seriesIndex"></param>
		/// <param name="points"></param>
		/// <param name="graphType"></param>
		/// <param name="addLabels"></param>
		protected virtual void CreateTimeSeries(C1Chart chart, ChartDataSeries timeSeries, int seriesIndex, DataPointCollection points, GraphTypes graphType, bool addLabels) {
			// If there are no points, mark this series as empty and return
			if (points.Count == 0) {
				// An empty series still takes its place in the list, so the series indices and
				// colors of the later time periods stay aligned.
				AddBlankDataSeries(chart, timeSeries);
				return;
			}
			// Build data series that consist of only the valid data points for this series
			double[] xSeriesData = new double[points.Count];
			double[] ySeriesData = new double[points.Count];
			for (int i = 0; i < points.Count; ++i) {
				DataPoint point = points[i];
				xSeriesData[i] = GetXAxisPoint(point);
				switch (graphType) {
					case GraphTypes.Gamma:
						ySeriesData[i] = point.Gamma;
						break;
					case GraphTypes.PercentEffect:
						ySeriesData[i] = point.PercentEffect;
						break;
				}
				if (addLabels) {
					AddDataPointLabel(chart, seriesIndex, i, point);
				}
			}
			timeSeries.X.CopyDataIn(xSeriesData);
			timeSeries.Y.CopyDataIn(ySeriesData);
		}
		/// <summary>
		/// Add limit line data series
		/// </summary>
		/// <param name="chart"></param>
		protected virtual void DrawLimitLine(C1Chart chart, GraphTypes graphType) {
			// The limit line is skipped when the result is not set to plot this test time.
			if (!m_result.GetPlotTestTime(m_testTime)) {
				return;
			}
			double yLimitLine = 0.0;
			switch (graphType) {
				case GraphTypes.Gamma:
					yLimitLine = m_limitLineGamma;
					break;
				case GraphTypes.PercentEffect:
					yLimitLine = m_limitLinePercentEffect;
					break;
			}
			ChartDataSeries series = new ChartDataSeries();
			// Spans the current axis range, so the axis must be set before this is called.
			double[] xPoints = {chart.ChartArea.AxisX.Min, chart.ChartArea.AxisX.Max};
			double[] yPoints = {yLimitLine, yLimitLine};
			series.X.CopyDataIn(xPoints);
			series.Y.CopyDataIn(yPoints);
			series.LineStyle.Pattern = LinePatternEnum.Dash;
			series.LineStyle.Color = Color.Black;
			series.Label = "";
			ChartSymbolStyle symbol = new ChartSymbolStyle();
			symbol.Shape = SymbolShapeEnum.None;
			series.SymbolStyle = symbol;
			series.LegendEntry = false;
			chart.ChartGroups.Group0.ChartData.SeriesList.Add(series);
		}
		/// <summary>
		/// Add the trend line data series.
		/// </summary>
		/// <param name="chart"></param>
		protected virtual void DrawTrendLine(C1Chart chart, GraphTypes graphType) {
			// No best-fit line is drawn when the reduction failed, when the setting is off, or
			// when this test time is not plotted.
			if (CalculationErrors) {
				return;
			}
			// Figure out if this series should be plotted
			if (!MicrotoxOmniSettings.Instance().Calculations.PlotBestFitLine) {
				return;
			}
			if (!m_result.GetPlotTestTime(m_testTime)) {
				return;
			}
			GraphData.Point[] xyPoints = null;
			switch (graphType) {
				case GraphTypes.Gamma:
					xyPoints = m_gammaData.PlotBestFit(GetTimePeriod(m_testTime));
					break;
				case GraphTypes.PercentEffect:
					xyPoints = m_percentEffectData.PlotBestFit(GetTimePeriod(m_testTime));
					break;
			}
			ChartDataSeries series = new ChartDataSeries();
			// This assumes PlotBestFit returns an array for the chosen graph type. A type not
			// handled by the switch leaves it null.
			double[] xPoints = new double[xyPoints.Length];
			double[] yPoints = new double[xyPoints.Length];
			for (int i = 0; i < xyPoints.Length; ++i) {
				xPoints[i] = xyPoints[i].X;
				yPoints[i] = xyPoints[i].Y;
			}
			series.X.CopyDataIn(xPoints);
			series.Y.CopyDataIn(yPoints);
			series.LineStyle.Pattern = LinePatternEnum.Solid;
			series.LineStyle.Color = Color.LightSteelBlue;
			series.Label = "";
			ChartSymbolStyle symbol = new ChartSymbolStyle();
			symbol.Shape = SymbolShapeEnum.None;
			series.SymbolStyle = symbol;
			series.LegendEntry = false;
			chart.ChartGroups.Group0.ChartData.SeriesList.Add(series);
		}
		/// <summary>
		/// Add a data point label to a series.  The label may only attached to a point, not to the
		/// series.
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="seriesIndex"></param>
		/// <param name="pointIndex"></param>
		/// <param name="point"></param>
		protected virtual void AddDataPointLabel(C1Chart chart, int seriesIndex, int pointIndex, DataPoint point) {
			// Labels attach by data index, so they depend on seriesIndex matching the position in
			// SeriesList.
			Label label = chart.ChartLabels.LabelsCollection.AddNewLabel();
			label.AttachMethod = AttachMethodEnum.DataIndex;
			label.AttachMethodData.GroupIndex = 0;
			label.AttachMethodData.SeriesIndex = seriesIndex;
			label.AttachMethodData.PointIndex = pointIndex;
			label.Connected = false;
			label.Offset = 5;
			label.Compass = LabelCompassEnum.North;
			label.Text = FormatPointLabel(point);
			label.Visible = true;
		}
		/// <summary>
		/// Format string to go for this point in the graph
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual string FormatPointLabel(DataPoint point) {
			string label = GetDataIndex(point).ToString();
			// Only one marker is shown per point. Deleted takes precedence over
			// used-in-calculation, which takes precedence over invalid.
			if (point.Deleted) {
				label += "D";
			}
			else if (point.UsedInCalculation) {
				label += "#";
			}
			else if (point.Invalid) {
				label += "*";
			}
			return label;
		}
		/// <summary>
		/// Return the index of the point.  Allows format to do something special in
		/// event of paired statistics.  normal return is point.DataIndex.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual double GetDataIndex(DataPoint point) {
			return point.DataIndex;
		}
		#endregion

		#region Attributes - protected
		/// <summary>
		/// Recalculates the percent effect and concentration of the limit line from its gamma value
		/// </summary>
		protected void CalculateGammaGraphStats() {
			try {
				// If the calculation fails, the derived values are reset to 0.0, while the gamma
				// that was set is kept.
				m_gammaData.DeltaGamma(GetTimePeriod(m_testTime), m_limitLineGamma, out m_limitLinePercentEffect, out m_limitLineConcentration);
			}
			catch {
				m_limitLinePercentEffect = 0.0;
				m_limitLineConcentration = 0.0;
			}
		}
		/// <summary>
		/// Recalculates the gamma and concentration of the limit line from its percent effect value
		/// </summary>
		protected void CalculatePercentEffectGraphStats() {
			try {
				// If the calculation fails, the derived gamma and concentration are reset to 0.0.
				m_percentEffectData.DeltaPercentEffect(GetTimePeriod(m_testTime), m_limitLinePercentEffect, out m_limitLineGamma, out m_limitLineConcentration);
			}
			catch {
				m_limitLineGamma = 0.0;
				m_limitLineConcentration = 0.0;
			}
		}
		/// <summary>
		/// Corrects range problems in M_limitLinePercentEffect
		/// </summary>
		public void RangeCorrectLimitLinePercentEffect() {
			if (m_limitLinePercentEffect < m_percentEffectData.YAxisMin) {
				// Goes through the property setter, so the gamma and concentration are
				// recalculated from the clamped value.
				LimitLinePercentEffect = m_percentEffectData.YAxisMin.ToString();
			}
			else if (m_limitLinePercentEffect > m_percentEffectData.YAxisMax) {
				LimitLinePercentEffect = m_percentEffectData.YAxisMax.ToString();
			}
		}
		/// <summary>
		/// Add empty dummy data definition
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="series"></param>
		protected void AddBlankDataSeries(C1Chart chart, ChartDataSeries series) {
			// A single point at the axis minimums keeps the series valid for the chart, and it is
			// hidden so nothing is drawn.
			double[] xValues = {chart.ChartArea.AxisX.Min};
			double[] yValues = {chart.ChartArea.AxisY.Min};
			series.X.CopyDataIn(xValues);
			series.Y.CopyDataIn(yValues);
			series.Display = SeriesDisplayEnum.Hide;
		}
		/// <summary>
		/// Get the 'x' point of the specified 'DataPoint' in the context of the x-axis of the graph.
		/// This defaults to returning the concentration value of the point.  Sub-classes may
		/// override to return something else.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual double GetXAxisPoint(DataPoint point) {
			return point.Concentration;
		}
		/// <summary>
		/// Get the label for the graph's x-axis.  This defaults to 'Concentration'.  Sub-classes may
		/// override to return something else.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetXAxisLabel() {
			return OmniResources.LoadString("GraphFormat.Concentration");
		}
		#endregion

		#region Attributes - private
		private double m_limitLineGamma = 0.0;
		private double m_limitLinePercentEffect = 0.0;
		private double m_limitLineConcentration = 0.0;
		#endregion

		#region Data Members - Constants
		/// <summary>Degree to rotate x-axis labels</summary>
		protected const int XAxisRot = 90;
		/// <summary>Point color for plot time 1</summary>
		protected readonly Color TestTime1Color = Color.Green;
		/// <summary>Point color for plot time 2</summary>
		protected readonly Color TestTime2Color = Color.Red;
		/// <summary>Point color for plot time 3</summary>
		protected readonly Color TestTime3Color = Color.Blue;
		/// <summary>Point shape plot time 1</summary>
		protected readonly SymbolShapeEnum TestTime1Shape = SymbolShapeEnum.Dot;
		/// <summary>Point shape plot time 2</summary>
		protected readonly SymbolShapeEnum TestTime2Shape = SymbolShapeEnum.Tri;
		/// <summary>Point shape plot time 3</summary>
		protected readonly SymbolShapeEnum TestTime3Shape = SymbolShapeEnum.Star;
		#endregion

		#region Data Members - Protected
		/// <summary>The result being rendered</summary>
		protected SampleResult m_result = null;
		/// <summary>The test time to be rendered</summary>
		protected int m_testTime = 0;
		/// <summary>Calculated Gamma values for this data set</summary>
		protected GammaGraphData m_gammaData = null;
		/// <summary>Calculated percent effect values for this data set</summary>
		protected PercentEffectGraphData m_percentEffectData = null;
		/// <summary>Optional calculation exception</summary>
		protected MicrotoxOmniException m_statException = null;
		/// <summary>Set to true if there are calculation errors in the reduction</summary>
		protected bool m_calculationErrors = false;
		#endregion
	}
}
