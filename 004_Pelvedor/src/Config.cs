using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// App-wide look settings.
	/// </summary>
	static class Config
	{
		/// <summary>
		/// Views without a colour of their own are clear, so the screen background shows through.
		/// </summary>
		internal static readonly UIColor BACKGROUND_COLOR = UIColor.Clear;

		/// <summary>
		/// Text in the navigation bar is white unless a style sets another colour.
		/// </summary>
		internal static readonly UIColor NAVIGATIONBAR_TEXTCOLOR = UIColor.White;

		/// <summary>
		/// The value of the setting "Style" that asks for the colourful style.
		/// </summary>
		internal const string STYLE_COLORFULL = "colorful";

		/// <summary>
		/// The title of the navigation bar's log-out button.
		/// </summary>
		internal const string LOGOUTGFX = "Log out";

		static ConfigData data;

		/// <summary>
		/// The running app's configuration; null before an app is loaded.
		/// </summary>
		internal static ConfigData GET_DATA()
		{
			var app = Pelvedor.Services.ContextService.Context.GetApplicationOrNull();
			if (app == null)
				return null;
			if (data == null || app != loaded)
			{
				data = new ConfigData(app);
				loaded = app;
			}
			return data;
		}

		static ApplicationInfo loaded;

		/// <summary>
		/// The header logo the app's setting "LogoImage" names; null when it names none.
		/// </summary>
		internal static string LOGO_IMAGE
		{
			get
			{
				string value;
				var app = Pelvedor.Services.ContextService.Context.GetApplicationOrNull();
				return app != null && app.Settings != null && app.Settings.TryGetValue("LogoImage", out value) ? value : null;
			}
		}
	}
}
