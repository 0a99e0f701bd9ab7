using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The font sizes of a style.
	/// </summary>
	internal class StyleFonts
	{
		public StyleFont SmallFontSize { get; } = new StyleFont(null, UIFont.SmallSystemFontSize);

		public StyleFont NormalFontSize { get; } = new StyleFont(null, UIFont.SystemFontSize);
	}
}
