/*
 * Design-time collection editor that makes every new entry in the edited collection a MaxDataItem.
 */
using System;
using System.ComponentModel.Design;

namespace MaxReports.MaxComponent.UI
{
	/// <summary>
	/// 报表控件DataItems的集合编辑器
	/// </summary>
	public class DataSourcesCollectionEditor : CollectionEditor
	{
		public DataSourcesCollectionEditor(Type type) : base(type)
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(MaxDataItem);
		}
	}
}
