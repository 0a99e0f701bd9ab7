using System;

namespace Pelvedor
{
	/// <summary>
	/// An object that plays audio and can be registered with the audio service.
	/// </summary>
	internal interface IAudioSource
	{
		bool IsPlaying { get; }

		void Play();

		void Pause();

		void Stop();

		void Next();

		void Previous();

		void PlayOrPause();

		/// <summary>
		/// The album and track this instance shows.
		/// </summary>
		DWAlbum Album { get; }

		DWTrack Track { get; }

		void HandleCurrentPlaybackTimeChanged(object sender, DurationChangedEventArgs e);

		void HandleAlbumChanged(DWAlbum album);

		void HandleTrackChanged(DWTrack track);

		void HandleDurationChanged(object sender, DurationChangedEventArgs e);

		void HandleDurationBecameAvailable(object sender, DurationAvailableEventArgs e);
	}
}
