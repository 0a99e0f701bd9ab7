using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The theme the app shows; its colours are read from the app's theme.
	/// </summary>
	internal class AMThemeManager
	{
		internal static AMThemeManager CurrentTheme { get; } = new AMThemeManager();

		/// <summary>
		/// The colours of the theme: the accent (theme key "AccentColor") and the shadow ("ShadowColor").
		/// </summary>
		internal ColorDefinition GetCurrentColorDefinition()
		{
			return new ColorDefinition();
		}

		internal class ColorDefinition
		{
			internal AppearanceColor AccentColor { get; } = new AppearanceColor("AccentColor", UIColor.FromRGB(37, 93, 21));
			internal AppearanceColor ShadowColor { get; } = new AppearanceColor("ShadowColor", UIColor.Gray);
		}
	}
}
