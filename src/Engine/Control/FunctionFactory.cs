/*
 * Read-only wrapper over one function definition from the configuration. It exposes the
 * definition's fields as overridable properties and writes them back out as a <Function> XML
 * fragment.
 */
using System.Text;
using MaxReports.Engine.Control.autoclass;

namespace MaxReports.Engine.Control
{
	public class FunctionFactory
	{
		private FunctionType XmlData = null;

		public FunctionFactory(FunctionType XmlData)
		{
			this.XmlData = XmlData; 
		}


		public virtual string FunName
		{
			get
			{
				return XmlData.Name;
			}
		}

		public virtual string DisplayName
		{
			get
			{
				return XmlData.DisplayName;
			}
		}

		public virtual string FunMessage
		{
			get
			{
				return XmlData.FunMessage;
			}
		}

		public virtual string FunDesInfo
		{
			get
			{
				return XmlData.FunDescInfo;
			}
		}

		public virtual int ResultType
		{
			get
			{
				return XmlData.ResultType;
			}
		}


		/// <summary>
		/// Builds the fragment through the virtual properties, so a subclass that overrides them
		/// changes the output. ResultType is written as its decimal number, and the message and
		/// description become child elements.
		/// </summary>
		public virtual StringBuilder toXml()
		{
			StringBuilder strOut = new StringBuilder("");

			strOut.Append("<Function Name=\"");
			strOut.Append(FunName);
			strOut.Append("\" DisplayName=\"");
			strOut.Append(DisplayName);
			strOut.Append("\" ResultType=\"");
			strOut.Append(ResultType);
			strOut.Append("\" >");
			strOut.Append("<FunMessage>");
			strOut.Append(FunMessage);
			strOut.Append("</FunMessage>");
			strOut.Append("<FunDescInfo>");
			strOut.Append(FunDesInfo);
			strOut.Append("</FunDescInfo>");			
			strOut.Append("</Function>");
			return strOut;
		}


	}
}
