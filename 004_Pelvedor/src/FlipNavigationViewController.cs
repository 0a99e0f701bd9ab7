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
		
		private void UpdateScroller()
		{
			// Left is chosen when the current index is less than or equal to the horizontal
			// content offset. Left navigates forward.
			var	direction=(RootController.GetCurrentItemIndex()<= this.scroller.ContentOffset.X)?Direction.Left:Direction.Right;
			if (direction == Direction.Left) {
				RootController.WillNavigateToNext ();
			} else {
				RootController.WillNavigateBack ();
			}
			//trigger navigation
			if (direction == Direction.Left) {
				this.Next ();
			} else {
				this.Previous();
			}
		}
		private void DraggingStarted()
		{
			RootController.WillNavigate();
		}
		/// <summary>
		/// The next view goes in at index 0, behind everything, so it is rendered into the opaque
		/// snapshot at twice the screen scale.
		/// </summary>
		private void MakeScreenShot()
		{
			//somewhat ui layering
			this.View.InsertSubview(this.RootController.Next.View,0);
			UIGraphics.BeginImageContextWithOptions(this.View.Bounds.Size,true,UIScreen.MainScreen.Scale* 2);
			this.View.Layer.RenderInContext(UIGraphics.GetCurrentContext());

			this.currentImage = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
		}
		private void DidScroll()
		{
			var	direction=(RootController.GetCurrentItemIndex()<= this.scroller.ContentOffset.X)?Direction.Left:Direction.Right;
			
			//is in screen?
			if((direction==Direction.Left) &&
				((this.scroller.ContentOffset.X + this.View.Bounds.Width*2)
				 > (this.View.Bounds.Width*this.RootController.GetNumberOfTabs())))
			{
			  // Distance past the last page's offset. With width 320 and 5 tabs, the last page
			  // starts at 1280, so an offset of 1350 gives 70.
			  this.overAmount=(-1)*(this.View.Bounds.Width*(this.RootController.GetNumberOfTabs()-1)-this.scroller.ContentOffset.X);	
			}
			
			if ((direction == Direction.Right) && (this.scroller.ContentOffset.X < 0))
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
			//fade incoming 
			UIView.Animate(0.2,0.1,UIViewAnimationOptions.CurveEaseOut,() => {
				this.scroller.Alpha=0;
			},null);
			//new view!
			var vc=this.RootController.Next;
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
					this.RootController.AppearViewController(vc);
				}
			);
		}
		internal override void Previous()
		{
			//bring in the contixt to the ui
			var ctrlFour=this.RootController.Previous;
			ctrlFour.View.Frame=this.View.Bounds;
			
			// Index 0 places the previous view behind every other subview.
			this.View.InsertSubview(ctrlFour.View,0);
		}


	}
}
