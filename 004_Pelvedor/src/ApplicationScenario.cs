using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How the application starts what a screen links to, and the colours it does so in.
	/// </summary>
	internal class ApplicationScenario
	{
		internal static ApplicationScenario DefaultApplicationScenario { get; } = new ApplicationScenario ();

		internal AppearanceColor GetColorFor (ColorUsage usage)
		{
			return new AppearanceColor (usage.ToString (), UIColor.FromRGB (29, 161, 242));
		}

		/// <summary>
		/// Opens the link (a web address) outside the app.
		/// </summary>
		internal void Startup (string link)
		{
			if (!string.IsNullOrEmpty (link))
				UIApplication.SharedApplication.OpenUrl (new NSUrl (link));
		}
	}
}
