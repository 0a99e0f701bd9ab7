using System;
using UIKit;
using Foundation;
using CoreGraphics;
using RectangleF=CoreGraphics.CGRect;
using CoreAnimation;

namespace Pelvedor
{
	/// <summary>
	/// Slides the current view off screen while the target controller waits underneath in back,
	/// with a black fade layer between them.
	/// </summary>
	internal class SlideNavigationViewController:AnimationNavigationController 
	{
		//Variables
		UIPanGestureRecognizer recognizer;
		UIView recognizeView;
		UIViewController navigateTo;
		UIView currentView,sliding,back,fade;
		bool horizontal,mirrorFade,slideForward;
		nfloat animationProgress;
		UIView wait;
		bool isNavigating,isAnimating,isElastieking;
		UIViewController currentController;
		int navigateToIndex;

		public SlideNavigationViewController(UIView view, IAMSiblingNavigation<UIViewController> browser, Action onSwitch)
			: base(view, browser, onSwitch)
		{
		}
	
		internal override void DidStart()
		{
			//wait view
			this.wait = new UIView(this.View.Bounds) { BackgroundColor = UIColor.White };
			this.View.AddSubview(wait);
			this.mirrorFade = true;
			this.horizontal = true;
			
			AddInitialViewController(this.currentViewController);
			
			//We will listen to the pan when in horizontal state
			if (horizontal)
			{
				InitGesture();
			}
		}
		private void InitGesture()
		{
			//gesture to trigger; a pan to the left goes forward
			this.recognizer = new UIPanGestureRecognizer(() => this.PanAction(this.recognizer.TranslationInView(this.View).X <= 0));
			this.recognizeView = this.View;
			this.recognizeView.AddGestureRecognizer(recognizer);
		}
		//Core Action

		internal override void Next()
		{
			this.PanAction(true);
		}
		internal override void Previous()
		{
			this.PanAction(false);
		}

		void AddInitialViewController(UIViewController ctrl)
		{
			//stance
			this.isNavigating=true;
			this.isAnimating=false;
			//init
			this.currentController=ctrl;
			this.currentView=ctrl.View;
			//Misc
			this.fade = new UIView(this.View.Bounds);
			// The fade layer takes no touches, so pans reach the recognizer on the root view.
			this.fade.UserInteractionEnabled = false;
			this.fade.Opaque = false;
			this.fade.Alpha = 0;
			this.fade.BackgroundColor = UIColor.Black;

			//buffer element for slide 
			this.back = new UIView(ctrl.View.Bounds);
			this.back.UserInteractionEnabled = false;

			//this will contains the view to slide
			this.sliding = new UIView(ctrl.View.Bounds);
			ctrl.View.Frame = this.sliding.Bounds;
			this.sliding.AddSubview(ctrl.View);
		
			//add view in order
			// Stacking order is back, then fade, then sliding (holding the current view) on top.
			// Changing this order changes which layer covers which.
			this.View.AddSubview(this.back);
			this.View.AddSubview(this.fade);
			this.View.AddSubview(this.sliding);
			//can now view
			this.wait.RemoveFromSuperview();
		}

		/// <summary>
		/// When finished is true, navigateTo becomes the current view and its sibling the shown one.
		/// Otherwise the old view stays current. The view stack is rebuilt either way.
		/// </summary>
		void EndNavigate(bool finsished)
		{
			var leaving = this.currentController;
			//on disapear
			if (finsished){leaving.ViewWillDisappear(false);}
			
			//Use new view as current view
			this.currentController = (finsished)?this.navigateTo:this.currentController;
			this.currentView = this.currentController.View;

			//reset stance!
			leaving.View.RemoveFromSuperview();
			this.navigateTo.View.RemoveFromSuperview();
			this.back.RemoveFromSuperview();
			this.fade.RemoveFromSuperview();
			this.sliding.RemoveFromSuperview();
			
			//update view
			this.AddInitialViewController(this.currentController);
			
			//show new view if navigation effective
			if (finsished){
				leaving.ViewDidDisappear(false);
				this.MoveTo(this.navigateToIndex);
				this.currentController.ViewDidAppear(false);
			}
		}

		/// <summary>
		/// Slides to the next sibling (forward) or the previous one; nothing happens at either end
		/// or while a slide is running.
		/// </summary>
		void PanAction(bool forward)
		{
			if (this.isAnimating)
				return;
			//next current 
			this.navigateToIndex = this.browser.Index + (forward ? 1 : -1);
			this.navigateTo = this.browser.GetTabForIndex(this.navigateToIndex);
			if (this.navigateTo == null)
				return;
			this.isAnimating = true;

			//animation progress nfloat 0 - 1
			this.animationProgress = 1;
			
			// Going back, back is parked one full width to the left, off screen.
			this.slideForward = forward;
			this.back.RemoveFromSuperview();
			this.back = new UIView(this.View.Bounds);
			//place on view
			if (!this.slideForward)
			{
				this.back.Frame = new RectangleF(-this.View.Bounds.Width, this.back.Frame.Y, this.View.Bounds.Width, this.View.Bounds.Height);
			}
			//change
			this.back.UserInteractionEnabled=mirrorFade;
			this.back.Opaque=mirrorFade;
			this.back.BackgroundColor=(mirrorFade)?UIColor.Black:UIColor.White;

			this.navigateTo.View.Frame = this.back.Bounds;
			this.back.InsertSubview(this.navigateTo.View, 0);
			
			//misc: back goes under the fade and the sliding view
			this.View.InsertSubview(this.back,0);

			nfloat aProgress=1;
			//animate
			UpdateViewsWithAnimationProgress(aProgress);
			//pan animate 1
			this.Animate(1,0f);
		}

		/// <summary>
		/// Progress maps linearly to offset. At width 320, a progress of 0.5 shifts sliding by 160
		/// points. The fade alpha follows progress only when mirrorFade is set.
		/// </summary>
		void UpdateViewsWithAnimationProgress(nfloat progress)
		{
			//render
			this.sliding.Transform=(horizontal)?
				CGAffineTransform.MakeTranslation((this.View.Bounds.Width * progress), 0):
					CGAffineTransform.MakeTranslation(0,(this.View.Bounds.Height * progress));
			if(this.mirrorFade)
			{
				this.fade.Alpha= progress;
			}else{
				this.fade.Alpha= 1;  
			}
		}

		/// <summary>
		/// The views are set straight to the target progress once the animation is added. The layer
		/// animation times the AnimationStopped callback.
		/// </summary>
		void Animate(nfloat current,nfloat too,double duration=0.3)
		{
			//run basic
			var animation= CABasicAnimation.FromKeyPath("PelvedorAnimationProgress");
			animation.Duration = duration;
			animation.From = NSNumber.FromNFloat(current); 
			animation.To = NSNumber.FromNFloat(too); 
			animation.AnimationStopped+=(object sender, CAAnimationStateEventArgs e) => {
				//state
				this.isNavigating=false;
				// A target of 0 ends the navigation and passes whether the animation ran to
				// completion. Any other target rebuilds the current view stack.
				if(too==0){
					this.EndNavigate(e.Finished);
				}else{
				   this.AddInitialViewController(this.currentController);	
				}
				
				this.isAnimating=false;
			};
			this.View.Layer.AddAnimation(animation,"PelvedorAnimationProgress");
			animationProgress = too;
			//Do Animate
			UpdateViewsWithAnimationProgress(this.animationProgress);
		}
	}


}
