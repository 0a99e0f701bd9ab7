using System;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	internal class FlipNavigationViewController:AnimationNavigationController
	{
		//basic
		private UIScrollView scroller;
		private nfloat overAmount;
		private UIImage currentImage;
		private UIViewController shown;

		public FlipNavigationViewController(UIView view, IAMSiblingNavigation<UIViewController> browser, Action onSwitch)
			: base(view, browser, onSwitch)
		{
		}

		/// <summary>
		/// The page the scroller's offset is on.
		/// </summary>
		private nfloat ScrolledPage
		{
			get { return this.View.Bounds.Width == 0 ? 0 : this.scroller.ContentOffset.X / this.View.Bounds.Width; }
		}

		/// <summary>
		/// The shown sibling fills the view; the scroller on top of it takes the swipes, one page per
		/// sibling.
		/// </summary>
		internal override void DidStart()
		{
			base.DidStart();
			this.shown = this.currentViewController;
			if (this.shown != null)
				this.Show(this.shown);
			this.scroller = new UIScrollView(this.View.Bounds) { PagingEnabled = true, BackgroundColor = UIColor.Clear };
			this.scroller.ContentSize = new CGSize(this.View.Bounds.Width * this.browser.Count, this.View.Bounds.Height);
			this.scroller.ContentOffset = new CGPoint(this.View.Bounds.Width * Math.Max(0, this.browser.Index), 0);
			this.scroller.DraggingStarted += (sender, e) => DraggingStarted();
			this.scroller.Scrolled += (sender, e) => DidScroll();
			this.scroller.DecelerationEnded += (sender, e) => UpdateScroller();
			this.View.AddSubview(this.scroller);
		}
		
		private void UpdateScroller()
		{
			// Forward is chosen when the scroller ended on a page past the current index.
			var	direction=(this.browser.Index < this.ScrolledPage)?1:(this.browser.Index > this.ScrolledPage)?-1:0;
			//trigger navigation
			if (direction == 1) {
				this.Next ();
			} else if (direction == -1) {
				this.Previous();
			}
		}
		private void DraggingStarted()
		{
			this.overAmount = 0;
			this.MakeScreenShot();
		}
		/// <summary>
		/// The next view goes in at index 0, behind everything, so it is rendered into the opaque
		/// snapshot at twice the screen scale.
		/// </summary>
		private void MakeScreenShot()
		{
			//somewhat ui layering
			var next = this.browser.GetTabForIndex(this.browser.Index + 1);
			if (next != null)
				this.View.InsertSubview(next.View,0);
			UIGraphics.BeginImageContextWithOptions(this.View.Bounds.Size,true,UIScreen.MainScreen.Scale* 2);
			this.View.Layer.RenderInContext(UIGraphics.GetCurrentContext());

			this.currentImage = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
		}
		private void DidScroll()
		{
			var	forward=(this.browser.Index<= this.ScrolledPage);
			
			//is in screen?
			if((forward) &&
				((this.scroller.ContentOffset.X + this.View.Bounds.Width*2)
				 > (this.View.Bounds.Width*this.browser.Count)))
			{
			  // Distance past the last page's offset. With width 320 and 5 tabs, the last page
			  // starts at 1280, so an offset of 1350 gives 70.
			  this.overAmount=(-1)*(this.View.Bounds.Width*(this.browser.Count-1)-this.scroller.ContentOffset.X);	
			}
			
			if ((!forward) && (this.scroller.ContentOffset.X < 0))
			{
				// Past the left edge, overAmount takes the negative offset as it is.
				this.overAmount = this.scroller.ContentOffset.X;
			}
		}



		/// <summary>
		/// The scroller fades out after a 0.1 s delay. The incoming view sits at index 1 and
		/// shrinks to 0.9 while shifting 100 points left. Its transform is reset before it is
		/// reported as appeared.
		/// </summary>
		internal override void Next()
		{
			//new view! nothing follows the last sibling
			var vc=this.MoveTo(this.browser.Index + 1);
			if (vc == null)
				return;
			var old=this.shown;
			this.shown=vc;
			this.scroller.ContentOffset=new CGPoint(this.View.Bounds.Width*this.browser.Index,0);
			//fade incoming 
			UIView.Animate(0.2,0.1,UIViewAnimationOptions.CurveEaseOut,() => {
				this.scroller.Alpha=0;
			},null);
			vc.View.Frame = this.View.Bounds;
			this.View.InsertSubview(vc.View,1);
			this.View.BringSubviewToFront(this.scroller);
			
			//animate the flap!
			UIView.Animate(0.2,0,
				UIViewAnimationOptions.CurveEaseInOut,() => {
				
					//just move..
					var trip=CGAffineTransform.MakeIdentity();
					trip.Scale(0.9f,0.9f);
					trip.Translate(-100,0);
					vc.View.Transform=trip;
					
				},() => {
					var weakView=vc;
					weakView.View.Transform=CGAffineTransform.MakeIdentity();
					this.Hide(old);
					this.scroller.Alpha=1;
					vc.ViewDidAppear(true);
				}
			);
		}
		internal override void Previous()
		{
			//bring in the contixt to the ui; nothing comes before the first sibling
			var ctrlFour=this.MoveTo(this.browser.Index - 1);
			if (ctrlFour == null)
				return;
			var old=this.shown;
			this.shown=ctrlFour;
			this.scroller.ContentOffset=new CGPoint(this.View.Bounds.Width*this.browser.Index,0);
			ctrlFour.View.Frame=this.View.Bounds;
			
			// Index 0 places the previous view behind every other subview; the one shown before is
			// taken away to uncover it.
			this.View.InsertSubview(ctrlFour.View,0);
			this.Hide(old);
			ctrlFour.ViewDidAppear(true);
		}


	}
}
