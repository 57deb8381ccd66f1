/*
 * Abstracts a database reached through stored procedures. A connection string configures the
 * provider, then a procedure name and typed named parameters are staged, and one of three execute
 * calls runs it, returning a scalar, an affected-row count or a DataTable. Callers in this
 * document call SetStoredProcedure, then AddParameter, then one execute method; the remaining
 * members expose provider-specific formats and values.
 */
using System;
using System.Data;

namespace GARDETRA.MicrotoxOmni.Core.Database
{
	public interface IOmniDatabase
	{
		#region Connection Management
		#region Configure ADO Provider/Connection
		void ConfigProvider(string connectionString);
		#endregion

		void CloseDatabase();

		string ConnectionString { get; }
		#endregion

		#region Command Execution
		#region Stored Procedure Executions
		void ClearParameters();
		
		void SetStoredProcedure(string storedProcedure);
		
		void AddParameter(string name, string param);
		void AddParameter(string name, int param);
		void AddParameter(string name, double param);
		void AddParameter(string name, bool param);
		void AddParameter(string name, DateTime param);
		void AddParameter(string name, byte param);
        void AddParameter(string name, byte[] param);

        void AddNullParameter(string name);

		object ExecuteScalar();
		
		int ExecuteNonQuery();
		
		DataTable ExecuteRecordset();
		#endregion
		#endregion

		#region Status
		int LastIdentity { get; }
		#endregion

		#region String Formatting
		string DateTimeFormat { get; }
		
		string Wildcard_AnyString { get; }
		
		DateTime Wildcard_DateBegin { get; }
		
		DateTime Wildcard_DateEnd { get; }
		
		DateTime DateTime_Null { get; }
		#endregion
	}
}
