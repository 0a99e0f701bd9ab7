using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Opens the app's screens from outside a screen's own navigation.
	/// </summary>
	static class PushManager
	{
		/// <summary>
		/// Opens the app's questions page (its item of the widget FAQ) over the screen in front.
		/// </summary>
		internal static void LaunchFaq()
		{
			var item = Application.GetWidgetByName("FAQ");
			var controller = item == null ? null : item.LoadViewController();
			if (controller != null)
				UIHelper.Present(new UINavigationController(controller));
		}
	}
}
