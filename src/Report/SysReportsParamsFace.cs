/*
 * Declares a named parameter store: values go in as int, string or float, come back as strings,
 * and the names can be enumerated.
 */
using System;
using System.Collections;

namespace MaxReports.Report
{
	/// <summary>
	/// SysReportsParamsFace 的摘要说明。
	/// </summary>
	public interface SysReportsParamsFace
	{
     void putReportparam( string name, int value);
     
     void putReportparam( string name, string value);

     void putReportparam( string name, float value );

     string getReportparam( string name);
     
     void removeReportparam( string name);

     string getParamValue(String ParamName,bool NeedFormat);

     IEnumerator getParamNames();
  }
}
