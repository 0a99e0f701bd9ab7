using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A colour of the appearance: the theme's colour under the key, else the fallback.
	/// </summary>
	internal class AppearanceColor
	{
		readonly string key;
		readonly UIColor fallback;

		internal AppearanceColor (string key, UIColor fallback)
		{
			this.key = key;
			this.fallback = fallback;
		}

		internal UIColor ToUIColor ()
		{
			var color = Theme.IsLoaded ? Theme.Colors.Get (key) : null;
			return color ?? fallback;
		}

		internal UIColor UIColor {
			get { return ToUIColor (); }
		}
	}
}
