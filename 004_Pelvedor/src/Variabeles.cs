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
	}
}
