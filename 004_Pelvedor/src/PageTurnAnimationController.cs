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
		
		/// <summary>
		/// PageViewCache calls back with a page index, and that controller is shown without
		/// animation.
		/// </summary>
		void SetActiveVC()
		{
			var browser=(IAMSiblingNavigation<UIKit.UIViewController>)RootController;
			this.RootController.PageViewCache(RootController.GetCurrentItemIndex(),
				this.RootController.GetNumberOfTabs(),(page) => {
					var controller =browser.GetTabForIndex(page);
					this.pageController.SetViewControllers(new UIViewController[]{controller.ViewController},
						UIPageViewControllerNavigationDirection.Forward,false,null);
				});


		}
		
		
		internal override void DidStart()
		{
			base.DidStart();

			//Setup Scroller
			this.pageController=new UIPageViewController(UIPageViewControllerTransitionStyle.PageCurl,
				UIPageViewControllerNavigationOrientation.Horizontal);

			// An initial controller has to be set before the page controller's view is shown.
			this.pageController.SetViewControllers(new[]{
				this.RootController.CurrentViewController as UIViewController
			},UIPageViewControllerNavigationDirection.Forward,false,null);
			// DidFinishAnimating only fires for gesture-driven turns. Next and Previous call
			// OnPageSwitch themselves after their programmatic sets.
			this.pageController.DidFinishAnimating+= OnPageSwitch;
			
			this.View.AddSubview(pageController.View);

			Action doUpdate=() => this.SetActiveVC();

			if(UIDevice.CurrentDevice.CheckSystemVersion(5,0))doUpdate();
			OnPageSwitch(null,null);
		}
		
		/// <summary>
		/// Looks up the index of the displayed controller, resolves it in RootController, then
		/// refreshes the cache around the current index. It does nothing below iOS 5.
		/// </summary>
		private void OnPageSwitch(object sneder,EventArgs e)
		{
			if(UIDevice.CurrentDevice.CheckSystemVersion(5,0)){
				var viewController=this.pageController.ViewControllers[0];
				var vcIndex=this.RootController.GetIndexOfController(viewController);
				
				var wdgfactory=
					(IAMSwipeControllerWidget)this.RootController.GetTabForIndex((int)vcIndex);
				
				this.RootController.ResolveViewController(wdgfactory.ViewController);
				//Update cache of the next and previous 
				this.RootController.ViewCache((int)this.RootController.GetCurrentItemIndex());
			}
		}
		
		internal override void Next()
		{
			// WillNavigateToNext is called before Next is read, so Next is resolved in the
			// advancing state.
			RootController.WillNavigateToNext();
			this.pageController.SetViewControllers(new[]{this.RootController.Next.ViewController},
			                                  UIPageViewControllerNavigationDirection.Forward,true,new UICompletionHandler(
			                                  (completed)=>{}));
			OnPageSwitch(null,null);

		}
		internal override void Previous()
		{
			RootController.WillNavigateBack();
			this.pageController.SetViewControllers(new UIViewController[]{this.RootController.Previous.ViewController},
			                                       UIPageViewControllerNavigationDirection.Reverse,true,new UICompletionHandler(
			                                           (completed)=>{}));
			OnPageSwitch(null,null);
	   }
	}
}
