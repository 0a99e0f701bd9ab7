using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Work for the app's cached objects: what must run on the main thread, and tracks' artwork.
	/// </summary>
	internal class DWCacheObjectService
	{
		internal static DWCacheObjectService Instance { get; } = new DWCacheObjectService ();

		/// <summary>
		/// Runs the action on the main thread: at once when called there, else queued.
		/// </summary>
		internal void PerformActionOnMainThread (Action action)
		{
			if (NSThread.IsMain)
				action ();
			else
				NSRunLoop.Main.BeginInvokeOnMainThread (action);
		}

		/// <summary>
		/// Hands over the track's artwork on the main loop: its image's file or address, none when it
		/// has no image.
		/// </summary>
		internal void GetTrackArtworkAsync (DWTrack track, EventHandler<CacheRequestCompletedEventArgs<UIImage>> completed)
		{
			NSRunLoop.Main.BeginInvokeOnMainThread (() => {
				var path = track.Image != null ? track.Image.Path : null;
				UIImage image = null;
				if (!string.IsNullOrEmpty (path))
					image = UIImage.FromBundle (path) ?? UIImage.LoadFromData (NSData.FromUrl (new NSUrl (path)));
				completed (this, new CacheRequestCompletedEventArgs<UIImage> (null, null) { Response = image });
			});
		}
	}
}
