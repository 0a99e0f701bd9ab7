using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's privacy and cookie policy (the page at the screen's item's PrivacyUrl), over the
	/// screen.
	/// </summary>
	class PrivacyCookiesViewController : LinkViewController
	{
		internal PrivacyCookiesViewController(WidgetBase widget) : base(widget.Item?["PrivacyUrl"] ?? "https://www.vendor.example/privacy")
		{
			Title = "Privacybeleid";
		}

		/// <summary>
		/// Shows the page over the screen in front, with its own navigation bar.
		/// </summary>
		internal void LaunchAsWindow()
		{
			UIHelper.Present(new UINavigationController(this));
		}
	}
}
