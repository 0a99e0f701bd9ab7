using System;

namespace Pelvedor.New
{
	/// <summary>
	/// Reports what a user does in the New widgets to the app's statistics.
	/// </summary>
	static class DWAPIClient
	{
		/// <summary>
		/// A click on the item, counted in the app's statistics.
		/// </summary>
		internal static void LogClickEventForApplicationItemWithId(Guid id)
		{
			Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.Unknown, id, "ItemClicked");
		}
	}
}
