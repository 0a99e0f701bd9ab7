using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The values of a widget on screen.
	/// </summary>
	class WidgetValues
	{
		internal readonly List<WidgetValue> values = new List<WidgetValue>();

		/// <summary>
		/// The values of the screen's item: its tint colour when it names one.
		/// </summary>
		internal static WidgetValues Of(ApplicationItem item)
		{
			var widget = new WidgetValues();
			var tint = item != null ? item["TintColor"] : null;
			if (!string.IsNullOrEmpty(tint))
				widget.values.Add(new WidgetTintColorValue(tint));
			return widget;
		}
	}
}
