/*
 * Plays one track at a time through a single shared DWMoviePlayerController. Local tracks open a
 * file URL built from the track Id, and remote tracks open their stream URL. Each Start creates a
 * new player, subscribes to its events, starts playback and publishes now-playing info with
 * artwork. Player and audio-session events are relayed through this class's own events or handed
 * to DWAudioPlayerService, which also drives Next, Previous and restarts. Most player access is
 * queued onto the main thread, and teardown captures the player, queues unsubscribe and Dispose,
 * then clears the field at once.
 */
using System;
using MediaPlayer;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;

namespace Pelvedor {
	internal class DWAudioPlayer : IAudioSource {
		/// <summary>
		/// Guards both lazy creation in SharedPlayer and teardown in ForceClose, so the two never
		/// interleave on the shared instance.
		/// </summary>
		private static object singletonLock = new object ();
		private static DWAudioPlayer instance;
		private DWMoviePlayerController player;
		public DWAlbum ActiveAlbum { get; private set; }

		public event Action<DWTrack> TrackChanged;
		public event Action<DWAlbum> AlbumChanged;

		/// <summary>
		/// Last requested volume. Only the local-file path applies it to a new player, and Play
		/// overwrites it with 1.0.
		/// </summary>
		float volume;
		bool markOnPlay;
		bool shouleResume;

		public DWTrack ActiveTrack { get; private set; }

		/// <summary>
		/// Created lazily under the lock. After ForceClose clears it, the next read builds a fresh
		/// instance that has no player until a Start call.
		/// </summary>
		internal static DWAudioPlayer SharedPlayer {
			get {
				lock (singletonLock) {
					if (instance == null)
						instance = new DWAudioPlayer ();
				}
				return instance;
			}
		}

		internal DWMoviePlayerController Player {
			get { return this.player; }
		}

		/// <summary>
		/// The value is stored at once but applied later on the main thread. With no player, only
		/// the stored value remains, for the next local Start.
		/// </summary>
		internal float Volume {
			set {
				volume = value;
				DWCacheObjectService.Instance.PerformActionOnMainThread ( () => {
					if( player != null ) player.PlaybackVolume = value;
				});
			}
		}

		/// <summary>
		/// Acts only when both the instance and its player exist, so an instance without a player
		/// survives a call. The fields are cleared synchronously, while unsubscribing and disposal
		/// run later on the main thread.
		/// </summary>
		internal static void ForceClose()
		{
			lock( singletonLock )
			{
				if (instance != null && instance.player != null) {
					// The player and its owner are captured before the fields are cleared, because
					// the main-thread callback runs later and must still reach the same objects.
					var playerInstance = instance.player;
					var closingInstance = instance;
					DWCacheObjectService.Instance.PerformActionOnMainThread (delegate {
						closingInstance.UnwireAudio ();
						playerInstance.Dispose ();
					});
					instance.player = null;
					instance = null;
				}
			}
		}

		internal DWAudioPlayer () {		
		}

		/// <summary>
		/// Adds an anonymous handler for each new player. A drop to not-prepared raises
		/// PreparedToPlayChanged, and becoming prepared refreshes the duration, but only when
		/// PreparedToPlayChanged has subscribers. UpdatePlayerInfo then runs once straight away.
		/// </summary>
		private void RewirePlayerEvents () {
			player.PrepareToPlayWillChanged += (sender, e) => {
				if (player.PreparedToPlay == false && this.PreparedToPlayChanged != null) {
					this.PreparedToPlayChanged (this, EventArgs.Empty);
				}
				if (player.PreparedToPlay == true && this.PreparedToPlayChanged != null) {
					UpdatePlayerInfo ();
				}
			};
			UpdatePlayerInfo ();
		}

		/// <summary>
		/// Takes the duration from the player only while the track's stored value is at most 1.0,
		/// for example 0 for an unknown length, and then raises DurationBecameAvailable and
		/// DurationChanged. A track already holding 200 keeps it. ActiveTrack must be set.
		/// </summary>
		private void UpdatePlayerInfo () {
			Log.Info ("IN THE UPDATEPLAYERINFO");
			if (ActiveTrack.Duration <= 1.0) {
				Log.Info ("SETTING THE DURATION ");
				ActiveTrack.Duration = player.Duration;
				if (this.DurationBecameAvailable != null) {
					this.DurationBecameAvailable (this, new DurationAvailableEventArgs (ActiveTrack));
				}
				if (this.DurationChanged != null) {
					this.DurationChanged (this, new DurationChangedEventArgs (player.Duration));
				}
			}
		}

