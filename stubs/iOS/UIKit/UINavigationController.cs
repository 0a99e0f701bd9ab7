// Stand-in of the iOS SDK: a navigation controller keeps its stack of controllers; its view holds the
// navigation bar and the top controller's view. Push and Pop call the appearance methods as iOS does
// (the leaving controller's WillDisappear, the coming one's WillAppear, then DidDisappear and DidAppear).
// Its delegate hears WillShowViewController once the stack holds the coming controller and its view is
// loaded (after its ViewWillAppear, as on iOS), and DidShowViewController after it appeared.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UINavigationController : UIViewController
	{
		readonly List<UIViewController> stack = new List<UIViewController> ();
		UINavigationBar navigationBar;
		UIToolbar toolbar;
		bool navigationBarHidden;

		public UINavigationController () { }
		public UINavigationController (UIViewController rootViewController) { PushViewController (rootViewController, false); }
		public UINavigationController (Type navigationBarType, Type toolbarType) { }
		public UINavigationController (string nibName, NSBundle bundle) : base (nibName, bundle) { }
		public UINavigationController (NSCoder coder) : base (coder) { }
		protected UINavigationController (NSObjectFlag t) : base (t) { }
		protected internal UINavigationController (IntPtr handle) : base (handle) { }

		public virtual UIViewController [] ViewControllers {
			get => stack.ToArray ();
			set => SetViewControllers (value, false);
		}

		public virtual UIViewController TopViewController => stack.LastOrDefault ();

		public virtual UIViewController VisibleViewController {
			get {
				UIViewController c = PresentedViewController ?? TopViewController;
				while (c?.PresentedViewController != null)
					c = c.PresentedViewController;
				return c;
			}
		}

		public virtual UINavigationBar NavigationBar => navigationBar ?? (navigationBar = new UINavigationBar (new CGRect (0, 20, UIScreen.MainScreen.Bounds.Width, 44)) { AutoresizingMask = UIViewAutoresizing.FlexibleWidth });
		public virtual UIToolbar Toolbar => toolbar ?? (toolbar = new UIToolbar (new CGRect (0, UIScreen.MainScreen.Bounds.Height - 44, UIScreen.MainScreen.Bounds.Width, 44)));
		public virtual NSObject Delegate { get; set; }

		public virtual bool NavigationBarHidden {
			get => navigationBarHidden;
			set {
				navigationBarHidden = value;
				if (navigationBar != null)
					navigationBar.Hidden = value;
			}
		}

		public virtual void SetNavigationBarHidden (bool hidden, bool animated) => NavigationBarHidden = hidden;
		public virtual bool ToolbarHidden { get; set; } = true;
		public virtual void SetToolbarHidden (bool hidden, bool animated) => ToolbarHidden = hidden;

		public override void LoadView ()
		{
			View = new UIView (UIScreen.MainScreen.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
			NavigationBar.Hidden = navigationBarHidden;
			View.AddSubview (NavigationBar);
			var top = TopViewController;
			if (top != null)
				Show (top);
			SyncBar ();
		}

		internal override IEnumerable<UIViewController> AppearanceChildren {
			get {
				var top = TopViewController;
				return top != null && top.IsViewLoaded && IsViewLoaded && top.View.IsDescendantOfView (View) ? new [] { top } : new UIViewController [0];
			}
		}

		bool OnScreen => IsViewLoaded && View.Window != null;

		void Show (UIViewController vc)
		{
			var v = vc.View;
			v.Frame = View.Bounds;
			v.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
			if (NavigationBar.Superview == View)
				View.InsertSubviewBelow (v, NavigationBar);
			else
				View.AddSubview (v);
		}

		void SyncBar () => NavigationBar.SetItems (stack.Select (c => c.NavigationItem).ToArray (), false);

		/// <summary>Replaces the stack; the old top leaves the view and the new top comes in.</summary>
		void Transition (UIViewController from, UIViewController to, bool animated, Action changeStack)
		{
			var visible = OnScreen;
			if (visible && from != to) {
				from?.BeginAppearance (false, animated);
				to?.BeginAppearance (true, animated);
			}
			changeStack ();
			var navigationDelegate = Delegate as UINavigationControllerDelegate;
			if (IsViewLoaded && from != to) {
				if (to != null)
					Show (to);
				if (from != null && from.IsViewLoaded && from != to)
					from.View.RemoveFromSuperview ();
			}
			if (visible && from != to && to != null)
				navigationDelegate?.WillShowViewController (this, to, animated);
			if (IsViewLoaded)
				SyncBar ();
			if (visible && from != to) {
				to?.LayoutView ();
				from?.EndAppearance (false, animated);
				to?.EndAppearance (true, animated);
				if (to != null)
					navigationDelegate?.DidShowViewController (this, to, animated);
			}
		}

		public virtual void PushViewController (UIViewController viewController, bool animated)
		{
			if (viewController == null)
				throw new ArgumentNullException (nameof (viewController));
			if (stack.Contains (viewController))
				throw new InvalidOperationException ("Pushing the same view controller instance more than once is not supported.");
			var from = TopViewController;
			// As on iOS, the pushed controller is a child (its NavigationController is set) before it appears.
			AddChildViewController (viewController);
			Transition (from, viewController, animated, () => {
				stack.Add (viewController);
				viewController.DidMoveToParentViewController (this);
			});
		}

		/// <summary>Pops the top controller; null (and nothing happens) when only the root is left.</summary>
		public virtual UIViewController PopViewController (bool animated)
		{
			if (stack.Count < 2)
				return null;
			var from = TopViewController;
			Transition (from, stack [stack.Count - 2], animated, () => {
				stack.Remove (from);
				from.WillMoveToParentViewController (null);
				from.RemoveFromParentViewController ();
			});
			return from;
		}

		public virtual UIViewController [] PopToViewController (UIViewController viewController, bool animated)
		{
			var i = stack.IndexOf (viewController);
			if (i < 0 || i == stack.Count - 1)
				return new UIViewController [0];
			var popped = stack.Skip (i + 1).ToArray ();
			Transition (TopViewController, viewController, animated, () => {
				foreach (var c in popped) {
					stack.Remove (c);
					c.WillMoveToParentViewController (null);
					c.RemoveFromParentViewController ();
				}
			});
			return popped;
		}

		public virtual UIViewController [] PopToRootViewController (bool animated) =>
			stack.Count < 2 ? new UIViewController [0] : PopToViewController (stack [0], animated);

		public virtual void SetViewControllers (UIViewController [] controllers, bool animated)
		{
			controllers = controllers ?? new UIViewController [0];
			var from = TopViewController;
			Transition (from, controllers.LastOrDefault (), animated, () => {
				foreach (var c in stack.Where (c => !controllers.Contains (c)).ToArray ()) {
					c.WillMoveToParentViewController (null);
					c.RemoveFromParentViewController ();
				}
				stack.Clear ();
				foreach (var c in controllers) {
					if (c.ParentViewController != this)
						AddChildViewController (c);
					stack.Add (c);
				}
			});
		}

		// Raised before a controller is shown; nothing raises it in the stand-in.
		public event EventHandler WillShowViewController;
	}
}
