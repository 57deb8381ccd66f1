// Stands in for the Jet OLE DB provider, which cannot be had here (Mono's System.Data.OleDb is not
// implemented): a command run by Mono.Data.Sqlite on the connection's database file.
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// A command. A stored procedure is a saved query: its SQL is looked up by name in the
	/// SavedQueries table of the database file, and the parameters are bound by position as Jet
	/// does, the i-th one as @pi, whatever name the caller gave it. Text runs as given, except
	/// Jet's SELECT @@IDENTITY, which is answered with the last row inserted on the connection.
	/// </summary>
	internal class OleDbCommand
	{
		private string m_commandText;
		private OleDbConnection m_connection;
		private CommandType m_commandType = CommandType.Text;
		private OleDbParameterCollection m_parameters = new OleDbParameterCollection();

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			m_commandText = commandText;
			m_connection = connection;
		}

		public string CommandText
		{
			get { return m_commandText; }
			set { m_commandText = value; }
		}

		public CommandType CommandType
		{
			get { return m_commandType; }
			set { m_commandType = value; }
		}

		public OleDbParameterCollection Parameters
		{
			get { return m_parameters; }
		}

		public object ExecuteScalar()
		{
			using (SqliteCommand command = CreateSqliteCommand())
			{
				return command.ExecuteScalar();
			}
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand command = CreateSqliteCommand())
			{
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The SQLite command for this command's SQL and parameters, on the open connection.
		/// </summary>
		internal SqliteCommand CreateSqliteCommand()
		{
			SqliteCommand command = m_connection.Connection.CreateCommand();
			command.CommandText = GetSql();
			for (int i = 0; i < m_parameters.Count; i++)
			{
				object value = m_parameters[i].Value;
				command.Parameters.Add(new SqliteParameter("@p" + (i + 1), value == null ? DBNull.Value : value));
			}
			return command;
		}

		private string GetSql()
		{
			if (m_commandType == CommandType.StoredProcedure)
			{
				using (SqliteCommand lookup = m_connection.Connection.CreateCommand())
				{
					lookup.CommandText = "SELECT SQL FROM SavedQueries WHERE Name = @name";
					lookup.Parameters.Add(new SqliteParameter("@name", m_commandText));
					object sql = lookup.ExecuteScalar();
					if (sql == null)
					{
						throw new InvalidOperationException("No saved query named " + m_commandText + ".");
					}
					return (string)sql;
				}
			}
			if (string.Equals(m_commandText.Trim(), "SELECT @@IDENTITY", StringComparison.OrdinalIgnoreCase))
			{
				return "SELECT last_insert_rowid()";
			}
			return m_commandText;
		}
	}

	/// <summary>
	/// The parameters of a command, in binding order.
	/// </summary>
	internal class OleDbParameterCollection : List<OleDbParameter>
	{
	}
}
