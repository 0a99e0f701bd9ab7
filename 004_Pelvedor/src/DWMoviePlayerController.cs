/*
 * Wraps an AVPlayer and its current AVPlayerItem and turns their state into .NET events. Position
 * reaches listeners in two ways: a periodic time observer that fires about once a second, and
 * FireUpdate, which moves itself onto the main thread and compares against cached values.
 * ObserveValue receives key-value observation callbacks and starts playback once the item's status
 * becomes ReadyToPlay with auto-play set. Dispose removes the item's observed key paths, the
 * notification registrations and the time observer before the base disposal.
 */
using UIKit;
using MediaPlayer;
using Foundation;
using AVFoundation;
using System;
using CoreMedia;

namespace Pelvedor
{
	partial class DWMoviePlayerController : UIViewController, IAVPlayerItemMetadataOutputPushDelegate, IAVPlayerItemMetadataCollectorPushDelegate

	{

		#region Fields, Properties

		/// <summary>
		/// Last IsPreparedToPlay value FireUpdate saw; PreparedToPlayChanged fires only when the
		/// live value differs from it.
		/// </summary>
		bool lastPreparedToPlay;
		bool suppressUpdateEvents;
		/// <summary>
		/// Serialises FireUpdate's compare-then-store of lastPlaybackTime and lastPreparedToPlay.
		/// </summary>
		object instanceLock = new object ();
		double lastPlaybackTime;
		NSUrl _contentUrl;
		/// <summary>
		/// When true, ObserveValue calls Play as soon as a status callback reports ReadyToPlay.
		/// </summary>
		bool _autoPlay;

		public bool IsPlaying {
			get {
				return isPlaying;
			}
		}

		public bool IsPreparedToPlay {
			get {
				// False before any item exists and also while the item is still loading or has
				// failed.
				return avPlayerItem != null && avPlayerItem.Status == AVPlayerItemStatus.ReadyToPlay;
			}
		}

		/// <summary>
		/// Write-only; assigning passes the URL straight to PrepareForUrl.
		/// </summary>
		public NSUrl ContentUrl {
			set {
				PrepareForUrl (value);
			}
		}

		public double Duration {
			get {
				return playerItemDuration;
			}
		}

		public double CurrentPlaybackTime {
			get {
				// Yields 0 instead of throwing when no player has been created yet.
				return avPlayer != null ? avPlayer.CurrentTime.Seconds : 0;
			}
			set {
				SeekTo (value);
			}
		}

		AVPlayer avPlayer;
		AVAsset avAsset;
		AVPlayerItem avPlayerItem;
		bool isPlaying;
		bool shouldPlay;

		/// <summary>
		/// Nanoseconds per second, used as the CMTime timescale, so one second becomes value
		/// 1000000000 over timescale 1000000000.
		/// </summary>
		const int NSEC_PER_SEC = 1000000000;
		
		// Various observers we'll register with the sender.
		NSObject timeObserver;
		NSObject statusObserver;

		/// <summary>
		/// ObserveValue compares the incoming context pointer with this string's Handle to pick out
		/// item status changes.
		/// </summary>
		public static NSString StatusObservationContext = new NSString ("AVPlayerItemStatusContext");
		public static NSString RateObservationContext = new NSString ("AVPlayerRateContext");

		public double InitialPlaybackTime = -1;

		/// <summary>
		/// Duration in seconds, clamped to 0: an item that is not ready, a NaN duration (for
		/// example an indefinite stream) and any non-positive value all give 0, while 93.5 stays
		/// 93.5.
		/// </summary>
		double playerItemDuration {
			get {
				double time = 0.0;

				if (avPlayerItem != null && avPlayerItem.Status == AVPlayerItemStatus.ReadyToPlay) {
					var itemDuration = avPlayerItem.Duration;
					time = itemDuration.Seconds;
				}

				if (Double.IsNaN (time) || time <= 0)
					time = 0;

				return time;
			}
		}
		#endregion

		#region Events

		// Event raised when the player knows the duration of the playback item.
		public event EventHandler<DurationAvailableEventArgs> DurationBecameAvailable;

		public event EventHandler<EventArgs> PlaybackDidFinish;

		// Event fired when the item fails with an error.
		public event EventHandler<PlaybackErrorEventArgs> PlaybackError;

		public event EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;

		public event EventHandler<DurationChangedEventArgs> DurationChanged;

		public event EventHandler<EventArgs> PreparedToPlayChanged;

		public event EventHandler<TimedMetadataUpdatedEventArgs> TimedMetadataUpdated;

		#endregion


		#region Event Consumption

		[Export ("handleStalled")]
		void HandleStalled ()
		{
			Console.WriteLine ("handleStalled");
		}

