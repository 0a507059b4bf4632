/*
 * Declares a data source field with display name, field name, type name and width, plus an XML
 * form.
 */
namespace MaxReports.Report.Data
{
	/// <summary>
	/// DataSourceFieldFace 的摘要说明。
	/// </summary>
	public interface DataSourceFieldFace
	{
    string Displayname
    {
      get;
      set;
    }

    string Fieldname
    {
      get;
      set;
    }

    string Fieldtype
    {

      get;set;
    }

    int Fieldwidth
    {
      get;
      set;
    }
    
    string toXml();
  }
}
