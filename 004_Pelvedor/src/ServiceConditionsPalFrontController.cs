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
	}
}
