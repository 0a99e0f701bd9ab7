using System;
using AVFoundation;
using CoreMedia;
using Foundation;
using MediaPlayer;

namespace Pelvedor
{
	/// <summary>
	/// The player's address, its controls and its playback: it plays the address on an AVPlayer and
	/// tells its changes.
	/// </summary>
	partial class DWMoviePlayerController
	{
		bool preparedToPlay;
		MPMoviePlaybackState playbackState = MPMoviePlaybackState.Stopped;

		public DWMoviePlayerController (NSUrl url)
		{
			_autoPlay = false;
			ContentUrl = url;
		}

		/// <summary>
		/// Makes a new player item of the address and observes its time.
		/// </summary>
		void PrepareForUrl (NSUrl url)
		{
			_contentUrl = url;
			avPlayerItem = url != null ? new AVPlayerItem (url) : null;
			if (avPlayer == null)
				avPlayer = new AVPlayer (avPlayerItem);
			else
				avPlayer.ReplaceCurrentItemWithPlayerItem (avPlayerItem);
			addTimeObserverToPlayer ();
		}

		internal MIDMoviePlaybackControlStyle ControlStyle { get; set; }

		internal MIDMoviePlayerScalingMode ScalingMode { get; set; }

		internal MIDMoviePlayerSourceType SourceType { get; set; }

		internal float PlaybackVolume {
			get { return avPlayer.Volume; }
			set { avPlayer.Volume = value; }
		}

		/// <summary>
		/// Whether the player is ready to play; a change is told first.
		/// </summary>
		internal bool PreparedToPlay {
			get { return preparedToPlay; }
			set {
				if (preparedToPlay == value)
					return;
				preparedToPlay = value;
				PrepareToPlayWillChanged?.Invoke (this, EventArgs.Empty);
			}
		}

		internal MPMoviePlaybackState PlaybackState {
			get { return playbackState; }
		}

		internal void Play ()
		{
			if (InitialPlaybackTime >= 0) {
				SeekTo (InitialPlaybackTime);
				InitialPlaybackTime = -1;
			}
			avPlayer.Play ();
			isPlaying = true;
			playbackState = MPMoviePlaybackState.Playing;
			PreparedToPlay = true;
			FireUpdate ();
		}

		internal void Pause ()
		{
			avPlayer.Pause ();
			isPlaying = false;
			playbackState = MPMoviePlaybackState.Paused;
		}

		internal void Stop ()
		{
			avPlayer.Pause ();
			avPlayer.Seek (CMTime.Zero);
			isPlaying = false;
			playbackState = MPMoviePlaybackState.Stopped;
		}

		void SeekTo (double seconds)
		{
			if (avPlayer == null)
				return;
			avPlayer.Seek (CMTime.FromSeconds (seconds, NSEC_PER_SEC));
			FireUpdate ();
		}

		internal event EventHandler PrepareToPlayWillChanged;

		/// <summary>
		/// The stream's timed metadata changed (e.g. an Icecast station's title).
		/// </summary>
		internal event EventHandler<TimedMetadataUpdatedEventArgs> TimedMetadataDidUpdate {
			add { TimedMetadataUpdated += value; }
			remove { TimedMetadataUpdated -= value; }
		}
	}
}
