/*
 * Declares one native function in SysReportTool.dll that takes a report name and returns nothing.
 */
using System.Runtime.InteropServices;

namespace MaxReports.Report
{
	/// <summary>
	/// SysReportTool 的摘要说明。
	/// </summary>
	public class SysReportTool
	{
		[DllImport("SysReportTool.dll", EntryPoint="reportAutoBind")]
		public static extern void reportAutoBind(string ReportName);

	}
}
