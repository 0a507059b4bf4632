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
			// These params select January and products 1 and 3, so the asserts expect sales 1 and
			// 3 and not sales 2 or 4.
			engine.EngineParams.putReportparam("ParamBeginDate", "2024-01-01");
			engine.EngineParams.putReportparam("ParamEndDate", "2024-01-31");
			engine.EngineParams.putReportparam("ParamProductIDs", "1,3");
			engine.insertReport("sys_orginfo_fenlanreport");
			string packet = TestProject.DecodePacket(engine.toStringBuffer().ToString(), "Sys_user_BaseInfoData");

			// Field types follow the query's column types: the integer sale_id becomes i4, amount
			// becomes r8, and product_name gets width 40 rather than the 4000 a DataTable string
			// column gets.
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

		/// <summary>
		/// Going by the tests that use them, type 0 runs as SQL and type 1 as a procedure.
		/// SourceDesc holds the text Base64-encoded in Encoding.Default, the form the engine's XML
		/// shows it in.
		/// </summary>
		DataSourceEngine insertSource(string sql, int type, params DataParamType[] dataParams)
		{
			DataSourceType data = new DataSourceType();
			data.SourceName = "Adhoc";
			data.Type = type;
			data.MastSource = new MastSourceType();
			data.DataParams = dataParams;
			data.SourceDesc = Convert.ToBase64String(Encoding.Default.GetBytes(sql));
			DataSourceEngine source = new DataSourceEngine(new DataSourceFactory(new SysReportsType(), data));
			engine.insertDataSource(source);
			return source;
		}

		[Fact]
		public void SqlParamValuesAreBoundAsDataNotPastedIntoTheSql()
		{
			insertSource("select sale_id from sys_user_baseinfo where product_id = :ParamProductID order by sale_id", 0);
			engine.EngineParams.putReportparam("ParamProductID", "2");
			// Product 2 gives sales 2 and 6, in sale_id order.
			Assert.Contains("<ROWDATA><ROW sale_id=\"2\" ></ROW>\n<ROW sale_id=\"6\" ></ROW>", TestProject.DecodePacket(engine.toStringBuffer().ToString(), "Adhoc"));

			// Marks the source as not yet run, so the next toStringBuffer queries again with the
			// new value.
			engine.getDataSource("Adhoc").setExecSQL(false);
			// Pasted into the SQL, this value would match every row; bound as a value, the server
			// rejects it as an integer.
			engine.EngineParams.putReportparam("ParamProductID", "2 or 1=1");
			Assert.Contains("invalid input syntax for type integer", Assert.Throws<Exception>(() => engine.toStringBuffer()).Message);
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

			// Params go to the function by position, so the begin date comes first and the product
			// second.
			DataParamType begin = new DataParamType();
			begin.Name = "ParamBeginDate";
			begin.Type = "1_3_0";
			DataParamType product = new DataParamType();
			product.Name = "ParamProductID";
			product.Type = "1_3_0";
			insertSource("sys_product_sales", 1, begin, product);
			// From February on, only product 2's sale of 2024-02-25 is left.
			engine.EngineParams.putReportparam("ParamBeginDate", "2024-02-01");
			packet = TestProject.DecodePacket(engine.toStringBuffer().ToString(), "Adhoc");
			Assert.Contains("sale_date=\"2024-02-25\"", packet);
			Assert.DoesNotContain("sale_date=\"2024-01-12\"", packet);
		}

		[Fact]
		public void SqlTheServerRejectsFailsWithTheServersMessage()
		{
			DataSourceEngine source = insertSource("select * from no_such_table", 0);

			Exception error = Assert.Throws<Exception>(() => engine.toStringBuffer());
			Assert.Contains("relation \"no_such_table\" does not exist", error.Message);
			// A failed run leaves the source marked as not executed.
			Assert.False(source.isExecSQL());

			// Frees the name Adhoc for the next source.
			engine.removeDataSource("Adhoc");
			// The error comes from a row: 3 - x is zero at x = 3, so the query fails partway
			// through its series.
			source = insertSource("select 10 / (3 - x) as v from generate_series(1, 5) x", 0);
			Assert.Contains("division by zero", Assert.Throws<Exception>(() => engine.toStringBuffer()).Message);
			Assert.False(source.isExecSQL());
		}
	}
}
