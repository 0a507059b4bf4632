/*
 * Stores report parameters as strings in a hashtable whose keys ignore case. Numbers are converted
 * with the invariant culture, so 1.5 is stored as "1.5" on every machine. getParamValue can pass a
 * value through the project's definition of that parameter.
 */
using System;
using System.Collections;
using System.Globalization;
using MaxReports.Engine.Control;

namespace MaxReports.Report
{
	/// <summary>
	/// 报表参数集合,参数名不区分大小写
	/// </summary>
	public class SysReportsParams:SysReportsParamsFace
	{
		private Hashtable Params = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public void putReportparam(string name, int value)
		{
			putReportparam(name, value.ToString(CultureInfo.InvariantCulture));
		}

		public void putReportparam(string name, string value)
		{
			// Setting an existing name, in any casing, overwrites its value.
			Params[name] = value;
		}

		public void putReportparam(string name, float value)
		{
			putReportparam(name, value.ToString(CultureInfo.InvariantCulture));
		}

		public string getReportparam(string name)
		{
			return (string)Params[name];
		}

		public void removeReportparam(string name)
		{
			Params.Remove(name);
		}

		//按项目中参数的定义格式化参数值
		public string getParamValue(String ParamName, bool NeedFormat)
		{
			string value = getReportparam(ParamName);
			if (value == null)
				value = "";
			if (NeedFormat)
				return ReportsListFactory.Instance.getParam(ParamName).formatParamValue(value);
			return value;
		}

		public IEnumerator getParamNames()
		{
			return Params.Keys.GetEnumerator();
		}
	}
}
