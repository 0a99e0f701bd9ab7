using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's shared control settings, e.g. the font for a key.
	/// </summary>
	internal class DWConfig
	{
		internal static DWConfig Instance { get; } = new DWConfig ();

		/// <summary>
		/// TextHelper is the small font of a hint or placeholder text.
		/// </summary>
		internal UIFont GetFontWithKey (DWFontKey key)
		{
			switch (key) {
			case DWFontKey.TextHelper:
				return UIFont.SystemFontOfSize (UIFont.SmallSystemFontSize);
			default:
				return UIFont.SystemFontOfSize (UIFont.SystemFontSize);
			}
		}
	}
}
