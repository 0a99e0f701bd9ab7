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
		/// <summary>
		/// Fetches the HTML of the address (with the data posted, when given) on a worker thread
		/// and hands it to done on the main loop: its text as the first result.
		/// </summary>
		internal void getHTMLByUrlData(string url, Action<CompletedEventArgs> done, object policy, object caller, int resourceType, string subject, string data)
		{
			if (string.IsNullOrEmpty(url))
				return;
			System.Threading.ThreadPool.QueueUserWorkItem(delegate {
				string text;
				try {
					using (var client = new System.Net.WebClient())
						text = data == null ? client.DownloadString(url) : client.UploadString(url, data);
				} catch (Exception ex) {
					Console.WriteLine("{0} not fetched: {1}", url, ex.Message);
					return;
				}
				var result = new CompletedEventArgs(null, false) { Results = new object[] { new[] { text } } };
				UIKit.UIApplication.SharedApplication.BeginInvokeOnMainThread(() => done(result));
			});
		}

		internal void getAppResourceByResourceTypeIdAndResourceId(int resourceTypeId, int resourceId, string key, EventHandler<CompletedEventArgs> done, int retryPolicy, string caller)
		{
			if (resourceId == 0 || resourceTypeId != ImageResourceType)
				return;
			var result = new CompletedEventArgs(null, false) { Results = new object[] { resourceId.ToString(System.Globalization.CultureInfo.InvariantCulture) } };
			UIKit.UIApplication.SharedApplication.BeginInvokeOnMainThread(() => done(this, result));
		}
	}
}