		public override void ObserveValue (NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			if ((IsPlaying == true) && (PlaybackDidFinish != null))
				PlaybackDidFinish (this, EventArgs.Empty);
		
			// Only status callbacks lead to any action here; callbacks for other key paths do
			// nothing past the check above.
			if (context == StatusObservationContext.Handle) {
				var playerItem = ofObject as AVPlayerItem;
				var loaded = playerItem.Status == AVPlayerItemStatus.ReadyToPlay;
				
				if (loaded && _autoPlay)
					Play ();
			}
		}

		#endregion

		#region Observers

		void addTimeObserverToPlayer ()

		{
			// Removing first means repeated calls leave a single registered observer.
			removeTimeObserverFromPlayer ();
			// A null queue makes AVFoundation run the block on the main queue.
			timeObserver = avPlayer.AddPeriodicTimeObserver (CMTime.FromSeconds (1, NSEC_PER_SEC), null, (CMTime time) => {

				// Get the current time in seconds.
				var timeInSeconds = time.Seconds;
				
				if (CurrentPlaybackTimeChanged != null)
					CurrentPlaybackTimeChanged (this, new DurationChangedEventArgs (timeInSeconds));
			});
			
		}

		void removeTimeObserverFromPlayer ()

		{
			// Make sure there is a time observer set up.
			if (timeObserver == null)
				return;
			
			// Stop observing the player.
			avPlayer.RemoveTimeObserver (timeObserver);
			// Cleared so later calls and Dispose see that nothing is registered.
			timeObserver = null;
		}

		void MetaDataUpdatedHandler (NSNotification notification)
		{
			// Copying the delegate keeps an unsubscribe between the check and the call from
			// nulling it.
			var ev = TimedMetadataUpdated;
			if (ev != null) {
				// Metadata is read from the current item when the notification arrives, not taken
				// from the notification.
				var args = new TimedMetadataUpdatedEventArgs (avPlayerItem.TimedMetadata);
				ev (this, args);
			}
		}
		
		#endregion

		#region Media Update Code

		protected virtual void FireUpdate ()
		{
			// Re-queues itself on the main thread so every event handler below runs there.
			if (!NSThread.IsMain) {				
				BeginInvokeOnMainThread (new Action (FireUpdate));
				return;
			}
			lock (instanceLock) {
				// Initial update
				if (CurrentPlaybackTime > 0 && CurrentPlaybackTime != lastPlaybackTime) {
					lastPlaybackTime = CurrentPlaybackTime;
					CurrentPlaybackTimeChanged?.Invoke (this, new DurationChangedEventArgs (lastPlaybackTime));
				}

				if (Duration > 0) {
					// Unlike the block above, this fires on every call once a duration is known,
					// even if the position has not moved.
					CurrentPlaybackTimeChanged?.Invoke (this, new DurationChangedEventArgs (CurrentPlaybackTime));

					// Fires on each call while the position is at or past the end, for example a
					// position of 120.0 with a Duration of 120.0.
					if (CurrentPlaybackTime >= Duration)
						PlaybackDidFinish?.Invoke (this, new EventArgs ());
				}

				// Catches transitions in both directions, false to true and true to false.
				if (lastPreparedToPlay != IsPreparedToPlay) {
					lastPreparedToPlay = IsPreparedToPlay;
					PreparedToPlayChanged?.Invoke (this, new EventArgs ());
				}
			}
		}
		#endregion
		#region IDispousable implementation
		/// <summary>
		/// The item's KVO registrations are removed once when any observer is set, so the count
		/// of removals does not depend on how many observers exist.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Both observers are collected so the key paths are removed if either one was
			// registered.
			NSObject[] observers =
			{
				timeObserver, statusObserver
			};
			bool kvoRemoved = false;

			foreach (var observer in observers) {
				if (observer != null) {
					avAsset = null;
					if (!kvoRemoved && avPlayerItem != null) {
						avPlayerItem.RemoveObserver (this, "status");
						avPlayerItem.RemoveObserver (this, "playbackLikelyToKeepUp");
						avPlayerItem.RemoveObserver (this, "playbackBufferEmpty");
						avPlayerItem.RemoveObserver (this, "loadedTimeRanges");
						kvoRemoved = true;
					}
					// Every non-null observer is also unregistered from the default notification
					// center.
					NSNotificationCenter.DefaultCenter.RemoveObserver (observer);
				}
			}

			if (timeObserver != null) {
				avPlayer.RemoveTimeObserver (timeObserver);
				timeObserver = null;
			}

			if (statusObserver != null) {
				// Only when a status observer existed does this end remote-control events and drop
				// this controller from the notification center.
				UIApplication.SharedApplication.EndReceivingRemoteControlEvents ();
				statusObserver.Dispose ();
				NSNotificationCenter.DefaultCenter.RemoveObserver (this);
			}

			base.Dispose (disposing);
		}
		#endregion
	}
}
