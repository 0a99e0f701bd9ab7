/*
 * Sets up a Spotify album list widget before it is created. PreInitializeWidget adds a web service
 * whose endpoint lists an artist's albums. It binds one data container, with a default data source
 * and artist id, as the widget, settings and action container, and it sets the list-click default.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pelvedor.DataModel;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.Spotify
{
	[Preserve (AllMembers = true), Widget ("Spotify")]
	class AlbumListController : DLController
	{
		internal const string ArtistIdProperty = "ArtistId";

		#region Constructors

		public AlbumListController (IntPtr ptr)
			: base(ptr)
		{
		}

		public AlbumListController ()
			: base()
		{
		}
		
		private static void SetupSpotifyAlbumWebService(ApplicationItem applicationItem)
		{
			/*
			 * Placeholders:
			 *
			 * `@artistId`
			 */
			// Create a Spotify Web Service: 
			var spotifyAlbumWebService = new Widgets.WebService (applicationItem.AppId, "Spotify Albums - sample test");

            // Configure the endpoint
            spotifyAlbumWebService.WebEndpoint = LaunchHelper.SpotifyUrl + "v1/artists/@" + ArtistIdProperty + "/albums";

            applicationItem.AddWebService(spotifyAlbumWebService);
		}

		private static void SetupChildApplicationItems(ApplicationItem applicationItem)
		{
			// Setup the Data Container:
			var dataContainer = ApplicationInfo.DataContainerForId("0BC5E0C3-40A7-4878-947D-858B6E9520EC");

			// DataSource default values:
			dataContainer.DefaultValues[SettingsBase.DataSourceIDKey] = "A0C37F76-79A4-4A0E-B58F-2A1AE35A8A76";
			// The default is stored under the same key that the endpoint's placeholder names.
			dataContainer.DefaultValues[ArtistIdProperty] = "0oSGxfWSnnOXhD2fKuz2Gy";

			// Define some relationships:
			applicationItem.WidgetDataContainer = dataContainer;
			// One container serves all three roles, so widget, settings and actions read the same
			// defaults.
			applicationItem.SettingsDataContainer = dataContainer;
			applicationItem.ActionDataContainer = dataContainer;
		}
		
		#endregion
		
		#region CleanUp
		#endregion

		#region Widget Lifecycle

		/// <summary>
		/// The web service is added before the container is bound, and the list-click default is
		/// set last.
		/// </summary>
		[Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// Add the Spotify WebService:
			SetupSpotifyAlbumWebService(applicationItem);
			
			// Setup Data Container:
			SetupChildApplicationItems(applicationItem);

            // Set defaults
            applicationItem.SetDefaults(new Dictionary<string, object>
                {
                    { PartKeys.HandleListItemClickedPart, "19643" },
                });
		}
		#endregion
	}
}
