/*
 * Design-time drop-down that lists every report name from ReportsListFactory and writes the chosen
 * name into a MaxReportControl property. A click on the list closes the drop-down. The control is
 * refreshed for the new report before the name is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MaxReports.Engine.Control;

namespace MaxReports.MaxComponent.UI
{
	/// <summary>
	/// 从报表项目中选择报表的下拉编辑器
	/// </summary>
	public class MaxSelectReportEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			MaxReportControl control = (MaxReportControl)context.Instance;
			string config = control.DesignConfig;
			IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			ListBox reports = new ListBox();
			ReportsListFactory rlf = ReportsListFactory.Instance;
			for (int i = 0; i < rlf.getReportCount(); i++)
				reports.Items.Add(rlf.getReport(i).ReportName);
			// Preselects the current value so that it is highlighted when the list opens.
			reports.SelectedItem = value;
			reports.Click += delegate { service.CloseDropDown(); };
			// DropDownControl blocks until the click handler closes the list.
			service.DropDownControl(reports);

			string selected = (string)reports.SelectedItem;
			// With no selection, the property keeps its old value.
			if (selected == null)
				return value;
			control.RefshSelectReport(selected);
			return selected;
		}
	}
}
