using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's standard fonts and button styles.
	/// </summary>
	internal static class DWStyle
	{
		/// <summary>
		/// The font of plain text.
		/// </summary>
		internal static UIFont WTFont
		{
			get { return UIFont.SystemFontOfSize(14); }
		}

		/// <summary>
		/// The colours of text and of an empty screen's background.
		/// </summary>
		internal static UIColor Black
		{
			get { return UIColor.Black; }
		}

		internal static UIColor Gray20
		{
			get { return UIColor.FromWhiteAlpha(0.8f, 1); }
		}

		/// <summary>
		/// The style of a screen's main action button.
		/// </summary>
		internal const DWButtonType LargeActionButtonStyle = DWButtonType.Default;

		/// <summary>
		/// The light font of plain text.
		/// </summary>
		internal static UIFont LightWTFont
		{
			get { return UIFont.SystemFontOfSize(14); }
		}

		/// <summary>
		/// The light font of small text (dates).
		/// </summary>
		internal static UIFont WLightFont
		{
			get { return UIFont.SystemFontOfSize(12); }
		}
	}
}
