// Stand-in for System.Data.OleDb.OleDbCommand and its parameters, run by Npgsql.
// A stored procedure is the PostgreSQL function of that name, its parameters passed by position.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
	public class OleDbCommand
	{
		private readonly NpgsqlCommand command;

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			command = new NpgsqlCommand(cmdText, connection.Connection);
			Parameters = new OleDbParameterCollection(command.Parameters);
		}

		public CommandType CommandType
		{
			get { return command.CommandType; }
			set { command.CommandType = value; }
		}

		public OleDbParameterCollection Parameters { get; private set; }

		public OleDbDataReader ExecuteReader()
		{
			try
			{
				return new OleDbDataReader(command.ExecuteReader());
			}
			catch (DbException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}
	}

	public class OleDbParameterCollection
	{
		private readonly NpgsqlParameterCollection parameters;

		internal OleDbParameterCollection(NpgsqlParameterCollection parameters)
		{
			this.parameters = parameters;
		}

		// The engine's names (param1, param2, ...) are not the function's argument names: the value goes by position.
		public void Add(string parameterName, object value)
		{
			NpgsqlParameter parameter = new NpgsqlParameter();
			parameter.Value = value;
			parameters.Add(parameter);
		}
	}
}
