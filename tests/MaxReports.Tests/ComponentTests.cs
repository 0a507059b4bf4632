/*
 * Tests the design-time components without a web host. One test builds a MaxReportsProvider that
 * takes page controls as params and a MaxReportControl fed from a DataSet, binds them, and reads
 * the engine that binding leaves in the request's Items. Another copies a MaxDataItem the way the
 * designer's code serializer would. A third drives MaxSelectReportEditor through a fake drop-down
 * host.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Windows.Forms.Design;
using MaxReports.MaxComponent;
using MaxReports.MaxComponent.UI;
using MaxReports.Report;
using Xunit;

namespace MaxReports.Tests
{
	public class ComponentTests
	{
		[Fact]
		public void BindReportsTakesThePageParamsReportsAndDataSets()
		{
			// NewContext sets HttpContext.Current and gives the request a session, so the engine
			// that binding stores in the request's Items can be read back below.
			HttpContext context = TestProject.NewContext();
			Container components = new Container();
			MaxReportsProvider provider = new MaxReportsProvider(components);
			((ISupportInitialize)provider).BeginInit();
			TextBox begin = new TextBox();
			begin.ID = "ParamBeginDate";
			begin.Text = "2024-01-01";
			CheckBoxList products = new CheckBoxList();
			products.ID = "ParamProductIDs";
			foreach (string id in new string[] { "1", "2", "3" })
				products.Items.Add(new ListItem("Product " + id, id));
			// Only the first and third boxes are checked, so the param's value is their values
			// joined by a comma: "1,3".
			products.Items[0].Selected = products.Items[2].Selected = true;
			provider.SetMaxParam(begin, true);
			provider.SetMaxParam(products, true);
			// Shows up as ShowPrint="False" in the header of the engine's XML, while the other two
			// flags stay True.
			provider.ShowPrint = false;

			DataSet data = new DataSet();
			// An empty table ahead of Sales means the item must pick its table by DataMember;
			// taking the first table would leave the Tea & cake row out of the packet.
			data.Tables.Add(new DataTable("Other"));
			data.Tables.Add(EngineTests.SalesTable());
			MaxReportControl report = new MaxReportControl(components);
			report.SelectReportName = "sys_orginfo_fenlanreport";
			MaxDataItem item = new MaxDataItem("Sys_user_BaseInfoData", data, "Sales");
			item.DataMember = "Sales";
			report.DataItems.Add(item);
			provider.MaxReportControlItems.Add(report);
			((ISupportInitialize)provider).EndInit();

			// After binding, the asserts below find the control values as report params and the
			// DataSet's row in the report's source.
			provider.ReportEngine.BindReports();

			SysReportEngineFace engine = (SysReportEngineFace)context.Items["Session_Sys_Report_InstanceEngine"];
			Assert.Equal("2024-01-01", engine.EngineParams.getReportparam("ParamBeginDate"));
			Assert.Equal("1,3", engine.EngineParams.getReportparam("ParamProductIDs"));
			// isExecSQL is true once the source holds the rows loaded from the DataSet.
			Assert.True(engine.getDataSource("Sys_user_BaseInfoData").isExecSQL());
			string xml = engine.toStringBuffer().ToString();
			Assert.StartsWith("<MaxReports ShowToolBar=\"True\" ShowPrint=\"False\" ShowSave=\"True\">", xml);
			Assert.Contains("product_name=\"Tea &amp; cake\"", TestProject.DecodePacket(xml, "Sys_user_BaseInfoData"));
			// The provider hands back the same engine, and after this read the Items entry is
			// expected to be null.
			Assert.Same(engine, provider.ReportEngine);
			Assert.Null(context.Items["Session_Sys_Report_InstanceEngine"]);
		}

		[Fact]
		public void DesignerWritesDataItemsBackWithTheirNamesAndSources()
		{
			MaxDataItem item = new MaxDataItem("Sys_user_BaseInfoData", new DataSet(), "Sales");
			item.DataMember = "Sales";

			// As the designer's code serializer does: the converter's constructor, then each property it writes.
			InstanceDescriptor made = (InstanceDescriptor)TypeDescriptor.GetConverter(item).ConvertTo(item, typeof(InstanceDescriptor));
			// Invoke runs the constructor the descriptor names, with its arguments, as generated
			// code would.
			MaxDataItem copy = (MaxDataItem)made.Invoke();
			// A property is copied only if the descriptor is not complete, the property is not
			// hidden from serialization and it has a value to write; this is the same test the
			// serializer applies.
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item))
				if (!made.IsComplete && property.SerializationVisibility != DesignerSerializationVisibility.Hidden && property.ShouldSerializeValue(item))
					property.SetValue(copy, property.GetValue(item));

			Assert.Equal("Sys_user_BaseInfoData", copy.ReportDataSource);
			Assert.Equal("Sales", copy.DataItemName);
			Assert.Equal("Sales", copy.DataMember);
			// DataSource must be the same DataSet object, not a copy of it.
			Assert.Same(item.DataSource, copy.DataSource);
		}

		/// <summary>
		/// Plays both the property grid's context and its editor service. GetService returns the
		/// host itself for that service. DropDownControl selects Pick in the list the editor shows,
		/// as a user's click would, and its cast expects that control to be a ListBox.
		/// </summary>
		class DropDownHost : ITypeDescriptorContext, IWindowsFormsEditorService
		{
			public object Instance { get; set; }
			public string Pick;
			public IContainer Container { get { return null; } }
			public PropertyDescriptor PropertyDescriptor { get { return null; } }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
			public void CloseDropDown() { }
			public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog) { return System.Windows.Forms.DialogResult.None; }
			public void DropDownControl(System.Windows.Forms.Control control)
			{
				((System.Windows.Forms.ListBox)control).SelectedItem = Pick;
			}
		}

		[Fact]
		public void SelectReportEditorPicksAReportAndDataItemsFollow()
		{
			// Init loads the sample project, from which the editor lists the report names.
			TestProject.Init();
			MaxReportControl report = new MaxReportControl(new Container());
			// A stale item that picking a report must replace.
			report.DataItems.Add(new MaxDataItem("Old", null, "Old"));
			DropDownHost host = new DropDownHost();
			host.Instance = report;
			host.Pick = "sys_orginfo_fenlanreport";

			MaxSelectReportEditor editor = new MaxSelectReportEditor();
			Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.DropDown, editor.GetEditStyle(host));
			// The host is passed both as context and as service provider, and the picked name
			// comes back as the value.
			Assert.Equal("sys_orginfo_fenlanreport", editor.EditValue(host, host, null));
			// The old item is gone, and one item remains for the report's one data source.
			Assert.Equal("Sys_user_BaseInfoData", ((MaxDataItem)Assert.Single(report.DataItems)).ReportDataSource);
		}
	}
}
