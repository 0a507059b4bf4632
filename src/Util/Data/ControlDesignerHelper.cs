/*
 * At design time, reads a named property of the first active project in the running Visual Studio
 * instance through DTE automation.
 */
using System;
using System.Runtime.InteropServices;
using EnvDTE;

namespace MaxReports.Util.Data
{
	/// <summary>
	/// 设计阶段读取Visual Studio当前项目的属性
	/// </summary>
	public class ControlDesignerHelper
	{
		public string ProjectProperties(string name)
		{
			DTE dte = (DTE)Marshal.GetActiveObject("VisualStudio.DTE");
			// Only the first project in ActiveSolutionProjects is used.
			Project project = (Project)((Array)dte.ActiveSolutionProjects).GetValue(0);
			return (string)project.Properties.Item(name).Value;
		}
	}
}
