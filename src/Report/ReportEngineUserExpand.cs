/*
 * Abstract hook with before and after callbacks that receive the report name; its engine and
 * parameter fields start null, and useCachereport defaults to true.
 */
using System;
namespace MaxReports.Report
{
	/// <summary>
	/// ReportEngineUserExpand 的摘要说明。
	/// </summary>
	public abstract class ReportEngineUserExpand
	{
    public SysReportEngineFace ReportEngine=null;
    public SysReportsParamsFace ReportParams=null;
    public bool useCachereport=true;
    public String ReportHisid=null;
   

    public abstract void preparedReportBefore(string Reportname);

    public void outpreparedReporttoHtml(System.IO.MemoryStream outhtml)
    {

    }

    public abstract void preparedReportAfter(string Reportname);
  }

}
