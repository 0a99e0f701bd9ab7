using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Small view animations.
	/// </summary>
	internal static class AnimationUtil
	{
		/// <summary>
		/// Fades the image view in from clear.
		/// </summary>
		internal static void FadeInImageBehindContent(UIView view)
		{
			view.Alpha = 0;
			UIView.Animate(0.3, () => view.Alpha = 1);
		}
	}
}
