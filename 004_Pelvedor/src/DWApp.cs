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

		/// <summary>
		/// Queues the action on the main loop; it runs after the caller returns.
		/// </summary>
		internal static void ExecuteOnMainThreadAsync(System.Action action)
		{
			Runtime.DispatchToMainThread(action);
		}
	}
}
