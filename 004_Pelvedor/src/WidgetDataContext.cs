using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The values a screen works on, by name. "Entity" is the record the screen edits: the one set
	/// under that name, else the screen's selected item. A name that is not set reads null.
	/// </summary>
	internal class WidgetDataContext
	{
		readonly WidgetBase screen;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal WidgetDataContext(WidgetBase screen)
		{
			this.screen = screen;
		}

		internal dynamic this[string name]
		{
			get
			{
				object value;
				if (values.TryGetValue(name, out value))
					return value;
				return name == "Entity" ? screen.SelectedItem : name == "Content" ? screen.ApplicationItem?.DataObject : null;
			}
			set { values[name] = value; }
		}
	}
}
