using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's fonts; the system font where the device lacks one.
	/// </summary>
	internal static class Fonts
	{
		static UIFont Named (string name, nfloat size)
		{
			return UIFont.FromName (name, size) ?? UIFont.SystemFontOfSize (size);
		}

		internal static UIFont CreateGothamFontLight (nfloat size)
		{
			return Named ("Gotham-Light", size);
		}

		internal static UIFont CreateGothamFontBook (nfloat size)
		{
			return Named ("Gotham-Book", size);
		}

		internal static UIFont CreateGothamRoundedBook ()
		{
			return Named ("GothamRounded-Book", 17);
		}

		internal static UIFont getLatoLightOfSize (nfloat size)
		{
			return Named ("Lato-Light", size);
		}
	}
}
