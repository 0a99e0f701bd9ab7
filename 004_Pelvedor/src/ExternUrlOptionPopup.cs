using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Asks whether a link the app does not show itself should be opened in the browser.
	/// </summary>
	class ExternUrlOptionPopup
	{
		readonly string url;

		public ExternUrlOptionPopup(string url)
		{
			this.url = url;
		}

		/// <summary>
		/// Shows the question over the screen in front; false when there is no screen to show it
		/// on or the address cannot be opened outside the app.
		/// </summary>
		public bool Show()
		{
			var address = NSUrl.FromString(url);
			var host = WidgetBase.CurrentPage ?? AppDelegate.RootViewController;
			if (host == null || address == null || !UIApplication.SharedApplication.CanOpenUrl(address))
				return false;
			var alert = UIAlertController.Create(null, url, UIAlertControllerStyle.Alert);
			alert.AddAction(UIAlertAction.Create("Openen in browser", UIAlertActionStyle.Default, action => UIApplication.SharedApplication.OpenUrl(address)));
			alert.AddAction(UIAlertAction.Create("Annuleren", UIAlertActionStyle.Cancel, null));
			host.PresentViewController(alert, true, null);
			return true;
		}
	}
}
