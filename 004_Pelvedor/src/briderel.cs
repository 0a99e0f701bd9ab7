namespace Pelvedor
{
	/// <summary>
	/// Paths of the design styling's icons as a template writes them.
	/// </summary>
	static class briderel
	{
		/// <summary>
		/// The template path of the icon, e.g. "{DESIGNSTYLING_ICON:confirmed:icon_confirmed}".
		/// </summary>
		public static string MustacheIconPath(string name)
		{
			return "{DESIGNSTYLING_ICON:" + name + ":icon_" + name + "}";
		}
	}
}
