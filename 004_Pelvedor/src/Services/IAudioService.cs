using System;
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{
    /// <summary>
    /// Interface to the audio service manager, which allows to register audio instances and control their playback.
    /// </summary>
    internal interface IAudioService
    {
        /// <summary>
        /// CurrentAudioSource describes the active source and CurrentAudioSourceInstance is the
        /// object that plays it. SetCurrentAudioSource sets both together.
        /// </summary>
        AudioSource CurrentAudioSource { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        IAudioSource CurrentAudioSourceInstance { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        DWAlbum ActiveAlbum { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        DWTrack ActiveTrack { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        bool IsPlaying { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Raised when the active album changes. Handlers receive the new DWAlbum.
        /// </summary>
        event Action<DWAlbum> AlbumChanged;
        event Action<DWTrack> TrackChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Next();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Pause();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Play();

        /// <summary>
        /// Toggles between playing and paused, as shown by IsPlaying.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void PlayOrPause();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Previous();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Stop();

        /// <summary>
        /// The instance and its description are passed together so the two current-source
        /// properties stay matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetCurrentAudioSource(IAudioSource audioSourceInstance, AudioSource audioSource);

        /// <summary>
        /// Register an instance before making it current. Unregister it when it goes away so the
        /// service drops its reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RegisterAudioSourceInstance(IAudioSource audioSourceInstance);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UnregisterAudioSourceInstance(IAudioSource audioSourceInstance);

        /// <summary>
        /// The position in the active track in seconds; setting it seeks.
        /// </summary>
        double CurrentPlaybackTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        double Duration { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        LoadState LoadState { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        PlaybackState PlaybackState { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        float Volume { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        event EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;
        event EventHandler<EventArgs> PreparedToPlayChanged;
        event EventHandler<DurationChangedEventArgs> PlayableDurationChanged;
        event EventHandler<LoadStateDidChangeEventArgs> LoadStateChanged;
        event EventHandler<DurationChangedEventArgs> EndPlaybackTimeChanged;
        event EventHandler<DurationAvailableEventArgs> DurationBecameAvailable;
        event EventHandler<DurationChangedEventArgs> DurationChanged;

        /// <summary>
        /// Plays the track of the album from its start; the album and track become the active ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Play(DWTrack track, DWAlbum album);

        /// <summary>
        /// Publishes the active track, album and position as the device's now-playing information.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateNowPlayingInfo();
    }
}
