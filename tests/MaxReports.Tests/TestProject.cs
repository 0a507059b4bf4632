/*
 * Points the engine at the sample project and gives tests a fake HTTP request with a session, plus
 * helpers that undo the engine's encodings. Tests run one at a time, as the assembly attribute
 * sets, since they share the project and HttpContext.Current.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using MaxReports.Engine.Control;
using MaxReports.Engine.Engdebug;
using MaxReports.Engine.Engutil;
using MaxReports.Report.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MaxReports.Tests
{
	// The sample project under src/, as the web application reads it.
	static class TestProject
	{
		public static readonly string WebRoot = findWebRoot();

		/// <summary>
		/// Climbs from the test binaries' folder until it reaches one that holds
		/// src/MaxReports.config.
		/// </summary>
		static string findWebRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "src", "MaxReports.config")))
				dir = dir.Parent;
			return Path.Combine(dir.FullName, "src");
		}

		public static void Init()
		{
			ReportInitPathFactory.setReportConfigPath(WebRoot);
			PrintMessage.printMessage("tests");
			// Mono's System.Web takes over the configuration that XmlSerializer reads: load the project before it.
			ReportsListFactory.Instance.getReportCount();
		}

		/// <summary>
		/// Builds a request for Webform1.aspx under WebRoot with an in-process session, and sets it
		/// as HttpContext.Current for code that reads the current request.
		/// </summary>
		public static HttpContext NewContext()
		{
			Init();
			HttpContext context = new HttpContext(new SimpleWorkerRequest("/", WebRoot, "Webform1.aspx", "", new StringWriter()));
			SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
				new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = context;
			return context;
		}

		// Reverses SysReportEngine.outEncodeData: Base64, then DBTools.Encrypt.
		public static string Decode(string base64)
		{
			byte[] data = Convert.FromBase64String(base64);
			// Encrypt is applied again to decode; it is the same call writeProject uses to encode.
			return Encoding.Default.GetString(DBTools.Encrypt(data, data.Length));
		}

		public static string DecodePacket(string xml, string source)
		{
			// The packet is the Base64 text between the source's opening DataPacket tag and the
			// next closing tag.
			string start = "<DataPacket SourceInstanceName=\"" + source + "\">";
			int from = xml.IndexOf(start) + start.Length;
			return Encoding.Default.GetString(Convert.FromBase64String(xml.Substring(from, xml.IndexOf("</DataPacket>", from) - from)));
		}
	}
}
