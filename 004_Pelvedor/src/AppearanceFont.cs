using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A font of the appearance: the font the theme names under the key at the given size, else the
	/// system font of that size.
	/// </summary>
	internal class AppearanceFont
	{
		readonly string key;
		readonly nfloat size;
		readonly bool bold;

		internal AppearanceFont (string key, nfloat size, bool bold = false)
		{
			this.key = key;
			this.size = size;
			this.bold = bold;
		}

		internal UIFont ToUIFont ()
		{
			var name = Theme.IsLoaded && Theme.Fonts.ContainsKey (key) ? Theme.Fonts [key] : null;
			var font = string.IsNullOrEmpty (name) ? null : UIFont.FromName (name, size);
			return font ?? (bold ? UIFont.BoldSystemFontOfSize (size) : UIFont.SystemFontOfSize (size));
		}
	}
}
