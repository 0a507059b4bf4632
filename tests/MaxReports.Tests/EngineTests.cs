/*
 * Exercises SysReportEngine with no database: sources are filled from DataTables or left unrun,
 * and the tests check the XML, its encoded form and the data packets. Names of params and sources
 * are looked up in any case, and values are escaped in attributes. A record change and a user
 * expand named in the project rewrite or fill a source. A static source gets its params
 * substituted into its SQL text.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using MaxReports.Engine.Control;
using MaxReports.Engine.Control.autoclass;
using MaxReports.Engine.Engdata;
using MaxReports.Engine.Engreport;
using MaxReports.Report;
using MaxReports.Report.Data;
using Xunit;

namespace MaxReports.Tests
{
	public class EngineTests
	{
		readonly SysReportEngine engine;

		public EngineTests()
		{
			engine = new SysReportEngine(TestProject.NewContext());
		}

		/// <summary>
		/// One row whose upper-case column name, decimal amount and ampersand let tests check name
		/// case, type mapping and escaping; other test classes reuse it.
		/// </summary>
		public static DataTable SalesTable()
		{
			DataTable table = new DataTable("Sales");
			table.Columns.Add("SALE_ID", typeof(int));
			table.Columns.Add("sale_date", typeof(DateTime));
			table.Columns.Add("product_name", typeof(string));
			table.Columns.Add("amount", typeof(decimal));
			table.Rows.Add(7, new DateTime(2024, 1, 15), "Tea & cake", 12.5m);
			return table;
		}

		[Fact]
		public void EncodedDataDecodesToTheReportWithItsLoadedRows()
		{
			SysReportsParams param = new SysReportsParams();
			// Lower-case on purpose: the output uses the project's spelling, ParamBeginDate.
			param.putReportparam("parambegindate", "2024-01-01");
			// Holds each character that must be escaped in an attribute value.
			param.putReportparam("ParamProductIDs", "R&D <\"A\">");
			engine.setParams(param);
			engine.insertReport("sys_orginfo_fenlanreport");
			engine.loadFromDataSource("SYS_USER_BASEINFODATA", SalesTable());
			// A boolean field of size 1 is written as a string field of width 1.
			engine.getDataSource("Sys_user_BaseInfoData").insertField(new DataSourceField("flag", "boolean", 1, null));

			// The bytes from outEncodeData are Base64 text, and decoding them must give the same
			// XML as toStringBuffer.
			string xml = TestProject.Decode(Encoding.Default.GetString(engine.outEncodeData().ToArray()));
			Assert.Equal(engine.toStringBuffer().ToString(), xml);
			Assert.StartsWith("<MaxReports ShowToolBar=\"True\" ShowPrint=\"True\" ShowSave=\"True\"><Reports><Report Name=\"sys_orginfo_fenlanreport\"", xml);
			Assert.Contains("<Param Name=\"ParamBeginDate\" DisplayName=\"Begin date\" Type=\"3\" Value=\"2024-01-01\" />", xml);
			Assert.Contains("<Param Name=\"ParamProductIDs\" DisplayName=\"Products\" Type=\"2\" Value=\"R&amp;D &lt;&quot;A&quot;&gt;\" />", xml);
			Assert.Contains("<Functions><Function Name=\"SumAmount\"", xml);
			Assert.Contains("<DataSources><DataSource SourceName=\"Sys_user_BaseInfoData\"", xml);
			Assert.Contains("<ReportFile Name=\"sys_orginfo_fenlanreport\"></ReportFile>", xml);

			string packet = TestProject.DecodePacket(xml, "Sys_user_BaseInfoData");
			Assert.Contains("<FIELD attrname=\"sale_id\" fieldtype=\"i4\"  displayname=\"sale_id\"/>", packet);
			Assert.Contains("<FIELD attrname=\"amount\" fieldtype=\"r8\"", packet);
			Assert.Contains("<FIELD attrname=\"product_name\" fieldtype=\"string\" width=\"4000\"", packet);
			Assert.Contains("<FIELD attrname=\"flag\" fieldtype=\"string\" width=\"1\"  displayname=\"flag\"/>", packet);
			Assert.Contains("sale_date=\"2024-01-15\"", packet);
			Assert.Contains("product_name=\"Tea &amp; cake\"", packet);

			// Loading a null table throws, and afterwards the source, which was filled just
			// before, counts as not executed.
			Assert.Throws<Exception>(() => engine.loadFromDataSource("Sys_user_BaseInfoData", null));
			Assert.False(engine.getDataSource("Sys_user_BaseInfoData").isExecSQL());

			// The source is removed by a lower-case name; loading into it afterwards throws a
			// message that names the source.
			engine.removeDataSource("sys_user_baseinfodata");
			Assert.Null(engine.getDataSource("Sys_user_BaseInfoData"));
			Exception error = Assert.Throws<Exception>(() => engine.loadFromDataSource("Sys_user_BaseInfoData", SalesTable()));
			Assert.Contains("Sys_user_BaseInfoData", error.Message);
		}

		/// <summary>
		/// Reads PRODUCT_NAME and writes product_name, so field names in a record are matched in
		/// any case.
		/// </summary>
		class UpperCaseNames : ReportRecordChange
		{
			public override void ChangRecord()
			{
				getRecord().setFieldValue("product_name", getRecord().getFieldValue("PRODUCT_NAME").ToUpper());
			}
		}

		[Fact]
		public void RecordChangeRewritesEachRow()
		{
			engine.insertReport("sys_orginfo_fenlanreport");
			// Set before loading, so each row passes through the change as it is loaded.
			engine.getDataSource("Sys_user_BaseInfoData").setRecordExpand(new UpperCaseNames());
			engine.loadFromDataSource("Sys_user_BaseInfoData", SalesTable());
			Assert.Contains("product_name=\"TEA &amp; CAKE\"", engine.getDataSource("Sys_user_BaseInfoData").RecordstoXml().ToString());
		}

		/// <summary>
		/// The asserts show the engine has set ReportEngine and DataEngine by the time
		/// SourceUserExpand runs. The param's value is written into the row so the test can see
		/// that params reach the expand.
		/// </summary>
		public class FillFromTable : DataSourceUserExpand
		{
			public override void SourceUserExpand()
			{
				DataTable table = SalesTable();
				table.Rows[0]["product_name"] = ReportParams.getReportparam("ParamProductIDs");
				DataEngine.loadFromDataSource(table);
			}
		}

		[Fact]
		public void UserExpandNamedByTheProjectFillsItsSourceInsteadOfTheDatabase()
		{
			// This changes the shared project held by ReportsListFactory, so the finally block
			// clears it again for the other tests, which run one at a time.
			DataSourceFactory source = ReportsListFactory.Instance.getReport("sys_orginfo_fenlanreport").getReportDataSource(0);
			// Assembly-qualified so the type can be found by name from another assembly.
			source.ExpandClass = typeof(FillFromTable).AssemblyQualifiedName;
			try
			{
				engine.EngineParams.putReportparam("ParamProductIDs", "from the expand");
				engine.insertReport("sys_orginfo_fenlanreport");
				DataSourceUserExpand expand = engine.getDataSource("Sys_user_BaseInfoData").getDataSourceExpand();
				Assert.Same(engine, expand.ReportEngine);
				Assert.Same(engine.getDataSource("Sys_user_BaseInfoData"), expand.DataEngine);
				Assert.Contains("from the expand", TestProject.DecodePacket(engine.toStringBuffer().ToString(), "Sys_user_BaseInfoData"));
			}
			finally
			{
				source.ExpandClass = null;
			}
		}

		[Fact]
		public void StaticSourceResolvesItsParamsWithoutADatabase()
		{
			DataSourceType data = new DataSourceType();
			data.SourceName = "StaticLabels";
			// A type 3 source is not run: isExecSQL is true and no DataPacket is written, yet its
			// params are still put into its SQL.
			data.Type = 3;
			data.MastSource = new MastSourceType();
			data.SourceDesc = Convert.ToBase64String(Encoding.Default.GetBytes(
				"select 'it''s :ParamEndDate' as label, :ParamProductIDs as ids where d = :ParamBeginDate"));
			DataSourceEngine source = new DataSourceEngine(new DataSourceFactory(new SysReportsType(), data));
			engine.insertDataSource(source);
			engine.EngineParams.putReportparam("ParamProductIDs", "O'Brien");
			engine.EngineParams.putReportparam("ParamBeginDate", "2024-01-31");
			string xml = engine.toStringBuffer().ToString();

			Assert.True(source.isExecSQL());
			Assert.Contains("<DataSource SourceName=\"StaticLabels\" SourceInstanceName=\"StaticLabels\" Type=\"3\"", xml);
			Assert.Contains("<SourceDesc>" + Convert.ToBase64String(Encoding.Default.GetBytes(
				"select 'it''s :ParamEndDate' as label, 'O''Brien' as ids where d = to_date('2024-01-31','YYYY-MM-DD')")) + "</SourceDesc>", xml);
			Assert.DoesNotContain("<DataPacket ", xml);
		}
	}
}
