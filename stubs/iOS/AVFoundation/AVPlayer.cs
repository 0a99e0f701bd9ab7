// Stand-in of the iOS SDK: the player of a device without audio output. It keeps its state (item, rate,
// position): Play sets the rate to 1 and Pause to 0, a seek moves the position, but no sound is made and
// time does not advance; an item's duration stays unknown (indefinite), as for a stream not yet loaded.
using System;
using CoreMedia;
using Foundation;

namespace AVFoundation
{
	public enum AVPlayerStatus : long
	{
		Unknown,
		ReadyToPlay,
		Failed,
	}

	public enum AVPlayerItemStatus : long
	{
		Unknown,
		ReadyToPlay,
		Failed,
	}

	public class AVPlayerItem : NSObject
	{
		public AVPlayerItem (NSUrl url) { Url = url; }
		public AVPlayerItem (AVAsset asset) { Url = (asset as AVUrlAsset)?.Url; }

		public static AVPlayerItem FromUrl (NSUrl url) => new AVPlayerItem (url);

		public NSUrl Url { get; }
		public virtual AVPlayerItemStatus Status => AVPlayerItemStatus.Unknown;
		public virtual CMTime Duration => CMTime.Indefinite;
		public virtual CMTime CurrentTime { get; internal set; } = CMTime.Zero;
		public virtual NSError Error => null;
		public virtual AVMetadataItem [] TimedMetadata => null;
	}

	public class AVPlayer : NSObject
	{
		public AVPlayer () { }
		public AVPlayer (NSUrl url) : this (new AVPlayerItem (url)) { }
		public AVPlayer (AVPlayerItem item) { CurrentItem = item; }

		public static AVPlayer FromUrl (NSUrl url) => new AVPlayer (url);
		public static AVPlayer FromPlayerItem (AVPlayerItem item) => new AVPlayer (item);

		public virtual AVPlayerItem CurrentItem { get; private set; }
		public virtual float Rate { get; set; }
		public virtual float Volume { get; set; } = 1;
		public virtual bool Muted { get; set; }
		public virtual AVPlayerStatus Status => AVPlayerStatus.ReadyToPlay;
		public virtual NSError Error => null;

		public virtual CMTime CurrentTime => CurrentItem?.CurrentTime ?? CMTime.Zero;

		public virtual void Play () => Rate = 1;
		public virtual void Pause () => Rate = 0;

		public virtual void Seek (CMTime time)
		{
			if (CurrentItem != null)
				CurrentItem.CurrentTime = time;
		}

		public virtual void ReplaceCurrentItemWithPlayerItem (AVPlayerItem item) => CurrentItem = item;

		/// <summary>Time does not advance on this device, so the observer is never called; the result is the token to remove.</summary>
		public virtual NSObject AddPeriodicTimeObserver (CMTime interval, CoreFoundation.DispatchQueue queue, Action<CMTime> handler) => new NSObject ();
		public virtual void RemoveTimeObserver (NSObject observer) { }
	}
}
