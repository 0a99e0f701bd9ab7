using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Animations shared by the views: a short spring that overshoots a little before it settles.
	/// </summary>
	static class AnimationHelper
	{
		internal static void AnimateWithBounce (double duration, Action animation, Action completion = null)
		{
			UIView.AnimateNotify (duration, 0, 0.6f, 0.8f, UIViewAnimationOptions.CurveEaseInOut, animation, finished => {
				if (completion != null)
					completion ();
			});
		}
	}
}
