/*
 * Sets up a Spotify track list widget: its pre-initialisation adds a web service whose endpoint is
 * the base Spotify URL followed by "v1/albums/@AlbumId/tracks". Unlike the album list, it binds no
 * data container and sets no defaults.
 */
using System;
using System.Reflection;
using Pelvedor.DataModel;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.Spotify
{
	[Preserve (AllMembers = true), Widget ("SpotifyTrackList")]
	class TrackListController : DLController
	{
		internal const string AlbumIdProperty = "AlbumId";

		#region Constructors

		public TrackListController (IntPtr ptr) : base(ptr)
		{
		}

		public TrackListController ()
			: base()
		{
		}

		/// <summary>
		/// The placeholder after "@" is the name held in AlbumIdProperty, so the endpoint depends
		/// on that constant's text.
		/// </summary>
		private static void SetupSpotifyTrackWebService(ApplicationItem applicationItem)
		{
			/*
			 * Placeholders:
			 *
			 * `@albumId`
			 */
			// Create a Spotify Web Service: 
			var spotifyTrackWebService = new Widgets.WebService (applicationItem.AppId, "Spotify Tracks - sample test");

            // Configure the endpoint
            spotifyTrackWebService.WebEndpoint = LaunchHelper.SpotifyUrl + "v1/albums/@" + AlbumIdProperty + "/tracks";

            applicationItem.AddWebService(spotifyTrackWebService);
		}

		#endregion
		
		#region Widget Lifecycle
		[Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// Add the Spotify WebService:
			SetupSpotifyTrackWebService(applicationItem);
		}
		#endregion
	}
}
