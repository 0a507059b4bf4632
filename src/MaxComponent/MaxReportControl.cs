/*
 * A component that holds a chosen report name and a collection of data items, with type converters
 * that feed its property grid at design time. When hosted in design mode it reads the project's
 * shared file path once, caches it and passes it to the report path factory, either from the
 * container constructor or lazily from the DesignConfig getter. RefshSelectReport looks a report
 * up by name and rebuilds DataItems with one entry per data source of that report. The converters
 * let the designer serialize data items as constructor calls, offer only DataSet components as
 * data sources, and list the table names of an item's DataSet as data members.
 */
using System;
using System.ComponentModel;
using System.Collections;
using MaxReports.Util.Data;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using MaxReports.MaxComponent.UI;

namespace MaxReports.MaxComponent
{
	/// <summary>
	/// MaxReport 报表控件。读取制定报表并呈现
	/// </summary>
	public class MaxReportControl : System.ComponentModel.Component
	{
        private string currentPath;
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created with the control and only exposed read-only through DataItems, so callers change
        /// its contents rather than replace it.
        /// </summary>
        private DataSourcesCollection _DataItems = new DataSourcesCollection();        
        /// <summary>
        /// 与属性选择报表有关
        /// </summary>
        private String selectreportname = null;
        public MaxReportControl(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
           
            // Site is read only after container.Add, because adding to the container is what sites
            // the component; the parameterless constructor skips this step entirely.
            if (Site.DesignMode)
                this.InitReportProjectPath();
		}

		public MaxReportControl()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
        /// 报表数据源的数据集合集
        /// </summary>
        [Category("报表设置"),
        Editor(typeof(DataSourcesCollectionEditor), typeof(System.Drawing.Design.UITypeEditor)),
        Description("设置报表数据源信息。如果需要使用Net DataSource则设置否则不需要设置"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DataSourcesCollection DataItems
        {
            get
            {
                return this._DataItems;
            }
        }
        #region DesignTime
        /// <summary>
        /// 从报表编辑器里选择报表
        /// </summary>
        [Description("选择需要浏览的报表"),
        Editor(typeof(MaxSelectReportEditor),typeof(System.Drawing.Design.UITypeEditor)), 
        Category("报表设置")]
        public String SelectReportName
        {
            get
            {                
                return selectreportname;
            }
            set
            {
                this.selectreportname = value;
            }
        }
        /// <summary>
        /// 设计阶段的配置文档路径
        /// </summary>
        [Description("设计阶段项目配置文件路径，此路径为设计阶段路径系统自动获得")]
        public String DesignConfig
        {
            get
            {
                // Reading the property is enough to trigger path resolution, so the value shown in
                // the designer is filled in on first access.
                this.InitReportProjectPath();
                return currentPath;
            }
        }

        private void InitReportProjectPath()
        {
            // The null check on currentPath caches the result, so the helper lookup and the
            // factory registration run at most once per instance, and only while sited in design
            // mode.
            if (Site != null && Site.DesignMode && currentPath == null)
            {
                ControlDesignerHelper dhelper = new ControlDesignerHelper();
                this.currentPath = dhelper.ProjectProperties("ActiveFileSharePath");
                // Registers the resolved path with the report engine so later report lookups at
                // design time use this project's configuration.
                MaxReports.Report.Util.ReportInitPathFactory.setReportConfigPath(currentPath);
            }
        }
        /// <summary>
        /// 设计阶段刷新报表对象
        /// </summary>
        public void RefshSelectReport(string newvalue)
        {
            // A null name or an unknown report leaves the existing DataItems untouched instead of
            // clearing them.
            if(newvalue==null)
                return;

            MaxReports.Engine.Control.ReportsListFactory rlf = MaxReports.Engine.Control.ReportsListFactory.Instance;
            MaxReports.Engine.Control.ReportFactory rf = rlf.getReport(newvalue);
            if (rf == null)
                return;
            // Existing items are dropped first, so the collection ends up matching the report
            // exactly; a report with data sources named A and B yields two items, each built as
            // (name, null, name), i.e. ("A", null, "A") and ("B", null, "B").
            this.DataItems.Clear();
            for (int i = 0; i < rf.ReportDataSourceCount(); i++)
            {
                this.DataItems.Add(new MaxDataItem(rf.getReportDataSourceName(i),null,rf.getReportDataSourceName(i)));               
            }    
        }    
        #endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}

  
    /// <summary>
    /// 强制类型转换类
    /// </summary>
    class MaxDataItemConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context,
          Type destType)
        {
            // Advertising InstanceDescriptor lets the code serializer ask how to recreate a
            // MaxDataItem in generated code.
            if (destType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
          System.Globalization.CultureInfo info, object value, Type destType)
        {
            // The descriptor points at the parameterless constructor with no arguments and
            // isComplete false, so the serializer also writes the item's property values after
            // constructing it.
            if (destType == typeof(InstanceDescriptor))
                return new InstanceDescriptor(
                  typeof(MaxDataItem).GetConstructor(new Type[0]), null, false);
            return base.ConvertTo(context, info, value, destType);
        }
    }
    public class DataSetConverter : ComponentConverter
    {
        public DataSetConverter(Type type) : base(type) { }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            TypeConverter.StandardValuesCollection cv = base.GetStandardValues(context);
            ArrayList al = new ArrayList();

            // Of the components the base converter offers, only DataSet instances are kept, so the
            // drop-down never lists other component types.
            foreach (object obj in cv)
            {
                if (obj is System.Data.DataSet) al.Add(obj);
            }
            return new TypeConverter.StandardValuesCollection(al.ToArray());
        }
    }
    
    public class DataMemberConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {	
            return  true;
        }
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Assumes the property being edited belongs to a MaxDataItem whose DataSource, when
            // set, is a DataSet.
            MaxDataItem targetDataSource = (MaxDataItem)context.Instance;
            if (targetDataSource != null && targetDataSource.DataSource != null)
            {
                System.Data.DataTableCollection tables = ((System.Data.DataSet)targetDataSource.DataSource).Tables;
                int tablescount = tables.Count;

                String[] values = new String[tablescount];
                // Table names are copied in collection order; a DataSet with tables Orders and
                // Items gives the list Orders, Items.
                for (int i = 0; i < tablescount; i++)
                {
                    values[i] = tables[i].TableName;
                }
                return new TypeConverter.StandardValuesCollection(values);
            }
            // Without a data source there is nothing to list, so null is returned rather than an
            // empty collection.
            return null;
        }
     
    }
}