		/// <summary>
		/// Starts from the first track that has an OverrideURL or a UUID. First throws if the album
		/// has no such track.
		/// </summary>
		internal void Start (DWAlbum album) {
			ActiveAlbum = album;
			var first = ActiveAlbum.Tracks.Where (t => t.OverrideURL != null || t.UUID != null).First ();
			Start (first);
		}

		internal void Start (List<DWTrack> trackList) {
			// The list is wrapped in a new album, so Next and Previous move within it.
			ActiveAlbum = new DWAlbum { Tracks = trackList };
			Start (trackList.Where (t => t.OverrideURL != null || t.UUID != null).First ());
		}

		internal void Start (DWTrack track) {
			Start (track, true);
		}

		internal void Start (DWTrack track, bool ensureVisibility) {
			// ActiveTrack is set before branching, because the stream path's SetNowPlaying reads
			// ActiveTrack rather than the argument.
			ActiveTrack = track;
			if (track.HasRemoteStream) {
				Start (track.GetTrackURL ().AbsoluteString, ensureVisibility);
			} else {
				var session = AVFoundation.AVAudioSession.SharedInstance ();
				// Routes output to the speaker. The returned error is not inspected.
				session.OverrideOutputAudioPort (AVFoundation.AVAudioSessionPortOverride.Speaker, out NSError error);
				player = new DWMoviePlayerController (NSUrl.FromFilename ("itunes-track" + track.Id));
				RewirePlayerEvents ();
				player.ControlStyle = MIDMoviePlaybackControlStyle.None;
				//dont scale so we dont screw up our lockscreen placement.
				player.ScalingMode = MIDMoviePlayerScalingMode.None;
				player.PlaybackVolume = volume;			

				// Playback is started before the position is set, so the player begins at 0.0 even
				// if it would otherwise resume elsewhere.
				player.PreparedToPlay = false;
				WireEvents ();
				player.Play ();
				player.CurrentPlaybackTime = 0.0;
				SetNowPlaying (track);
			}
		}

		internal void Start (string streamUrl) {
			Start (streamUrl, true);
		}

		internal void Start (string streamUrl, bool ensurePlayerVisibility) {
			player = new DWMoviePlayerController (new NSUrl (streamUrl));
			player.ControlStyle = MIDMoviePlaybackControlStyle.None;
			//dont scale so we dont screw up our lockscreen placement.
			player.ScalingMode = MIDMoviePlayerScalingMode.None;

			player.PreparedToPlay = false;
			// On a stream error the player stops, and then on the main thread a second queued
			// action unsubscribes and disposes it. The player is captured in localPlayer because
			// the field is cleared before that nested action runs. Radio albums are then asked to
			// recover.
			player.PlaybackError += delegate {
				player.Stop ();
				DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
					if (player != null) {
						var localPlayer = player;
						DWCacheObjectService.Instance.PerformActionOnMainThread (delegate {
							UnwireAudio ();
							localPlayer.Dispose ();
						});
						player = null;
					}
					(ActiveAlbum as DWRadioAlbum)?.RecoverRadio ();
				});
			};
			// Named handlers come first, then the preparation handler. This path never applies the
			// stored volume.
			WireEvents ();

