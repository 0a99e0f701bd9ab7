using System;

namespace Pelvedor
{
	/// <summary>
	/// The app's resources (e.g. images, type 37) an item names by their id.
	/// </summary>
	class AppResources
	{
		internal const int ImageResourceType = 37;

		/// <summary>
		/// Hands the resource of the type and id (an image: its image id) to done on the main loop;
		/// without an id nothing is fetched and done is not called.
		/// </summary>
		internal void getAppResourceByResourceTypeIdAndResourceId(int resourceTypeId, int resourceId, string key, EventHandler<CompletedEventArgs> done, int retryPolicy, string caller)
		{
			if (resourceId == 0 || resourceTypeId != ImageResourceType)
				return;
			var result = new CompletedEventArgs(null, false) { Results = new object[] { resourceId.ToString(System.Globalization.CultureInfo.InvariantCulture) } };
			UIKit.UIApplication.SharedApplication.BeginInvokeOnMainThread(() => done(this, result));
		}
	}
}
