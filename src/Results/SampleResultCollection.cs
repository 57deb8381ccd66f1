/*
 * Keeps an ordered, untyped list of SampleResult objects with lookup by the pair of result ID and
 * instrument ID, merging, sorting by date and conversion to a DataTable for list display. Nothing
 * blocks duplicates: adding or merging the same result twice stores it twice.
 */
using System;
using System.Data;
using System.Collections;
using GARDETRA.MicrotoxOmni.Core.Protocol;

namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public class SampleResultCollection : IEnumerable
	{
		// instance variables
		private ArrayList m_sampleResults = new ArrayList();

		public SampleResultCollection()
		{
		}

		// properties
		public int Count
		{
			get {return m_sampleResults.Count;}
		}

		// methods
		public void ClearAll()
		{
			m_sampleResults.Clear();
		}

		public void AddSampleResult(SampleResult result)
		{
			m_sampleResults.Add(result);
		}

		/// <summary>
		/// Removes only the first occurrence, matched by reference because SampleResult does not
		/// override Equals.
		/// </summary>
		public void Remove(SampleResult result)
		{
			m_sampleResults.Remove(result);
		}

		// indexer - note this is not generic, but rather 
		// assumes that all are test results
		public SampleResult this[int index]
		{
			get 
			{
				if (index < m_sampleResults.Count)
				{
					return (SampleResult) m_sampleResults[index];
				}
				else 
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Linear scan returning the first result matching both keys; instrument IDs compare as
		/// ordinal, case-sensitive strings.
		/// </summary>
		public SampleResult GetSampleResult(int resultID, string instrumentID)
		{
			foreach (SampleResult sampleResult in m_sampleResults) 
			{
				if (sampleResult.ResultID == resultID && 
					sampleResult.InstrumentID == instrumentID)
				{
					return sampleResult;
				}
			}
			// didn't find it
			return null;
		}

		/// <summary>
		/// Every column except Date is untyped and so holds strings, including ResultID. Rows
		/// follow the current list order, so SortByDate must run first for date order. Only plain
		/// fields are read, so building the table loads no readings or protocols.
		/// </summary>
		public DataTable GetResultListDataTable()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Test Result Name");
			table.Columns.Add("Date", typeof(DateTime));
			table.Columns.Add("Protocol");
			table.Columns.Add("Location");
			table.Columns.Add("User");
			table.Columns.Add("ResultID");
			table.Columns.Add("InstrumentID");
			for (int i = 0; i < m_sampleResults.Count; i++)
			{
				DataRow row = table.NewRow();
				row["Test Result Name"] = this[i].TestResultName;
				row["User"] = this[i].UserID;
				row["Date"] = this[i].TestDate;
				row["Protocol"] = this[i].ProtocolTestName;
				row["Location"] = this[i].TestLocation;
				row["ResultID"] = this[i].ResultID;
				row["InstrumentID"] = this[i].InstrumentID;
				table.Rows.Add(row);
			}
			return table;
		}

		/// <summary>
		/// Appends the same object references, in the source collection's order.
		/// </summary>
		public void Merge(SampleResultCollection resultsToMerge)
		{
			// merge all items in resultsToMerge with this collection
			foreach (SampleResult result in resultsToMerge) 
			{
				this.AddSampleResult(result);
			}
		}

		/// <summary>
		/// ArrayList.Sort is not stable, so results with equal test dates may swap places.
		/// </summary>
		public void SortByDate()
		{
			// calls the IComparable interface implemented by SampleResult class
			m_sampleResults.Sort();
		}

		// required method for IEnumerable
		public IEnumerator GetEnumerator()
		{
			return m_sampleResults.GetEnumerator();
		}
	}
}
