using System;
using System.Text;
using MaxReports.Engine.Control;
using MaxReports.Engine.Control.autoclass;
using MaxReports.Engine.Engdata;
using MaxReports.Engine.Engreport;
using Xunit;

namespace MaxReports.Tests
{
	// Runs against the database that db/setup.sh loads.
	public class DatabaseTests
	{
		readonly SysReportEngine engine;

		public DatabaseTests()
		{
			engine = new SysReportEngine(TestProject.NewContext());
		}

		[Fact]
		public void SqlSourceReturnsTheRowsOfTheChosenDatesAndProducts()
		{
			engine.EngineParams.putReportparam("ParamBeginDate", "2024-01-01");
			engine.EngineParams.putReportparam("ParamEndDate", "2024-01-31");
			engine.EngineParams.putReportparam("ParamProductIDs", "1,3");
			engine.insertReport("sys_orginfo_fenlanreport");
			string packet = TestProject.DecodePacket(engine.toStringBuffer().ToString(), "Sys_user_BaseInfoData");

			Assert.Contains("<FIELD attrname=\"sale_id\" fieldtype=\"i4\" ", packet);
			Assert.Contains("<FIELD attrname=\"sale_date\" fieldtype=\"date\" ", packet);
			Assert.Contains("<FIELD attrname=\"product_name\" fieldtype=\"string\" width=\"40\" ", packet);
			Assert.Contains("<FIELD attrname=\"amount\" fieldtype=\"r8\" ", packet);
			Assert.Contains("sale_id=\"1\"", packet);
			Assert.Contains("sale_id=\"3\"", packet);
			Assert.Contains("sale_date=\"2024-01-20\"", packet);
			Assert.DoesNotContain("sale_id=\"2\"", packet);
			Assert.DoesNotContain("sale_id=\"4\"", packet);
		}

		[Fact]
		public void ProcedureSourcePassesItsFixedValueAndReportParam()
		{
			engine.EngineParams.putReportparam("ParamProductID", 2);
			engine.insertReport("sys_product_salesreport");
			string packet = TestProject.DecodePacket(engine.toStringBuffer().ToString(), "Sys_product_SalesProc");

			Assert.Contains("<FIELD attrname=\"amount\" fieldtype=\"r8\" ", packet);
			Assert.Contains("sale_date=\"2024-01-12\"", packet);
			Assert.Contains("sale_date=\"2024-02-25\"", packet);
			Assert.DoesNotContain("product_name=\"Tea\"", packet);
		}

		[Fact]
		public void SqlTheServerRejectsFailsWithTheServersMessage()
		{
			DataSourceType data = new DataSourceType();
			data.SourceName = "Broken";
			data.MastSource = new MastSourceType();
			data.SourceDesc = Convert.ToBase64String(Encoding.Default.GetBytes("select * from no_such_table"));
			DataSourceEngine source = new DataSourceEngine(new DataSourceFactory(new SysReportsType(), data));
			engine.insertDataSource(source);

			Exception error = Assert.Throws<Exception>(() => engine.toStringBuffer());
			Assert.Contains("relation \"no_such_table\" does not exist", error.Message);
			Assert.False(source.isExecSQL());
		}
	}
}
