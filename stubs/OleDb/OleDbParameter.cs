// Stands in for the Jet OLE DB provider, which cannot be had here (Mono's System.Data.OleDb is not
// implemented): a parameter value. Parameters are bound by position, so name and type are not kept;
// SQLite stores each value by its own type.
namespace System.Data.OleDb
{
	internal enum OleDbType { VarWChar, Integer, Double, Boolean, Date, TinyInt, LongVarBinary }

	internal class OleDbParameter
	{
		private object m_value;

		public OleDbParameter(string name, OleDbType dataType)
		{
		}

		public OleDbParameter(string name, object value)
		{
			m_value = value;
		}

		public object Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
