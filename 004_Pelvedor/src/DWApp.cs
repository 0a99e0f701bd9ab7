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
			get { return WidgetBase.CurrentPage == null ? null : WidgetBase.CurrentPage.Theme; }
		}
	}
}
