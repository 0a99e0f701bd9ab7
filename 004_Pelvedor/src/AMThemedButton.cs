using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A button whose title takes the font color of the theme it names.
	/// </summary>
	internal class AMThemedButton : UIButton
	{
		internal ApplicationFontColorThemes FontColorTheme { get; set; }
	}
}
