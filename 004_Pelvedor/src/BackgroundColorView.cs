/*
 * Fills the screen with one solid color as a background object: the constructor sizes a UIView to
 * the main screen with the given color, or StaticColors.TrueBackgroundColor by default. Load moves
 * the view to the given rect and calls ready at once, and Disappear calls onGone without waiting
 * on any animation.
 */
using System;
using UIKit;
using Foundation;
using CoreAnimation;
using CoreGraphics;

namespace Pelvedor
{
	//===========Animations View===================//

	class BackgroundColorView : IBackgroundObject
	{
		protected UIView view;

		public UIView View { get { return view; } }

		public UIColor StatusBarBackgroundImageColor  { get; private set; }

		public BackgroundColorView () :this(StaticColors.TrueBackgroundColor){ }

		public BackgroundColorView (UIColor color)
		{
			StatusBarBackgroundImageColor = color;
			view = new UIView ();
			view.BackgroundColor = color;
			view.Frame = UIScreen.MainScreen.Bounds;
		}

		public virtual void Load (CGRect rect, Action ready)
		{
			view.Frame = rect;
			view.ClipsToBounds = false;
			if (ready != null)
				ready ();
		}


		public virtual void DoeAnimatie ()
		{			
			AnimationHelper.AnimateWithBounce (0.5, () => {
			});
		}

		public virtual void Appear (bool animated)
		{
		}

		public virtual void Disappear (bool animated, Action onGone)
		{
			AnimationHelper.AnimateWithBounce (1, () => {
			});
			if (onGone != null)
				onGone ();
		}
	}
}
