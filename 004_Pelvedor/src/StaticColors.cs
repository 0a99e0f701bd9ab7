using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Colours that do not change with the theme.
	/// </summary>
	static class StaticColors
	{
		/// <summary>
		/// The colour behind every background: white, as the window has it.
		/// </summary>
		internal static UIColor TrueBackgroundColor { get { return UIColor.White; } }

		internal static UIColor TextColor { get { return UIColor.Black; } }

		internal static UIColor ButtonTextColor { get { return UIColor.White; } }

		internal static UIColor GrayTextColor { get { return UIColor.Gray; } }

		internal static UIColor WidgetBorderColor { get { return UIColor.LightGray; } }

		internal static UIColor ErrorColor { get { return UIColor.Red; } }

		/// <summary>
		/// The colours of Facebook and Twitter, for their follow buttons.
		/// </summary>
		internal static UIColor FBFollow { get { return UIColor.FromRGB (59, 89, 152); } }

		internal static UIColor TwitterFollow { get { return UIColor.FromRGB (29, 161, 242); } }
	}
}
