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

		public SwipeNavigationAnimationController(UIView view, IAMSiblingNavigation<UIViewController> browser, Action onSwitch)
			: base(view, browser, onSwitch)
		{
		}

		/// <summary>
		/// Swaps the controller in a page. The new view takes the page's frame first, and the old
		/// controller is detached and the page remapped only once the 0.2 s animation completes, so
		/// the page always holds a view.
		/// </summary>
		private void SetVC(UIViewController vc, int index)
		{
			var oldvc=this.scroller.ControllerInPage(index);
			var d=0.2;
			UIView.Animate(d,() => {
				vc.View.Frame=this.scroller.FrameOfPage(index);
				this.scroller.AddSubview(vc.View);
			},() => {
				if (oldvc != null && oldvc != vc)
				{
					oldvc.View.RemoveFromSuperview();
					oldvc.RemoveFromParentViewController();
				}
				this.scroller.SetControllerInPage(vc,index);
				this.SetLastPage();
			});
		}

		/// <summary>
		/// The page on show is the one the next switch is compared with.
		/// </summary>
		private void SetLastPage()
		{
			this.lastPage = this.scroller.Page;
		}


		public void Layout()
		{
			nfloat x=0;
			for (int i = 0; i < this.seperator.Length; i++)
			{
				UIView  pt=this.seperator[i];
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
			this.scroller=new DWHorizontalScrollViewWithPages(this.View.Bounds) 
			{
				IndexDelay = 0.1
			};
			nint count=this.browser.Count;
			// With zero tabs the count is forced to 1, so at least one separator is still created.
			count=(count==0)?1:count;
			this.scroller.Pages=(int)count;
			this.scroller.UpdateContentSize();

			var ctrl=this.browser.GetTabForIndex(0);
			if (ctrl != null)
			{
				ctrl.View.Frame=this.scroller.FrameOfPage(0);
				this.scroller.AddSubview(ctrl.View);
				this.scroller.SetControllerInPage(ctrl,0);
			}
			
			this.View.AddSubview(this.scroller);

			this.seperator=new UIView[count];
			for (int i = 0; i < count; i++)
			{
				UIView view=new UIView(new RectangleF(0,0,SeperatorWidth,SeperatorWidth));
				this.View.AddSubview(view);
				this.seperator[i]=view;
			}
			Layout();

			// A swipe by hand makes the page's sibling the shown one.
			this.scroller.OnPageSelected = (page) => {
				if (page != this.browser.Index && this.MoveTo(page) != null)
					OnPageSwitch(page);
			};

			OnPageSwitch(this.browser.Index);
		}

		private void OnPageSwitch(int newPage)
		{
			var ctrl=this.browser.GetTabForIndex(newPage);
			if (ctrl == null)
				return;
			Action resolveVC=() => this.SetVC(ctrl,newPage);
			// Direction comes from comparing with lastPage. A neighbour page slides, any other
			// page (or the same one) is shown at once.
			if (newPage==this.lastPage+1)
			{
				scroller.SetPageRight(resolveVC);
			}
			else if (newPage==this.lastPage-1)
			{
				scroller.SetPageLeft(resolveVC);
			}
			else
			{
				scroller.Page=newPage;
				resolveVC();
			}


		}

		/// <summary>
		/// Next and Previous make the neighbour the shown sibling; the direction is decided by
		/// OnPageSwitch against lastPage.
		/// </summary>
		internal override void Next()
		{
			if (this.MoveTo(this.browser.Index + 1) != null)
				OnPageSwitch(this.browser.Index);
		}
		internal override void Previous()
		{
			if (this.MoveTo(this.browser.Index - 1) != null)
				OnPageSwitch(this.browser.Index);
		}

	
	}

}
