using CoreGraphics;
using Pelvedor.IoC;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Settings of the running application that screens share: its background colour and the
	/// thank-you its forms show once sent.
	/// </summary>
	internal static class GlobalSettings
	{
		/// <summary>
		/// The theme's BackgroundColor; white when the theme has none.
		/// </summary>
		internal static CGColor BackgroundColor
		{
			get { return ((Theme.IsLoaded ? Theme.Colors["BackgroundColor"] : null) ?? UIColor.White).CGColor; }
		}

		/// <summary>
		/// The application's settings ThankYouTitle and ThankYouMessage, "Thank you" and no
		/// message when it has none.
		/// </summary>
		internal static string ThankYouTitle
		{
			get { return Setting("ThankYouTitle") ?? "Thank you"; }
		}

		internal static string ThankYouMessage
		{
			get { return Setting("ThankYouMessage"); }
		}

		static string Setting(string name)
		{
			string value = null;
			ServiceLocator.Get<ApplicationContext>()?.Application?.Settings?.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// The id the server gives the running application.
		/// </summary>
		internal static string ApplicationId
		{
			get { return ApplicationInfo.Current?.ApplicationUuid; }
		}

		/// <summary>
		/// The application's page on the portal's website, to which a call appends its own
		/// parameters (name=value).
		/// </summary>
		internal static string WebsiteRoot
		{
			get { return LaunchHelper.PortalUrl + "Website?ApplicationId=" + System.Uri.EscapeDataString(ApplicationId ?? "") + "&"; }
		}
	}
}
