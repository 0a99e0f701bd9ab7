using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's colors, as its theme sets them.
	/// </summary>
	class ApplicationColors
	{
		internal UIColor BackgroundColor {
			get { return Theme.BackgroundColor; }
		}

		internal UIColor MainButtonTextColor {
			get { return UIColor.White; }
		}

		internal UIColor MainButtonTextColorLo {
			get { return UIColor.LightGray; }
		}
	}
}
