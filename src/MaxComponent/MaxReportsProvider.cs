/*
 * Acts as an extender provider on an ASP.NET page. It adds a MaxParam property to text boxes,
 * check boxes, radio buttons and drop-down lists, records which of those controls are report
 * parameters, and collects the MaxReportControl components it is asked about. During BeginInit
 * outside design mode it registers itself in the current request's Items. Its ReportEngine
 * property hands out the engine kept in Session or request Items, creating one when neither holds
 * it. Only one provider may live in a given container.
 */
using System;
using System.ComponentModel;
using MaxReports.Report;
using System.Web;
using System.Web.SessionState;
namespace MaxReports.MaxComponent
{
	#region 管理参数
	[
		ProvideProperty("MaxParam", typeof(System.Web.UI.WebControls.WebControl)),
		ProvideProperty("MaxProvider",typeof(MaxReportControl))
	]
	public class MaxReportsProvider : System.ComponentModel.Component, IExtenderProvider ,ISupportInitialize
	{
		#region 构造函数
		/// <summary>
		/// Runs the parameterless constructor first, then scans the container and throws if it
		/// already holds a provider. The container.Add that follows also gives this component the
		/// Site that BeginInit reads.
		/// </summary>
		public MaxReportsProvider(IContainer container): this()
		{
			///
			/// Windows.Forms Class Composition Designer 支持所必需的
			///	
			bool b=false;
			foreach(object o in container.Components)
			{
				b=(o is MaxReportsProvider);
				if(b) break;
			}
			if(b) throw (new Exception("一个页面中只允许有一个MaxParamsProvider"));

			container.Add(this);
			InitializeComponent();
		}
		#endregion

		#region 私有变量
		//这个变量是 Windows.Forms 类撰写设计器所必备的无用变量。
		private System.ComponentModel.Container components = null;
		
		#endregion

		#region 构造和释放
		public MaxReportsProvider()
		{
			//这个调用是 Windows.Forms 类撰写设计器所必备的。
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		[
		Browsable(false),		
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ReportParamsCollection ParamItems
		{
			get
			{
        return _ParamItems;
			}
		}

    private ReportParamsCollection _ParamItems=new ReportParamsCollection();

    [
    DefaultValue(true),
    Category("报表参数"),
    Description("是否显示浏览界面上的工具条。")      
    ]
    public bool ShowToolBar
    {
      get
      {
        return _ShowToolBar;
      }
      set
      {
        _ShowToolBar=value;
      }
    }

    [
    DefaultValue(true),
    Category("报表参数"),
    Description("是否显示打印按钮。")      
    ]
    public bool ShowPrint
    {
      get
      {
        return _ShowPrint;
      }
      set
      {
        _ShowPrint=value;
      }
    }

    [
    DefaultValue(true),
    Category("报表参数"),
    Description("是否显示保存按钮。")      
    ]
    public bool ShowSave
    {
      get
      {
        return _ShowSave;
      }
      set
      {
        _ShowSave=value;
      }
    }

    private bool _ShowToolBar=true;
    private bool _ShowPrint=true;
    private bool _ShowSave=true;

		#region Windows Form Designer generated code
    /// <summary>
    /// Key shared with MaxRepViewer for the engine entry in both Session and request Items.
    /// </summary>
    string EngineName="Session_Sys_Report_InstanceEngine";
      /// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region IExtenderProvider 成员

		/// <summary>
		/// Accepts six WebControl types plus MaxReportControl. A MaxReportControl is also recorded
		/// in MaxReportControlItems the first time it is seen, so this check has a side effect.
		/// </summary>
		bool System.ComponentModel.IExtenderProvider.CanExtend(object o)
		{
			if (o is System.Web.UI.WebControls.TextBox) return true;
			if (o is System.Web.UI.WebControls.CheckBox) return true;
      if (o is System.Web.UI.WebControls.CheckBoxList) return true;
      if (o is System.Web.UI.WebControls.RadioButton) return true;
      if (o is System.Web.UI.WebControls.RadioButtonList) return true;
      if (o is System.Web.UI.WebControls.DropDownList) return true;
      if (o is MaxReportControl)
      {
        if(!_MaxReportControlItems.Contains((MaxReportControl) o)) _MaxReportControlItems.Add((MaxReportControl) o);
        return true;
      }

      return false;
		}

		[
			Description("这个控件的值是否作为参数传递给后台报表引擎。"),
			Category("报表参数"),
			 DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			 DefaultValue(false)
			]
		public bool GetMaxParam(System.Web.UI.WebControls.WebControl p)
		{
			// A control counts as a parameter exactly when it is present in ParamItems;
			// DefaultValue(false) matches an empty list.
			return this._ParamItems.Contains(p);
		}

		public void SetMaxParam(System.Web.UI.WebControls.WebControl p,bool value)
		{
			// True appends the control and false removes its first occurrence. Setting true twice
			// appends it twice, and a single false afterwards still leaves one entry.
			if(value) _ParamItems.Add(p);
			else _ParamItems.Remove(p);
		}
		#endregion

		#region ISupportInitialize成员

		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			// Needs Site to be set, which the IContainer constructor arranges through
			// container.Add. Outside the designer, it stores this provider in
			// HttpContext.Current.Items, keyed by its Type, for the rest of the request.
			if(!Site.DesignMode)
			{
				HttpContext.Current.Items[typeof(MaxReportsProvider)]=this;
			}
		}

		void System.ComponentModel.ISupportInitialize.EndInit()
		{
						
		}

		#endregion

		[
		  Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
    public MaxReportControlCollection MaxReportControlItems
    {
      get
      {
        return this._MaxReportControlItems;
      }
    }

    private MaxReportControlCollection _MaxReportControlItems=new MaxReportControlCollection();

    [Browsable(false)]
    public SysReportEngineFace ReportEngine
    {
      get
      {
        
        // Looks in Session first, then in request Items, and builds a new SysReportEngine bound to
        // the context only when both lookups miss.
        HttpContext reportContext=HttpContext.Current;
        SysReportEngineFace reportEngine=(SysReportEngineFace) reportContext.Session[EngineName];
        if (reportEngine==null) 
        {
            reportEngine=(SysReportEngineFace) reportContext.Items[EngineName];
            if(reportEngine==null) reportEngine=new MaxReports.Engine.Engreport.SysReportEngine(reportContext);
        }
				
        // After the current context is attached, the stored entry is dropped from request Items
        // when UseRequest is true and from Session otherwise. A later call therefore no longer
        // finds this instance in that store and falls through to the other store or a new engine.
        reportEngine.ReportContext=reportContext;
        if (reportEngine.UseRequest) 
          reportContext.Items.Remove(EngineName);
        else
          reportContext.Session.Remove(EngineName);
				return reportEngine;
      }
    }

	}

	#endregion
}
