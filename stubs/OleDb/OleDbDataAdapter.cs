// Stands in for the Jet OLE DB provider, which cannot be had here (Mono's System.Data.OleDb is not
// implemented): fills a data set from a command through Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbDataAdapter
	{
		private OleDbCommand m_selectCommand;

		public OleDbDataAdapter()
		{
		}

		public OleDbCommand SelectCommand
		{
			get { return m_selectCommand; }
			set { m_selectCommand = value; }
		}

		public int Fill(DataSet dataSet)
		{
			using (SqliteCommand command = m_selectCommand.CreateSqliteCommand())
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
			{
				return adapter.Fill(dataSet);
			}
		}
	}
}
