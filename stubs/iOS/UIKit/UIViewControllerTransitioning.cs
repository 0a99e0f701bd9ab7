// Stand-in of the iOS SDK: the protocols of a custom view-controller transition. The host runs no
// transitions itself; an animator is called by the code that uses it with a context it makes.
using System;
using Foundation;

namespace UIKit
{
	public interface IUIViewControllerAnimatedTransitioning
	{
		double TransitionDuration (IUIViewControllerContextTransitioning transitionContext);
		void AnimateTransition (IUIViewControllerContextTransitioning transitionContext);
	}

	public interface IUIViewControllerContextTransitioning
	{
		UIView ContainerView { get; }
		UIViewController GetViewControllerForKey (NSString uiTransitionKey);
		void CompleteTransition (bool didComplete);
	}

	public static class UITransitionContext
	{
		public static readonly NSString FromViewControllerKey = new NSString ("UITransitionContextFromViewControllerKey");
		public static readonly NSString ToViewControllerKey = new NSString ("UITransitionContextToViewControllerKey");
	}
}
