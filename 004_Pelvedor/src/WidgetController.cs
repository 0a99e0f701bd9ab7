using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The controller of a widget made of several screens (a list and its detail) in one navigation.
	/// </summary>
	internal class WidgetController
	{
		readonly UINavigationController navigation;

		internal WidgetController (UINavigationController navigation)
		{
			this.navigation = navigation;
		}

		/// <summary>
		/// Goes back to the screen of the item; nothing when none of the navigation shows it.
		/// </summary>
		internal void PopToWidget (ApplicationItem item)
		{
			var screen = navigation.ViewControllers.OfType<WidgetBase> ().LastOrDefault (w => w.ApplicationItem == item);
			if (screen != null)
				navigation.PopToViewController (screen, true);
		}

		/// <summary>
		/// The screen in front shows the item (from its start when rewind).
		/// </summary>
		internal void SelectItem (object item, bool rewind)
		{
			var screen = navigation.TopViewController as WidgetBase;
			if (screen != null && screen.ApplicationItem != null) {
				screen.ApplicationItem.datasource = item;
				screen.ApplicationItem.Set ("Rewind", rewind);
			}
		}
	}
}
