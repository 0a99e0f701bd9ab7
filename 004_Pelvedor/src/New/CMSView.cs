namespace Pelvedor.New
{
	/// <summary>
	/// A view of the screen in front, handed to its tracking callback.
	/// </summary>
	class CMSView
	{
		readonly WidgetTrackingCallback callback;

		internal CMSView(WidgetTrackingCallback callback)
		{
			this.callback = callback;
		}

		internal void Track()
		{
			var page = WidgetBase.CurrentPage;
			callback.Tracked(page != null ? page.ApplicationItem : null);
		}
	}
}
