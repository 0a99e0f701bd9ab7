using System;
using AVFoundation;
using CoreMedia;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The device's own player: plays the stream of an album on AVPlayer; Next and Previous move
	/// between the album's tracks.
	/// </summary>
	internal class NativeAudioSource : AudioSource
	{
		readonly AVPlayer player = new AVPlayer();
		DWAlbum album;
		int trackIndex;

		/// <summary>
		/// Raised when a new album's stream is made ready to play.
		/// </summary>
		internal event EventHandler PreparedToPlayChanged;

		internal override bool IsPlaying
		{
			get { return player.Rate > 0; }
		}

		internal override DWAlbum Album
		{
			get { return album; }
		}

		/// <summary>
		/// The album's track being played; null without an album or tracks.
		/// </summary>
		internal DWTrack Track
		{
			get { return album != null && trackIndex < album.Count ? album[trackIndex] : null; }
		}

		internal override double CurrentPlaybackTime
		{
			get
			{
				var seconds = player.CurrentTime.Seconds;
				return double.IsNaN(seconds) ? 0 : seconds;
			}
		}

		internal override bool IsDurationAvailable
		{
			get
			{
				var item = player.CurrentItem;
				return item != null && !item.Duration.IsInvalid && !item.Duration.IsIndefinite;
			}
		}

		internal override double Duration
		{
			get { return IsDurationAvailable ? player.CurrentItem.Duration.Seconds : 0; }
		}

		/// <summary>
		/// Stops what plays and loads the album's stream from its first track; an album without a
		/// stream leaves the player empty.
		/// </summary>
		internal void Load(DWAlbum newAlbum)
		{
			Stop();
			album = newAlbum;
			trackIndex = 0;
			var url = newAlbum != null && !string.IsNullOrEmpty(newAlbum.StreamUrl) ? NSUrl.FromString(newAlbum.StreamUrl) : null;
			player.ReplaceCurrentItemWithPlayerItem(url != null ? new AVPlayerItem(url) : null);
			if (url != null && PreparedToPlayChanged != null)
				PreparedToPlayChanged(this, EventArgs.Empty);
		}

		internal override void Play()
		{
			player.Play();
		}

		internal override void Pause()
		{
			player.Pause();
		}

		internal override void Stop()
		{
			player.Pause();
			player.Seek(CMTime.Zero);
		}

		internal override void Next()
		{
			if (album != null && trackIndex + 1 < album.Count)
				MoveTo(trackIndex + 1);
		}

		internal override void Previous()
		{
			if (trackIndex > 0)
				MoveTo(trackIndex - 1);
		}

		void MoveTo(int index)
		{
			trackIndex = index;
			player.Seek(CMTime.Zero);
		}

		internal override void Seek(double seconds)
		{
			player.Seek(CMTime.FromSeconds(seconds, 1000));
		}

		/// <summary>
		/// Moves to the track when it is one of the album's.
		/// </summary>
		internal void Select(DWTrack track)
		{
			if (album != null && track != null && track.Album == album)
				MoveTo(track.Index);
		}
	}
}
