// Stand-in for System.Data.OleDb.OleDbDataReader over an Npgsql reader. Its schema table gives
// each column's OleDbType from the PostgreSQL type, and a size, precision and scale that are never DBNull.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
	/// <summary>
	/// Wraps an Npgsql reader and turns its read errors into OleDbException. Unlike the real
	/// OleDbDataReader, whose schema table has many more columns, GetSchemaTable here gives only
	/// these five, with DBNull or negative sizes as 0.
	/// </summary>
	public class OleDbDataReader
	{
		private readonly NpgsqlDataReader reader;

		internal OleDbDataReader(NpgsqlDataReader reader)
		{
			this.reader = reader;
		}

		public object this[int ordinal]
		{
			get { return reader.GetValue(ordinal); }
		}

		public bool Read()
		{
			try
			{
				return reader.Read();
			}
			catch (DbException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		public DataTable GetSchemaTable()
		{
			DataTable columns = reader.GetSchemaTable();
			DataTable schema = new DataTable("SchemaTable");
			schema.Columns.Add("ColumnName", typeof(string));
			schema.Columns.Add("ProviderType", typeof(int));
			schema.Columns.Add("ColumnSize", typeof(int));
			schema.Columns.Add("NumericPrecision", typeof(int));
			schema.Columns.Add("NumericScale", typeof(int));
			for (int i = 0; i < reader.FieldCount; i++)
			{
				DataRow column = columns.Rows[i];
				schema.Rows.Add(reader.GetName(i), (int)providerType(reader.GetDataTypeName(i)),
					toInt(column["ColumnSize"]), toInt(column["NumericPrecision"]), toInt(column["NumericScale"]));
			}
			return schema;
		}

		private static int toInt(object value)
		{
			return value == DBNull.Value ? 0 : Math.Max(Convert.ToInt32(value), 0);
		}

		private static OleDbType providerType(string typeName)
		{
			switch (typeName.Split('(')[0])
			{
				case "smallint":
				case "integer":
				case "bigint":
					return OleDbType.Integer;
				case "real":
					return OleDbType.Single;
				case "double precision":
					return OleDbType.Double;
				case "numeric":
					return OleDbType.Numeric;
				case "date":
					return OleDbType.Date;
				case "time without time zone":
					return OleDbType.DBTime;
				case "timestamp without time zone":
					return OleDbType.DBTimeStamp;
				case "character varying":
				case "character":
				case "text":
					return OleDbType.VarChar;
				default:
					return OleDbType.IUnknown;
			}
		}

		public void Close()
		{
			reader.Close();
		}
	}
}
