namespace Pelvedor
{
	/// <summary>
	/// A menu item that opens a web page.
	/// </summary>
	internal class WebViewItem : ApplicationItem
	{
		internal string URL { get; set; }

		/// <summary>
		/// The page of an open web view this item loads into instead of opening a new one.
		/// </summary>
		internal string AttachToUrl { get; set; }

		/// <summary>
		/// Script run when the page is visited; the page is told through a flag in its address.
		/// </summary>
		internal string VisitUrlAction { get; set; }

		/// <summary>
		/// Script run when the page is left; the page is told through a flag in its address.
		/// </summary>
		internal string ExitUrlAction { get; set; }
	}
}
