using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for the look of the views.
	/// </summary>
	internal static class DWUtil
	{
		/// <summary>
		/// Gives the label the font size, shrunk down to the scale when its text is wider than the
		/// room.
		/// </summary>
		internal static void SetFontSettings(UILabel label, CGSize room, float size, float minimumScale, float alpha)
		{
			label.Font = UIFont.SystemFontOfSize(size);
			label.AdjustsFontSizeToFitWidth = true;
			label.MinimumScaleFactor = minimumScale;
			label.Alpha = alpha;
		}
	}
}
