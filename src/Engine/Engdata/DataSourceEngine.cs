/*
 * Wraps one report data source: the constructor copies its definition from a DataSourceFactory,
 * then either loadFromDataSource (from a DataTable) or execSQL (from an OleDb query) fills the
 * Fields and Records lists, and the XML methods serialize them. Both fill paths turn each column
 * into a DataSourceField with a report type and width, and each row into a DataSourceRecord of
 * lowercased field names and string values. An optional ReportRecordChange can rewrite each record
 * before it is stored. The shared ExecSQL flag keeps the data from loading twice, so hooks and
 * parameters must be set before loading and the XML methods only reflect data loaded so far.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using MaxReports.Report;
using MaxReports.Report.Data;
using MaxReports.Engine.Control;
using System.Xml.XPath;
using System.Data.OleDb;
using System.Text;
namespace MaxReports.Engine.Engdata
{
	public class DataSourceEngine:MaxReports.Report.Data.DataSourceFace
	{
		
		protected internal System.String MastField = null; //'指示从表中指定字段
		private System.Collections.ArrayList Fields = new System.Collections.ArrayList(10); //'数据源中字段信息，DataSourceField类型
		private System.Collections.ArrayList Records = new System.Collections.ArrayList(10); //'数据源中的记录 保存DataSourceRecord类型数据
		private System.String SQLString = null; //'数据源的sql含义
		private System.String resolveSQLString = null; //'数据源的sql含义译意
		private System.String DataSourceName = null; //'数据源名称
		/// <summary>
		/// Set before any loading starts and cleared again if loading fails; while it is true,
		/// execSQL returns at once without querying.
		/// </summary>
		private bool ExecSQL = false; //'是否执行sql语句
		private SysReportsParamsFace SQLParams = null; //'报表参数
		private System.String SourceInstanceName = ""; //:数据源实例ID
		private ReportRecordChange RecordExpand = null; //'数据源记录预处理代码
		private DataSourceUserExpand DataSourceExpand = null; //:数据源Excel回写代码
		private int DataSourceType = 0; //'数据源类型 :0：sql语句 1：存储过程 2：表 3：无数据源
		private System.String ParentSourceName = null; //'父辈数据源
		private System.String MastSourceName = ""; //'数据源之间的主从关系主数据源
		private System.String MastIndexName = ""; //'数据源之间的主从关系主数据源主键字段
		private System.String MastDetailName = ""; //'数据源之间的主从关系主数据源ID字段
		private DataSourceFactory XmlDataSource = null; //'数据源全部属性
		/// <summary>
		/// Only stored and returned here; the default of 1 applies unless setRunLevel changes it.
		/// </summary>
		private int DataSourceRunLevel = 1; //'数据源运行级别 1：在报表一开始运行  2：在building之后执行 3：在passReport之前执行
		
		/// <summary>
		/// A null definition leaves every field at its default, including a null XmlDataSource,
		/// which execSQL then passes on to the execution helper.
		/// </summary>
		public DataSourceEngine(DataSourceFactory datasource)
		{
			if (datasource == null)
				return ;
			
			XmlDataSource = datasource;
			
			SQLString = datasource.SourceSQL;
			DataSourceName = datasource.SourceName;
			SourceInstanceName = datasource.SourceInstanceName;
			DataSourceType = datasource.SourceType;
			ParentSourceName = datasource.ParentSourceName;
			MastSourceName = datasource.MastSourceName; //'增加的内容
			MastIndexName = datasource.MastSourceIndexNames; //'增加的内容
			MastDetailName = datasource.MastSourceDetailNames; //'增加的内容
		}
		
		public DataSourceUserExpand getDataSourceExpand()
		{
			return DataSourceExpand;
		}
		
		public void  setDataSourceExpand(DataSourceUserExpand ExpandClass)
		{
			DataSourceExpand = ExpandClass;
		}
		
		public void  insertField(DataSourceFieldFace field)
		{
			Fields.Add(field);
		}
		
		public void  insertRecord(DataSourceRecordFace record)
		{
			Records.Add(record);
		}
		
		public System.String getSQLString()
		{
			return SQLString;
		}
		
		public void  setSQLString(System.String datasourcename, System.String sql)
		{
			this.DataSourceName = datasourcename;
			this.SQLString = sql;
		}
		
		public void  setSQLString(System.String sql)
		{
			this.SQLString = sql;
		}
		
		public void  setSourceInstanceName(System.String name)
		{
			if (name == null)
				return ;
			this.SourceInstanceName = name;
		}
		
		/// <summary>
		/// Falls back to the source name when no instance name was set, so a source with an empty
		/// instance name is reported under its own name.
		/// </summary>
		public System.String getSourceInstanceName()
		{
			if (SourceInstanceName == null || SourceInstanceName.Length <= 0)
				return DataSourceName;
			else
				return SourceInstanceName;
		}
		
		public int getRunLevel()
		{
			return DataSourceRunLevel;
		}
		
		public void  setRunLevel(int Value)
		{
			DataSourceRunLevel = Value;
		}
		
		/// <summary>
		/// The flag is raised first so that a later execSQL does not also query the database; on
		/// failure it is cleared and only the message is rethrown, losing the original exception
		/// type.
		/// </summary>
		public void  loadFromDataSource(System.Data.DataTable data)
		{
			try 
			{
				ExecSQL = true;
				ChangeDataTableToXml(data);
			}
			catch (System.Exception e) 
			{
				ExecSQL = false;
				throw new System.Exception(e.Message);
			}
		}
		
		/// <summary>
		/// Appends to Fields and Records without clearing them, so loading a second time adds
		/// duplicate fields and rows.
		/// </summary>
		private void  ChangeDataTableToXml(System.Data.DataTable ResultDataTable)
		{
			if (ResultDataTable == null)
				throw new System.Exception("无法获得输出结果，请检查你的语句！");
			
			System.Type TheDataType;
			System.String TheColumnName;
			int Width;
			
			/*构造字段*/
			try
			{
				System.Data.DataColumn tempDataColumn;
				System.Collections.IEnumerator tempEnumerator = ResultDataTable.Columns.GetEnumerator();
				while (tempEnumerator.MoveNext())
				{
					tempDataColumn = (System.Data.DataColumn) tempEnumerator.Current;
					TheDataType = tempDataColumn.DataType;
					TheColumnName = tempDataColumn.ColumnName;
					if (TheColumnName != null)
						TheColumnName = TheColumnName.ToLower();
					
					// String and Char columns keep their MaxLength as the width; a length of -1
					// (no limit) or 0 becomes 4000.
					if (TheDataType == typeof(System.String) || TheDataType == typeof(System.Char))
					{
						Width = tempDataColumn.MaxLength;
						if (Width <= 0)
							Width = 4000;
						insertField(new DataSourceField(TheColumnName, "String", Width, null));
					}
					else if (TheDataType == typeof(System.Int32) || TheDataType == typeof(System.Int16) || TheDataType == typeof(System.Int64) || TheDataType == typeof(System.Byte) || TheDataType == typeof(System.SByte) || TheDataType == typeof(System.UInt16) || TheDataType == typeof(System.UInt32) || TheDataType == typeof(System.UInt64))
						insertField(new DataSourceField(TheColumnName, "integer", - 1, null));
					else if (TheDataType == typeof(System.DateTime) || TheDataType == typeof(System.TimeSpan))
						insertField(new DataSourceField(TheColumnName, "datetime", - 1, null));
					else if (TheDataType == typeof(System.Double) || TheDataType == typeof(System.Decimal) || TheDataType == typeof(System.Single))
						insertField(new DataSourceField(TheColumnName, "float", - 1, null));
					else
						insertField(new DataSourceField(TheColumnName, "String", 4000, null));
				}
			}
			catch (System.Data.OleDb.OleDbException err)
			{
				throw new System.Exception(err.Message);
			}
			
			/*构造记录*/
			try
			{
				DataSourceRecordFace tempRecord = null;
				System.Data.DataRow tempDataRow;
				System.Object ColValue;
				System.String sValue;
				
				System.Collections.IEnumerator tempEnumerator2;
				tempEnumerator2 = ResultDataTable.Rows.GetEnumerator();
				while (tempEnumerator2.MoveNext())
				{
					tempDataRow = (System.Data.DataRow) tempEnumerator2.Current;
					tempRecord = new DataSourceRecord();
					
					System.Data.DataColumn tempDataColumn2;
					System.Collections.IEnumerator tempEnumerator3 = ResultDataTable.Columns.GetEnumerator();
					while (tempEnumerator3.MoveNext())
					{
						tempDataColumn2 = (System.Data.DataColumn) tempEnumerator3.Current;
						// Values are read by column name and converted by getValue, so DateTime
						// cells lose their time part; the record lowercases the key itself.
						ColValue = tempDataRow[tempDataColumn2.ColumnName];
						sValue = getValue(ColValue);
						if (sValue == null)
							sValue = "";
						tempRecord.setFieldValue(tempDataColumn2.ColumnName, sValue);
					}
					// The hook receives the built record and may return a different object, and
					// whatever it returns is what gets stored.
					if (RecordExpand != null)
					{
						RecordExpand.setRecord(tempRecord);
						RecordExpand.ChangRecord();
						tempRecord = RecordExpand.getRecord();
					}
					insertRecord(tempRecord);
				}
			}
			catch (System.Exception err2)
			{
				throw new System.Exception(err2.Message);
			}
		}
		
		//**************************************************************************
		//分析从oracle数据库返回的结果,生成DataSourceField对象和DataSourceRecord对象
		//INPUT: OLEDBDataReader对象
		//OUTPUT: 无返回值
		//**************************************************************************
		private void  ChangeResultToXml(System.Data.OleDb.OleDbDataReader Result)
		{
			// Reads column metadata from the reader's schema table, where each schema row
			// describes one result column in ordinal order, then consumes the reader row by row.
			if (Result == null)
				throw new System.Exception("无法获得输出结果，请检查你的语句！");
			
			DataTable schemaTable = null;
			int iLoop;
			OleDbType OleDbTypeColumn;
			System.String type;
			System.String name;
			
			/*构造字段*/
			try
			{
				
				//使用返回结果集的架构信息，SchemaTable以记录字段名称、类型、长度等信息
				schemaTable = Result.GetSchemaTable();
				
				for (iLoop = 0; iLoop < schemaTable.Rows.Count; iLoop++)
				{
					// ProviderType holds the provider's numeric type code, cast here to OleDbType
					// to choose the report type.
					OleDbTypeColumn = (OleDbType) schemaTable.Rows[iLoop]["ProviderType"];
					type = "";
					name = "";
					//' Name是字段名，Type是对应类型，后面是字段长度
					name = Convert.ToString(schemaTable.Rows[iLoop]["ColumnName"]).ToLower();
					switch (OleDbTypeColumn)
					{
						
						case OleDbType.Integer: 
							type = "integer";
							insertField(new DataSourceField(name, type, - 1, null));
							break;
						
						case OleDbType.Single: 
							type = "float";
							insertField(new DataSourceField(name, type, - 1, null));
							break;
						
						case OleDbType.Double: 
							type = "float";
							insertField(new DataSourceField(name, type, - 1, null));
							break;
						
						case OleDbType.Decimal: 
							type = "float";
							insertField(new DataSourceField(name, type, - 1, null));
							break;
						
						// Date maps to "date", while DBTime and DBTimeStamp map to "datetime";
						// DataSourceField.toXml writes these as different fieldtype values.
						case OleDbType.Date: 
							type = "date";
							insertField(new DataSourceField(name, type, - 1, null));
							break;
						
						// Uses the column scale to decide: scale 2 gives "float", and scale 0
						// gives "integer".
						case OleDbType.Numeric: 
							if (Convert.ToInt32(schemaTable.Rows[iLoop]["NumericScale"]) > 0)
								type = "float";
							else
								type = "integer";
							insertField(new DataSourceField(name, type, - 1, null));
							break;
						
						case OleDbType.DBTime: 
							insertField(new DataSourceField(name, "datetime", - 1, null));
							break;
						
						case OleDbType.DBTimeStamp: 
							insertField(new DataSourceField(name, "datetime", - 1, null));
							break;
						
						case OleDbType.VarChar: 
						case OleDbType.LongVarChar: 
						case OleDbType.VarWChar: 
							// Character columns take their width from ColumnSize instead of the
							// fixed 4000 used for the default case.
							insertField(new DataSourceField(name, "String", Convert.ToInt32(schemaTable.Rows[iLoop]["ColumnSize"]), null));
							break;
						
						case OleDbType.IDispatch: 
						case OleDbType.IUnknown: 
						default: 
							// The lowercase "string" here and the "String" used elsewhere produce
							// the same XML, because toXml treats any unrecognized type as a
							// string.
							insertField(new DataSourceField(name, "string", 4000, null));
							break;
						}
				}
			}
			catch (System.Data.OleDb.OleDbException err)
			{
				throw new System.Exception(err.Message);
			}
			
			
			
			/*构造记录*/
			try
			{
				
				DataSourceRecordFace record;
				int iColumn;
				System.Object tempObj;
				System.String value;
				
				record = null;
				
				while (Result.Read())
				{
					record = new DataSourceRecord();
					
					
					// Columns are read by ordinal, relying on schema rows being in the same order
					// as the reader's columns.
					for (iColumn = 0; iColumn < schemaTable.Rows.Count; iColumn++)
					{
						name = Convert.ToString(schemaTable.Rows[iColumn]["ColumnName"]).ToLower();
						tempObj = Result[iColumn];
						
						value = getValue(tempObj);
						
						if (value == null)
							value = "";
						
						record.setFieldValue(name, value);
					}
					if (RecordExpand != null)
					{
						RecordExpand.setRecord(record);
						RecordExpand.ChangRecord();
						record = RecordExpand.getRecord();
					}
					insertRecord(record);
				}
			}
			catch (System.Exception err2)
			{
				throw new System.Exception(err2.Message);
			}
		}
		
		/// <summary>
		/// obj must not be null because GetType is called on it; a database null arrives as DBNull
		/// and Convert.ToString turns it into an empty string.
		/// </summary>
		private System.String getValue(System.Object obj)
		{
			
			System.Type objType = obj.GetType();
			
			System.String value = Convert.ToString(obj);
			//如果值是日期类型则进行格式化
			if (objType.FullName.Equals("System.DateTime"))
				value = ((System.DateTime) obj).ToString("yyyy-MM-dd");
			return value;
		}
		
		//如果类型是静态数据,则不应该去访问数据库
		private bool CanExecSQL()
		{
			// Only type 3, static data, is excluded; SQL, stored procedure and table sources all
			// may query the database.
			return !(DataSourceType == 3);
		}
		
		//'数据源是否为存储过程
		private bool Procedure
		{
			get
			{
				return DataSourceType == 1;
			}
			
		}
		
		//'执行数据源SQL语句
		public virtual void  execSQL(SysReportsParamsFace Params)
		{
			if (SQLString == null || SQLString.Length <= 0)
				throw new System.Exception("无法执行空的存储过程！");
			if (ExecSQL)
				return ;
			
			SQLParams = Params;
			// Raised before the query runs so that a repeated call in the same report is ignored;
			// the catch clears it so a later call can try again.
			ExecSQL = true;
			
			DataSourceEngExec ed = null;
			System.Data.OleDb.OleDbConnection cn = null;
			System.Data.OleDb.OleDbDataReader rd = null;
			
			try
			{
				
				ed = new DataSourceEngExec();
				
				ed.SQLString = SQLString;
				ed.SQLParams = SQLParams;
				ed.XmlDataSource = XmlDataSource;
				ed.isStoreProcedure = Procedure;
				
				// The helper's resolved SQL is stored for SourceToXml; it is computed before the
				// static-data check, which is why it exists for type 3.
				resolveSQLString = ed.initSQLString();
				
				//如果是静态数据类型没有必要执行sql语句
				if (! CanExecSQL())
					return ;
				
				// The connection string comes from the shared report configuration, so every data
				// source uses the same database.
				cn = new System.Data.OleDb.OleDbConnection(MaxReports.Report.Util.ReportInitPathFactory.DbConnectionString);
				
				if (cn == null)
					throw new System.Exception("报表无法获取数据库连接！");
				
				cn.Open();
				ed.conn = cn;
				// The helper runs the query on the open connection and returns a reader, which
				// ChangeResultToXml consumes completely before the helper and connection are
				// closed.
				rd = ed.execOracle();
				ChangeResultToXml(rd);
				ed.Close();
				if (cn != null)
					cn.Close();
			}
			catch (System.Exception err)
			{
				ExecSQL = false;
				ed.Close();
				if (cn != null)
					cn.Close();
				throw new System.Exception(err.Message);
			}
		}
		
		//**************************************************************************
		//生成MetaData部分
		//				格式:
		//					<METADATA>
		//						<FIELDS>
		//						<FIELD attrname="data_id" fieldtype="i4"  displayname="data_id"/>
		//						<FIELD attrname="data_id" fieldtype="string" width="10"  displayname="data_id"/>
		//						<FIELD attrname="data_id" fieldtype="datetime"  displayname="data_id"/>
		//						</FIELDS>
		//						<PARAMS/>
		//					</METADATA>
		//INPUT: 无
		//OUTPUT: StringBuilder
		//exception : 无
		//**************************************************************************
		//'返回数据源字段描述XMl的内容
		public System.Text.StringBuilder FieldstoXml()
		{
			// Entries that are not DataSourceFieldFace still add a newline but no XML.
			System.Text.StringBuilder sbXml = new System.Text.StringBuilder("<METADATA><FIELDS>\n");
			
			System.Collections.IEnumerator tempEnumerator;
			tempEnumerator = Fields.GetEnumerator();
			System.Object field = null;
			System.String fieldXml = "";
			while (tempEnumerator.MoveNext())
			{
				field = tempEnumerator.Current;
				if (field is DataSourceFieldFace)
					fieldXml = ((DataSourceFieldFace) field).toXml();
				else
					fieldXml = "";
				sbXml.Append(fieldXml);
				sbXml.Append("\n");
			}
			
			sbXml.Append("</FIELDS><PARAMS/></METADATA>"); //'加入参数描述部分
			sbXml.Append("\n");
			
			return sbXml;
		}
		
		//**************************************************************************
		//生成ROWdata部分
		// 			格式:
		//					<ROWDATA> <ROW data_id="101" created_by="1044" ></ROW> </ROWDATA>
		//INPUT: 无
		//OUTPUT: StringBuilder
		//exception : 无
		//**************************************************************************
		//'返回数据源记录
		public System.Text.StringBuilder RecordstoXml()
		{
			System.Text.StringBuilder sbXml = new System.Text.StringBuilder("<ROWDATA>");
			
			System.Collections.IEnumerator tempEnumerator;
			
			tempEnumerator = Records.GetEnumerator();
			System.String recordXml = "";
			System.Object record = null;
			while (tempEnumerator.MoveNext())
			{
				record = tempEnumerator.Current;
				if (record is DataSourceRecordFace)
					recordXml = ((DataSourceRecordFace) record).toXml();
				else
					recordXml = "";
				sbXml.Append(recordXml);
				sbXml.Append("\n");
			}
			sbXml.Append("</ROWDATA>");
			
			return sbXml;
		}
		
		//**************************************************************************
		//将METADATA和ROWDATA部分连接起来并写入输出流
		//INPUT: Stream
		//OUTPUT: bool
		//exception : 无
		//**************************************************************************
		//'返回数据源以Xml形式描述的数据
		public bool SourceDataToXml(System.IO.Stream output)
		{
			// For static sources nothing is written and false is returned. Otherwise the header,
			// metadata and row data are written, and the stream is neither flushed nor closed, so
			// the caller keeps ownership.
			if (!CanExecSQL())
				//'如果是静态数据类型没有必要执行sql语句
				return false;
			
			System.Text.StringBuilder sbXml = new System.Text.StringBuilder("<?xml version=\"1.0\" encoding=\"GB2312\" standalone=\"yes\"?><DATAPACKET Version=\"2.0\">\n");
			
			sbXml.Append(FieldstoXml());
			sbXml.Append("\n");
			sbXml.Append(RecordstoXml());
			
			sbXml.Append("</DATAPACKET>");
			
			// The text is turned into bytes with Encoding.Default, the platform's default
			// encoding.
			System.Byte[] by = System.Text.Encoding.Default.GetBytes(sbXml.ToString());
			
			output.Write(by, 0, by.Length);
			
			return true;
		}
		
		//'返回数据源描述xml部分
		public System.Text.StringBuilder SourceToXml()
		{
			
			// A null name or parent name is appended as empty text by StringBuilder, leaving an
			// empty attribute value.
			System.Text.StringBuilder sbXml = new System.Text.StringBuilder("<DataSource SourceName=\"");
			sbXml.Append(DataSourceName);
			sbXml.Append("\" SourceInstanceName=\"");
			sbXml.Append(getSourceInstanceName());
			sbXml.Append("\" Type=\"");
			sbXml.Append(DataSourceType);
			sbXml.Append("\" ParentSourceName=\"");
			sbXml.Append(ParentSourceName);
			sbXml.Append("\" >");
			
			//'记录SQL语句部分
			sbXml.Append("<SourceDesc>");
			System.String sourceDesc = SQLString;
			if (sourceDesc == null)
				sourceDesc = "";
			// The description is Base64 encoded so that SQL quotes and angle brackets do not break
			// the XML. Executable sources keep the raw SQL; static sources use the resolved text
			// produced by execSQL.
			if (CanExecSQL())
				//'如果不是静态数据则设置sql语句为原始含义,否则为译意
				sourceDesc = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(sourceDesc));
			else
				sourceDesc = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(resolveSQLString));
			sbXml.Append(sourceDesc);
			sbXml.Append("</SourceDesc>");
			
			//'记录主从关系内容
			sbXml.Append("<MastSource MastSourceName=\"");
			sbXml.Append(MastSourceName);
			sbXml.Append("\" MastIndexName=\"");
			sbXml.Append(MastIndexName);
			sbXml.Append("\" DetailIndexName=\"");
			sbXml.Append(MastDetailName);
			sbXml.Append("\" />");
			
			sbXml.Append("</DataSource>");
			
			return sbXml;
		}
		
		//'数据源是否已经执行sql语句
		public bool isExecSQL()
		{
			return ExecSQL;
		}
		
		//'设置数据源sql语句执行标志
		public void  setExecSQL(bool exec)
		{
			ExecSQL = exec;
		}
		
		//**************************************************************************
		//字符串重载函数，返回数据源名称
		//INPUT: 无
		//OUTPUT: String
		//exception : 无
		//**************************************************************************
		
		public override System.String ToString()
		{
			// Writes the lowercased name back into the field, so later reads such as SourceToXml
			// also see the lowercase form.
			if (DataSourceName != null && DataSourceName.Length > 0)
				DataSourceName = DataSourceName.ToLower();
			return DataSourceName;
		}
		
		public void  setRecordExpand(ReportRecordChange value)
		{
			this.RecordExpand = value;
		}
		
		public ReportRecordChange getRecordExpand()
		{
			return this.RecordExpand;
		}
	}
}
