using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's terms of use (the page at the screen's item's TermsUrl), over the screen.
	/// </summary>
	class ServiceConditionsPalFrontController : LinkViewController
	{
		internal ServiceConditionsPalFrontController(WidgetBase widget) : base(widget.Item?["TermsUrl"] ?? "https://www.vendor.example/terms")
		{
			Title = "Gebruiksvoorwaarden";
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
