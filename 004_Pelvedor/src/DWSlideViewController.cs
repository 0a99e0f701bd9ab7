/*
 * Holds a content controller that slides sideways over a controller behind it, moved by a pan
 * gesture or by ShowMenu and HideMenu. The behind view is inserted at the bottom of the view's
 * subviews; the content view sits on top and carries the pan recognizer. PanAction and
 * SlideToPosition move the behind view together with the content, and the menu width follows the
 * status bar height. The panning and menu methods need the two-argument constructor and a loaded
 * view, because only then are the behind controller, slidingView and the recognizer set.
 */
using System;
using System.Linq;
using System.Web;
using CoreGraphics;
using UIKit;
using Foundation;


namespace Pelvedor
{
	partial class DWSlideViewController : UIViewController,INoNavigationBar
	{
		UIViewController content;
		UIPanGestureRecognizer panRecognizer;
		UIView recognizeView;
		UIView slidingView;
		/// <summary>
		/// The content's x when a pan began; every move during the pan is measured from it.
		/// </summary>
		nfloat beganX;
		/// <summary>
		/// Width of the sliding view when the menu is closed; set in ViewDidLoad and 0 until then.
		/// </summary>
		float menuWidth;
		bool slideToLeft;
		bool open;
		bool openingsAnimation;

		/// <summary>
		/// Always reports portrait, whatever the device orientation.
		/// </summary>
		public override UIInterfaceOrientation InterfaceOrientation {
			get {
				return UIInterfaceOrientation.Portrait;
			}
		}

		UINavigationController INoNavigationBar.NavigationController { get { return NavigationController; } }

		public UIViewController Content  { get { return content; } }

		UIViewController viewController;
		public UIViewController ViewController {
			set {

				SetViewController (value);
			}
		}

		/// <summary>
		/// After rotation the view has its new size: the margin is 110 points when the status bar
		/// is 40 points tall, else 90, and the sliding view takes the rest of the width. For a
		/// 568-point-wide view with a 20-point bar it sits at x 90 with width 478.
		/// </summary>
		public override void DidRotate( UIInterfaceOrientation fromInterfaceOrientation)
		{
			if (slidingView != null) {
				var menuWidth = UIApplication.SharedApplication.StatusBarFrame.Height == 40 ? this.View.Frame.Width - 110 : this.View.Frame.Width - 90;
				slidingView.Frame = new CGRect (UIApplication.SharedApplication.StatusBarFrame.Height == 40 ? 110 : 90f, 0, menuWidth, View.Frame.Height);
			}
		}

		public override void WillRotate( UIInterfaceOrientation toInterfaceOrientation, double duration )
		{
			if (slidingView == null)
				return;

			// Before rotating, the view still has its old size, so its height stands in for the
			// coming width.
			var menuWidth = UIApplication.SharedApplication.StatusBarFrame.Height == 40 ? this.View.Frame.Height - 110 : this.View.Frame.Height - 90;
			slidingView.Frame = new CGRect (UIApplication.SharedApplication.StatusBarFrame.Height == 40 ? 110 : 90, 0, menuWidth, View.Frame.Height);        
		}


		/// <summary>
		/// Replaces the behind controller: the old one leaves the view and the controller tree
		/// first, and null just clears it. The new view takes the content's frame, or the whole
		/// view's frame when the content frame does not cover it, and goes to index 0 so the
		/// content stays on top; content must already be set.
		/// </summary>
		void SetViewController (UIViewController value)
		{
			if (viewController != null) {
				viewController.View.RemoveFromSuperview ();
				viewController.RemoveFromParentViewController ();
			}

			if (value == null) {
				viewController = value;

				return;
			}

			AddChildViewController (value);
			value.View.Frame = content.View.Frame;
			if (!value.View.Frame.Contains (this.View.Frame)) {
				value.View.Frame = this.View.Frame;
			}
			ExtendedLayoutIncludesOpaqueBars = value.ExtendedLayoutIncludesOpaqueBars;
			EdgesForExtendedLayout = value.EdgesForExtendedLayout;

			this.AutomaticallyAdjustsScrollViewInsets = this.AutomaticallyAdjustsScrollViewInsets;
			value.AutomaticallyAdjustsScrollViewInsets = this.AutomaticallyAdjustsScrollViewInsets;

			this.View.InsertSubview (value.View, 0);
			viewController = value;

		}


		public DWSlideViewController (UIViewController slidingViewController)
		{
			this.content = slidingViewController;
		}

		/// <summary>
		/// The content view is also slidingView, the view ShowMenu and HideMenu resize.
		/// </summary>
		public DWSlideViewController (UIViewController slidingViewController, UIViewController behindViewController)
		{
			this.content = slidingViewController;
			this.ViewController = behindViewController;

			this.slidingView = slidingViewController.View;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			if (this.content != null) {
				this.content.View.Frame = this.View.Frame;
				if (viewController != null)
					viewController.View.Frame = this.View.Frame;

				// A transparent view over the behind view; ShowMenu turns its touches off and
				// HideMenu back on.
				recognizeView = new UIView (this.content.View.Frame);
				slideToLeft = false;
				openingsAnimation = false;
				recognizeView.Layer.Mask = null;

				if (viewController != null) {  
					if (recognizeView != null) {
						viewController.View.AddSubview (recognizeView);
					}
				} else {
					this.View.AddSubview (content.View);
					return;
				}

				panRecognizer = new UIPanGestureRecognizer (PanAction);

				panRecognizer.Delegate = new WillBeginGestureRecognizerDelegate ();
				this.content.View.AddGestureRecognizer (panRecognizer);

				this.View.AddSubview (content.View);
				// A 320-point-wide view with a 20-point status bar gives menuWidth 230.
				menuWidth = UIApplication.SharedApplication.StatusBarFrame.Height == 40 ? (float)(View.Frame.Width - 110) : (float)(View.Frame.Width - 90);
			}
		}