			RewirePlayerEvents ();
			if (ensurePlayerVisibility) {
				DWViewService.Instance.EnsurePlayerVisible (true, true);
			}
			player.Play ();
			player.SourceType = MIDMoviePlayerSourceType.Streaming;
			SetNowPlaying (ActiveTrack);
		}

		/// <summary>
		/// Named methods are used so that UnwireAudio can remove exactly these delegates. The
		/// interruption events belong to the shared AVAudioSession, not to the player.
		/// </summary>
		private void WireEvents () {

			player.CurrentPlaybackTimeChanged += CurrentPlaybackTimeChangedHandler;
			player.PlaybackError += PlaybackErrorHandler;
			player.PlaybackDidFinish += PlaybackDidFinishHandler;
			player.DurationChanged += DurationChangedEventHandler;
			player.TimedMetadataDidUpdate += TimedInfoUpdated;

			AVFoundation.AVAudioSession.SharedInstance ().InterruptionEvent += AudioSessionInterrupted;
			AVFoundation.AVAudioSession.SharedInstance ().EndInterruptionEvent += AudioSessionResumed;
		}

		/// <summary>
		/// Player events are removed only while a player exists, but the session events are always
		/// removed.
		/// </summary>
		void UnwireAudio () {
			if (player != null) {
				player.CurrentPlaybackTimeChanged -= CurrentPlaybackTimeChangedHandler;
				player.PlaybackError -= PlaybackErrorHandler;
				player.PlaybackDidFinish -= PlaybackDidFinishHandler;
				player.DurationChanged -= DurationChangedEventHandler;
				player.TimedMetadataDidUpdate -= TimedInfoUpdated;
			}
			AVFoundation.AVAudioSession.SharedInstance ().InterruptionEvent -= AudioSessionInterrupted;
			AVFoundation.AVAudioSession.SharedInstance ().EndInterruptionEvent -= AudioSessionResumed;
		}

		/// <summary>
		/// Handles stream metadata. The last metadata item supplies the title and subtitle. Artwork
		/// is cleared, then loaded from the item's URL on the main thread, or else through the
		/// cache keyed by the track Id copied into UUID. TrackChanged fires without waiting, so
		/// listeners may still see null Artwork.
		/// </summary>
		void TimedInfoUpdated (object sender, TimedMetadataUpdatedEventArgs e) {
			// Track title
			var currentTrack = ActiveTrack as DWIcecastTrack;

			currentTrack.OverrideTitle = e.MetadataItems.LastOrDefault ().Title;
			currentTrack.OverrideSubTitle = e.MetadataItems.LastOrDefault ().Subtitle;
			currentTrack.Artwork = null;
			if (!string.IsNullOrEmpty (e.MetadataItems.LastOrDefault ().ArtworkUrl)) {
				var imageUrlString = e.MetadataItems.LastOrDefault ().ArtworkUrl;
				var imageUrl = new NSUrl (imageUrlString);
				DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
					var image = UIImage.LoadFromData (NSData.FromUrl (imageUrl));
					currentTrack.Artwork = image;
				});
			} else {
				currentTrack.UUID = ActiveTrack.Id.ToString ();
				DWCacheObjectService.Instance.GetTrackArtworkAsync (currentTrack, (s, ev) => currentTrack.Artwork = ev.Value);
			}
			this.TrackChanged?.Invoke (currentTrack);
		}

		void PreparedToPlayChangedEvent (object sender, EventArgs e) {
			if (this.PreparedToPlayChanged != null) {
				this.PreparedToPlayChanged (this, e);
			}
		}

		/// <summary>
		/// When an interruption ends, the player view is shown again and playback resumes on the
		/// main thread.
		/// </summary>
		void AudioSessionResumed (object sender, EventArgs e) {
			DWViewService.Instance.EnsurePlayerVisible (true, true);
			DWCacheObjectService.Instance.PerformActionOnMainThread (delegate {
				this.Play ();
			});
		}

		void AudioSessionInterrupted (object sender, EventArgs e) {
			DWAudioPlayerService.Instance.Pause ();
		}

		/// <summary>
		/// Each time tick copies the player's duration into the active track before relaying the
		/// event.
		/// </summary>
		private void CurrentPlaybackTimeChangedHandler (object sender, DurationChangedEventArgs e) {
			if (ActiveTrack != null)
				ActiveTrack.Duration = player.Duration;

			if (this.CurrentPlaybackTimeChanged != null) {
				this.CurrentPlaybackTimeChanged (sender, e);
			}
		}

		private void DurationChangedEventHandler (object sender, DurationChangedEventArgs e) {
			this.DurationChanged?.Invoke (this, e);
		}

		/// <summary>
		/// After a playback error, playback is restarted only if the player still reports Playing.
		/// </summary>
		private void PlaybackErrorHandler (object sender, PlaybackErrorEventArgs e) {
			if (player.PlaybackState == MPMoviePlaybackState.Playing) {
				player.Play ();
			}
		}

		/// <summary>
		/// An OverrideURL track is restarted whole. Otherwise, with duration 200, position 150
		/// counts as an early stop and playback resumes, while position 199.5 or 0 moves to the
		/// next track. Resuming also requires the service to report remote playback.
		/// </summary>
		private void PlaybackDidFinishHandler (object sender, EventArgs e) {
			if (ActiveTrack.OverrideURL != null) {
				DWAudioPlayerService.Instance.Play (ActiveTrack);
			} else {
				var position = DWAudioPlayerService.Instance.CurrentPlaybackTime;
				var duration = DWAudioPlayerService.Instance.Duration;
				// ensure that the track is actually playing, if player crashed it stops as well.
				if (ActiveTrack != null && position > 0 && position < duration - 1 && DWAudioPlayerService.Instance.IsPlayingRemote) {
					DWAudioPlayerService.Instance.Play ();
				} else {
					DWAudioPlayerService.Instance.Next ();
				}
			}
		}

		/// <summary>
		/// Every Play forces the volume to 1.0, replacing any value set through Volume.
		/// </summary>
		public void Play () {
			DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
				if (player != null) {
					volume = 1.0f;
					player.PlaybackVolume = 1.0f;
					player.Play ();
				}
			});
		}

		public void Pause () {
			DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
				if (player != null)
					player.Pause ();
			});
		}

		public void Stop () {
			DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
				if (player != null)
					player.Stop ();
			});
		}

		public void Next () {
			Next (true);
		}

		/// <summary>
		/// Radio albums have no next track. The neighbour comes from the album's list, or from the
		/// track itself when no album is set. A track with no remote stream and no UUID is skipped.
		/// Old player events are removed before the service starts the new track.
		/// </summary>
		internal void Next (bool ensurePlayerVisibility) {
			DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
				if (ActiveAlbum is DWRadioAlbum) return;
				var track = (ActiveAlbum == null) ? ActiveTrack.Next() : ActiveAlbum.Tracks.Next(ActiveTrack);

				if ( track.HasRemoteStream == false && track.UUID == null) return;

				UnwireAudio();
				DWAudioPlayerService.Instance.Start(track, ensurePlayerVisibility);
			});
		}

		public void Previous () {
			Previous (true);
		}

		/// <summary>
		/// Mirrors Next, except radio albums are not excluded here.
		/// </summary>
		internal void Previous (bool ensurePlayerVisibility) {
			DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
				var track = (ActiveAlbum == null) ? ActiveTrack.Previous() : ActiveAlbum.Tracks.Previous(ActiveTrack);

				if ( track.HasRemoteStream == false && track.UUID == null) return;

				UnwireAudio();
				DWAudioPlayerService.Instance.Start(track, ensurePlayerVisibility);

			});
		}

		/// <summary>
		/// These read the player directly, off the main thread, and need a non-null player.
		/// </summary>
		public double CurrentPlaybackTime {
			get { return player.CurrentPlaybackTime; }
		}

		public double Duration {
			get { return player.Duration; }
		}

		/// <summary>
		/// Seeking in either direction counts as playing.
		/// </summary>
		public bool IsPlaying {
			get { return player.PlaybackState == MPMoviePlaybackState.Playing || player.PlaybackState == MPMoviePlaybackState.SeekingForward || player.PlaybackState == MPMoviePlaybackState.SeekingBackward; }
		}

		/// <summary>
		/// Only the Playing state pauses. Seeking or having no player leads to Play, which does
		/// nothing without a player.
		/// </summary>
		public void PlayOrPause () {
			if (player != null && player.PlaybackState == MPMoviePlaybackState.Playing) {
				Pause ();
			} else {
				Play ();
			}
		}


		/// <summary>
		/// The bundled app icon is the fallback. When a URL is given and its data decodes, the
		/// downloaded image replaces it before the now-playing info is published.
		/// </summary>
		private void SetArtWork (string image) {


				UIImage artworkImage = null;
				UIImage defaultImage = UIImage.FromBundle (DWImageResizer.NormalizeResourceSize ("whiteAppIcon"));

				DWCacheObjectService.Instance.PerformActionOnMainThread (delegate {
					if (image != null && image != string.Empty) {
						artworkImage = UIImage.LoadFromData (NSData.FromUrl (new NSUrl (image)));
						if (artworkImage != null) {
							defaultImage = artworkImage;
						}
					}
					DWMPNowPlayingCenterExtension.SetNowPlayingInfo (this, defaultImage);
				});

			
		}

		/// <summary>
		/// Remote tracks take artwork from their Icecast URL or, otherwise, from the track cast to
		/// DWAlbum. Local tracks use cached artwork with SmallImageTakeover as the fallback.
		/// </summary>
		private void SetNowPlaying (DWTrack track) {
			if (track.HasRemoteStream) {
				//if its an album
				if (track as DWIcecastTrack != null) {
					SetArtWork ((track as DWIcecastTrack).ArtworkUrl);
				} else {

					SetArtWork ((track as DWAlbum).ArtworkUrl);
				}
			} else {
				DWCacheObjectService.Instance.GetTrackArtworkAsync (track, delegate (object s, CacheRequestCompletedEventArgs<UIImage> e) {
					DWCacheObjectService.Instance.PerformActionOnMainThread (delegate {
						DWMPNowPlayingCenterExtension.SetNowPlayingInfo (this, e.Value ?? DWImageResizer.SmallImageTakeover);
					});
				});
			}
		}

		private void UpdateNowPlaying () {
			// Just in case we do something else in the future!
			SetNowPlaying (ActiveTrack);
		}

		/// <summary>
		/// Only local tracks move the player, but the time-changed event is raised with the offset
		/// for streams too, so listeners still update.
		/// </summary>
		internal void SeekTo (double offset) {
			if (ActiveTrack == null) {
				return;
			}
			// can only seek locale tracks
			if (ActiveTrack.HasRemoteStream == false) {
				DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
					if (player != null)
						player.CurrentPlaybackTime = offset;
				});
			}
			CurrentPlaybackTimeChanged?.Invoke (ActiveTrack, new DurationChangedEventArgs (offset));
		}

		/// <summary>
		/// Unlike ForceClose, this keeps the instance, so a later Start can create a new player on
		/// it.
		/// </summary>
		internal void Release () {
			var releasing = player;
			DWCacheObjectService.Instance.PerformActionOnMainThread (delegate {
				UnwireAudio ();
				releasing.Dispose ();
			});
			player = null;
		}

		private void PrepareAudioSession () {
		}

		internal void SetActiveTrack (DWTrack track) {
			ActiveTrack = track;
		}

		internal void SetActiveAlbum (DWAlbum album) {
			ActiveAlbum = album;
		}

		/// <summary>
		/// Unlike Volume, this does not store the value and needs a player to exist when the action
		/// runs.
		/// </summary>
		internal void SetVolume (float value) {
			DWCacheObjectService.Instance.PerformActionOnMainThread (() => {
				player.PlaybackVolume = value;
			});
		}

		public event System.EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;
		public event System.EventHandler<DurationChangedEventArgs> DurationChanged;
		public event System.EventHandler<DurationAvailableEventArgs> DurationBecameAvailable;
		public event EventHandler<EventArgs> PreparedToPlayChanged;
		internal event System.Action<DWMoviePlayerController> PlayerDidUpdate;

		public event System.EventHandler<LoadStateDidChangeEventArgs> LoadStateChanged;

		#region IAudioSource

		/// <summary>
		/// These members let another audio source push its album, track and timing changes through
		/// this player's state and events.
		/// </summary>
		public DWAlbum Album {
			get { return ActiveAlbum; }
		}

		public DWTrack Track {
			get { return ActiveTrack; }
		}

		public void HandleCurrentPlaybackTimeChanged (object sender, DurationChangedEventArgs e) {
			CurrentPlaybackTimeChanged?.Invoke (sender, e);
		}

		public void HandleAlbumChanged (DWAlbum album) {
			SetActiveAlbum (album);
		}

		public void HandleTrackChanged (DWTrack track) {
			SetActiveTrack (track);
		}

		public void HandleDurationChanged (object sender, DurationChangedEventArgs e) {
			DurationChanged?.Invoke (sender, e);
		}

		public void HandleDurationBecameAvailable (object sender, DurationAvailableEventArgs e) {
			DurationBecameAvailable?.Invoke (sender, e);
		}

		#endregion
	}
}
