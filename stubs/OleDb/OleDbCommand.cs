// Stand-in for System.Data.OleDb.OleDbCommand and its parameters, run by Npgsql.
// A stored procedure is the PostgreSQL function of that name, its parameters passed by position;
// in a text command each ? outside quotes is the next parameter. Strings go untyped, so that
// PostgreSQL reads them as it reads a quoted literal.
using System.Data.Common;
using System.Text;
using Npgsql;
using NpgsqlTypes;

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

		public string CommandText
		{
			get { return command.CommandText; }
			set { command.CommandText = value; }
		}

		public CommandType CommandType
		{
			get { return command.CommandType; }
			set { command.CommandType = value; }
		}

		public OleDbParameterCollection Parameters { get; private set; }

		public OleDbDataReader ExecuteReader()
		{
			if (command.CommandType == CommandType.Text)
				command.CommandText = numberMarkers(command.CommandText);
			try
			{
				return new OleDbDataReader(command.ExecuteReader());
			}
			catch (DbException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		// Npgsql names its parameters: the n-th ? becomes @pn, and the n-th parameter is named pn.
		private string numberMarkers(string sql)
		{
			StringBuilder text = new StringBuilder();
			bool quoted = false;
			int n = 0;
			foreach (char c in sql)
			{
				if (c == '\'')
					quoted = !quoted;
				if (c != '?' || quoted)
					text.Append(c);
				else
				{
					command.Parameters[n].ParameterName = "p" + ++n;
					text.Append("@p" + n);
				}
			}
			return text.ToString();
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
			// This Add drops the name and returns nothing, unlike the real collection's Add, which
			// returns the new OleDbParameter carrying that name.
			NpgsqlParameter parameter = new NpgsqlParameter();
			parameter.Value = value;
			if (value is string)
				parameter.NpgsqlDbType = NpgsqlDbType.Unknown;
			parameters.Add(parameter);
		}
	}
}
