/*
 * Follows Webform1.aspx without a web host. Page controls feed the provider's params, binding
 * fills the report, and MaxRepViewer renders the encoded report data into a hidden textarea, which
 * the test decodes to check the rows. A second render uses an engine assigned to the viewer
 * instead of the bound one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MaxReports.Engine.Engreport;
using MaxReports.MaxComponent;
using MaxReports.Report;
using MaxReports.Report.Taglib;
using Xunit;

namespace MaxReports.Tests
{
	// Webform1.aspx's path, without the web host: its three param controls, its report, its viewer.
	public class WebPageTests
	{
		// An engine of the caller's, whose stream keeps room after its data.
		class RoomyEngine : SysReportEngine, SysReportEngineFace
		{
			public RoomyEngine(HttpContext context) : base(context) { }

			/// <summary>
			/// new only hides the base method; listing SysReportEngineFace again on the class makes
			/// interface calls map to this version.
			/// </summary>
			public new MemoryStream outEncodeData()
			{
				byte[] data = base.outEncodeData().ToArray();
				// A capacity of twice the data's length leaves unused buffer after the data, so
				// the rendered data decodes only if the viewer takes just the written bytes.
				MemoryStream stream = new MemoryStream(data.Length * 2);
				stream.Write(data, 0, data.Length);
				return stream;
			}
		}

		[Fact]
		public void ViewerShowsTheRowsOfThePageParams()
		{
			HttpContext context = TestProject.NewContext();

			Container components = new Container();
			MaxReportsProvider provider = new MaxReportsProvider(components);
			MaxReportControl report = new MaxReportControl(components);
			((ISupportInitialize)provider).BeginInit();
			CheckBoxList products = new CheckBoxList();
			products.ID = "ParamProductIDs";
			products.Items.Add(new ListItem("Tea", "1"));
			products.Items.Add(new ListItem("Coffee", "2"));
			// Only Coffee, product 2, is checked; with February dates this keeps sale 6 and drops
			// sale 2, which product 2 also has.
			products.Items[1].Selected = true;
			TextBox begin = new TextBox();
			begin.ID = "ParamBeginDate";
			begin.Text = "2024-02-01";
			TextBox end = new TextBox();
			end.ID = "ParamEndDate";
			end.Text = "2024-02-29";
			provider.SetMaxParam(products, true);
			provider.SetMaxParam(begin, true);
			provider.SetMaxParam(end, true);
			report.SelectReportName = "sys_orginfo_fenlanreport";
			provider.MaxReportControlItems.Add(report);
			((ISupportInitialize)provider).EndInit();
			provider.ReportEngine.BindReports();

			MaxRepViewer viewer = new MaxRepViewer();
			viewer.ID = "MaxRepViewer1";
			StringWriter html = new StringWriter();
			viewer.RenderControl(new HtmlTextWriter(html));
			string page = html.ToString();

			Assert.Contains("/sysreport/viewer/MaxReportViewer.cab#version=2,0,0,1\"", page);
			Assert.Contains("document.MaxRepViewer1.ReportInit(document.all[\"MaxRepViewer1_Data\"].value);", page);
			// The textarea holds the encoded report: Decode gives the XML, then DecodePacket gives
			// the rows.
			string data = Regex.Match(page, "<textarea id=\"MaxRepViewer1_Data\" style=\"display:none\">(.*)</textarea>").Groups[1].Value;
			string rows = TestProject.DecodePacket(TestProject.Decode(data), "Sys_user_BaseInfoData");
			Assert.Contains("sale_id=\"6\"", rows);
			Assert.DoesNotContain("sale_id=\"2\"", rows);
			Assert.DoesNotContain("sale_id=\"4\"", rows);
			// After rendering, the engine's Items entry is expected to be null.
			Assert.Null(context.Items["Session_Sys_Report_InstanceEngine"]);

			SysReportEngine assigned = new RoomyEngine(context);
			assigned.insertReport("sys_orginfo_fenlanreport");
			assigned.loadFromDataSource("Sys_user_BaseInfoData", EngineTests.SalesTable());
			// The assigned engine is rendered in place of the bound one, so its row from
			// SalesTable shows up.
			viewer.Engine = assigned;
			html = new StringWriter();
			viewer.RenderControl(new HtmlTextWriter(html));
			data = Regex.Match(html.ToString(), "<textarea id=\"MaxRepViewer1_Data\" style=\"display:none\">(.*)</textarea>").Groups[1].Value;
			Assert.Contains("product_name=\"Tea &amp; cake\"", TestProject.DecodePacket(TestProject.Decode(data), "Sys_user_BaseInfoData"));
		}
	}
}
