// Stand-in for the C1.Win.C1Chart chart control, which cannot be had here. It draws nothing: it keeps
// what the library's Format classes set on it (series data, labels, axis settings) so a caller can read it back.
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1Chart
{
	public enum Chart2DTypeEnum { XYPlot }
	public enum LinePatternEnum { None, Solid, Dash }
	public enum SymbolShapeEnum { None, Dot, Box, Tri, Star, Triangle, Plus }
	public enum AttachMethodEnum { DataIndex }
	public enum LabelCompassEnum { North, West }
	public enum SeriesDisplayEnum { Show, Hide }
	public enum AnnotationMethodEnum { Values, ValueLabels }
	public enum FormatEnum { NumericGeneral, Custom }
	public enum TickMarksEnum { None, Outside }

	/// <summary>
	/// The chart: its area, its one chart group, its labels, header, legend and back colour.
	/// </summary>
	public class C1Chart
	{
		public ChartArea ChartArea = new ChartArea();
		public ChartGroups ChartGroups = new ChartGroups();
		public ChartLabels ChartLabels = new ChartLabels();
		public ChartTitle Header = new ChartTitle();
		public ChartLegend Legend = new ChartLegend();
		public Color BackColor;

		/// <summary>
		/// Puts the chart back as it was made.
		/// </summary>
		public void Reset()
		{
			ChartArea = new ChartArea();
			ChartGroups = new ChartGroups();
			ChartLabels = new ChartLabels();
			Header = new ChartTitle();
			Legend = new ChartLegend();
		}
	}

	public class ChartTitle
	{
		public string Text = "";
	}

	public class ChartLegend
	{
		public bool Visible = true;
	}

	public class ChartArea
	{
		public Axis AxisX = new Axis();
		public Axis AxisY = new Axis();
		public ChartMargins Margins = new ChartMargins();
	}

	public class ChartMargins
	{
		public int Left, Top, Right, Bottom;
	}

	public class Axis
	{
		public bool IsLogarithmic;
		public double Min, Max;
		public int AnnotationRotation;
		public string Text = "";
		public AnnotationMethodEnum AnnoMethod;
		public ValueLabelsCollection ValueLabels = new ValueLabelsCollection();
		public FormatEnum AnnoFormat;
		public string AnnoFormatString = "";
		public bool AutoMajor;
		public TickMarksEnum TickMinor;
	}

	/// <summary>
	/// Axis labels placed at given values.
	/// </summary>
	public class ValueLabelsCollection : List<KeyValuePair<double, string>>
	{
		public void Add(double value, string text)
		{
			Add(new KeyValuePair<double, string>(value, text));
		}
	}

	public class ChartGroups
	{
		public ChartGroup Group0 = new ChartGroup();
	}

	public class ChartGroup
	{
		public Chart2DTypeEnum ChartType;
		public ChartData ChartData = new ChartData();
	}

	public class ChartData
	{
		public ChartDataSeriesCollection SeriesList = new ChartDataSeriesCollection();
		public double Hole;
	}

	public class ChartDataSeriesCollection : List<ChartDataSeries>
	{
		/// <summary>
		/// Adds the series and returns its index.
		/// </summary>
		public new int Add(ChartDataSeries series)
		{
			base.Add(series);
			return Count - 1;
		}
	}

	public class ChartDataSeries
	{
		public string Label = "";
		public bool LegendEntry = true;
		public ChartLineStyle LineStyle = new ChartLineStyle();
		public ChartSymbolStyle SymbolStyle = new ChartSymbolStyle();
		public ChartDataArray X = new ChartDataArray();
		public ChartDataArray Y = new ChartDataArray();
		public SeriesDisplayEnum Display;
	}

	/// <summary>
	/// The values of one coordinate of a series, held as doubles.
	/// </summary>
	public class ChartDataArray : List<double>
	{
		/// <summary>
		/// Replaces the values with those of an array of numbers.
		/// </summary>
		public void CopyDataIn(object data)
		{
			Clear();
			foreach (object value in (System.Array)data)
			{
				Add(System.Convert.ToDouble(value));
			}
		}
	}

	public class ChartLineStyle
	{
		public LinePatternEnum Pattern;
		public Color Color;
	}

	public class ChartSymbolStyle
	{
		public SymbolShapeEnum Shape;
		public Color Color;
		public int Size;
	}

	public class ChartLabels
	{
		public LabelsCollection LabelsCollection = new LabelsCollection();
	}

	public class LabelsCollection : List<Label>
	{
		public Label AddNewLabel()
		{
			Label label = new Label();
			Add(label);
			return label;
		}
	}

	public class Label
	{
		public AttachMethodEnum AttachMethod;
		public AttachMethodData AttachMethodData = new AttachMethodData();
		public bool Connected;
		public int Offset;
		public LabelCompassEnum Compass;
		public string Text = "";
		public bool Visible;
		public LabelStyle Style = new LabelStyle();
	}

	public class AttachMethodData
	{
		public int GroupIndex, SeriesIndex, PointIndex;
	}

	public class LabelStyle
	{
		public Color ForeColor;
	}
}
