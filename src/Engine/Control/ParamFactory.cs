/*
 * Wraps one global parameter definition from the configuration and maps its numeric type code to a
 * type name. It turns a raw value into a SQL literal for that type, holds a value assigned by the
 * caller, and serializes name, display name, type and that value as a <Param> XML element.
 */
using System;
using System.Text;
using MaxReports.Engine.Control.autoclass;

namespace MaxReports.Engine.Control
{
    public class ParamFactory
    {
        private ParamType XmlData = null;
        /// <summary>
        /// Starts empty and changes only through setParamValue; toXml writes this value, not the
        /// Value attribute of the definition.
        /// </summary>
        private string ParamValue = "";

        public ParamFactory(ParamType XmlData)
        {
            this.XmlData = XmlData;
        }


        /// <summary>
        /// 参数名称
        /// </summary>
        public virtual string ParamName
        {
            get
            {
                return XmlData.Name;
            }
        }

        /// <summary>
        /// 参数类型
        /// </summary>
        public virtual int Type
        {
            get
            {
                return XmlData.Type;
            }
        }



        /// <summary>
        /// 参数类型
        /// </summary>
        public virtual string ParamType
        {
            get
            {
                // Codes 0 to 4 have names; any other code, such as 7, falls back to "String".
                switch (XmlData.Type)
                {
                    case 0: return "Integer";
                    case 1: return "Float";
                    case 2: return "String";
                    case 3: return "Date";
                    case 4: return "Arrary";
                    default: return "String";
                }
            }
        }


        /// <summary>
        /// 参数的显示名称
        /// </summary>
        public virtual string ParamDisplayName
        {
            get
            {
                return XmlData.DisplayName;
            }
        }

        



        /// <summary>
        /// Codes 0, 1 and 4, and any unknown code, return the value unchanged. Code 2 wraps it in
        /// single quotes with embedded quotes doubled, so O'Brien becomes 'O''Brien'. Code 3 wraps
        /// the quoted value in a to_date call with the 'YYYY-MM-DD' mask. A null string under code
        /// 2 gives '' because concatenating null adds nothing.
        /// </summary>
        public virtual string formatParamValue(string value)
        {
            switch (XmlData.Type)
            {
                case 0: return value;
                case 1: return value;
                case 2: return "'" + escapeQuotes(value) + "'";
                case 3: return "to_date('" + escapeQuotes(value) + "','YYYY-MM-DD')";
                case 4: return value;
                default: return value;
            }
        }

        /// <summary>
        /// A null value passes through unchanged; otherwise each single quote is doubled.
        /// </summary>
        private static string escapeQuotes(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 对参数赋值
        /// </summary>
        public virtual void setParamValue(string Value)
        {
            ParamValue = Value;
        }


        /// <summary>
        /// Name, display name and assigned value go through SecurityElement.Escape so XML special
        /// characters become entities; Type is written as its number.
        /// </summary>
        public virtual StringBuilder toXml()
        {
            StringBuilder strOut = new StringBuilder("");

            strOut.Append("<Param Name=\"");
            strOut.Append(System.Security.SecurityElement.Escape(ParamName));
            strOut.Append("\" DisplayName=\"");
            strOut.Append(System.Security.SecurityElement.Escape(ParamDisplayName));
            strOut.Append("\" Type=\"");
            strOut.Append(Type);
            strOut.Append("\" Value=\"");
            strOut.Append(System.Security.SecurityElement.Escape(ParamValue));
            strOut.Append("\" />");
            return strOut;
        }


    }

}
