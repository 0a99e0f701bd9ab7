using UIKit;

namespace ThemeEngine
{
	/// <summary>
	/// The fonts of the app's text: the plain and the light one.
	/// </summary>
	static class Webfonts
	{
		internal static UIFont WTFont { get { return Pelvedor.DWStyle.WTFont; } }

		internal static UIFont LightWTFont { get { return Pelvedor.DWStyle.LightWTFont; } }
	}
}
