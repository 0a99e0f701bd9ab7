using System;

namespace Pelvedor
{
	/// <summary>
	/// Makes the screens of items that a screen opens itself.
	/// </summary>
	static class ActivityResults
	{
		/// <summary>
		/// The screen of the item's widget (a registered widget name, else a controller class of
		/// the app), given the item; it shows the item's row when it steps through rows.
		/// </summary>
		internal static object InstantiateWidget(ApplicationItem item)
		{
			var type = Widget.GetViewType(item.Widget) ?? typeof(ActivityResults).Assembly.GetType("Pelvedor." + item.Widget);
			if (type == null)
				throw new InvalidOperationException("No screen for the widget " + item.Widget);
			var widget = (WidgetBase)Activator.CreateInstance(type);
			widget.ApplicationItem = item;
			var steps = widget as IAMNextPrevious;
			if (steps != null)
				steps.Initialize(item);
			return widget;
		}
	}
}
