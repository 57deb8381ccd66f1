/*
 * Keeps Reading objects in insertion order in an untyped ArrayList and offers count, append,
 * clear, a null-returning indexer and enumeration.
 */
using System.Collections;

namespace GARDETRA.MicrotoxOmni.Core.Results
{
	public class ReadingCollection : IEnumerable
	{
		private ArrayList m_readings = new ArrayList();

		public ReadingCollection()
		{
		}

		public int Count
		{
			get {return m_readings.Count;}
		}

		public void ClearAll()
		{
			m_readings.Clear();
		}

		public void AddReading(Reading reading) 
		{
			m_readings.Add(reading);
		}

		/// <summary>
		/// An index at or past Count gives null rather than throwing; a negative index still
		/// reaches ArrayList and throws.
		/// </summary>
		public Reading this[int index]
		{
			get 
			{
				if (index < m_readings.Count)
				{
					return (Reading) m_readings[index];
				}
				else
				{
					return null;
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_readings.GetEnumerator();
		}

	}
}
