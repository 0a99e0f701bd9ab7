using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's fonts: its text font in its weights and its icon font.
	/// </summary>
	internal static class AMFont
	{
		internal enum Font
		{
			Light,
			Regular,
			Bold
		}

		/// <summary>
		/// The icon font (AMIcon's glyphs) of the size; the system font when the app ships none.
		/// </summary>
		internal static UIFont CreateIconFont(nfloat size)
		{
			return UIFont.FromName("AMIcons", size) ?? UIFont.SystemFontOfSize(size);
		}

		internal static UIFont CreateFont(Font weight, nfloat size)
		{
			return weight == Font.Bold ? UIFont.BoldSystemFontOfSize(size) : UIFont.SystemFontOfSize(size);
		}
	}
}
