namespace Pelvedor
{
	/// <summary>
	/// Asked for each link a web view is about to open; true hands the link to the app instead.
	/// </summary>
	internal delegate bool CanOpenUrlInWebview2Delegate(string url);
}
