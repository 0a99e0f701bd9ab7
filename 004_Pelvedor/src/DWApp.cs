namespace Pelvedor
{
	/// <summary>
	/// The running app as its controls see it.
	/// </summary>
	internal static class DWApp
	{
		/// <summary>
		/// The style of the screen on top.
		/// </summary>
		internal static Style AppTheme
		{
			get
			{
				// The page's Theme is never set, and no page is on top while the first screen is built:
				// then the page item's style, else a style without a theme (its values are none).
				var page = WidgetBase.CurrentPage;
				var style = page == null ? null : page.Theme ?? (page.ApplicationItem == null ? null : page.ApplicationItem.Style);
				return style ?? NoTheme;
			}
		}

		static readonly Style NoTheme = new Style(0, null);

		/// <summary>
		/// Queues the action on the main loop; it runs after the caller returns.
		/// </summary>
		internal static void ExecuteOnMainThreadAsync(System.Action action)
		{
			Runtime.DispatchToMainThread(action);
		}
	}
}
