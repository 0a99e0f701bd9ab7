namespace Pelvedor
{
	/// <summary>
	/// Text helpers of the app's content.
	/// </summary>
	internal static class AM
	{
		/// <summary>
		/// The template with {track}, {album}, {artist} and {label} replaced by the track's name, the
		/// album's title and artists and the label.
		/// </summary>
		internal static string ApplyTextTemplate (string template, DWTrack track, DWAlbum album, string label)
		{
			return template
				.Replace ("{track}", track != null ? track.Name ?? "" : "")
				.Replace ("{album}", album != null ? album.Title ?? "" : "")
				.Replace ("{artist}", album != null ? album.Artists ?? "" : "")
				.Replace ("{label}", label ?? "");
		}

		/// <summary>
		/// The application as it is shown.
		/// </summary>
		internal static class Application
		{
			internal static class ApplicationRender
			{
				/// <summary>
				/// The app's name (its title, else the program's name).
				/// </summary>
				internal static string ApplicationName
				{
					get { return SystemInfo.AppName; }
				}
			}
		}
	}
}
