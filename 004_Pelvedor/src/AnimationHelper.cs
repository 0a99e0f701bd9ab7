using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Animations shared by the views: a short spring that overshoots a little before it settles.
	/// </summary>
	static class AnimationHelper
	{
		/// <summary>
		/// Runs the animation of the view's content over the duration, then the completion.
		/// </summary>
		internal static void CreateAnimation (this UIView view, double duration, Action animation, Action completion)
		{
			UIView.Animate (duration, animation, completion ?? (() => { }));
		}

		internal static void AnimateWithBounce (double duration, Action animation, Action completion = null)
		{
			UIView.AnimateNotify (duration, 0, 0.6f, 0.8f, UIViewAnimationOptions.CurveEaseInOut, animation, finished => {
				if (completion != null)
					completion ();
			});
		}
	}
}
