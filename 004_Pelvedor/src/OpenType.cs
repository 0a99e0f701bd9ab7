namespace Pelvedor
{
	/// <summary>
	/// How a menu item opens its content.
	/// </summary>
	internal enum OpenType
	{
		Widget,
		Webview,
		Browser
	}
}
