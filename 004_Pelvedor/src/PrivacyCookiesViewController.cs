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
	}
}
