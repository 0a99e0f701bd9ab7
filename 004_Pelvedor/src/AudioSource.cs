using System;

namespace Pelvedor
{
	/// <summary>
	/// The player behind the audio service: what plays the current album.
	/// </summary>
	internal abstract class AudioSource
	{
		internal abstract bool IsPlaying { get; }

		internal abstract void Play();

		internal abstract void Pause();

		internal abstract void Stop();

		internal abstract void Next();

		internal abstract void Previous();

		/// <summary>
		/// The position in the current track, in seconds.
		/// </summary>
		internal abstract double CurrentPlaybackTime { get; }

		/// <summary>
		/// The length of the current track in seconds; 0 while it is not known.
		/// </summary>
		internal abstract double Duration { get; }

		internal abstract bool IsDurationAvailable { get; }

		/// <summary>
		/// The album being played; null when none is.
		/// </summary>
		internal abstract DWAlbum Album { get; }

		/// <summary>
		/// The application item (page item) that shows this source.
		/// </summary>
		internal Guid EnclosingApplicationItemId { get; set; }

		/// <summary>
		/// Moves to the position in the current track, in seconds.
		/// </summary>
		internal abstract void Seek(double seconds);
	}
}
