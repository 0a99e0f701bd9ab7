using System;
using System.Linq;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// Page-curl navigation built on UIPageViewController, with RootController tracking the current
	/// index and its cache.
	/// </summary>
	internal class PageTurnAnimationController:AnimationNavigationController 
	{
		UIPageViewController pageController;

		public PageTurnAnimationController(UIView view, IAMSiblingNavigation<UIViewController> browser, Action onSwitch)
			: base(view, browser, onSwitch)
		{
		}
		
		/// <summary>
		/// The controller of the shown sibling is shown without animation.
		/// </summary>
		void SetActiveVC()
		{
			var controller =browser.GetTabForIndex(browser.Index);
			if (controller != null)
				this.pageController.SetViewControllers(new UIViewController[]{controller},
					UIPageViewControllerNavigationDirection.Forward,false,null);
		}

		/// <summary>
		/// The position of the controller among the shown sibling and its neighbours; -1 when it is
		/// none of them.
		/// </summary>
		int GetIndexOfController(UIViewController controller)
		{
			for (int i = browser.Index - 1; i <= browser.Index + 1; i++)
			{
				if (i >= 0 && i < browser.Count && browser.GetTabForIndex(i) == controller)
					return i;
			}
			return -1;
		}
		
		
		internal override void DidStart()
		{
			base.DidStart();

			//Setup Scroller
			this.pageController=new UIPageViewController(UIPageViewControllerTransitionStyle.PageCurl,
				UIPageViewControllerNavigationOrientation.Horizontal);

			// An initial controller has to be set before the page controller's view is shown.
			this.pageController.SetViewControllers(new[]{
				this.currentViewController
			},UIPageViewControllerNavigationDirection.Forward,false,null);
			// DidFinishAnimating only fires for gesture-driven turns. Next and Previous call
			// OnPageSwitch themselves after their programmatic sets.
			this.pageController.DidFinishAnimating+= OnPageSwitch;
			
			this.pageController.View.Frame = this.View.Bounds;
			this.View.AddSubview(pageController.View);

			Action doUpdate=() => this.SetActiveVC();

			if(UIDevice.CurrentDevice.CheckSystemVersion(5,0))doUpdate();
			OnPageSwitch(null,null);
		}
		
		/// <summary>
		/// Looks up the index of the displayed controller and makes that sibling the shown one,
		/// which also loads its next and previous. It does nothing below iOS 5.
		/// </summary>
		private void OnPageSwitch(object sneder,EventArgs e)
		{
			if(UIDevice.CurrentDevice.CheckSystemVersion(5,0)){
				var viewController=this.pageController.ViewControllers[0];
				var vcIndex=this.GetIndexOfController(viewController);
				
				if (vcIndex >= 0 && vcIndex != browser.Index)
					this.MoveTo(vcIndex);
			}
		}
		
		internal override void Next()
		{
			// At the last sibling there is nothing to turn to.
			var next=browser.GetTabForIndex(browser.Index + 1);
			if (next == null)
				return;
			this.pageController.SetViewControllers(new[]{next},
			                                  UIPageViewControllerNavigationDirection.Forward,true,new UICompletionHandler(
			                                  (completed)=>{}));
			OnPageSwitch(null,null);

		}
		internal override void Previous()
		{
			var previous=browser.GetTabForIndex(browser.Index - 1);
			if (previous == null)
				return;
			this.pageController.SetViewControllers(new UIViewController[]{previous},
			                                       UIPageViewControllerNavigationDirection.Reverse,true,new UICompletionHandler(
			                                           (completed)=>{}));
			OnPageSwitch(null,null);
	   }
	}
}
