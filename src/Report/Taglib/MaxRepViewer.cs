/*
 * Renders the report viewer as an OBJECT tag, a hidden textarea holding the engine's encoded
 * output, and a script that feeds that text to the viewer. The engine comes from an assigned
 * value, Session or request Items, or is newly created. Render then removes the stored entry in
 * the same way as MaxReportsProvider.ReportEngine. The codebase URL is built from the server name,
 * port and application path of the current request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Text;
using System.ComponentModel;
using MaxReports.Report;
using MaxReports.Report.Util;
using MaxReports.Report.Data;
using	MaxReports.Engine.Engreport;

namespace MaxReports.Report.Taglib   
{
	   /// <summary>
	/// 报表浏览器的TAG
	/// </summary>

	public class MaxRepViewer:System.Web.UI.Control   
	{
			  /// <summary>
			  /// Defaults only; Render overwrites all three from the current request before using
			  /// them.
			  /// </summary>
			  String HostAddress="127.0.0.1"; 
			  int Port=8080;
			  String ContextPath="";
			  SysReportEngineFace reportEngine=null;
      	[Description("设置报表浏览插件的宽度"),
      		DefaultValue("100%"),
      		Category("Appearance")
      		]
			  public String width
		    {
		      get { return _width; }
		      set { _width=value;  }
		    }
      	public String _height=null;
  		  public String _width=null;
  		  
	    [Description("设置报表浏览插件的高度"),
	      		DefaultValue("100%"),
	      		Category("Appearance")
	      		]
	    public string height
	    {
	      get { return _height; }
	      set { _height=value; }
	    }
	    
	    private string EngineName="Session_Sys_Report_InstanceEngine";
	    /// <summary>
	    /// Prefers an engine set through the setter, then Session, then request Items, else a new
	    /// one. Unlike MaxReportsProvider.ReportEngine, this getter removes nothing from those
	    /// stores.
	    /// </summary>
	    public SysReportEngineFace Engine
	    {
	      get
	      {
	        SysReportEngineFace reportEngine=this.reportEngine;
	        if (reportEngine==null) reportEngine=(SysReportEngineFace) Context.Session[EngineName];
	        if (reportEngine==null) 
	        {
	            reportEngine=(SysReportEngineFace) Context.Items[EngineName];
	            if(reportEngine==null) reportEngine=new MaxReports.Engine.Engreport.SysReportEngine(Context);
	        }
		      reportEngine.ReportContext=Context;
					return reportEngine;
	      }
	      set { reportEngine=value;}
	    }

			protected override void Render(HtmlTextWriter output) 
			{
        reportEngine=this.Engine;
        // Once the engine is held in the field, the stored entry is dropped from Items when
        // UseRequest is true and from Session otherwise.
        if (reportEngine.UseRequest) 
          Context.Items.Remove(EngineName);
        else
          Context.Session.Remove(EngineName);
     
			  HostAddress=Context.Request.ServerVariables["SERVER_NAME"];
			  Port=int.Parse(Context.Request.ServerVariables["SERVER_PORT"]);
			  string ContPath=Context.Request.ApplicationPath;
			  // An application at the site root reports '/', which becomes an empty string so the
			  // path joins without a double slash.
			  if (ContPath.Equals("/")) ContPath="";
			  if(ContPath==null) ContPath="";
			  ContextPath=ContPath;
			  
			  StringBuilder str=new StringBuilder(""); 
				System.IO.MemoryStream outhtml=reportEngine.outEncodeData();

				 // Output an OBJECT tag
      		 str.Append("<OBJECT ");
       	 str.Append(" id=\""+ID+"\" \n");
       	 str.Append(" classid=\"clsid:0E0F9E58-9524-4509-B71C-A06DE56A6D0B\" \n");
       	 string http="http://"+HostAddress;
       	// Port 80 is left out of the URL; any other port, such as 8080, is appended as ':8080'.
       	if(Port!=80) http+=":"+Port;
       	http+=ContextPath;
       	 str.Append(" codebase=\""+http+"/sysreport/viewer/MaxReportViewer.cab#version="+ReportInitPathFactory.SysReportViewVer+"\"\n");
        	if(width!=null)	str.Append(" width=\""+width+"\" ");
       		else str.Append(" width=\"100%\" ");
        	if(_height!=null)	str.Append(" height=\""+_height+"\" ");
        	else str.Append(" height=\"100%\" ");

        str.Append("> \n </OBJECT> \n");
				str.Append("<textarea id=\""+this.ID+"_Data\" style=\"display:none\">");

        // Decodes the engine output with the platform default encoding and writes it into the
        // textarea unchanged.
        string hisdata=System.Text.Encoding.Default.GetString(outhtml.ToArray());
      	
				str.Append(hisdata);
        str.Append("</textarea> \n");
				 // Output javascript that initializes the viewer
       	 str.Append("<SCRIPT LANGUAGE=\"JavaScript\"> \n");
	        str.Append(" try {\n");
	        // The script uses the control ID to reach both the OBJECT and the textarea; if either
	        // call throws, it shows an alert and closes the window.
	        str.Append("     document."+this.ID+".InitApplication(window,document); \n");
	        str.Append("     document."+this.ID+".ReportInit(document.all[\""+this.ID+"_Data\"].value); \n");
	        str.Append("  }catch(ex) {\n");
	        str.Append("   alert(\"你必须首先安装炎鼎软件数据分析系统，或安装的有问题！\");\n");
	        str.Append("   window.close();\n");
	        str.Append("  }\n");
	        str.Append("</SCRIPT> \n");
	       output.Write(str.ToString());
			}


			protected override void OnInit(EventArgs E)
			{
			}
	}
}
