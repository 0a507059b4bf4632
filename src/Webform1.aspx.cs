/*
 * A sample page that marks a check-box list and two text boxes as report parameters through
 * MaxReportsProvider and points one MaxReportControl at a report with one data item. It asks the
 * provider's engine to bind reports on first load and on each click of the button.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MaxReports.Report;
using MaxReports.Report.Util;
using MaxReports.Report.Data;
using MaxReports.Report.Taglib;

namespace MaxReports
{
	/// <summary>
	/// WebForm1 的摘要说明。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
    protected System.Web.UI.WebControls.Button Button1;
    protected System.Web.UI.WebControls.CheckBoxList ParamProductIDs;
    protected System.Web.UI.WebControls.TextBox ParamBeginDate;
    protected System.Web.UI.WebControls.TextBox ParamEndDate;
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
      
        protected MaxReports.Report.Taglib.MaxRepViewer MaxRepViewer1;
		protected MaxReports.MaxComponent.MaxReportsProvider maxReportsProvider1;
		protected MaxReports.MaxComponent.MaxReportControl maxReportControl1;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Binding runs only on the first request; on postbacks, only Button1_Click triggers it.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
      // 在此处放置初始化页的用户代码
      if (!IsPostBack)
        maxReportsProvider1.ReportEngine.BindReports();
    }

    #region Web 窗体设计器生成的代码
    /// <summary>
    /// InitializeComponent runs before base.OnInit, so the provider, its parameter list and the
    /// report control exist before the page's own init and load events. It creates the provider
    /// with the page's container, which permits one provider and registers it in request Items
    /// during BeginInit.
    /// </summary>
    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
      //
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {    
      this.components = new System.ComponentModel.Container();
      this.maxReportsProvider1 = new MaxReports.MaxComponent.MaxReportsProvider(this.components);
      this.maxReportControl1 = new MaxReports.MaxComponent.MaxReportControl(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.maxReportsProvider1)).BeginInit();
      this.ParamProductIDs.SelectedIndexChanged += new System.EventHandler(this.CheckBoxList1_SelectedIndexChanged);
      this.Button1.Click += new System.EventHandler(this.Button1_Click);
      this.maxReportsProvider1.SetMaxParam(this.ParamProductIDs, true);
      this.maxReportsProvider1.SetMaxParam(this.ParamBeginDate, true);
      this.maxReportsProvider1.SetMaxParam(this.ParamEndDate, true);
      // 
      // maxReportsProvider1
      // 
      this.maxReportsProvider1.MaxReportControlItems.Add(this.maxReportControl1);
      // 
      // maxReportControl1
      // 
      MaxReports.MaxComponent.MaxDataItem _item=new MaxReports.MaxComponent.MaxDataItem();
      _item.DataItemName="Sys_user_BaseInfoData";
      _item.DataMember=null;
      _item.ReportDataSource="Sys_user_BaseInfoData";
      this.maxReportControl1.DataItems.Add(_item);
      this.maxReportControl1.SelectReportName="sys_orginfo_fenlanreport";
      this.Load += new System.EventHandler(this.Page_Load);
      ((System.ComponentModel.ISupportInitialize)(this.maxReportsProvider1)).EndInit();

    }
    #endregion

    private void HyperLink1_PreRender(object sender, System.EventArgs e)
    {

    }



    private void Button1_Click(object sender, System.EventArgs e)
    {
      maxReportsProvider1.ReportEngine.BindReports();
    }

    private void CheckBoxList1_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      
    }





	}
}