		public bool CanOpen {
			set {
				if(panRecognizer!= null) {
					panRecognizer.Enabled= value;
				}
			}
		}


		public bool IsOpen { get { return open; } set { open=value;} }

		/// <summary>
		/// Sets the sliding view to menuWidth wide at x equal to its current width minus menuWidth:
		/// after HideMenu it is already menuWidth wide, so x becomes 0. The frame change is made
		/// inside an animation block.
		/// </summary>
		internal void ShowMenu ()
		{
			UIView animations = new UIView ();

			UIView.BeginAnimations ("menu show");
			UIView.SetAnimationDelegate (animations);
			this.slidingView.Frame = new CGRect (this.slidingView.Frame.Width - menuWidth, 0f, menuWidth, this.slidingView.Frame.Height);
			this.recognizeView.UserInteractionEnabled = false;
			open = true;

			UIView.CommitAnimations ();
		}

		/// <summary>
		/// Puts the sliding view back at the 110 or 90 point margin with menuWidth width, lets
		/// touches reach the recognize view again and records the menu as closed.
		/// </summary>
		internal void HideMenu ()
		{
			UIView animations = new UIView ();

			UIView.BeginAnimations ("menu hide");
			UIView.SetAnimationDelegate (animations);
			this.slidingView.Frame = new CGRect (UIApplication.SharedApplication.StatusBarFrame.Height == 40 ? 110 : 90, 0, menuWidth, this.View.Frame.Height);
			this.recognizeView.UserInteractionEnabled = true;
			open = false;
			UIView.CommitAnimations ();
		}

		public void ToggleMenu ()
		{
			// Toggling is refused while the app has searchable items.
			if (ApplicationInfo.Current.SearchableItems == null) {
				if (!open) {                   
					ShowMenu ();
				} else {               
					HideMenu ();
				}
			}
		}

		/// <summary>
		/// Moves the content, and the behind view with it, by the pan's translation from beganX. A
		/// position beyond two thirds of the width on either side is not applied and the frame
		/// keeps its last accepted place: with width 320 the limit is about 213, so a 250-point
		/// drag from 0 leaves the frame where the last smaller move put it.
		/// </summary>
		private void PanAction ()
		{
			var width = this.View.Frame.Width;

			if (panRecognizer.State == UIGestureRecognizerState.Began) {
				beganX = content.View.Frame.Location.X;
			}

			if (panRecognizer.State == UIGestureRecognizerState.Changed ||
			    panRecognizer.State == UIGestureRecognizerState.Began) {

				var moveX = panRecognizer.TranslationInView (this.View).X;
				var finalX = beganX + moveX;
				var frame = content.View.Frame;

				if (Math.Abs (finalX) <= width / 3 * 2) {
					frame.Location = new CGPoint (finalX, 0);
				}

				content.View.Frame = frame;
				viewController.View.Frame = content.View.Frame;                

			} else if (panRecognizer.State == UIGestureRecognizerState.Ended) {
				// On release, content left of where it started goes to 0; otherwise it goes to 0
				// when less than a third of the width from the left edge, else to two thirds. With
				// width 320, ending at 100 goes to 0 and ending at 150 goes to about 213.
				UIView.Animate (0.5, () => {	
					if (content.View.Frame.X < beganX) {
						this.SlideToPosition (content.View, 0, 0.3, true);
					} else {
						if (Math.Abs (content.View.Frame.Left) < width * 2 / 3 / 2) {
							this.SlideToPosition (content.View, (nfloat)0, 0.2, false);
						} else {
							this.SlideToPosition (content.View, width / 3 * 2, 0.25, false);
						}
					}
				});
			}
		}

		/// <summary>
		/// Sets the frame at once and gives the behind view the same frame. A target at least 95%
		/// of the width away becomes the full width, so the content leaves the screen; a target at
		/// most 5% of the width away becomes 0. With width 320 and left 0, a target of 320 stays
		/// 320.
		/// </summary>
		public void SlideToPosition (UIView view, nfloat locationX, double speed, bool easaIn = false)
		{
			if ((Math.Abs (view.Frame.Left - locationX)) / view.Frame.Width >= 0.95) {
				locationX = view.Frame.Width;
			} else if ((Math.Abs (view.Frame.Left - locationX)) / view.Frame.Width <= 0.05) {
				locationX = 0;
			}
				
			var f = view.Frame;
			f.Location = new CGPoint (locationX, 0);
			view.Frame = f;
			viewController.View.Frame = f;

		}
	}
}
