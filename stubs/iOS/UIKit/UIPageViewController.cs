// Stand-in of the iOS SDK: a page view controller keeps the controllers it shows and shows the first one's view.
using System;
using Foundation;

namespace UIKit
{
	public enum UIPageViewControllerTransitionStyle
	{
		PageCurl,
		Scroll
	}

	public enum UIPageViewControllerNavigationOrientation
	{
		Horizontal,
		Vertical
	}

	public enum UIPageViewControllerNavigationDirection
	{
		Forward,
		Reverse
	}

	public class UIPageViewFinishedAnimationEventArgs : EventArgs
	{
		public UIPageViewFinishedAnimationEventArgs (bool finished, UIViewController [] previousViewControllers, bool completed)
		{
			Finished = finished;
			PreviousViewControllers = previousViewControllers;
			Completed = completed;
		}

		public bool Finished { get; set; }
		public UIViewController [] PreviousViewControllers { get; set; }
		public bool Completed { get; set; }
	}

	public class UIPageViewController : UIViewController
	{
		UIViewController [] viewControllers = new UIViewController [0];

		public UIPageViewController (UIPageViewControllerTransitionStyle style, UIPageViewControllerNavigationOrientation navigationOrientation)
		{
			TransitionStyle = style;
			NavigationOrientation = navigationOrientation;
		}

		public virtual UIPageViewControllerTransitionStyle TransitionStyle { get; }
		public virtual UIPageViewControllerNavigationOrientation NavigationOrientation { get; }
		public virtual UIViewController [] ViewControllers => viewControllers;

		/// <summary>Raised only for turns made by the user's gesture, as on iOS; SetViewControllers does not raise it.</summary>
		public event EventHandler<UIPageViewFinishedAnimationEventArgs> DidFinishAnimating;

		/// <summary>Shows the first controller's view in place of the one shown; the completion runs on the main loop.</summary>
		public virtual void SetViewControllers (UIViewController [] viewControllers, UIPageViewControllerNavigationDirection direction, bool animated, UICompletionHandler completionHandler)
		{
			foreach (var old in this.viewControllers) {
				if (Array.IndexOf (viewControllers ?? new UIViewController [0], old) < 0) {
					old.View.RemoveFromSuperview ();
					old.RemoveFromParentViewController ();
				}
			}
			this.viewControllers = viewControllers ?? new UIViewController [0];
			foreach (var c in this.viewControllers) {
				if (c.ParentViewController != this)
					AddChildViewController (c);
				c.View.Frame = View.Bounds;
				if (c.View.Superview != View)
					View.AddSubview (c.View);
			}
			if (completionHandler != null)
				NSRunLoop.Main.Enqueue (() => completionHandler (true));
		}
	}
}
