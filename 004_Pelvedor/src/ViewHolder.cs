using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Shows a list's rows in a view through a layout (DataList elements): the list's template,
	/// else a row's title over its description.
	/// </summary>
	class ViewHolder
	{
		internal const string DefaultTemplate = "<container direction=\"vertical\" padding=\"10\"><label field=\"Name\" /><label field=\"Description\" /></container>";

		readonly LayoutTemplate layout;

		ViewHolder(string template, UIView parent)
		{
			layout = new LayoutTemplate((float)parent.Bounds.Width, parent, false, string.IsNullOrEmpty(template) ? DefaultTemplate : template);
		}

		/// <summary>
		/// A holder of the template for the item's rows, showing them in the parent view.
		/// </summary>
		internal static ViewHolder Create(string template, object style, ApplicationItem item, bool measureOnly, UIView parent)
		{
			return new ViewHolder(template, parent);
		}

		internal void UpdateValue(object row)
		{
			layout.UpdateDataSource(new[] { row });
		}
	}
}
