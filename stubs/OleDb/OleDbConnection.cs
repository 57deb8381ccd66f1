// Stands in for the Jet OLE DB provider, which cannot be had here (Mono's System.Data.OleDb is not
// implemented): a connection to the database file named by Data Source, handed to Mono.Data.Sqlite.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// A connection to one database file. Only Data Source is used; Provider, User Id and Password
	/// are accepted and ignored.
	/// </summary>
	internal class OleDbConnection
	{
		private string m_connectionString = "";
		private SqliteConnection m_connection = new SqliteConnection();

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ConnectionString
		{
			get { return m_connectionString; }
			set
			{
				DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
				jet.ConnectionString = value;
				object dataSource;
				jet.TryGetValue("Data Source", out dataSource);

				// As with Jet, a missing file is an error rather than a new empty database.
				SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
				sqlite.DataSource = Convert.ToString(dataSource);
				sqlite.FailIfMissing = true;
				m_connection.ConnectionString = sqlite.ToString();
				m_connectionString = value;
			}
		}

		public ConnectionState State
		{
			get { return m_connection.State; }
		}

		public void Open()
		{
			m_connection.Open();
		}

		public void Close()
		{
			m_connection.Close();
		}

		/// <summary>
		/// The SQLite connection the commands run on.
		/// </summary>
		internal SqliteConnection Connection
		{
			get { return m_connection; }
		}
	}
}
