using System;
using System.Data;

using GARDETRA.MicrotoxOmni.Core.Calculations;
using GARDETRA.MicrotoxOmni.Core.Common;
using GARDETRA.MicrotoxOmni.Core.Protocol;
using GARDETRA.MicrotoxOmni.Core.Resources;
using GARDETRA.MicrotoxOmni.Core.Results;

namespace GARDETRA.MicrotoxOmni.Core.Format {
	/// <summary>
	/// Implementation of GridFormatter class for DataGrid
	/// </summary>
	public abstract class GridFormat {
		/// <summary>
		/// Initialize a new instance
		/// </summary>
		/// <param name="result">The result being formatted</param>
		/// <param name="testTime">The test time [s] in the result to resolve the ambiguity of multiple
		/// test times.</param>
		public GridFormat(SampleResult result, int testTime) {
			m_result = result;
			m_testTime = testTime;
			// Manual color correction mode turns the color correction display on. The
			// ManualColorCorrection property can still change it later.
			if (result.ColorCorrection == ColorCorrectionMode.Manual) {
				m_showColorCorrection = true;
			}
		}
		/// <summary>
		/// Returns true if a string is a reasonable value to enter in the cell
		/// </summary>
		/// <param name="row">The row of the cell being changed.</param>
		/// <param name="col">The column of the cell being changed.</param>
		/// <param name="value">The value being validated</param>
		/// <returns></returns>
		public virtual bool ValidateCell(int row, int col, string value) {
			double dValue = 0.0;
			try {
				dValue = Convert.ToDouble(value);
			}
			catch {
				return false;
			}
			// Color correction cells are range-checked as absorbance. Other cells are limited only
			// by the length of the text, for example 10 characters, so any parsable number of that
			// length passes.
			if (col == ColorCorrectionColumn) {
				return ValidateAbsorbance(dValue);
			}
			else {
				if (value.Length > MaxLightReadingLength) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// If there is a color correction column, its index is returned.  Defaults to 'IllegalColumn'.
		/// </summary>
		public virtual int ColorCorrectionColumn {
			get { return IllegalColumn; }
		}
		/// <summary>
		/// Implementations updates the underlying collection of readings based on the updated
		/// cell data.  This method should only be called if a call to ValidatedCell returns
		/// true.
		/// </summary>
		/// <param name="row">The row of the cell being changed.</param>
		/// <param name="col">The column of the cell being changed.</param>
		/// <param name="value">The cell data</param>
		/// <exceptions>
		/// SampleResultException An implementation specific error occured persisting the value to the database.
		/// </exceptions>
		public virtual void UpdateCell(int row, int col, string value) {
			double updateValue = 0.0;
			try {
				updateValue = Convert.ToDouble( value );
			}
			catch {
				// Text that does not parse is reported as a manual data entry error, and nothing
				// is changed.
				throw new SampleResultException(SampleResultException.Code.ManualDataEntryError, MicrotoxOmniException.Severity.Normal);
			}
			Reading reading = GetReadingForRowCol(row, col);
			bool cc = IsColumnColorCorrection(col);
			if (reading != null) {
				if (cc == true) {
					// A color correction is applied only to sample readings. Control readings are
					// left unchanged, although they are still sent to the repository.
					if (reading.ReadingType == ReadingTypes.Sample) {
						reading.ColorCorrection = updateValue;
					}
				}
				else {
					reading.LightReading = updateValue;
					// Marking the reading as edited lets the grid show it in braces through
					// FormatTime0 and FormatTimeT.
					reading.Edited = true;
				}
			}
			// The repository is called even when the reading is null. The base GetReadingForRowCol
			// always returns null, so subclasses have to supply the reading.
			try {
				if (cc == true) {
					SampleResultRepository.Instance().UpdateColorCorrection(m_result, reading);
				}
				else {
					SampleResultRepository.Instance().UpdateReading(m_result, reading);
				}
			}
			catch (SampleResultException sx) {
				throw sx;
			}
		}
		/// <summary>
		/// If the specified cell is holding a Reading, this method returns the underlying reading.
		/// If the cell is not holding a reading a NULL reference is returned.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		public virtual Reading GetReadingForRowCol(int row, int col) {
			return null;
		}
		/// <summary>
		/// This method allows tabulated results in the DataGrid to scale based on the calculation
		/// results.  GridFormat instances may ignore calculation data, since the purpose of limited
		/// readings is to analyze Q/C results only.
		/// </summary>
		/// <param name="regression"></param>
		public virtual void SetCalculations(Reduction reduction, Regression regression, MicrotoxOmniException calcException) {
			m_reduction = reduction;
			m_regression = regression;
			m_statException = calcException;
		}
		/// <summary>
		/// Clear all calculations that have been done
		/// </summary>
		public virtual void Refresh() {
			// OVERRIDER NOTE: Must call base class method
			m_reduction = null;
			m_regression = null;
			m_statException = null;
		}
		/// <summary>
		/// This method informs the view if a row can be deleted from the pair.
		/// </summary>
		/// <param name="row">The control number index to retrieve</param>
		/// <returns>False</returns>
		public virtual bool CanDeleteRow(int row) {
			return false;
		}
		/// <summary>
		/// Returns false since individual control wells may not be ignored
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public virtual bool CanRestoreRow(int row) {
			return false;
		}
		/// <summary>
		/// This one is a little tricky because the View layer does not have any knowledge of how
		/// the rows are laid out, except that the control wells come first.  Therefore, to convert the
		/// view row number into a data index that means something to the model we need to subtract
		/// the number of controls from the row number.  We derive the data index from the collection
		/// of sample readings.
		/// </summary>
		/// <param name="row">The row number of the data table - but a negative control has
		/// already been performed.</param>
		public virtual void DeleteRow(int row) {
            ReadingCollection controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
			ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			// Control rows come first in the grid, so the number of controls is subtracted. For
			// example, with 3 controls, row 5 maps to sample index 2.
			Reading sampleReading = sampleReadings[row - controlReadings.Count];
			if (sampleReading != null) {
				// Ignoring a reading only sets a flag. The reading stays in the collection so that
				// RestoreRow can bring it back.
				sampleReading.Ignore = true;
			}
		}
		/// <summary>
		/// This method restores the row of data that should be ignored.  
		/// </summary>
		/// <param name="row">The row number of the data table - but a negative control has already
		/// been performed.</param>
		public virtual void RestoreRow(int row) {
            ReadingCollection controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
			ReadingCollection sampleReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Sample);
			// Uses the same mapping as DeleteRow: the row minus the number of controls.
			Reading sampleReading = sampleReadings[row - controlReadings.Count];
			if (sampleReading != null) {
				sampleReading.Ignore = false;
			}
		}
		/// <summary>
		/// Return true if the column is a color corrections column, false if it is not or there is
		/// no color correction column
		/// </summary>
		public virtual bool IsColumnColorCorrection(int col) {
			return false;
		}
		/// <summary>
		/// Return the DataTable with all formatting applied
		/// </summary>
		public abstract DataTable GetDataTable();
		/// <summary>
		/// Return true if the column is editable by the user.  
		/// </summary>
		/// <param name="colIndex">The index of the column in question</param>
		public abstract bool IsColumnEditable(int colIndex);
		/// <summary>
		/// Set the data table with all headers formatted up for the embedding view.  This method
		/// factors in protocol overrides to what certain column headers should be before attaching them.
		/// </summary>
		protected abstract void SetColumnHeadings(DataTable table);
		/// <summary>
		/// Returns true if the reduction calculations could not be properly performed - usually because
		/// of bad data.
		/// </summary>
		public bool CalculationErrors {
			get {
				// Without a reduction (before SetCalculations or after Refresh) only the exception
				// counts.
				return m_statException is ReductionException || m_statException is RegressionException
					|| (m_reduction != null && m_reduction.HasNonFatalCalculationErrors);
			}
		}
		/// <summary>
		/// Set to true to tells the grid formatter to utilize any light values stored in each Reading
		/// instance's color correction value.
		/// </summary>
		public bool ManualColorCorrection {
			get { return m_showColorCorrection; }
			set { m_showColorCorrection = value; }
		}
		/// <summary>
		/// Get the string used in the data grid to indicate the data point was used in the inhibition
		/// coefficient calculation or is considered invalid
		/// </summary>
		protected virtual string GetDataGridKey() {
			string legendUsed = OmniResources.LoadString("GridFormat.UsedInCalculation");
			string legendInvalid = OmniResources.LoadString("GridFormat.InvalidData");
			return "\r\n---------------\r\n" +
				legendUsed + "\r\n" +
				legendInvalid;
		}
		/// <summary>
		/// Get the 'IC' or 'EC' string depending on user settings.
		/// </summary>
		/// <returns></returns>
		public static string GetECICString() {
			if (MicrotoxOmniSettings.Instance().Calculations.UseEC) {
				return OmniResources.LoadString("GridFormat.EC");
			}
			else {
				return OmniResources.LoadString("GridFormat.IC");
			}
		}
		/// <summary>
		/// Return true if the row is a result row
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		protected virtual bool IsSampleRow(int row) {
			if (row < 0) {
				return false;
			}
            ReadingCollection controlReadings = m_result.GetReadingCollection(m_testTime, ReadingTypes.Control);
			// Rows at or after the last control row are sample rows. If the control collection is
			// null, no row is treated as a sample row.
			if (controlReadings != null && row >= controlReadings.Count) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns a standard string representation of concentration
		/// </summary>
		/// <param name="concentration"></param>
		/// <returns></returns>
		protected virtual string FormatConcentration(double concentration) {
			return FormatUtility.FormatDecimalPlaces(concentration, 2);
		}
		/// <summary>
		/// Returns a standard string representation of I0
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual string FormatTime0(DataPoint point) {
			string str = FormatUtility.FormatDecimalPlaces(point.Time0Reading, 0);
			// Readings longer than 6 characters switch to scientific notation so the column stays
			// narrow. Edited readings are wrapped in braces.
			if (str.Length > 6) {
				str = FormatUtility.FormatScientificNotation(point.Time0Reading);
			}
			if (point.Time0Edited) {
				str = "{" + str + "}";
			}
			return str;
		}
		/// <summary>
		/// Returns a standard string representation of It
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual string FormatTimeT(DataPoint point) {
			string str = FormatUtility.FormatDecimalPlaces(point.TimeTReading, 0);
			if (str.Length > 6) {
				str = FormatUtility.FormatScientificNotation(point.TimeTReading);
			}
			if (point.TimeTEdited) {
				str = "{" + str + "}";
			}
			return str;
		}
		/// <summary>
		/// Returns a standard string representation of gamma
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual string FormatGamma(DataPoint point) {
			string key = FormatUtility.FormatSignificantDigits(point.Gamma, 4);
			// The grid gives invalid precedence over used-in-calculation, which is the reverse of
			// the order in the graph point labels.
			if (point.Deleted) {
				key += Deleted;
			}
			else if (point.Invalid) {
				key += "*";
			}
			else if (point.UsedInCalculation) {
				key += "#";
			}
			return key;
		}
		/// <summary>
		/// Return a formatted percent effect string
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual string FormatPercentEffect(DataPoint point) {
			return FormatPercentEffect(point.PercentEffect);
		}
		/// <summary>
		/// Return a formatted percent effect string
		/// </summary>
		/// <param name="effect"></param>
		/// <returns></returns>
		protected virtual string FormatPercentEffect(double effect) {
			string str;
			// A magnitude of 100 or more is shown as a dash instead of a number, for example 100.0
			// or -150.0.
			if (Math.Abs(effect) >= 100.0) {
				str = Dash;
			}
			else {
				str = FormatUtility.FormatDecimalPlaces(effect, 2) + "%";
			}
			return str;
		}
		/// <summary>
		/// Return a formatted absorbance string
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual string FormatColorCorrection(DataPoint point) {
			return FormatUtility.FormatSignificantDigits(point.Absorbance, 4);
		}
		/// <summary>
		/// Returns true if 'absorbance' is within the absorbance range
		/// </summary>
		/// <param name="absorbance"></param>
		/// <returns></returns>
		protected virtual bool ValidateAbsorbance(double absorbance) {
			// Inclusive range of 0.0 to 4.0.
			return absorbance >= AbsorbanceMin && absorbance <= AbsorbanceMax;
		}
		#region Data Members
		/// <summary>Nominal character for formating a result row</summary>
		protected const string Dash = "-";
		/// <summary>Empty cell text</summary>
		protected const string Blank = "";
		/// <summary>Character appended to a data row</summary>
		protected const string Positive = "+";
		/// <summary>Character appended to a control row</summary>
		protected const string Negative = "-";
		/// <summary>Character appended to reading that has been deleted</summary>
		protected const string Deleted = "D";
		/// <summary>Maximum length of an entered light reading</summary>
		protected const int MaxLightReadingLength = 10;
		/// <summary>Minimum allowable color correction value</summary>
		protected const double AbsorbanceMin = 0.0;
		/// <summary>Maximum allowable color correction value</summary>
		protected const double AbsorbanceMax = 4.0;
		/// <summary>Use this value for columns that are never used</summary>
		protected const int IllegalColumn = -1;
		/// <summary>The result being formatted</summary>
		protected SampleResult m_result = null;
		/// <summary>The test time used to resolve ambiguous result versions</summary>
		protected int m_testTime = 0;
		/// <summary>The calculation instance, if any, used to provide the tablature information.
		/// If none are present, this field is null.</summary>
		protected Reduction m_reduction = null;
		/// <summary>The calculation instance, if any, used to provide the tablature information.
		/// If none are present, this field is null.</summary>
		protected Regression m_regression = null;
		/// <summary>Optional statistical exception</summary>
		protected MicrotoxOmniException m_statException = null;
		/// <summary>Show color correction</summary>
		protected bool m_showColorCorrection = false;
		#endregion
	}
}
