// Stand-in for System.Data.OleDb.OleDbException: a database error reported by Npgsql, with the server's message.
namespace System.Data.OleDb
{
	public class OleDbException : Exception
	{
		public OleDbException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
