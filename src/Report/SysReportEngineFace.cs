/*
 * Declares the report engine used by MaxReportsProvider and MaxRepViewer. It holds the HTTP
 * context, manages reports and data sources by name, binds reports, encodes output as a stream and
 * keeps a parameter set.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;

using MaxReports.Report.Data;
using MaxReports.Report.Util;

namespace MaxReports.Report
{
  /// <summary>
  /// SysReportEngineFace 的摘要说明。
  /// </summary>
  /// 
  public interface SysReportEngineFace   
  {
    HttpContext ReportContext
    {
      get;
      set;
    }

    /// <summary>
    /// The provider and viewer read this to decide whether the cached engine is removed from
    /// request Items (true) or from Session (false).
    /// </summary>
    bool UseRequest
    {
      get;
      set;
    }

    void insertReport(string reportname);

    void removeReport(string reportname);

    void insertDataSource(DataSourceFace datasource);

    void removeDataSource(string SourceName);

    DataSourceFace getDataSource(string SourceName);

    MemoryStream outEncodeData();

    void BindReports();

    StringBuilder toStringBuffer();

    SysReportsParamsFace EngineParams
    {
      get;
      set;
    }

    void setParams(SysReportsParamsFace Params);

    void loadFromDataSource(String datasourcename,DataTable data);
  }
}
