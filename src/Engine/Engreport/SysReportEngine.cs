/*
 * Collects reports and their data sources, fills in parameters and tables from the page's
 * MaxReportsProvider, and turns everything into one XML document for the report viewer.
 * BindReports reads the parameter controls and calls insertReport for each report control. It then
 * loads each bound DataSet table into the matching data source and stores the engine under a fixed
 * key. insertReport registers each report once and creates one DataSourceEngine per data source
 * instance name it does not yet hold. toStringBuffer runs pending SQL before writing the XML, and
 * outEncodeData encrypts and base64-encodes that text.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using MaxReports.Report;
using MaxReports.Report.Data;
using MaxReports.Report.Util;
using MaxReports.Engine.Control;
using MaxReports.Engine.Engdata;
using MaxReports.Engine.Engutil;
using MaxReports.MaxComponent;

namespace MaxReports.Engine.Engreport
{
	/// <summary>
	/// 报表引擎:管理报表、数据源和参数,生成交给报表浏览器的数据
	/// </summary>
	public class SysReportEngine:SysReportEngineFace
	{
		/// <summary>
		/// Key under which BindReports stores the engine, in HttpContext.Items or in Session
		/// depending on useRequest.
		/// </summary>
		private string EngineName = "Session_Sys_Report_InstanceEngine";
		private HttpContext reportContext = null;
		/// <summary>
		/// True keeps the engine for the current request only; false stores it in the session.
		/// </summary>
		private bool useRequest = true;
		private SysReportsParamsFace engineParams = new SysReportsParams();
		private ArrayList Reports = new ArrayList();
		private ArrayList DataSources = new ArrayList();
		/// <summary>
		/// These flags become attributes of the root element; BindReports overwrites them with the
		/// provider's settings.
		/// </summary>
		private bool ShowToolBar = true;
		private bool ShowPrint = true;
		private bool ShowSave = true;

		public SysReportEngine(HttpContext context)
		{
			reportContext = context;
			// The config path is set to the application root only when none is set yet, so the
			// first engine created decides it.
			if (ReportInitPathFactory.getReportConfigPath() == null)
				ReportInitPathFactory.setReportConfigPath(HttpRuntime.AppDomainAppPath);
		}

		public HttpContext ReportContext
		{
			get { return reportContext; }
			set { reportContext = value; }
		}

		public bool UseRequest
		{
			get { return useRequest; }
			set { useRequest = value; }
		}

		public SysReportsParamsFace EngineParams
		{
			get { return engineParams; }
			set { engineParams = value; }
		}

		public void setParams(SysReportsParamsFace Params)
		{
			engineParams = Params;
		}

		/// <summary>
		/// Case-insensitive linear search; returns null when no report has that name.
		/// </summary>
		private ReportFactory getReport(string reportname)
		{
			foreach (ReportFactory report in Reports)
				if (report.ReportName.Equals(reportname, StringComparison.OrdinalIgnoreCase))
					return report;
			return null;
		}

		public void insertReport(string reportname)
		{
			// A report already held, or a name the factory does not know, leaves the engine
			// unchanged.
			if (getReport(reportname) != null)
				return;
			ReportFactory report = ReportsListFactory.Instance.getReport(reportname);
			if (report == null)
				return;
			Reports.Add(report);
			for (int i = 0; i < report.ReportDataSourceCount(); i++)
			{
				DataSourceFactory source = report.getReportDataSource(i);
				// Data sources are keyed by instance name, so a source shared by several reports
				// keeps the engine created for the first report.
				if (getDataSource(source.SourceInstanceName) != null)
					continue;
				DataSourceEngine engine = new DataSourceEngine(source);
				if (source.ExpandClass != null && source.ExpandClass.Length > 0)
				{
					// ExpandClass must be a type name Type.GetType can resolve, with a
					// parameterless constructor and castable to DataSourceUserExpand; otherwise
					// this throws.
					DataSourceUserExpand expand = (DataSourceUserExpand)Activator.CreateInstance(Type.GetType(source.ExpandClass, true));
					expand.ReportEngine = this;
					// The expansion keeps the parameter object referenced now; a later setParams
					// does not reach it.
					expand.ReportParams = EngineParams;
					expand.DataEngine = engine;
					engine.setDataSourceExpand(expand);
				}
				insertDataSource(engine);
			}
		}

		public void removeReport(string reportname)
		{
			Reports.Remove(getReport(reportname));
		}

		public void insertDataSource(DataSourceFace datasource)
		{
			// Unlike insertReport, a source with the same instance name is replaced, so the last
			// one inserted wins.
			removeDataSource(datasource.getSourceInstanceName());
			DataSources.Add(datasource);
		}

		public void removeDataSource(string SourceName)
		{
			// An unknown name finds nothing, and the list stays as it was.
			DataSources.Remove(getDataSource(SourceName));
		}

		public DataSourceFace getDataSource(string SourceName)
		{
			foreach (DataSourceFace source in DataSources)
				if (source.getSourceInstanceName().Equals(SourceName, StringComparison.OrdinalIgnoreCase))
					return source;
			return null;
		}

		public void loadFromDataSource(String datasourcename, DataTable data)
		{
			DataSourceFace source = getDataSource(datasourcename);
			// The data source must already be registered, which is why BindReports calls
			// insertReport before loading tables.
			if (source == null)
				throw new Exception("没有找到数据源:" + datasourcename);
			source.loadFromDataSource(data);
		}

		public StringBuilder toStringBuffer()
		{
			foreach (DataSourceFace source in DataSources)
			{
				// Sources already marked as executed are skipped; the rest run their expansion
				// hook first, then execSQL with the current parameters.
				if (source.isExecSQL())
					continue;
				if (source.getDataSourceExpand() != null)
					source.getDataSourceExpand().SourceUserExpand();
				if (!source.isExecSQL())
					source.execSQL(EngineParams);
			}

			StringBuilder xml = new StringBuilder("<MaxReports ShowToolBar=\"" + ShowToolBar + "\" ShowPrint=\"" + ShowPrint + "\" ShowSave=\"" + ShowSave + "\">");
			xml.Append("<Reports>");
			foreach (ReportFactory report in Reports)
				xml.Append(report.toReportXml());
			xml.Append("</Reports><Params>");
			foreach (ReportFactory report in Reports)
				for (report.FirstParam(); !report.ParamEof(); report.NextParam())
				{
					ParamFactory param = report.ReportParam();
					// The value is unformatted, and a parameter that was never set is written as
					// an empty string.
					param.setParamValue(EngineParams.getParamValue(param.ParamName, false));
					xml.Append(param.toXml());
				}
			xml.Append("</Params><Functions>");
			foreach (ReportFactory report in Reports)
				for (report.FirstFunction(); !report.FunctionEof(); report.NextFunction())
					xml.Append(report.ReportFunction().toXml());
			xml.Append("</Functions><DataSources>");
			foreach (DataSourceFace source in DataSources)
				xml.Append(source.SourceToXml());
			xml.Append("</DataSources><DataPackets>");
			foreach (DataSourceFace source in DataSources)
			{
				MemoryStream packet = new MemoryStream();
				// A source whose SourceDataToXml returns false gets no DataPacket element.
				if (source.SourceDataToXml(packet))
					xml.Append("<DataPacket SourceInstanceName=\"" + source.getSourceInstanceName() + "\">" + Convert.ToBase64String(packet.ToArray()) + "</DataPacket>");
			}
			xml.Append("</DataPackets><ReportFiles>");
			foreach (ReportFactory report in Reports)
				xml.Append("<ReportFile Name=\"" + report.ReportName + "\">" + Convert.ToBase64String(File.ReadAllBytes(report.ReportFileName)) + "</ReportFile>");
			xml.Append("</ReportFiles></MaxReports>");
			return xml;
		}

		//与项目文件相同的编码:Base64(Encrypt(数据))
		public MemoryStream outEncodeData()
		{
			// Encoding.Default follows the machine's code page, so the reader must decode the text
			// with the same encoding.
			byte[] data = Encoding.Default.GetBytes(toStringBuffer().ToString());
			byte[] encoded = Encoding.Default.GetBytes(Convert.ToBase64String(DBTools.Encrypt(data, data.Length)));
			// The stream is read-only but publicly visible, so GetBuffer can be called on it.
			return new MemoryStream(encoded, 0, encoded.Length, false, true);
		}

		//绑定页面中MaxReportsProvider的参数、报表和数据集
		public void BindReports()
		{
			// The provider must already be in Items under its own type; otherwise the loops below
			// fail on null.
			MaxReportsProvider provider = (MaxReportsProvider)ReportContext.Items[typeof(MaxReportsProvider)];
			foreach (WebControl control in provider.ParamItems)
				EngineParams.putReportparam(control.ID, getControlValue(control));
			foreach (MaxReportControl control in provider.MaxReportControlItems)
			{
				insertReport(control.SelectReportName);
				foreach (MaxDataItem item in control.DataItems)
				{
					DataSet data = item.DataSource as DataSet;
					// Bound sources that are not a DataSet are skipped.
					if (data == null)
						continue;
					// An empty DataMember selects the first table.
					DataTable table = (item.DataMember != null && item.DataMember.Length > 0) ? data.Tables[item.DataMember] : data.Tables[0];
					loadFromDataSource(item.ReportDataSource, table);
				}
			}
			ShowToolBar = provider.ShowToolBar;
			ShowPrint = provider.ShowPrint;
			ShowSave = provider.ShowSave;
			if (UseRequest)
				ReportContext.Items[EngineName] = this;
			else
				ReportContext.Session[EngineName] = this;
		}

		/// <summary>
		/// A TextBox gives its text and a CheckBox gives "True" or "False". Any other control must
		/// be a ListControl: selected values A and C give "A,C", and no selection gives "".
		/// </summary>
		private static string getControlValue(WebControl control)
		{
			if (control is TextBox)
				return ((TextBox)control).Text;
			if (control is CheckBox)
				return ((CheckBox)control).Checked.ToString();
			StringBuilder values = new StringBuilder();
			foreach (ListItem item in ((ListControl)control).Items)
				if (item.Selected)
					values.Append(values.Length > 0 ? "," : "").Append(item.Value);
			return values.ToString();
		}
	}
}
