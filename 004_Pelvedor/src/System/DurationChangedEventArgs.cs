using System;
using AVFoundation;
using Foundation;
using MediaPlayer;

namespace System
{	// MPMoviePlayerController notification values

	/// <summary>
	/// Carries a movie's total and playable duration, both in seconds as media players report them.
	/// </summary>
	public class DurationAvailableEventArgs : EventArgs
	{
		/// <summary>
		/// The private setters leave every value fixed once the constructor has run.
		/// </summary>
		public double Duration { get; private set; }
		public double PlayableDuration { get; private set; }

		public DurationAvailableEventArgs(double duration, double playableDuration)
		{
			Duration = duration;
			PlayableDuration = playableDuration;
		}
	}

	/// <summary>
	/// MPMovieLoadState is a flags enum, so State can hold several load states at once.
	/// </summary>
	public class LoadStateDidChangeEventArgs : EventArgs
	{
		public MPMovieLoadState State { get; private set; }

		public LoadStateDidChangeEventArgs(MPMovieLoadState state)
		{
			State = state;
		}
	}

	/// <summary>
	/// Wraps the NSError passed in when playback fails.
	/// </summary>
	public class PlaybackErrorEventArgs : EventArgs
	{
		public NSError Error { get; private set; }

		public PlaybackErrorEventArgs(NSError error)
		{
			Error = error;
		}
	}

	/// <summary>
	/// Both values are durations in seconds; OldDuration is the one before the change.
	/// </summary>
	public class DurationChangedEventArgs : EventArgs
	{
		public double OldDuration { get; private set; }
		public double NewDuration { get; private set; }

		public DurationChangedEventArgs(double oldDuration, double newDuration)
		{
			OldDuration = oldDuration;
			NewDuration = newDuration;
		}

		public DurationChangedEventArgs(double newDuration)
		{
			NewDuration = newDuration;
		}
	}

	/// <summary>
	/// The array is stored as passed, so the caller and this object refer to the same array.
	/// </summary>
	public class TimedMetadataUpdatedEventArgs : EventArgs
	{
		public AVMetadataItem[] TimedMetadata { get; private set; }

		public TimedMetadataUpdatedEventArgs(AVMetadataItem[] timedMetadata)
		{
			TimedMetadata = timedMetadata;
		}
	}
}
