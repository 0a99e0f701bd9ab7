using System;
using UIKit;

namespace Consument.iOS
{
	/// <summary>
	/// Fonts that do not change with the theme.
	/// </summary>
	internal static class StaticFonts
	{
		internal static UIFont HelveticaFont (nfloat size)
		{
			return UIFont.FromName ("Helvetica", size) ?? UIFont.SystemFontOfSize (size);
		}

		internal static UIFont MediumStandardFont {
			get { return UIFont.SystemFontOfSize (14); }
		}
	}
}
