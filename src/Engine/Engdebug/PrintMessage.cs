/*
 * Appends timestamped debug lines to one shared file, named in the report configuration, whose
 * writer is opened on the first message. The trace flags are read from the configured debug level
 * when the class is initialized.
 */
using System;
using MaxReports.Report.Util;
namespace MaxReports.Engine.Engdebug
{
	public sealed class PrintMessage
	{
		
		private static int TRACE_LOW = 1;
		/// <summary>
		/// The masks nest: medium is 3 and high is 7. A level of 3 sets traceLow and traceMedium
		/// but not traceHigh, which needs all three bits.
		/// </summary>
		private static int TRACE_MEDIUM = 2 | TRACE_LOW;
		private static int TRACE_HIGH = 4 | TRACE_LOW | TRACE_MEDIUM;
		
		
		public static bool traceLow = ((ReportInitPathFactory.SysReportDebugLevel & TRACE_LOW) == TRACE_LOW);
		public static bool traceMedium = ((ReportInitPathFactory.SysReportDebugLevel & TRACE_MEDIUM) == TRACE_MEDIUM);
		public static bool traceHigh = ((ReportInitPathFactory.SysReportDebugLevel & TRACE_HIGH) == TRACE_HIGH);
		
		private static System.IO.FileStream debugStream = null;
		private static System.IO.StreamWriter debugstreamWriter = null;
		
		
		//'用来打开debug输出文件
		private static void  initDebuginfo()
		{
			
			try
			{
				// The file is opened with FileMode.Create, which truncates it. If opening fails,
				// the writer stays null and the next message tries again.
				if (debugstreamWriter == null && ReportInitPathFactory.SysReportDebugLevel > 0 && ReportInitPathFactory.SysReportDebugFile != "")
				{
					debugStream = new System.IO.FileStream(ReportInitPathFactory.SysReportDebugFile, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
					debugstreamWriter = new System.IO.StreamWriter(debugStream);
				}
			}
			catch
			{
				debugstreamWriter = null;
			}
		}
		
		//'向客户的报表debug文件打印内容
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static void  printMessage(System.String msg)
		{
			
			initDebuginfo();
			// Each line ends in an HTML break so that the file can be shown in a browser.
			msg = "MaxReports: " + System.DateTime.Now.ToString() + ":  " + msg + "<br>";
			
			if (debugstreamWriter != null)
			{
				debugstreamWriter.WriteLine(msg);
				debugstreamWriter.Flush();
			}
			
		}
		
		~PrintMessage()
		{
			if (debugstreamWriter != null)
				debugstreamWriter.Close();
			if (debugStream != null)
				debugStream.Close();
		}
	}
}
