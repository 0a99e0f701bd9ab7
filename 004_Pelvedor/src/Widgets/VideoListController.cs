/*
 * Configures video-list widgets before they are built by adding settings, templates, web services
 * and row-detail items to their ApplicationItem. PreInitializeWidget chooses by the Datasource
 * setting: youtubeplaylist goes through HandleYoutubeDatasource, which chooses by
 * YoutubeAggregateType, and vimeoplaylist gets only a row template. Every value goes through
 * AddIfNotExists. The YouTube web services pass each response through a JavaScript transform named
 * by the widget's YouTubeOutputXSLT setting. The WidgetAggregationItems carry bindings, such as
 * data/@videoid, that read from a row's data.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.OutputFormatters;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using Pelvedor.Widgets.ListPage;
using Foundation;
using Newtonsoft.Json;
using System.Reflection;

namespace Pelvedor.Widgets
{
	[Preserve(AllMembers = true)]
	class VideoListController : DLController
	{
		#region Constructors

		public VideoListController()
			: base()
		{
		}

		public VideoListController(nint ptr)
			: base(ptr)
		{
		}

		#endregion //Constructors

		#region Protected Methods

		protected static void SetupWebService(ApplicationItem applicationItem)
		{
			// A missing Datasource falls back to EnvironmentController.DefaultDataSource. Values
			// other than these two leave the item unchanged.
			switch(applicationItem["Datasource"] ?? EnvironmentController.DefaultDataSource)
			{
				case "youtubeplaylist":
					HandleYoutubeDatasource(applicationItem);
					break;
				case "youtubeplaylistitems":
					SetupYoutubePlaylistItemsTemplate(applicationItem);
					break;
			}
		}

		#endregion //Protected Methods

		#region Private Methods

		private static void HandleYoutubeDatasource(ApplicationItem applicationItem)
		{
			// No YoutubeAggregateType counts as playlist. Playlistitem and channel share the
			// playlist-items input and the detail template. Unknown values add nothing.
			switch(applicationItem.YoutubeAggregateType ?? "playlist")
			{
				case "playlist":
					SetupYoutubePlaylistWebservice(applicationItem);
					SetupYoutubePlaylistTemplate(applicationItem);
					break;
				case "playlistitem":
				case "channel":
					SetupYoutubePlaylistWebservice(applicationItem, "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml");
					SetupYoutubePlaylistItemDetailTemplate(applicationItem);
					break;
				case "video":
					SetupYoutubeVideoWebservice(applicationItem);
					SetupYoutubeVideoDetailTemplate(applicationItem);
					break;
			}
		}

		/// <summary>
		/// Without a second argument the playlist input definition is used; the playlist-items
		/// branches pass their own.
		/// </summary>
		private static void SetupYoutubePlaylistWebservice(ApplicationItem applicationItem, string inputDefinition = "Widgets/Videos/Definitions/YoutubePlaylistInput.xml")
		{
			AMWebservice webservice = new AMWebservice(inputDefinition);
			webservice.GetResponse = (output, values) =>
			{
				// The transform setting is read each time a response arrives, not when the service
				// is set up.
				new TransformOutputPayloadUsingJavascript(EnvironmentController.GetWidgetSetting ("YouTubeOutputXSLT",applicationItem.Id))
					.HandleOutbound(output);
			};
			// Stored under "WebService"; the video branch below stores its service under the same
			// name.
			applicationItem.AddIfNotExists("WebService", webservice);
		}

		private static void SetupYoutubeVideoWebservice(ApplicationItem applicationItem)
		{
			AMWebservice webservice = new AMWebservice("Widgets/Videos/Definitions/YoutubeVideoInput.xml");
			webservice.GetResponse = (output, values) =>
			{
				new TransformOutputPayloadUsingJavascript(EnvironmentController.GetWidgetSetting ("YouTubeOutputXSLT",applicationItem.Id))
					.HandleOutbound(output);
			};
			applicationItem.AddIfNotExists("WebService", webservice);
		}

		private static void SetupYoutubePlaylistTemplate(ApplicationItem applicationItem)
		{
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");

			ApplicationItem template = new ApplicationItem();
			// Each playlist row shows a 30×30 thumbnail, taken from the url of thumbnails.high,
			// next to the title.
			template.Template = @"<container id=""container"" width=""fill_parent"" height=""wrap_content"" direction=""horizontal"">
    <image id=""thumbnail"" margin=""4,8,16,8"" width=""30"" height=""30"" field=""thumbnails.high"" datapath=""url"" usecache=""1"" />
    <container id=""playlist-item"" width=""wrap_content"" height=""wrap_content"" direction=""vertical"">
        <label id=""label"" width=""fill_parent"" height=""wrap_content"" padding=""0,3,3,0"" font_size=""16"" field=""title"" />
    </container>
</container>";
			applicationItem.AddIfNotExists("Template", template);
		}

		private static void SetupVimeoPlaylistTemplate(ApplicationItem applicationItem)
		{
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");

			ApplicationItem template = new ApplicationItem();
			// Vimeo rows show a 50×50 thumbnail_small next to the title; no web service is added
			// for Vimeo here.
			template.Template = @"<container width=""fill_parent"" height=""wrap_content"" direction=""horizontal"">
    <image margin=""4,8,16,8"" width=""50"" height=""50"" field=""thumbnail_small"" usecache=""1"" />
    <container width=""wrap_content"" height=""wrap_content"" direction=""vertical"">
        <label width=""fill_parent"" height=""wrap_content"" padding=""0,3,3,0"" font_size=""16"" field=""title"" />
    </container>
</container>";
			applicationItem.AddIfNotExists("Template", template);
		}

		private static void SetupYoutubePlaylistItemsTemplate(ApplicationItem applicationItem)
		{
			// Unlike the playlist branch, this sets up its own service with the playlist-items
			// input and opens rows as a PushPage.
			SetupYoutubePlaylistWebservice(applicationItem, "Widgets/Videos/Definitions/YoutubePlaylistItemsInput.xml");
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");
			applicationItem.AddIfNotExists("WidgetAggregationType", "PushPage");

			ApplicationItem template = new ApplicationItem();
			template.Template = @"<container id=""container"" width=""fill_parent"" height=""wrap_content"" direction=""horizontal"">
    <image id=""thumbnail"" margin=""4,8,16,8"" width=""50"" height=""50"" field=""thumbnail_small"" usecache=""1"" />
    <container id=""playlist-item"" width=""wrap_content"" height=""wrap_content"" direction=""vertical"">
        <label id=""label"" width=""fill_parent"" height=""wrap_content"" padding=""0,3,3,0"" font_size=""16"" field=""title"" />
    </container>
</container>";
			applicationItem.AddIfNotExists("Template", template);
			
			ApplicationItem widget = applicationItem;
			ApplicationItem aggregationItem = new ApplicationItem (null, "Video", "VideoListItem");

			// Each row's id binds to data/@id. The detail is marked playlistitem, the value
			// HandleYoutubeDatasource sends to the playlist-items service.
			aggregationItem.AddIfNotExists("YoutubePlaylistItemId", new Binding("data/@id"));
			aggregationItem.AddIfNotExists("youtubeaggregatetype", "playlistitem");
			// The widget's style setting is copied onto the row detail.
			aggregationItem.AddIfNotExists("style", widget.GetSetting("style"));

			widget.AddIfNotExists("WidgetAggregationItems", new ApplicationItem[]{aggregationItem});
		}

		private static void SetupYoutubePlaylistItemDetailTemplate(ApplicationItem applicationItem)
		{
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");
			// Rows open as an OverlayPage. The page is a scalable webview showing the row's
			// description through the AliasContent binding below.
			applicationItem.AddIfNotExists("WidgetAggregationType", "OverlayPage");

			ApplicationItem template = new ApplicationItem();
			template.Template = @"<container width=""fill_parent"" height=""wrap_content"" direction=""vertical"">
<webview width=""fill_parent"" height=""wrap_content"" field=""AliasContent"" isscalable=""1"" autowrap=""1"" />
</container>";
			applicationItem.AddIfNotExists("Template", template);
			
			ApplicationItem widget = applicationItem;
			ApplicationItem aggregationItem = new ApplicationItem (null, "Video", null);
			// The video id comes from each row's data/@videoid attribute.
			aggregationItem.AddIfNotExists("YoutubeVideoId", new Binding("data/@videoid"));
			aggregationItem.AddIfNotExists("youtubeaggregatetype", "video");

			//From here on the specification of rest/workaround
			aggregationItem.AddIfNotExists("Id", new Binding("data/@videoid"));
			aggregationItem.AddIfNotExists("Title", ":");
			aggregationItem.AddIfNotExists("AliasContent", new Binding("data/@description"));
			//END

			widget.AddIfNotExists("WidgetAggregationItems", new ApplicationItem[]{aggregationItem});
		}
		private static void SetupYoutubeChannelTemplate(ApplicationItem applicationItem)
		{
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");

			ApplicationItem template = new ApplicationItem();
			template.Template = @"<container id=""container"" width=""fill_parent"" height=""wrap_content"" direction=""vertical"">
    <image id=""thumbnail"" margin=""4,8,16,8"" width=""320"" height=""200"" field=""thumbnail_large"" usecache=""1"" />
</container>";
			applicationItem.AddIfNotExists("Template", template);
		}

		private static void SetupVimeoPlaylistItemsTemplate(ApplicationItem applicationItem)
		{
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");
			applicationItem.AddIfNotExists("WidgetAggregationType", "PushPage");

			ApplicationItem template = new ApplicationItem();
			template.Template = @"<container y=""5"" width=""fill_parent"" height=""wrap_content"" direction=""horizontal"">
    <image x=""5"" y=""-5"" width=""50"" height=""50"" field=""thumbnail_medium"" usecache=""1"" />
    <container width=""wrap_content"" height=""wrap_content"" direction=""vertical"">
        <label width=""fill_parent"" height=""wrap_content"" padding=""0,3,3,0"" font_size=""16"" field=""title"" />
    </container>
</container>";
			applicationItem.AddIfNotExists("Template", template);
			
			ApplicationItem widget = applicationItem;
			ApplicationItem aggregationItem = new ApplicationItem (null, "Video", null);

			aggregationItem.AddIfNotExists("YoutubePlaylistItemId", new Binding("data:Id"));
			aggregationItem.AddIfNotExists("Title", new Binding("data:Title"));

			widget.AddIfNotExists("WidgetAggregationItems", new ApplicationItem[]{aggregationItem});
		}

		private static void SetupYoutubeVideoTemplate(ApplicationItem applicationItem)
		{
			ApplicationItem template = new ApplicationItem();
			template.Template = "<container><label value=\"#VIDEO\" /></container>";
			template.AddIfNotExists("WidgetEntryPoint", "VideoList");
			
			applicationItem.AddIfNotExists("Template", template);
		}

		private static void SetupYoutubeVideoDetailTemplate(ApplicationItem applicationItem)
		{
			// Same shape as the playlist-item detail, but the webview isn't scalable.
			applicationItem.AddIfNotExists("WidgetEntryPoint", "VideoList");
			applicationItem.AddIfNotExists("WidgetAggregationType", "OverlayPage");

			ApplicationItem template = new ApplicationItem();
			template.Template = @"<container width=""fill_parent"" height=""wrap_content"" direction=""vertical"">          <webview width=""fill_parent"" height=""wrap_content"" field=""AliasContent"" isscalable=""0"" autowrap=""1"" /></container>";
			applicationItem.AddIfNotExists("Template", template);
			
			ApplicationItem widget = applicationItem;
			ApplicationItem aggregationItem = new ApplicationItem (null, "Video", null);
			aggregationItem.AddIfNotExists("YoutubeVideoId", new Binding("data/@videoid"));
			// The widget's PlayOnInline value is copied onto each row's detail item.
			aggregationItem.AddIfNotExists("playoninline", applicationItem.PlayOnInline);

			aggregationItem.AddIfNotExists("Id", new Binding("data/@videoid"));
			aggregationItem.AddIfNotExists("Title", ":");
			aggregationItem.AddIfNotExists("AliasContent", new Binding("data/@description"));

			widget.AddIfNotExists("WidgetAggregationItems", new ApplicationItem[]{aggregationItem});
		}

		#endregion //Private Methods

		#region Events
		[ObfuscationAttribute(Exclude=true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			// youtubeplaylist is checked first. youtubeplaylistitems isn't handled here; only
			// SetupWebService routes it.
			if(applicationItem.HasSetting("Datasource", "youtubeplaylist"))
			{
				HandleYoutubeDatasource(applicationItem);
			}
			else if(applicationItem.HasSetting("Datasource", "vimeoplaylist"))
			{
				// Vimeo gets only the row template; it adds no web service and no detail item.
				SetupVimeoPlaylistTemplate(applicationItem);
			}
		}
		#endregion //Events
	}
}
