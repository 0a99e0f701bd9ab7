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
		/// Opens the page the screen in front links to, as its child.
		/// </summary>
		internal void Startup (ApplicationItem link)
		{
			var screen = Application.CurrentWidget;
			if (link == null || screen == null)
				return;
			link.Parent = screen.Item;
			screen.ShowChild (link);
		}
	}
}
