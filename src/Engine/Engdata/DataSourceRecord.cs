/*
 * Stores one data row as a Hashtable from lowercased field names to string values, and writes it
 * as a single empty ROW element whose attributes are the fields.
 */
using System;
using System.Collections;
using System.Xml.XPath;
using MaxReports.Report.Data;
namespace MaxReports.Engine.Engdata
{
	public class DataSourceRecord:DataSourceRecordFace
	{
		
		protected internal System.String MastField = null;
		private System.Collections.Hashtable Record = new System.Collections.Hashtable();
		
		public DataSourceRecord()
		{
			
		}
		//**************************************************************************
		//向记录对象设置属性值
		//INPUT: String , String
		//OUTPUT: 无
		//**************************************************************************
		
		public virtual void  setFieldValue(System.String Field, System.String Value)
		{
			// Keys are lowercased on both set and get, so "Name" and "NAME" refer to the same
			// entry; setting an existing key replaces its value.
			Field = Field.ToLower();
			
			if (Record.Contains(Field))
				Record.Remove(Field);
			Record.Add(Field, Value);
		}
		
		//**************************************************************************
		//从记录对象取属性值
		//INPUT: String
		//OUTPUT: String
		//**************************************************************************
		
		public virtual System.String getFieldValue(System.String Field)
		{
			Field = Field.ToLower();
			// Returns null for a field that was never set.
			return (System.String) Record[Field];
		}
		
		//**************************************************************************
		//转换生成xml格式件的行数据
		//INPUT: 无
		//OUTPUT: String
		//exception : 无
		//**************************************************************************
		public virtual System.String toXml()
		{
			
			System.Text.StringBuilder Result = new System.Text.StringBuilder("<");
			System.String rootname = "ROW";
			// The element name gets the lowercased master field appended, for example MastField
			// "Dept" gives <ROWdept ...></ROWdept>.
			if (MastField != null && MastField.Length > 0)
				rootname += MastField.ToLower();
			
			Result.Append(rootname);
			System.Collections.IEnumerator fieldNames;
			
			// Attributes come out in Hashtable enumeration order, not in insertion or column
			// order; only the values are XML-escaped, not the names.
			fieldNames = Record.Keys.GetEnumerator();
			System.String fieldName = "";
			System.String fieldValue = "";
			while (fieldNames.MoveNext())
			{
				fieldName = (System.String) fieldNames.Current;
				//' 从Record对象中取得每一个字段的值
				fieldValue = (System.String) Record[fieldName];
				Result.Append(" " + fieldName + "=\"" + System.Security.SecurityElement.Escape(fieldValue) + "\" ");
			}
			
			Result.Append(">");
			Result.Append("</" + rootname + ">");
			
			return Result.ToString();
		}
	}
}
