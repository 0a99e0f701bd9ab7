using UIKit;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Asks the user to recommend the app.
	/// </summary>
	internal static class RateApp
	{
		/// <summary>
		/// Offers to write about the app on the user's own Facebook wall (the app's name and its
		/// Facebook page), through the Facebook share of the connector.
		/// </summary>
		internal static void AskForRateOnYourWall ()
		{
			var page = ConfigManager.GetValueForKey ("ASAFBIID");
			FacebookDataConnector.ShareString (UIApplication.SharedApplication.KeyWindow, "AskForRateOnYourWall".localize (), null, page == null ? null : "https://www.facebook.com/" + page);
		}
	}
}
