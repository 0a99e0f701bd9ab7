using System.IO;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Values the screens share.
	/// </summary>
	internal class Variabeles
	{
		static readonly Variabeles instance = new Variabeles();

		internal static Variabeles Instance()
		{
			return instance;
		}

		/// <summary>
		/// The values of the widget screen in front (none when no widget screen is).
		/// </summary>
		internal WidgetValues CurrentWidget
		{
			get
			{
				var navigation = ApplicationContext.Navigation;
				var widget = navigation != null ? navigation.TopViewController as WidgetBase : null;
				return WidgetValues.Of(widget != null ? widget.ApplicationItem : null);
			}
		}

		/// <summary>
		/// The name of the storyboard the app's screens are made from.
		/// </summary>
		internal static string CurrentStoryboard
		{
			get { return "MainStoryboard"; }
		}

		/// <summary>
		/// The Salesforce token kept on the device by the last sign-in (null when none is).
		/// </summary>
		internal string AccessToken
		{
			get { return Settings.Get<string>("Salesforce.access_token"); }
		}

		/// <summary>
		/// The folder of the HTML pages and their files, shipped with the app.
		/// </summary>
		internal static string CurrentFolder
		{
			get { return Path.Combine(NSBundle.MainBundle.BundlePath, "HTML"); }
		}

		/// <summary>
		/// The running application; null before one is loaded.
		/// </summary>
		internal static ApplicationInfo CurrentApplication
		{
			get { return Services.ContextService.Context.GetApplicationOrNull(); }
		}

		/// <summary>
		/// The place of the page shown among the application's pages.
		/// </summary>
		internal static nint SelectedPageIndex
		{
			get
			{
				var app = CurrentApplication;
				var page = WidgetBase.CurrentPage != null ? WidgetBase.CurrentPage.ApplicationItem : null;
				return app == null || page == null ? 0 : System.Math.Max(0, app.Pages.IndexOf(page));
			}
		}

		/// <summary>
		/// Where a slideshow shows its info labels; "-1" shows none.
		/// </summary>
		internal string SlideshowInfoPosition
		{
			get { return (WidgetBase.CurrentPage != null ? WidgetBase.CurrentPage.ApplicationItem?["SlideshowInfoPosition"] : null) ?? "0"; }
		}
	}
}
