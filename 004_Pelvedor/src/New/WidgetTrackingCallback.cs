namespace Pelvedor.New
{
	/// <summary>
	/// Reports the views of widgets' screens to the app's analytics.
	/// </summary>
	class WidgetTrackingCallback
	{
		internal static WidgetTrackingCallback Instance { get; } = new WidgetTrackingCallback();

		internal void Tracked(ApplicationItem item)
		{
			Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.AppItemLeave, item != null ? item.Id : null);
		}
	}
}
