using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Helpers shared by the application services.
	/// </summary>
	internal static class AMUtility
	{
		/// <summary>
		/// The table of an application's runtime data that holds its items.
		/// </summary>
		internal const string APPLICATION_ITEMS_TABLE_NAME = "applicationitems";

		/// <summary>
		/// Removes the number shown on the application icon.
		/// </summary>
		internal static void ClearNotificationBadge()
		{
			var application = UIApplication.SharedApplication;
			if (application != null)
				application.ApplicationIconBadgeNumber = 0;
		}
	}
}
