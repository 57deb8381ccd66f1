/*
 * Holds the process-wide IOmniDatabase in a static field. CreateInstance(path) checks that the
 * file exists, builds an OLE DB connection string from the database settings and replaces any
 * earlier instance. Instance() and the parameterless CreateInstance() only return the existing
 * instance and throw InvalidOperationException if none was created. Static helpers turn raw field
 * values into .NET types, mapping DBNull to a default value.
 */
using System;
using System.Data.OleDb;
using GARDETRA.MicrotoxOmni.Core.Database;
using GARDETRA.MicrotoxOmni.Core.Resources;


/// <summary>
/// Summary description for OmniDatabase.
/// </summary>
namespace GARDETRA.MicrotoxOmni.Core.Database
{
	//------------------------------------------------------------------------
	//
	//					class OmniDatabase
	//
	//------------------------------------------------------------------------
	public class OmniDatabase
	{
		/// <summary>
		/// Empty until CreateInstance(path) runs; read by SelectedDatabaseFullPath.
		/// </summary>
		static string		m_selectedDatabasePath = string.Empty;
		
		static IOmniDatabase	m_db = null;

		/// <summary>
		/// Protected constructor, since every member is static.
		/// </summary>
		protected OmniDatabase() {}
	
		public static IOmniDatabase Instance()
		{
			if(null != m_db)
			{
				return	m_db;
			}
			else
			{
				throw new InvalidOperationException("Error opening the database.");
			}
		}

		public static IOmniDatabase CreateInstance(string databasePath)
		{
			if(!System.IO.File.Exists(databasePath))
			{
				throw new System.IO.FileNotFoundException("The provided database file does not exist.");
			}

			// The path is recorded before the connection is configured, so it is kept even if a
			// later step throws.
			m_selectedDatabasePath = databasePath;
			string provider = MicrotoxOmniSettings.Instance().Database.ProviderString;
			string user = MicrotoxOmniSettings.Instance().Database.User;
			string password = MicrotoxOmniSettings.Instance().Database.Password;

			m_db = new GARDETRA.MicrotoxOmni.PC.Database.OmniAccessDatabase();
			// Provider, user and password come from the shared settings; only the data source
			// changes from call to call.
			string connectString = "Provider=" + provider + ";" + "Data Source=" + databasePath + ";" + "User Id=" + user + ";" + "Password=" + password + ";";
			m_db.ConfigProvider(connectString);

			if(null == m_db)
			{
				throw new NullReferenceException("Error accessing the MicrotoxOmni database: Database Not Open.");
			}

			return m_db;
		}

		public static IOmniDatabase CreateInstance()
		{
            if (null == m_db)
            {
                throw new InvalidOperationException("Error opening the database.");
			}

			return m_db;
		}

		public static int ConvertToInt(object fieldValue)
		{
			// DBNull maps to 0. Any value Convert.ToInt32 rejects or cannot fit, such as "abc" or
			// 3e10, becomes a bare InvalidCastException. Fractional doubles round to even, so 2.5
			// becomes 2.
			if(fieldValue == DBNull.Value)
			{
				return 0;
			}

			int convReturn = 0;
			try
			{
				convReturn = Convert.ToInt32(fieldValue);
			}
			catch (Exception)
			{
				throw new System.InvalidCastException();
			}
			return convReturn;

		}

		public static string ConvertToString(object fieldValue)
		{
			// DBNull becomes an empty string rather than null.
			if(fieldValue == DBNull.Value)
			{
				return "";
			}

			string convReturn = "";
			try
			{
				convReturn	= Convert.ToString(fieldValue);
			}
			catch (Exception)
			{
				throw new System.InvalidCastException();
			}
			return convReturn;
		}

		public static double ConvertToDouble(object fieldValue)
		{
			if(fieldValue == DBNull.Value)
			{
				return 0;
			}

			double convReturn = 0.0;
			try
			{
				convReturn = Convert.ToDouble(fieldValue);
			}
			catch (Exception)
			{
				throw new System.InvalidCastException();
			}
			return convReturn;
		}

		public static bool ConvertToBool(object fieldValue)
		{
			if(fieldValue == DBNull.Value)
			{
				return false;
			}

			bool convReturn	= false;
			try
			{
				convReturn	= Convert.ToBoolean(fieldValue);
			}
			catch (Exception)
			{
				throw new System.InvalidCastException();
			}
			return convReturn;
		}

		public static DateTime ConvertToDateTime(object fieldValue)
		{
			// Both the DBNull result and the initial value come from the current IOmniDatabase.
			// This throws InvalidOperationException when no database has been created, even for
			// DBNull input.
			DateTime	dbNull = Instance().DateTime_Null;
			if(fieldValue == DBNull.Value)
			{
				return	dbNull;
			}

			DateTime	returnDate = Instance().DateTime_Null;
			try
			{
				returnDate = Convert.ToDateTime(fieldValue);
			}
			catch (Exception)
			{
				throw new System.InvalidCastException();
			}
			return returnDate;
		}

		public static string SelectedDatabaseFullPath
		{
			get
			{
				// Before any database is selected this returns the empty string rather than
				// throwing.
				if (m_selectedDatabasePath == null)
				{
					throw new InvalidOperationException("Error opening the database.");
				}

				return m_selectedDatabasePath;
			}
		}
	}
}
