/*
 * Supplies custom push and pop transitions for a navigation controller. Each AnimateTransition
 * puts the arriving view under the departing one in the transition's container, moves a view over
 * 0.3 seconds (the value both TransitionDuration methods return) and reports completion when the
 * animation ends. A push slides the departing view off to the left and opens the root drawer for a
 * ModuleViewController. A pop moves the arriving view onto the departing view's frame and closes
 * the drawer when a ModuleViewController is left.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;
using System.Threading.Tasks;

namespace Pelvedor
{
	partial class CustomPushAnimation : NSObject, IUIViewControllerAnimatedTransitioning
	{
		/// <summary>
		/// The navigation controller whose pushes this animation runs.
		/// </summary>
		internal UINavigationController NavigationController { get; set; }

		/// <summary>
		/// Pops the top screen of the navigation controller, animated.
		/// </summary>
		public void PerformPopAnimation ()
		{
			// With no navigation controller set, the call does nothing.
			if (NavigationController != null)
				NavigationController.PopViewController (true);
		}

		#region IUIViewControllerAnimatedTransitioning impl
		[Export ("animateTransition:")]
		public void AnimateTransition (IUIViewControllerContextTransitioning transitionContext)
		{
			var container = transitionContext.ContainerView;
			var to = transitionContext.GetViewControllerForKey(UITransitionContext.ToViewControllerKey);
			var from = transitionContext.GetViewControllerForKey(UITransitionContext.FromViewControllerKey);

			// Inserting below the departing view means the arriving view is uncovered as the
			// departing one slides away.
			container.InsertSubviewBelow(to.View, from.View);

			if (to is ModuleViewController) {
                // The drawer is opened 50 ms later, in the delay's continuation, not inside the
                // transition itself.
                Task.Delay(50).ContinueWith (_ => IoC.ServiceLocator.Get<IRootController>().OpenDrawer (0, false, null, true));
            }

            nfloat screenWidth = 0;
            screenWidth = ScreenGeometry.Global.ScreenSize.Width;
			// The target is one screen width to the left, at the same Y and height; e.g. on a 375
			// pt wide screen the view ends at X = -375.
			var hiddenFrame = new CGRect(-screenWidth , from.View.Frame.Y, screenWidth, from.View.Frame.Height);

            UIView.Animate (TransitionDuration (transitionContext), 0, UIViewAnimationOptions.CurveEaseInOut, () => {
                from.View.Frame = hiddenFrame;
            }, () =>
            {
                // UIKit treats the transition as running until CompleteTransition is called, so it
                // must follow the animation.
                transitionContext.CompleteTransition(true);
            });
		}
		#endregion

		[Export ("transitionDuration:")]
		public double TransitionDuration (IUIViewControllerContextTransitioning transitionContext)
		{
			return 0.3;
		}
	}

	partial class CustomPopAnimation : NSObject, IUIViewControllerAnimatedTransitioning
	{
		#region IUIViewControllerAnimatedTransitioning impl

		[Export ("animateTransition:")]
		public void AnimateTransition (IUIViewControllerContextTransitioning transitionContext)
		{
			var container = transitionContext.ContainerView;
			var from = transitionContext.GetViewControllerForKey(UITransitionContext.FromViewControllerKey);
			var to = transitionContext.GetViewControllerForKey(UITransitionContext.ToViewControllerKey);

			container.InsertSubviewBelow(to.View, from.View);

			var rightFrame = from.View.Frame;
			// Negating X mirrors the departing view's position: at X 0 the arriving view starts at
			// 0, at X 20 it starts at -20, with the container's full size.
			rightFrame.X = -rightFrame.X;
			to.View.Frame = new CGRect(rightFrame.X, rightFrame.Y, container.Frame.Width, container.Frame.Height);

			if (from is ModuleViewController) {
                IoC.ServiceLocator.Get<IRootController>().CloseDrawer(0, false, null);
            }

			UIView.Animate(
				TransitionDuration (transitionContext),
				0,
				UIViewAnimationOptions.CurveEaseIn,
				() => {
					// The arriving view ends exactly on the departing view's frame.
					to.View.Frame = from.View.Frame;
				},
				() => transitionContext.CompleteTransition(true)
			);
		}
		#endregion

		[Export ("transitionDuration:")]
		public double TransitionDuration (IUIViewControllerContextTransitioning transitionContext)
		{
			return 0.3;
		}
	}
}
