// Stand-in for System.Data.OleDb.OleDbType: the members DataSourceEngine's switch names.
namespace System.Data.OleDb
{
	public enum OleDbType
	{
		Integer,
		Single,
		Double,
		Decimal,
		Date,
		Numeric,
		DBTime,
		DBTimeStamp,
		VarChar,
		LongVarChar,
		VarWChar,
		IDispatch,
		IUnknown
	}
}
