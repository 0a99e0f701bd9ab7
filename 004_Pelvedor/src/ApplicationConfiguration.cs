using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The app's look, from its settings: the format (device variant) of its graphics and the music
	/// player's background and CD case images.
	/// </summary>
	internal class ApplicationConfiguration
	{
		readonly Dictionary<string, string> settings;

		internal ApplicationConfiguration (Dictionary<string, string> settings)
		{
			this.settings = settings ?? new Dictionary<string, string> ();
		}

		string Get (string name, string defaultValue)
		{
			string value;
			return settings.TryGetValue (name, out value) && !string.IsNullOrEmpty (value) ? value : defaultValue;
		}

		/// <summary>
		/// The configuration of the running app.
		/// </summary>
		internal static ApplicationConfiguration Instance {
			get { return Application.Configuration; }
		}

		/// <summary>
		/// The app's settings this configuration reads.
		/// </summary>
		internal ApplicationConfiguration Settings {
			get { return this; }
		}

		/// <summary>
		/// The app's icon (an image of the bundle).
		/// </summary>
		internal string Icon {
			get { return Get ("Icon", "Icon.png"); }
		}

		/// <summary>
		/// The layout (DataList elements) of a news item's detail.
		/// </summary>
		internal string NewsDetailTemplate {
			get { return Get ("NewsDetailTemplate", "<container direction=\"vertical\" padding=\"10\"><label field=\"Name\" /><label field=\"Description\" /></container>"); }
		}

		/// <summary>
		/// The widget a list's row opens in (a widget name or a controller class).
		/// </summary>
		internal string DetailWidget {
			get { return Get ("DetailWidget", "NEWSDetailController"); }
		}

		/// <summary>
		/// The news rows the app keeps (read from its document NewsList.xml) and how their rows
		/// are taken from them.
		/// </summary>
		internal List<CMSListContent> StorageObject {
			get { return CMSList.LoadFrom (Get ("NewsListDocument", "NewsList.xml")); }
		}

		internal ResolveDataSource<List<CMSListContent>, CMSListContent> NewsListDataSource {
			get { return rows => rows; }
		}

		internal string Format {
			get { return Get ("Format", "iphone"); }
		}

		internal string MusicPlayerBackgroundImage {
			get { return Get ("MusicPlayerBackgroundImage", "player-background.png"); }
		}

		internal string MusicPlayerCdCaseImage {
			get { return Get ("MusicPlayerCdCaseImage", "cdcase.png"); }
		}
	}
}
