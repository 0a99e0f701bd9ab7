using System;
using AVFoundation;
using Foundation;
using UIKit;

namespace Pelvedor
{
	partial class DWMoviePlayerController
	{
		void PrepareForUrl (NSUrl url)
		{
			_contentUrl = url;
			avAsset = AVAsset.FromUrl (url);
			avPlayerItem = new AVPlayerItem (url);
			avPlayerItem.AddObserver (this, "status", NSKeyValueObservingOptions.Initial | NSKeyValueObservingOptions.New, StatusObservationContext.Handle);
			avPlayerItem.AddObserver (this, "playbackLikelyToKeepUp", NSKeyValueObservingOptions.New, IntPtr.Zero);
			avPlayerItem.AddObserver (this, "playbackBufferEmpty", NSKeyValueObservingOptions.New, IntPtr.Zero);
			avPlayerItem.AddObserver (this, "loadedTimeRanges", NSKeyValueObservingOptions.New, IntPtr.Zero);

			if (avPlayer == null)
				avPlayer = new AVPlayer (avPlayerItem);
			else
				avPlayer.ReplaceCurrentItemWithPlayerItem (avPlayerItem);

			if (InitialPlaybackTime > 0)
				avPlayer.Seek (CoreMedia.CMTime.FromSeconds (InitialPlaybackTime, NSEC_PER_SEC));
			if (shouldPlay)
				Play ();
			FireUpdate ();
		}

		public void Play ()
		{
			shouldPlay = true;
			if (avPlayer == null)
				return;
			avPlayer.Play ();
			isPlaying = true;
			addTimeObserverToPlayer ();
			FireUpdate ();
		}
	}
}
