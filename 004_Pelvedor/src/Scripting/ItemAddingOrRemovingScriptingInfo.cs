using System;
using UIKit;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// A script step on an item that adds or removes screens: Get names the object it acts on (the
	/// item's "NavigationController"), Invoke the action ("_popController": back to the given
	/// screen).
	/// </summary>
	internal class ItemAddingOrRemovingScriptingInfo
	{
		readonly ApplicationItem item;
		readonly object target;

		internal ItemAddingOrRemovingScriptingInfo(ApplicationItem item) : this(item, item)
		{
		}

		ItemAddingOrRemovingScriptingInfo(ApplicationItem item, object target)
		{
			this.item = item;
			this.target = target;
		}

		internal ItemAddingOrRemovingScriptingInfo Get(string name)
		{
			if (name == "NavigationController")
			{
				var page = WidgetBase.CurrentPage;
				return new ItemAddingOrRemovingScriptingInfo(item, page == null ? null : page.NavigationController);
			}
			throw new ArgumentException("Unknown member " + name, "name");
		}

		internal void Invoke(string action, params object[] arguments)
		{
			var navigation = target as UINavigationController;
			if (action == "_popController" && navigation != null)
			{
				var screen = arguments.Length > 0 ? arguments[0] as UIViewController : null;
				var animated = arguments.Length > 1 && arguments[1] is bool && (bool)arguments[1];
				if (screen != null && Array.IndexOf(navigation.ViewControllers, screen) >= 0)
					navigation.PopToViewController(screen, animated);
				else
					navigation.PopViewController(animated);
			}
		}
	}
}
