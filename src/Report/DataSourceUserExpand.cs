/*
 * Abstract hook whose subclass implements SourceUserExpand; its engine, parameter and data source
 * fields start null and must be assigned before use.
 */
namespace MaxReports.Report
{
	/// <summary>
	/// DataSourceUserExpand 的摘要说明。
	/// </summary>
	public abstract class DataSourceUserExpand
	{
    public SysReportEngineFace ReportEngine=null;
    public SysReportsParamsFace ReportParams=null;
    public MaxReports.Report.Data.DataSourceFace DataEngine=null;
    public abstract void SourceUserExpand();
	}
}
