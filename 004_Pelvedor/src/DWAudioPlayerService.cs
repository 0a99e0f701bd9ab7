namespace Pelvedor
{
	/// <summary>
	/// The app's access to the shared audio player (DWAudioPlayer).
	/// </summary>
	internal class DWAudioPlayerService
	{
		internal static DWAudioPlayerService Instance { get; } = new DWAudioPlayerService ();

		static DWAudioPlayer Player {
			get { return DWAudioPlayer.SharedPlayer; }
		}

		internal void Play ()
		{
			Player.Play ();
		}

		/// <summary>
		/// Plays the track from its start.
		/// </summary>
		internal void Play (DWTrack track)
		{
			Player.Start (track);
		}

		internal void Pause ()
		{
			Player.Pause ();
		}

		internal void Next ()
		{
			Player.Next ();
		}

		internal void Start (DWTrack track, bool ensurePlayerVisibility)
		{
			Player.Start (track, ensurePlayerVisibility);
		}

		internal double CurrentPlaybackTime {
			get { return Player.Player == null ? 0 : Player.CurrentPlaybackTime; }
		}

		internal double Duration {
			get { return Player.Player == null ? 0 : Player.Duration; }
		}

		/// <summary>
		/// Whether a track from the network plays now.
		/// </summary>
		internal bool IsPlayingRemote {
			get { return Player.Player != null && Player.ActiveTrack != null && Player.ActiveTrack.HasRemoteStream && Player.IsPlaying; }
		}
	}
}
