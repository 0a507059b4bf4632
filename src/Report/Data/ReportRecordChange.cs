/*
 * Abstract hook that holds one record, null until setRecord is called, for a subclass's
 * ChangRecord to work on through getRecord.
 */
using MaxReports.Report.Data;

namespace MaxReports.Report.Data
{
	/// <summary>
	/// ReportRecordChange 的摘要说明。
	/// </summary>
	public abstract class ReportRecordChange
	{
    public abstract void ChangRecord();
    public void setRecord(DataSourceRecordFace Record){this.Record=Record;}
    public DataSourceRecordFace getRecord(){return Record;}
    private DataSourceRecordFace Record=null;
	}
}
