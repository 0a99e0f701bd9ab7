namespace Pelvedor
{
	/// <summary>
	/// An item that opens a URL (an app's URL scheme or a web address) instead of a screen.
	/// </summary>
	internal static class URLSchemeWidget
	{
		internal const string UrlProperty = "Url";
		internal const string UrlTemplateProperty = "UrlTemplate";
	}
}
