// Stand-in of the iOS SDK: the movie player of a device without audio or video output: it keeps its URL and
// settings; playing is only a state (and a line on the host's output naming the stream), nothing loads or is shown.
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace MediaPlayer
{
	public class MPMoviePlayerController : NSObject
	{
		public MPMoviePlayerController () { }
		public MPMoviePlayerController (NSUrl url) { ContentUrl = url; }

		public virtual NSUrl ContentUrl { get; set; }
		public virtual UIView View { get; } = new UIView (new CGRect (0, 0, 320, 240));
		public virtual UIView BackgroundView { get; } = new UIView ();
		public virtual MPMovieControlStyle ControlStyle { get; set; } = MPMovieControlStyle.Default;
		public virtual MPMoviePlaybackState PlaybackState => playbackState;
		public virtual MPMovieLoadState LoadState => MPMovieLoadState.Unknown;
		public virtual MPMovieScalingMode ScalingMode { get; set; } = MPMovieScalingMode.AspectFit;
		public virtual MPMovieRepeatMode RepeatMode { get; set; }
		public virtual bool ShouldAutoplay { get; set; } = true;
		public virtual bool Fullscreen { get; set; }
		public virtual bool AllowsAirPlay { get; set; }
		public virtual double CurrentPlaybackTime { get; set; }
		public virtual double Duration => 0;
		public virtual double PlayableDuration => 0;
		public virtual float CurrentPlaybackRate { get; set; }
		public virtual bool IsPreparedToPlay => false;

		/// <summary>Going full screen starts an autoplaying player with a URL: it reports the stream it plays
		/// on the host's output (nothing is shown or heard); leaving full screen raises DidExitFullscreen.</summary>
		public virtual void SetFullscreen (bool fullscreen, bool animated)
		{
			var was = Fullscreen;
			Fullscreen = fullscreen;
			if (fullscreen && ShouldAutoplay && ContentUrl != null)
				Play ();
			if (was && !fullscreen)
				DidExitFullscreen?.Invoke (this, EventArgs.Empty);
		}

		public virtual void PrepareToPlay () { }

		public virtual void Play ()
		{
			if (ContentUrl == null || playbackState == MPMoviePlaybackState.Playing)
				return;
			playbackState = MPMoviePlaybackState.Playing;
			Console.WriteLine ("[movie player] playing " + ContentUrl.AbsoluteString);
		}

		public virtual void Pause () { if (playbackState == MPMoviePlaybackState.Playing) playbackState = MPMoviePlaybackState.Paused; }
		public virtual void Stop () => playbackState = MPMoviePlaybackState.Stopped;

		public event EventHandler DidExitFullscreen;

		MPMoviePlaybackState playbackState = MPMoviePlaybackState.Stopped;

		/// <summary>The controller that shows the player's view while it plays.</summary>
		public virtual UIViewController NowPlayingMovieViewController { get; } = new UIViewController ();
	}

	public enum MPMovieControlStyle : long
	{
		None, Embedded, Fullscreen, Default = Embedded,
	}

	public enum MPMoviePlaybackState : long
	{
		Stopped, Playing, Paused, Interrupted, SeekingForward, SeekingBackward,
	}

	[Flags]
	public enum MPMovieLoadState : ulong
	{
		Unknown = 0, Playable = 1 << 0, PlaythroughOK = 1 << 1, Stalled = 1 << 2,
	}

	public enum MPMovieScalingMode : long
	{
		None, AspectFit, AspectFill, Fill,
	}

	public enum MPMovieRepeatMode : long
	{
		None, One,
	}
}
