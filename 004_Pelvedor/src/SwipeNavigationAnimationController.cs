using System;using PointF=CoreGraphics.CGPoint;
using SizeF=CoreGraphics.CGSize;
using RectangleF=CoreGraphics.CGRect;using UIKit;
using CoreGraphics;
using Foundation;


namespace Pelvedor
{
   internal partial class SwipeNavigationAnimationController:AnimationNavigationController
	{
		private const float SeperatorWidth=33.0f;
		private DWHorizontalScrollViewWithPages scroller;
		private UIView[] seperator;
		private int lastPage;
		/// <summary>
		/// Swaps the controller in a page. The new view takes the old frame first, and the old
		/// controller is detached and the page remapped only once the 0.2 s animation completes, so
		/// the page always holds a view.
		/// </summary>
		private void SetVC(UIViewController vc, int index)
		{
			var oldvc=this.scroller.ControllerInPage(index);
			var d=0.2;
			UIView.Animate(d,() => {
				vc.View.Frame=oldvc.View.Frame;
				this.scroller.AddSubview(vc.View,index);
			},() => {
				vc.DidMoveToParentViewController(this);
				oldvc.View.RemoveFromSuperview();
				oldvc.RemoveFromParentViewController();
				this.scroller.SetControllerInPage(vc,index);
				this.SetLastPage();
			});
		}


		public void Layout()
		{
			nfloat x=0;
			for (int i = 0; i < this.seperator.Length; i++)
			{
				PriceTagView  pt=(PriceTagView)this.seperator[i];
				// Separator i sits just past page i+1. For a 320-point scroller, separator 0 lands
				// at x = 66 + 320 = 386 and separator 1 at 706.
				x=SeperatorWidth*2+scroller.Frame.Width*(i+1);
				pt.Frame=new RectangleF(
					x,
						scroller.Frame.Height/2f,
						pt.Frame.Width,
						pt.Frame.Height
				                                    );
			}
		}

		internal override void DidStart()
		{
			base.DidStart();
			SharedApplication.Instance.UpdateAnimationController();
			this.scroller=new DWHorizontalScrollViewWithPages(this.View.Frame) 
			{
				IndexDelay = 0.1
			};
			var really=(IAMSwipeControllerWidget)this.RootController.GetTabForIndex(0);
			var ctrl=really.ViewController;
			
			this.scroller.AddSubview(ctrl.View);
			nint count=this.RootController.GetNumberOfTabs();
			// With zero tabs the count is forced to 1, so at least one separator is still created.
			count=(count==0)?1:count;
			
			this.View.AddSubview(this.scroller);

			this.seperator=new UIView[count];
			for (int i = 0; i < count; i++)
			{
				UIView view=NSBundle.MainBundle.LoadNib("PriceTag",this,null).GetItem<UIView>(0);
				this.View.AddSubview(view);
				this.seperator[i]=view;
			}

			OnPageSwitch((int)RootController.GetCurrentItemIndex());
		}

		private void OnPageSwitch(int newPage)
		{
			Action resolveVC=() => {
				var ctrl=this.RootController.GetTabForIndex(newPage);
				(ctrl as IAMSwipeControllerWidget).ViewController.Map(that => this.SetVC(that,scroller.Page));
			};
			// Direction comes from comparing with lastPage. An equal index slides left.
			if (newPage>this.lastPage)
			{
				scroller.SetPageRight(resolveVC);
			}
			else
			{
				scroller.SetPageLeft(resolveVC);
			}


		}

		/// <summary>
		/// Next and Previous both pass the current index, so the direction is decided by
		/// OnPageSwitch against lastPage.
		/// </summary>
		internal override void Next()
		{
			OnPageSwitch((int)(RootController.GetCurrentItemIndex()));
		}
		internal override void Previous()
		{
			OnPageSwitch((int)(RootController.GetCurrentItemIndex()));
		}

	
	}

}
