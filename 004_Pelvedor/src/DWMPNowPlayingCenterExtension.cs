using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The device's now-playing information (lock screen, control center) of the shared audio player.
	/// </summary>
	internal static class DWMPNowPlayingCenterExtension
	{
		/// <summary>
		/// The title shown; an Icecast station's current title when it has one.
		/// </summary>
		internal static string Title { get; private set; }

		internal static string Subtitle { get; private set; }

		internal static UIImage Artwork { get; private set; }

		internal static void SetNowPlayingInfo (DWAudioPlayer player, UIImage artwork)
		{
			var track = player.ActiveTrack;
			var icecast = track as DWIcecastTrack;
			Title = icecast != null && icecast.OverrideTitle != null ? icecast.OverrideTitle : track != null ? track.Name : null;
			Subtitle = icecast != null && icecast.OverrideSubTitle != null ? icecast.OverrideSubTitle : player.ActiveAlbum != null ? player.ActiveAlbum.Title : null;
			Artwork = artwork;
		}
	}
}
