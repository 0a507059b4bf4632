/*
 * Declares the contract for a report data source. It collects field and record objects, holds SQL
 * text and an instance name, runs with a parameter set, and writes fields, records or the whole
 * source as XML. It also carries an optional DataSourceUserExpand, a ReportRecordChange and a run
 * level.
 */
using System.IO;

using System.Text;
using System.Data;

namespace MaxReports.Report.Data
{
  /// <summary>
  /// DataSourceFace 的摘要说明。
  /// </summary>
  public interface  DataSourceFace
  {
    DataSourceUserExpand getDataSourceExpand();

    void setDataSourceExpand(DataSourceUserExpand ExpandClass);

    void insertField(DataSourceFieldFace field);

    void insertRecord(DataSourceRecordFace record);

    string getSQLString();

    void setSQLString(string datasourcename,string sql);

    void setSQLString(string sql);

    void setSourceInstanceName(string name);
    
    string getSourceInstanceName();

    void execSQL(SysReportsParamsFace Params);

    StringBuilder  FieldstoXml();

    StringBuilder RecordstoXml();

    bool SourceDataToXml(Stream output);

    StringBuilder SourceToXml();

    bool isExecSQL();

    void setExecSQL(bool exec);

    void setRecordExpand(ReportRecordChange value);

    ReportRecordChange getRecordExpand();

    int getRunLevel();

    void setRunLevel(int value);

    void loadFromDataSource(DataTable data);

  }
}
