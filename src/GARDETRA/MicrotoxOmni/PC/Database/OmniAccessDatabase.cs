/*
 * Implements IOmniDatabase over one OLE DB connection and one reusable command object. Callers set
 * a stored procedure, add typed parameters, then run one of the Execute methods. Each Execute
 * opens the connection if needed and closes it in a finally block, so no connection stays open
 * between calls. The command and its parameters are shared state, so one sequence must be set up
 * and run before another begins. ExecuteNonQuery also fetches @@IDENTITY through the same command
 * and keeps the last positive value in LastIdentity.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using GARDETRA.MicrotoxOmni.Core.Database;

/// <summary>
/// Summary description for OmniAccessDatabase.
/// </summary>
/// 
namespace GARDETRA.MicrotoxOmni.PC.Database
{
    public class OmniAccessDatabase : IOmniDatabase
    {
        /// <summary>
        /// Created in the constructor with no connection string; ConfigProvider must supply one
        /// before any Execute call can open it.
        /// </summary>
        private OleDbConnection m_dbConnection = null;
        /// <summary>
        /// Created by SetStoredProcedure or GetLastIdentity on first use and reused afterwards. It
        /// holds the parameters added since the last SetStoredProcedure.
        /// </summary>
        private OleDbCommand m_dbCommand = null;
        /// <summary>
        /// Stays -1 until a statement produces a positive identity, and keeps its previous value
        /// when a later statement yields none.
        /// </summary>
        private int m_lastIdentity = -1;


        public OmniAccessDatabase()
        {
            m_dbConnection = new OleDbConnection();
        }

        /// <summary>
        /// An interface for configuring the database provider.  
        /// </summary>
        /// <param name="connectionString"></param>
        public void ConfigProvider(string connectionString)
        {
            if (m_dbConnection == null)
            {
                m_dbConnection = new OleDbConnection(connectionString);
            }
            else
            {
                // An open connection is closed first, because ADO.NET refuses a new connection
                // string on an open connection.
                if (m_dbConnection.State != System.Data.ConnectionState.Closed)
                {
                    m_dbConnection.Close();
                }
                m_dbConnection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Closes the connection to the database and cleans up all other references.
        /// </summary>
        public void CloseDatabase()
        {
            if (m_dbConnection != null)
            {
                m_dbConnection.Close();
            }
        }

        /// <summary>
        /// Gets the connection string for the database.
        /// </summary>
        public string ConnectionString
        {
            get { return m_dbConnection.ConnectionString; }
        }

        public void ClearParameters()
        {
            if (m_dbCommand != null)
            {
                m_dbCommand.Parameters.Clear();
            }
        }

        /// <summary>
        /// Sets the stored procedure command text for the connection and clears any parameters.
        /// </summary>
        /// <param name="storedProcedure"></param>
        public void SetStoredProcedure(string storedProcedure)
        {
            // The first call binds a new command to the connection. Later calls reuse it, changing
            // the text and dropping old parameters, so parameters must be added after this call.
            if (m_dbCommand == null)
            {
                m_dbCommand = new OleDbCommand(storedProcedure, m_dbConnection);
            }
            else
            {
                m_dbCommand.CommandText = storedProcedure;
                ClearParameters();
            }
            // Set on every call because GetLastIdentity switches the shared command to
            // CommandType.Text.
            m_dbCommand.CommandType = CommandType.StoredProcedure;
        }

        // base add parameter
        private void AddNewParameter(OleDbParameter queryParam)
        {
            // Until a command exists, the parameter is not stored anywhere.
            if (m_dbCommand != null)
            {
                m_dbCommand.Parameters.Add(queryParam);
            }
        }
        

        public void AddParameter(string name, string param)
        {
            // OLE DB binds parameters by position, not by name, so the order of AddParameter calls
            // must match the procedure's parameter order.
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.VarWChar);
            queryParam.Value = param;
            this.AddNewParameter(queryParam);
        }

        /// <summary>
        /// These overloads are explicit interface implementations, callable only through an
        /// IOmniDatabase reference. Each maps its .NET type to a matching OleDbType.
        /// </summary>
        void IOmniDatabase.AddParameter(string name, int param)
        {
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.Integer);
            queryParam.Value = param;
            this.AddNewParameter(queryParam);
        }

        void IOmniDatabase.AddParameter(string name, double param)
        {
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.Double);
            queryParam.Value = param;
            this.AddNewParameter(queryParam);
        }

        void IOmniDatabase.AddParameter(string name, bool param)
        {
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.Boolean);
            this.AddNewParameter(queryParam);
            queryParam.Value = param;
        }

        void IOmniDatabase.AddParameter(string name, DateTime param)
        {
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.Date);
            queryParam.Value = param;
            this.AddNewParameter(queryParam);
        }

        void IOmniDatabase.AddParameter(string name, byte param)
        {
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.TinyInt);
            queryParam.Value = param;
            this.AddNewParameter(queryParam);
        }

        void IOmniDatabase.AddParameter(string name, byte[] param)
        {
            OleDbParameter queryParam = new OleDbParameter(name, OleDbType.LongVarBinary);
            queryParam.Value = param;
            this.AddNewParameter(queryParam);
        }

        void IOmniDatabase.AddNullParameter(string name)
        {
            // Passes DBNull.Value as the value, so the procedure receives a database NULL for this
            // parameter.
            OleDbParameter queryParam = new OleDbParameter(name, DBNull.Value);
            this.AddNewParameter(queryParam);
        }

        public object ExecuteScalar()
        {
            // Guards against running before SetStoredProcedure or GetLastIdentity has created a
            // command.
            if ((m_dbConnection == null) || (m_dbCommand == null))
            {
                throw new DataException("The database connection or command object is null.");
            }
            object retValue = null;

            try
            {
                if (m_dbConnection.State != System.Data.ConnectionState.Open)
                {
                    m_dbConnection.Open();
                }
                // Returns the first column of the first row, or null when the result set has no
                // rows.
                retValue = m_dbCommand.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closing in finally releases the connection whether or not the command threw.
                m_dbConnection.Close();
            }
            return retValue;
        }

        public int ExecuteNonQuery()
        {
            if ((m_dbConnection == null) || (m_dbCommand == null))
            {
                throw new DataException("The database connection or command object is null.");
            }
            int retValue = 0;

            try
            {
                if (m_dbConnection.State != System.Data.ConnectionState.Open)
                {
                    m_dbConnection.Open();
                }
                retValue = m_dbCommand.ExecuteNonQuery();
                // GetLastIdentity reuses the shared command, so after this call it holds SELECT
                // @@IDENTITY with no parameters. SetStoredProcedure must be called again before
                // the next Execute. It runs while the connection is still open, since @@IDENTITY
                // is reported per connection.
                int lastIden = this.GetLastIdentity();
                // A zero or -1 result leaves the earlier LastIdentity in place.
                if (lastIden > 0)
                {
                    m_lastIdentity = lastIden;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_dbConnection.Close();
            }
            return retValue;
        }

        public DataTable ExecuteRecordset()
        {
            if ((m_dbConnection == null) || (m_dbCommand == null))
            {
                throw new DataException("The database connection or command object is null.");
            }
            DataSet dataSet = new DataSet();
            DataTable data = null;
            OleDbDataAdapter adapter = new OleDbDataAdapter();

            try
            {
                if (m_dbConnection.State != System.Data.ConnectionState.Open)
                {
                    m_dbConnection.Open();
                }
                // The adapter uses the shared command, parameters included, as its select command.
                adapter.SelectCommand = m_dbCommand;
                adapter.Fill(dataSet);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                m_dbConnection.Close();
            }
            // With no result set, null is returned. The table is detached from the DataSet because
            // a DataTable can belong to only one DataSet, so callers can add it to another.
            if (dataSet.Tables.Count > 0)
            {
                data = dataSet.Tables[0];
                dataSet.Tables.Remove(data);
            }
            return data;
        }

        private int GetLastIdentity()
        {
            if (m_dbConnection == null)
            {
                throw new OmniDatabaseException(OmniDatabaseException.Code.OpenConnectionFailure, OmniDatabaseException.Severity.Fatal);
            }

            int retValue = -1;
            string queryString = "SELECT @@IDENTITY";

            if (m_dbCommand == null)
            {
                m_dbCommand = new OleDbCommand(queryString, m_dbConnection);
            }
            else
            {
                m_dbCommand.CommandText = queryString;
                this.ClearParameters();
                m_dbCommand.CommandType = CommandType.Text;
            }

            try
            {
                if (m_dbConnection.State != System.Data.ConnectionState.Open)
                {
                    m_dbConnection.Open();
                }
                object scalarValue = m_dbCommand.ExecuteScalar();

                // DBNull means no identity is available on this connection, and -1 is returned.
                if (scalarValue != DBNull.Value)
                {
                    retValue = Convert.ToInt32(scalarValue);
                }
            }
            catch (System.Exception)
            {
                // Any failure, including a conversion error, surfaces as a fatal
                // RunStoredProcedureFailure without the original as inner exception.
                throw new OmniDatabaseException(OmniDatabaseException.Code.RunStoredProcedureFailure, OmniDatabaseException.Severity.Fatal);
            }
            finally
            {
                m_dbConnection.Close();
            }
            return retValue;
        }

        public int LastIdentity
        {
            get { return m_lastIdentity; }
        }

        string IOmniDatabase.DateTimeFormat
        {
            get { return "yyyy-mm-dd"; }
        }

        string IOmniDatabase.Wildcard_AnyString
        {
            // The ANSI SQL LIKE wildcard matching any run of characters.
            get { return "%"; }
        }

        DateTime IOmniDatabase.Wildcard_DateBegin
        {
            // Wildcard_DateBegin and Wildcard_DateEnd return a fixed earliest date and today's
            // date at midnight as the bounds of a wildcard date range.
            get { return new DateTime(2005, 1, 1); }
        }

        DateTime IOmniDatabase.Wildcard_DateEnd
        {
            get { return DateTime.Today; }
        }

        DateTime IOmniDatabase.DateTime_Null
        {
            // Equal to DateTime.MinValue. OmniDatabase.ConvertToDateTime returns it for database
            // nulls.
            get { return new DateTime(1, 1, 1); }
        }
    }
}
