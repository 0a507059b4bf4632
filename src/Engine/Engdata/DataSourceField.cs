/*
 * Holds one column's description: its name, report type, width and display name. toXml writes it
 * as a FIELD element for the METADATA section, mapping report types to packet codes.
 */
using System;
using System.Xml.XPath;
using MaxReports.Report.Data;
namespace MaxReports.Engine.Engdata
{
	public class DataSourceField:DataSourceFieldFace
	{
		
		public virtual System.String Displayname
		{
			get
			{
				return displayname;
			}
			
			set
			{
				displayname = value;
			}
			
		}
		public virtual System.String Fieldname
		{
			get
			{
				return fieldname;
			}
			
			set
			{
				// The setter lowercases the name, but the four-argument constructor stores it as
				// given.
				if (value != null && value.Length > 0)
					value = value.ToLower();
				fieldname = value;
			}
			
		}
		public virtual System.String Fieldtype
		{
			get
			{
				return fieldtype;
			}
			
			set
			{
				fieldtype = value;
			}
			
		}
		public virtual int Fieldwidth
		{
			get
			{
				return fieldwidth;
			}
			
			set
			{
				fieldwidth = value;
			}
			
		}
		private System.String fieldname = "";
		private System.String fieldtype = "";
		private int fieldwidth = 0;
		private System.String displayname = "";
		
		public DataSourceField()
		{
		}
		
		public DataSourceField(System.String fieldname, System.String fieldtype, int fieldwidth, System.String displayname)
		{
			this.fieldname = fieldname;
			this.fieldtype = fieldtype;
			this.fieldwidth = fieldwidth;
			// An empty or null display name defaults to the field name.
			if (displayname == null || displayname.Length <= 0)
				this.displayname = fieldname;
			else
				this.displayname = displayname;
		}
		
		public virtual System.String toXml()
		{
			System.String xml = "";
			System.String attrName = System.Security.SecurityElement.Escape(fieldname);
			// Types are compared case-insensitively: integer becomes i4, float becomes r8, and
			// date and datetime keep their names. Any other type, such as "String", becomes string
			// with a width, for example width="4000".
			if (fieldtype.ToUpper().Equals(("integer").ToUpper()))
				xml = "<FIELD attrname=\"" + attrName + "\" fieldtype=\"i4\" ";
			else if (fieldtype.ToUpper().Equals(("float").ToUpper()))
				xml = "<FIELD attrname=\"" + attrName + "\" fieldtype=\"r8\" ";
			else if (fieldtype.ToUpper().Equals(("date").ToUpper()))
				xml = "<FIELD attrname=\"" + attrName + "\" fieldtype=\"date\" ";
			else if (fieldtype.ToUpper().Equals(("datetime").ToUpper()))
				xml = "<FIELD attrname=\"" + attrName + "\" fieldtype=\"datetime\" ";
			else
				xml = "<FIELD attrname=\"" + attrName + "\" fieldtype=\"string\" width=\"" + fieldwidth + "\" ";
			xml = xml + " displayname=\"" + System.Security.SecurityElement.Escape(displayname) + "\"/>";
			return xml;
		}
	}
}
