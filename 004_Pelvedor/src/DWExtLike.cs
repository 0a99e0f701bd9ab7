using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading.Tasks;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Sends a user's like of a content to the backend's Like call.
	/// </summary>
	internal static class DWExtLike
	{
		/// <summary>
		/// Posts the like as a form (Id, Instance, Type) to the portal's Like call off the main thread;
		/// completed runs on the main thread, with the error when the call failed.
		/// </summary>
		internal static void Like(string id, string instanceIdentifier, string type, EventHandler<CompletedEventArgs> completed)
		{
			Task.Run(() =>
			{
				Exception error = null;
				try
				{
					using (var client = new WebClient())
					{
						client.UploadValues(LaunchHelper.PortalUrl + "Like", "POST", new NameValueCollection
						{
							{ "Id", id },
							{ "Instance", instanceIdentifier },
							{ "Type", type },
						});
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
				NSRunLoop.Main.BeginInvokeOnMainThread(() =>
				{
					if (completed != null)
						completed(null, new CompletedEventArgs(error, false));
				});
			});
		}
	}
}
