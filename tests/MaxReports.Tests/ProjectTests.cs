/*
 * Checks how ReportsListFactory loads the sample project and finds reports, params and functions
 * in any case. It also checks that the factory reloads when the config path changes or the project
 * file is rewritten, when a scheduled report is due, whether a report is cached, and that the
 * debug log gets written. The constructor points the factory back at the sample project before
 * each test.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using MaxReports.Engine.Control;
using MaxReports.Engine.Control.autoclass;
using MaxReports.Engine.Engdebug;
using MaxReports.Engine.Engutil;
using MaxReports.Report.Util;
using Xunit;

namespace MaxReports.Tests
{
	public class ProjectTests
	{
		public ProjectTests()
		{
			TestProject.Init();
		}

		[Fact]
		public void SampleProjectLoadsAndLooksUpByAnyCase()
		{
			ReportsListFactory project = ReportsListFactory.Instance;
			// Looked up in upper case and found under its stored lower-case name.
			ReportFactory report = project.getReport("SYS_ORGINFO_FENLANREPORT");
			Assert.Equal("sys_orginfo_fenlanreport", report.ReportName);
			Assert.Equal("Sys_user_BaseInfoData", report.ReportDataSourceToString());
			Assert.Equal("ParamBeginDate;ParamEndDate;ParamProductIDs", report.ReportParamsToString());
			Assert.Contains("<UseSource Name=\"Sys_user_BaseInfoData\"/>", report.toReportXml().ToString());
			Assert.EndsWith(Path.Combine("sysreport", "reports", "sys_orginfo_fenlanreport.yrf"), report.ReportFileName);
			Assert.Equal("Date", project.getParam("paramenddate").ParamType);
			Assert.Contains("ResultType=\"1\"", project.getFunction("sumamount").toXml().ToString());

			// Unknown names throw a plain Exception whose message holds the name.
			Exception error = Assert.Throws<Exception>(() => project.getReport("no_such_report"));
			Assert.Contains("no_such_report", error.Message);
			Assert.Contains("no_such_param", Assert.Throws<Exception>(() => project.getParam("no_such_param")).Message);
		}

		/// <summary>
		/// Writes a one-report project file in the Base64-of-DBTools.Encrypt form that
		/// TestProject.Decode undoes.
		/// </summary>
		static void writeProject(string dir, string reportName)
		{
			byte[] xml = Encoding.Default.GetBytes("<SysReports><Reports><Report Name=\"" + reportName + "\"/></Reports></SysReports>");
			string file = Path.Combine(dir, "sysreport", "MaxReportsSample.ydr");
			// The new write time is a minute past the old one or past now, whichever is later, so
			// two quick writes still get different times: if the first set now+1, the second sets
			// now+2.
			DateTime before = File.Exists(file) ? File.GetLastWriteTime(file) : DateTime.MinValue;
			File.WriteAllText(file, Convert.ToBase64String(DBTools.Encrypt(xml, xml.Length)));
			File.SetLastWriteTime(file, before > DateTime.Now ? before.AddMinutes(1) : DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ProjectReloadsWhenConfigPathOrFileChanges()
		{
			string dir = Path.Combine(Path.GetTempPath(), "maxreports-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "sysreport"));
			try
			{
				// The new path needs its own config beside the project file.
				File.Copy(Path.Combine(TestProject.WebRoot, "MaxReports.config"), Path.Combine(dir, "MaxReports.config"));
				writeProject(dir, "first");
				ReportInitPathFactory.setReportConfigPath(dir);
				Assert.Equal("first", ReportsListFactory.Instance.getReport(0).ReportName);

				writeProject(dir, "second");
				// The rewritten file is read again: the new report is found by any case, and the
				// old one is gone.
				Assert.Equal("second", ReportsListFactory.Instance.getReport("Second").ReportName);
				Assert.Throws<Exception>(() => ReportsListFactory.Instance.getReport("first"));
			}
			finally
			{
				// Restores the sample project before the folder is deleted; the assert after the
				// block checks that it is back.
				TestProject.Init();
				Directory.Delete(dir, true);
			}
			Assert.NotNull(ReportsListFactory.Instance.getReport("sys_orginfo_fenlanreport"));
		}

		[Fact]
		public void ScheduledReportRunsOncePerSlotAndCacheFollowsAutoRun()
		{
			// Waits out the last two seconds of a minute, so that now and the checks below fall in
			// the same minute.
			while (DateTime.Now.Second >= 58)
				Thread.Sleep(500);
			DateTime now = DateTime.Now;
			RunTimeOperationType hourly = new RunTimeOperationType();
			// TimeType 0 runs at the given minute of each hour: due on the first check, not on the
			// second within the same minute.
			hourly.TimeType = 0;
			hourly.minuteNum = now.Minute;
			ReportType data = new ReportType();
			data.AutoRun = 1;
			data.AlreadyRun = "false";
			data.RunTimeOperation = hourly;
			ReportFactory report = new ReportFactory(new SysReportsType(), data);
			Assert.True(report.checkReportRunTime());
			Assert.False(report.checkReportRunTime());

			hourly.TimeType = 1;
			// The next hour, with 23 wrapping to 0, so the report is not due.
			hourly.hourNum = (now.Hour + 1) % 24;
			Assert.False(report.checkReportRunTime());
			hourly.TimeType = 2;
			hourly.hourNum = now.Hour;
			// DayOfWeek counts Sunday as 0, so this week number counts Sunday as 1.
			hourly.weekNum = (int)now.DayOfWeek + 1;
			Assert.True(report.checkReportRunTime());

			data.AutoRun = 0;
			Assert.False(report.checkReportRunTime());
			// With AutoRun 0 the cache cannot be switched on; a report made with AutoRun 2 starts
			// cached and can be switched off.
			report.setreportcache(true);
			Assert.False(report.ReportCache());
			data.AutoRun = 2;
			ReportFactory cached = new ReportFactory(new SysReportsType(), data);
			Assert.True(cached.ReportCache());
			cached.setreportcache(false);
			Assert.False(cached.ReportCache());
		}

		[Fact]
		public void DebugLogIsWrittenAtLevelOne()
		{
			Assert.True(PrintMessage.traceLow);
			Assert.False(PrintMessage.traceMedium);
			string marker = Guid.NewGuid().ToString();
			PrintMessage.printMessage(marker);
			// FileShare.ReadWrite lets the log be opened while another handle may still be writing
			// to it.
			using (StreamReader log = new StreamReader(new FileStream(ReportInitPathFactory.SysReportDebugFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				Assert.Contains(":  " + marker + "<br>", log.ReadToEnd());
		}
	}
}
