// Stand-in for System.Data.OleDb.OleDbConnection, whose Mono implementation throws
// NotImplementedException: the engine's connection string, less its Provider= part,
// opens a PostgreSQL connection through Npgsql.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal readonly NpgsqlConnection Connection;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder settings = new DbConnectionStringBuilder();
			settings.ConnectionString = connectionString;
			settings.Remove("Provider");
			Connection = new NpgsqlConnection(settings.ConnectionString);
		}

		public void Open()
		{
			try
			{
				Connection.Open();
			}
			catch (DbException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		public void Close()
		{
			Connection.Close();
		}
	}
}
