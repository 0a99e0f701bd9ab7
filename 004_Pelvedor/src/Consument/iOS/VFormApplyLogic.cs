using UIKit;

namespace Consument.iOS
{
	/// <summary>
	/// The look of the buttons of the forms and overlays.
	/// </summary>
	internal static class VFormApplyLogic
	{
		/// <summary>
		/// The button takes the background and title colours; rounded gives it round corners.
		/// </summary>
		internal static void ApplyButtonStyle (UIButton button, UIColor background, UIColor text, bool rounded)
		{
			button.BackgroundColor = background;
			button.SetTitleColor (text, UIControlState.Normal);
			button.Layer.CornerRadius = rounded ? 4 : 0;
		}
	}
}
