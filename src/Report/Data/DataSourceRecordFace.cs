/*
 * Declares a record whose values are set and read as strings by field name, and which renders
 * itself as XML.
 */
namespace MaxReports.Report.Data
{
	/// <summary>
	/// DataSourceRecordFace 的摘要说明。
	/// </summary>
	public interface DataSourceRecordFace
	{
    void setFieldValue(string Field,string Value);

    string getFieldValue(string Field);

    string toXml();
  }
}
