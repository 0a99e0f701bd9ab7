using System;
using System.Collections.Generic;
using Foundation;
using Pelvedor;
using UIKit;

namespace Consument.iOS
{
	/// <summary>
	/// The running app as the follow overlays use it: its backend calls, its pause state and the
	/// requests that failed.
	/// </summary>
	internal class App
	{
		internal static App Current { get; } = new App ();

		internal static AppApi API { get; } = new AppApi ();

		/// <summary>
		/// Set while the user is sent outside the app (a dialog, a web page): coming back does not
		/// reload the screen.
		/// </summary>
		internal static bool StayPaused { get; set; }

		internal FailedRequests HttpMessageHandler { get; } = new FailedRequests ();

		/// <summary>
		/// An action the user took, for the app's statistics (which this device sends nowhere).
		/// </summary>
		internal static void HandleAsyncAction (string kind, string name)
		{
			Log.Debug ("{0}: {1}", kind, name);
		}

		internal static void OpenExternalUrl (string url)
		{
			UIApplication.SharedApplication.OpenUrl (new NSUrl (url));
		}

		/// <summary>
		/// The addresses whose download failed, so they are not asked again.
		/// </summary>
		internal class FailedRequests
		{
			readonly HashSet<string> failed = new HashSet<string> ();

			internal void ClearFailedRequest (string url)
			{
				lock (failed)
					failed.Remove (url ?? "");
			}
		}

		/// <summary>
		/// The product's backend calls of the overlays.
		/// </summary>
		internal class AppApi
		{
			/// <summary>
			/// Tells the portal the user follows the page (id) on the network; done gets whether it
			/// was taken.
			/// </summary>
			internal void User_Follow_Fanpage (string id, string network, Action<bool> done)
			{
				System.Threading.Tasks.Task.Run (() => {
					bool ok;
					try {
						using (var client = new System.Net.WebClient ())
							client.UploadString (LaunchHelper.PortalUrl.TrimEnd ('/') + "/User_Follow_Fanpage?id=" + Uri.EscapeDataString (id ?? "") + "&network=" + Uri.EscapeDataString (network), "");
						ok = true;
					} catch (Exception ex) {
						Log.Debug ("Follow not told to the portal: {0}", ex.Message);
						ok = false;
					}
					done?.Invoke (ok);
				});
			}
		}
	}
}
