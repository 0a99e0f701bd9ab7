/*
 * Wraps one native player behind the app's audio service. Playback commands go to the player and
 * then raise load-state or track events. Registered audio-source objects subscribe to the
 * service's events, and at registration they are primed with the player's current time and
 * duration and with their own album and track. The service keeps its own active album and track, a
 * stopped flag and a current source, and derives LoadState, PlaybackState, Duration and the
 * now-playing dictionary from them. Each non-null source made current is also recorded in a static
 * table keyed by its application item id, which FindById reads.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using Foundation;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    class AudioService : IAudioService
    {
        /// <summary>
        /// Assigned only in SetCurrentAudioSource, together with the instance in currentSource.
        /// </summary>
        public AudioSource CurrentAudioSource { get; private set; }
        public IAudioSource CurrentAudioSourceInstance
        {
            get
            {
                lock (syncRoot)
                {
                    // With no current instance, the first entry of sources is adopted and stored,
                    // so later reads return that same instance even if the list changes.
                    if (currentSource == null && sources.Count > 0)
                        currentSource = sources[0];
                    return currentSource;
                }
            }
        }

        #region Events

        public event EventHandler<CurrentAudioSourceChangedEventArgs> AudioSourceChanged;
        public event Action<DWAlbum> AlbumChanged;
        public event Action<DWTrack> TrackChanged;
        public event EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;
        public event EventHandler<DurationChangedEventArgs> DurationChanged;
        public event EventHandler<DurationAvailableEventArgs> DurationBecameAvailable;
        public event EventHandler<EventArgs> PreparedToPlayChanged;
        public event EventHandler<LoadStateDidChangeEventArgs> LoadStateChanged;

        #endregion

        #region Members

        /// <summary>
        /// The single player every command is sent to; it is assigned only in the constructor.
        /// </summary>
        AudioSource player;
        Action<DWAlbum> albumChangedHandler;
        Action<DWTrack> trackChangedHandler;
        bool wasPlaying;

        #endregion

        public AudioService()
        {
            player = new NativeAudioSource();

            // Relays the native player's PreparedToPlayChanged as this service's event, with the
            // service as sender instead of the player.
            if(player is NativeAudioSource)
                ((NativeAudioSource)player).PreparedToPlayChanged += delegate
                    {
                        FirePreparedToPlayChanged(this, EventArgs.Empty);
                    };
        }

        void ShowSimulatorToast()
        {
        }

        public void Next()
        {
            player.Next();
            // The player moves first, so FollowPlayerTrack sees the new track and can raise
            // TrackChanged for it.
            FollowPlayerTrack();
        }

        public void Pause()
        {
            player.Pause();
            // LoadState is read after the player paused, so listeners get Playable rather than
            // Playthroughok for a loaded album. The cast through ulong maps the service's
            // LoadState onto the MediaPlayer load-state values by number.
            FireLoadStateChanged(this, new LoadStateDidChangeEventArgs((MediaPlayer.MPMovieLoadState)(ulong)LoadState));
        }

        public void Play()
        {
            // Cleared before playing, so a later Pause reports Paused rather than Stopped.
            stopped = false;
            player.Play();
            FireLoadStateChanged(this, new LoadStateDidChangeEventArgs((MediaPlayer.MPMovieLoadState)(ulong)LoadState));
        }

        public void PlayOrPause()
        {
            if (player.IsPlaying)
                Pause();
            else
                Play();
        }

        public void Previous()
        {
            player.Previous();
            FollowPlayerTrack();
        }

        /// <summary>
        /// Subscribes five of the source's handlers, then calls each one directly so the new source
        /// starts in step with the player. Current time and duration are passed as both old and new
        /// value, and album and track are sent only when the source has them. Registering the same
        /// source twice subscribes its handlers twice.
        /// </summary>
        public void RegisterAudioSourceInstance(IAudioSource source)
        {
            CurrentPlaybackTimeChanged += source.HandleCurrentPlaybackTimeChanged;
            AlbumChanged += source.HandleAlbumChanged;
            TrackChanged += source.HandleTrackChanged;
            DurationChanged += source.HandleDurationChanged;
            DurationBecameAvailable += source.HandleDurationBecameAvailable;

            source.HandleCurrentPlaybackTimeChanged(this, new DurationChangedEventArgs(player.CurrentPlaybackTime, player.CurrentPlaybackTime));

            if (source.Album != null)
                source.HandleAlbumChanged(source.Album);

            if (source.Track != null)
                source.HandleTrackChanged(source.Track);

            source.HandleDurationChanged(this, new DurationChangedEventArgs(player.Duration, player.Duration));

            // The availability is replayed only when the player already knows its duration;
            // otherwise the source waits for the event.
            if (player.IsDurationAvailable)
                source.HandleDurationBecameAvailable(this, new DurationAvailableEventArgs(player.Duration, player.Duration));
        }

        /// <summary>
        /// Each Fire method raises its event only when it has subscribers, so no call is made on a
        /// null delegate.
        /// </summary>
        void FireLoadStateChanged(object sender, LoadStateDidChangeEventArgs e)
        {
            if (LoadStateChanged != null)
                LoadStateChanged(sender, e);
        }

        void FirePreparedToPlayChanged(object sender, EventArgs e)
        {
            if (PreparedToPlayChanged != null)
                PreparedToPlayChanged(sender, e);
        }

        void FireDurationBecameAvailable(object sender, DurationAvailableEventArgs e)
        {
            if (DurationBecameAvailable != null)
                DurationBecameAvailable(sender, e);
        }

        void FireDurationChanged(object sender, DurationChangedEventArgs e)
        {
            if (DurationChanged != null)
                DurationChanged(sender, e);
        }

        void FireCurrentPlaybackTimeChanged(object sender, DurationChangedEventArgs e)
        {
            if (CurrentPlaybackTimeChanged != null)
                CurrentPlaybackTimeChanged(sender, e);
        }

        /// <summary>
        /// This does not raise AlbumChanged. It subscribes a one-shot handler that, the next time
        /// AlbumChanged is raised, makes newAlbum active, clears the active track and unsubscribes
        /// itself through the field it was stored in.
        /// </summary>
        void FireAlbumChanged(DWAlbum newAlbum)
        {
            albumChangedHandler = e => {
                ActiveAlbum = newAlbum;
                ActiveTrack = null;
                AlbumChanged -= albumChangedHandler;
            };

            AlbumChanged += albumChangedHandler;
        }

        void FireTrackChanged(DWTrack newTrack)
        {
            // Nothing is scheduled while the player has no album loaded.
            if (player.Album == null)
                return;

            trackChangedHandler = e => {
                ActiveTrack = newTrack;
                TrackChanged -= trackChangedHandler;
            };

            TrackChanged += trackChangedHandler;
        }

        /// <summary>
        /// Returns early when both the instance and the source are unchanged, so AudioSourceChanged
        /// fires only on a real change and carries the previous and the new AudioSource. A null
        /// audioSource clears the current one but is not recorded, and a source whose application
        /// item id is already known replaces the earlier entry.
        /// </summary>
        public void SetCurrentAudioSource(IAudioSource audioSourceInstance, AudioSource audioSource)
        {
            if (currentSource == audioSourceInstance && CurrentAudioSource == audioSource)
                return;

            var previousAudioSource = CurrentAudioSource;
            currentSource = audioSourceInstance;
            CurrentAudioSource = audioSource;
            if (audioSource != null)
                lock (knownSources)
                    knownSources[audioSource.EnclosingApplicationItemId.ToString()] = audioSource;

            if (AudioSourceChanged != null)
                AudioSourceChanged(this, new CurrentAudioSourceChangedEventArgs(previousAudioSource, CurrentAudioSource));
        }

        public void Stop()
        {
            // Set so that PlaybackState reports Stopped even while a track is still active.
            stopped = true;
            player.Stop();
            FireLoadStateChanged(this, new LoadStateDidChangeEventArgs((MediaPlayer.MPMovieLoadState)(ulong)LoadState));
        }

        public void UnregisterAudioSourceInstance(IAudioSource audioSourceInstance)
        {
            // Reading CurrentAudioSourceInstance may first adopt sources[0]. If the instance being
            // removed is the current one, it is cleared and playback stops before its handlers are
            // detached.
            if (CurrentAudioSourceInstance == audioSourceInstance)
            {
                currentSource = null;
                Stop();
            }

            CurrentPlaybackTimeChanged -= audioSourceInstance.HandleCurrentPlaybackTimeChanged;
            AlbumChanged -= audioSourceInstance.HandleAlbumChanged;
            TrackChanged -= audioSourceInstance.HandleTrackChanged;
            DurationChanged -= audioSourceInstance.HandleDurationChanged;
            DurationBecameAvailable -= audioSourceInstance.HandleDurationBecameAvailable;
        }

        #region Properties

        public DWAlbum ActiveAlbum { get; private set; }
        public DWTrack ActiveTrack { get; private set; }
        public bool IsPlaying { get { return player.IsPlaying; } }

        #endregion

        #region Fields

        IAudioSource currentSource;
        List<IAudioSource> sources = new List<IAudioSource>();
        object syncRoot = new object();

        /// <summary>
        /// Every source made current, by the id of its application item.
        /// </summary>
        static readonly Dictionary<string, AudioSource> knownSources = new Dictionary<string, AudioSource>();

        #endregion

        /// <summary>
        /// The source made current for the application item with the id; null when there is none.
        /// </summary>
        internal static AudioSource FindById(string id)
        {
            // Locks the same dictionary that SetCurrentAudioSource writes under. A null id returns
            // null without touching the table, since TryGetValue throws on a null key.
            AudioSource source;
            lock (knownSources)
                return id != null && knownSources.TryGetValue(id, out source) ? source : null;
        }

        #region Playback state

        public event EventHandler<DurationChangedEventArgs> PlayableDurationChanged;
        public event EventHandler<DurationChangedEventArgs> EndPlaybackTimeChanged;

        /// <summary>
        /// Starts true, so a fresh service reports Stopped; Play clears it and Stop sets it.
        /// </summary>
        bool stopped = true;

        public double CurrentPlaybackTime
        {
            get { return player.CurrentPlaybackTime; }
            set
            {
                // The position is read before seeking so the event carries the old and the new
                // value. The new value is read back from the player rather than taken from value,
                // so it is where the player actually landed.
                var old = player.CurrentPlaybackTime;
                player.Seek(value);
                FireCurrentPlaybackTimeChanged(this, new DurationChangedEventArgs(old, player.CurrentPlaybackTime));
            }
        }

        /// <summary>
        /// The player's duration; the active track's own while the player does not know it.
        /// </summary>
        public double Duration
        {
            // For example, a player duration of 0 with an active track of 215 gives 215, and a
            // player duration of 180 gives 180 whatever the track says. With no active track, the
            // player's value is returned even when it is 0.
            get { return player.Duration > 0 || ActiveTrack == null ? player.Duration : ActiveTrack.Duration; }
        }

        /// <summary>
        /// Unknown while nothing is loaded, play-through while it plays, else playable.
        /// </summary>
        public LoadState LoadState
        {
            get
            {
                if (player.Album == null)
                    return LoadState.Unknown;
                return player.IsPlaying ? LoadState.Playthroughok : LoadState.Playable;
            }
        }

        /// <summary>
        /// Stopped until a track is played and after Stop; paused when it does not play otherwise.
        /// </summary>
        public PlaybackState PlaybackState
        {
            get
            {
                if (player.IsPlaying)
                    return PlaybackState.Playing;
                // After Play then Pause, the player is not playing, stopped is false and a track
                // is active, so the state is Paused; after Stop it is Stopped.
                return stopped || ActiveTrack == null ? PlaybackState.Stopped : PlaybackState.Paused;
            }
        }

        public float Volume { get; set; } = 1;

        /// <summary>
        /// The now-playing information last published: title, artist, album, duration and position.
        /// </summary>
        internal NSDictionary NowPlayingInfo { get; private set; }

        /// <summary>
        /// Loads the album and selects the track in the native player before playing. ActiveAlbum
        /// and ActiveTrack are set before the events, so handlers reading the service see the new
        /// values. AlbumChanged is raised before TrackChanged. With a non-native player only Play
        /// is called, but the active album and track are still set.
        /// </summary>
        public void Play(DWTrack track, DWAlbum album)
        {
            var native = player as NativeAudioSource;
            if (native != null)
            {
                native.Load(album);
                native.Select(track);
            }
            ActiveAlbum = album;
            ActiveTrack = track;
            stopped = false;
            player.Play();
            if (AlbumChanged != null)
                AlbumChanged(album);
            if (TrackChanged != null)
                TrackChanged(track);
            FireLoadStateChanged(this, new LoadStateDidChangeEventArgs((MediaPlayer.MPMovieLoadState)(ulong)LoadState));
        }

        /// <summary>
        /// The player's track after a move becomes the active one, and TrackChanged tells so.
        /// </summary>
        void FollowPlayerTrack()
        {
            var native = player as NativeAudioSource;
            // Returns when the player has no track or its track is the same as ActiveTrack, so
            // TrackChanged is raised only for a move to a different track.
            if (native == null || native.Track == null || native.Track == ActiveTrack)
                return;
            ActiveTrack = native.Track;
            if (TrackChanged != null)
                TrackChanged(ActiveTrack);
        }

        /// <summary>
        /// Clears the dictionary when no track is active. Otherwise it rebuilds it from the active
        /// track and album, with empty strings for missing names or no album, and with Duration's
        /// fallback to the track's own length. Values and keys pair up by position, so both arrays
        /// must keep the same order.
        /// </summary>
        public void UpdateNowPlayingInfo()
        {
            var track = ActiveTrack;
            if (track == null)
            {
                NowPlayingInfo = null;
                return;
            }
            var album = ActiveAlbum;
            NowPlayingInfo = NSDictionary.FromObjectsAndKeys(
                new object[] { track.Name ?? "", album != null ? album.Artists ?? "" : "", album != null ? album.Title ?? "" : "", Duration, CurrentPlaybackTime },
                new object[] { "title", "artist", "albumTitle", "playbackDuration", "elapsedPlaybackTime" });
        }

        #endregion

        /// <summary>
        /// The app's audio service.
        /// </summary>
        internal static AudioService Shared
        {
            // Resolves the registered IAudioService on each read; the result is null when the
            // registered service is not this class.
            get { return IoC.ServiceLocator.Get<IAudioService>() as AudioService; }
        }

        /// <summary>
        /// The registered audio source whose track is named so (e.g. a sound "message-received");
        /// null when there is none.
        /// </summary>
        internal IAudioSource Get(string name)
        {
            lock (syncRoot)
            {
                // Locks syncRoot like CurrentAudioSourceInstance. Sources without a track are
                // skipped, and the first match in list order is returned, or null when nothing
                // matches.
                return sources.Find(source => source.Track != null && source.Track.Name == name);
            }
        }
    }
}
