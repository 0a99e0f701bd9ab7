namespace Pelvedor
{
	/// <summary>
	/// The app's own texts, by the screen that shows them.
	/// </summary>
	internal static class Localizations
	{
		internal static class GeoNotification
		{
			internal const string NotificationMessage = "You are at the place of this page: it is unlocked.";
		}
	}
}
