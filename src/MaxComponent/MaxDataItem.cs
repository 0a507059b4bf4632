/*
 * Holds named data-item settings for a report control, and defines three list types built on
 * CollectionBase: one for MaxDataItem entries, one for WebControls chosen as report parameters,
 * and one for MaxReportControl instances. The three collections follow one pattern. A one-shot
 * ClearOnAdd flag empties the list on the next Add and then turns itself off, the indexer casts
 * the element on read, and Add returns the new index. MaxReportsProvider exposes the parameter and
 * control collections, and page initialization code fills them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

using MaxReports.Report;
using MaxReports.Report.Taglib;
using MaxReports.Report.Util;
using MaxReports.Report.Data;

namespace MaxReports.MaxComponent
{
	[TypeConverter(typeof(MaxDataItemConverter)),		
  ]
	public class MaxDataItem
  {
    private object _DataSource;
    private string _DataMember;
    private String _ReportDataSource;
    private string _DataItemName;

    public MaxDataItem()
    {
    }

    /// <summary>
    /// Stores the DataSet as the untyped DataSource; DataMember stays null until it is set
    /// separately.
    /// </summary>
    public MaxDataItem(String reportdatasource,DataSet DataSource,string DataItemName)
    {
      _DataSource=DataSource;
      _DataItemName=DataItemName;
      _ReportDataSource=reportdatasource;
    }

    /// <summary>
    /// Hidden from the property grid but still written out by designer serialization, so generated
    /// initialization code can set it, as the sample page does.
    /// </summary>
    [
      Browsable(false),      
      DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    ]
    public string ReportDataSource
    {
      get
      {
        return _ReportDataSource;
      }
      set
      {
        _ReportDataSource=value;
      }
    }

    [
	    DefaultValue(null),
	    Category("Data"),
	    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
	    MergableProperty(false),
	    TypeConverter(typeof(DataSetConverter))	    
	    ]
    public object DataSource 
    {
      get 
      {
        return _DataSource;
      }
      set 
      {
        _DataSource=value;
      }
    }

    [
    TypeConverter(typeof(DataMemberConverter)),
    Category("Data"),
    Description("报表所引用的数据源"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
    ]
    public string DataMember 
    {
      get 
      {
        return _DataMember;
      }
      set 
      {
        _DataMember=value;
      }
    }

    [
    Category("Design"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
    ]
    public string DataItemName
    {
      get
      {
        return _DataItemName;
      }
      set
      {
        _DataItemName=value;
      }
    }


    /// <summary>
    /// Returns DataItemName, which is null for an item built with the parameterless constructor
    /// until a name is assigned.
    /// </summary>
    public override string ToString()
		{			
			return DataItemName;
		}
	}

  public class DataSourcesCollection:CollectionBase
  {
    /// <summary>
    /// One-shot flag: when true, the next Add empties the list first and then resets the flag to
    /// false.
    /// </summary>
    bool clearOnAdd=false;

    public DataSourcesCollection()
    {

    }

    public bool ClearOnAdd
    {
      get
      {
        return clearOnAdd;
      }
      set
      {
        clearOnAdd=value;
      }
    }

    public MaxDataItem this[int index]
    { 
      get
      { 
        return (MaxDataItem)this.List[index]; 
      }
      set 
      {     
        this.List[index] = value; 
      }
    }

    public int Add(MaxDataItem value)
    { 
      // With ClearOnAdd set, adding C to a list holding A and B leaves only C, and the Add after
      // that appends normally.
      if (this.ClearOnAdd)
      {
        this.Clear();
        this.ClearOnAdd=false;
      }

      // CollectionBase's List.Add already runs the OnInsert and OnInsertComplete hooks, so the
      // explicit call below runs the override a second time for the same index; logic placed in
      // the override would therefore execute twice per Add.
      int i = List.Add(value);
      OnInsertComplete(i, value);
      return i;
    }

    public bool Contains(MaxDataItem value)
    { 
      return List.Contains(value);
    }

    public void Remove(MaxDataItem value)
    {
      this.List.Remove(value);
    }

    protected override void OnInsertComplete(int index,Object obj)
    {
    }
  }

  
  public class ReportParamsCollection:CollectionBase
  {
    bool clearOnAdd=false;
    public ReportParamsCollection()
    {

    }

    public bool ClearOnAdd
    {
      get
      {
        return clearOnAdd;
      }
      set
      {
        clearOnAdd=value;
      }
    }

    /// <summary>
    /// Typed as Object but cast to WebControl on read, so an element stored through the setter that
    /// is not a WebControl makes the getter throw InvalidCastException.
    /// </summary>
    public Object this[int index]
    { 
      get
      { 
        return (WebControl)this.List[index]; 
      }
      set 
      {     
        this.List[index] = value; 
      }
    }

    /// <summary>
    /// Appends without checking for an existing entry, so the same control can be stored twice;
    /// Remove drops only the first match.
    /// </summary>
    public int Add(WebControl value)
    { 
      if (this.ClearOnAdd)
      {
        this.Clear();
        this.ClearOnAdd=false;
      }

      int i = List.Add(value);
      OnInsertComplete(i, value);
      return i;
    }

    public bool Contains(WebControl value)
    { 
      return List.Contains(value);
    }

    public void Remove(WebControl value)
    {
      this.List.Remove(value);
    }

    protected override void OnInsertComplete(int index,Object obj)
    {
    }


  }



  public class MaxReportControlCollection:CollectionBase
  {
    bool clearOnAdd=false;
    public MaxReportControlCollection()
    {

    }

    public bool ClearOnAdd
    {
      get
      {
        return clearOnAdd;
      }
      set
      {
        clearOnAdd=value;
      }
    }

    /// <summary>
    /// The getter casts to MaxReportControl, so any other element stored through the setter fails
    /// on read.
    /// </summary>
    public Object this[int index]
    { 
      get
      { 
        return (MaxReportControl)this.List[index]; 
      }
      set 
      {     
        this.List[index] = value; 
      }
    }

    /// <summary>
    /// MaxReportsProvider.CanExtend checks Contains before calling this, so a control it sees is
    /// stored once.
    /// </summary>
    public int Add(MaxReportControl value)
    { 
      if (this.ClearOnAdd)
      {
        this.Clear();
        this.ClearOnAdd=false;
      }

      int i = List.Add(value);
      OnInsertComplete(i, value);
      return i;
    }

    public bool Contains(MaxReportControl value)
    { 
      return List.Contains(value);
    }

    public void Remove(MaxReportControl value)
    {
      this.List.Remove(value);
    }

    protected override void OnInsertComplete(int index,Object obj)
    {
    }


  }
}
