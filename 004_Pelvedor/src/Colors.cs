using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The colours of the app's theme that lists use, by their theme key, with the colour used when
	/// the theme does not name one.
	/// </summary>
	internal static class Colors
	{
		internal static AppearanceColor ListSeparator {
			get { return new AppearanceColor ("ListSeparator", UIColor.LightGray); }
		}

		internal static AppearanceColor BaseListText {
			get { return new AppearanceColor ("BaseListText", UIColor.Black); }
		}

		internal static AppearanceColor AccentColor {
			get { return new AppearanceColor ("AccentColor", UIColor.Blue); }
		}

		/// <summary>
		/// The colour of a post's time.
		/// </summary>
		internal static UIColor FacebookDate {
			get { return new AppearanceColor ("FacebookDate", UIColor.Gray).UIColor; }
		}
	}
}
