// Stand-in of the iOS SDK: a view controller. It makes its View on first access (LoadView, then ViewDidLoad);
// presentation keeps the chain of presented controllers and calls the appearance methods as iOS does.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIViewController : UIResponder
	{
		readonly List<UIViewController> children = new List<UIViewController> ();
		UIView view;
		UINavigationItem navigationItem;
		UIView presentationBase;
		bool loading;

		public UIViewController () { }
		public UIViewController (string nibName, NSBundle bundle) { NibName = nibName; NibBundle = bundle; }
		public UIViewController (NSCoder coder) : base (coder) { }
		protected UIViewController (NSObjectFlag t) : base (t) { }
		protected internal UIViewController (IntPtr handle) : base (handle) { }

		public virtual string NibName { get; }
		public virtual NSBundle NibBundle { get; }

		public virtual UIView View {
			get {
				if (view == null && !loading) {
					loading = true;
					try {
						LoadView ();
						if (view == null)
							View = new UIView (UIScreen.MainScreen.Bounds);
					} finally {
						loading = false;
					}
					ViewDidLoad ();
				}
				return view;
			}
			set {
				if (view != null && view.owningController == this)
					view.owningController = null;
				view = value;
				if (view != null)
					view.owningController = this;
			}
		}

		public virtual bool IsViewLoaded => view != null;
		public override UIResponder NextResponder => view?.Superview;
		public virtual UIView ViewIfLoaded => view;

		/// <summary>Makes a plain view the size of the screen, as iOS does without a nib.</summary>
		public virtual void LoadView ()
		{
			View = new UIView (UIScreen.MainScreen.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
		}

		public void LoadViewIfNeeded () => _ = View;

		public virtual void ViewDidLoad () { }
		public virtual void ViewWillAppear (bool animated) { }
		public virtual void ViewDidAppear (bool animated) { }
		public virtual void ViewWillDisappear (bool animated) { }
		public virtual void ViewDidDisappear (bool animated) { }
		public virtual void ViewWillLayoutSubviews () { }
		public virtual void ViewDidLayoutSubviews () { }
		public virtual void ViewDidUnload () { }
		public virtual void DidReceiveMemoryWarning () { }
		public virtual void UpdateViewConstraints () { }

		public virtual string RestorationIdentifier { get; set; }

		public virtual string Title {
			get => title;
			set {
				title = value;
				NavigationItem.Title = value;
			}
		}
		string title;

		public virtual UINavigationItem NavigationItem => navigationItem ?? (navigationItem = new UINavigationItem (title));
		public virtual UIBarButtonItem [] ToolbarItems { get; set; }
		public virtual void SetToolbarItems (UIBarButtonItem [] items, bool animated) => ToolbarItems = items;
		public virtual bool HidesBottomBarWhenPushed { get; set; }
		public virtual bool WantsFullScreenLayout { get; set; }
		public virtual UIRectEdge EdgesForExtendedLayout { get; set; } = UIRectEdge.All;
		public virtual bool ExtendedLayoutIncludesOpaqueBars { get; set; }
		public virtual bool AutomaticallyAdjustsScrollViewInsets { get; set; } = true;
		public virtual bool DefinesPresentationContext { get; set; }
		public virtual bool ProvidesPresentationContextTransitionStyle { get; set; }
		public virtual bool ModalInPopover { get; set; }
		public virtual CGSize PreferredContentSize { get; set; }
		public virtual CGSize ContentSizeForViewInPopover { get; set; } = new CGSize (320, 1100);
		public virtual UIModalPresentationStyle ModalPresentationStyle { get; set; }
		public virtual UIModalTransitionStyle ModalTransitionStyle { get; set; }
		public virtual bool Editing { get; set; }
		public virtual void SetEditing (bool editing, bool animated) => Editing = editing;

		// Hierarchy

		public virtual UIViewController ParentViewController { get; private set; }
		public virtual UIViewController [] ChildViewControllers => children.ToArray ();
		public virtual UIViewController PresentedViewController { get; private set; }
		public virtual UIViewController PresentingViewController { get; private set; }
		public virtual UIViewController ModalViewController => PresentedViewController;

		public virtual UINavigationController NavigationController {
			get {
				for (var p = ParentViewController; p != null; p = p.ParentViewController)
					if (p is UINavigationController nav)
						return nav;
				return null;
			}
		}

		public virtual bool IsBeingPresented { get; private set; }
		public virtual bool IsBeingDismissed { get; private set; }
		public virtual bool IsMovingToParentViewController { get; private set; }
		public virtual bool IsMovingFromParentViewController { get; private set; }

		public virtual void AddChildViewController (UIViewController childController)
		{
			if (childController == null || childController.ParentViewController == this)
				return;
			childController.RemoveFromParentViewController ();
			childController.IsMovingToParentViewController = true;
			childController.WillMoveToParentViewController (this);
			children.Add (childController);
			childController.ParentViewController = this;
			childController.IsMovingToParentViewController = false;
			// As on iOS, a child whose view is already in the window of a shown parent appears with it.
			if (appeared && childController.IsViewLoaded && childController.view.Window != null) {
				childController.BeginAppearance (true, false);
				childController.EndAppearance (true, false);
			}
		}

		bool appeared;

		public virtual void RemoveFromParentViewController ()
		{
			var parent = ParentViewController;
			if (parent == null)
				return;
			IsMovingFromParentViewController = true;
			parent.children.Remove (this);
			ParentViewController = null;
			DidMoveToParentViewController (null);
			IsMovingFromParentViewController = false;
		}

		public virtual void WillMoveToParentViewController (UIViewController parent) { }
		public virtual void DidMoveToParentViewController (UIViewController parent) { }

		/// <summary>The children whose appearance follows this controller's (those whose view is in this one's).</summary>
		internal virtual IEnumerable<UIViewController> AppearanceChildren =>
			children.Where (c => c.IsViewLoaded && view != null && c.view.IsDescendantOfView (view));

		internal void BeginAppearance (bool appearing, bool animated)
		{
			if (appearing) {
				// As on iOS, a view appears only after it has loaded.
				if (View == null)
					return;
				ViewWillAppear (animated);
			} else
				ViewWillDisappear (animated);
			foreach (var c in AppearanceChildren.ToArray ())
				c.BeginAppearance (appearing, animated);
		}

		internal void EndAppearance (bool appearing, bool animated)
		{
			if (appearing)
				ViewDidAppear (animated);
			else
				ViewDidDisappear (animated);
			foreach (var c in AppearanceChildren.ToArray ())
				c.EndAppearance (appearing, animated);
			appeared = appearing;
		}

		/// <summary>Runs the layout pass on the view, with ViewWillLayoutSubviews/ViewDidLayoutSubviews around it.</summary>
		internal void LayoutView ()
		{
			if (view == null)
				return;
			ViewWillLayoutSubviews ();
			view.LayoutIfNeeded ();
			ViewDidLayoutSubviews ();
		}

		// Presentation

		UIViewController RootOfChain ()
		{
			var c = this;
			while (c.ParentViewController != null)
				c = c.ParentViewController;
			return c;
		}

		/// <summary>Shows the controller over this one: its view goes on top in the window, full screen; the view
		/// under it leaves the window for a full-screen presentation and comes back when it is dismissed.</summary>
		public virtual void PresentViewController (UIViewController viewControllerToPresent, bool animated, Action completionHandler)
		{
			if (viewControllerToPresent == null)
				throw new ArgumentNullException (nameof (viewControllerToPresent));
			var presenter = RootOfChain ();
			while (presenter.PresentedViewController != null)
				presenter = presenter.PresentedViewController;
			if (viewControllerToPresent.PresentingViewController != null)
				throw new InvalidOperationException ("Application tried to present a view controller that is already presented.");

			var host = presenter.view?.Superview ?? UIApplication.SharedApplication?.KeyWindow;
			presenter.PresentedViewController = viewControllerToPresent;
			viewControllerToPresent.PresentingViewController = presenter;
			viewControllerToPresent.IsBeingPresented = true;
			var fullScreen = viewControllerToPresent.ModalPresentationStyle == UIModalPresentationStyle.FullScreen;

			var v = viewControllerToPresent.View;
			if (fullScreen)
				presenter.BeginAppearance (false, animated);
			viewControllerToPresent.BeginAppearance (true, animated);
			if (host != null) {
				v.Frame = host.Bounds;
				host.AddSubview (v);
			}
			viewControllerToPresent.LayoutView ();
			if (fullScreen && presenter.view != null && presenter.view.Superview == host && host != null) {
				viewControllerToPresent.presentationBase = presenter.view;
				presenter.view.RemoveFromSuperview ();
			}
			if (fullScreen)
				presenter.EndAppearance (false, animated);
			viewControllerToPresent.EndAppearance (true, animated);
			viewControllerToPresent.IsBeingPresented = false;
			if (completionHandler != null)
				NSRunLoop.Main.Enqueue (completionHandler);
		}

		public virtual void PresentModalViewController (UIViewController modalViewController, bool animated) =>
			PresentViewController (modalViewController, animated, null);

		/// <summary>Dismisses the controller this one presented (or, when it presented none, this one and what it presented).</summary>
		public virtual void DismissViewController (bool animated, Action completionHandler)
		{
			var presenter = PresentedViewController != null ? this : RootOfChain ().PresentingViewController;
			if (presenter == null) {
				if (completionHandler != null)
					NSRunLoop.Main.Enqueue (completionHandler);
				return;
			}
			var presented = presenter.PresentedViewController;
			while (presented.PresentedViewController != null)
				presented.PresentedViewController.DismissViewController (false, null);

			presented.IsBeingDismissed = true;
			var fullScreen = presented.presentationBase != null;
			var host = presented.view?.Superview;
			presented.BeginAppearance (false, animated);
			if (fullScreen)
				presenter.BeginAppearance (true, animated);
			if (fullScreen && host != null)
				host.InsertSubviewBelow (presented.presentationBase, presented.view);
			presented.view?.RemoveFromSuperview ();
			presented.presentationBase = null;
			presenter.PresentedViewController = null;
			presented.PresentingViewController = null;
			presented.EndAppearance (false, animated);
			if (fullScreen)
				presenter.EndAppearance (true, animated);
			presented.IsBeingDismissed = false;
			if (completionHandler != null)
				NSRunLoop.Main.Enqueue (completionHandler);
		}

		public virtual void DismissModalViewController (bool animated) => DismissViewController (animated, null);

		// Rotation and status bar: the device stays in portrait.

		public virtual UIInterfaceOrientation InterfaceOrientation => UIInterfaceOrientation.Portrait;
		public virtual bool ShouldAutorotate () => true;
		public virtual bool ShouldAutorotateToInterfaceOrientation (UIInterfaceOrientation toInterfaceOrientation) => toInterfaceOrientation == UIInterfaceOrientation.Portrait;
		public virtual UIInterfaceOrientationMask GetSupportedInterfaceOrientations () => UIInterfaceOrientationMask.AllButUpsideDown;
		public virtual UIInterfaceOrientation PreferredInterfaceOrientationForPresentation () => UIInterfaceOrientation.Portrait;
		public virtual void WillRotate (UIInterfaceOrientation toInterfaceOrientation, double duration) { }
		public virtual void WillAnimateRotation (UIInterfaceOrientation toInterfaceOrientation, double duration) { }
		public virtual void DidRotate (UIInterfaceOrientation fromInterfaceOrientation) { }
		public virtual void ViewWillTransitionToSize (CGSize toSize, NSObject coordinator) { }
		public static void AttemptRotationToDeviceOrientation () { }

		public virtual UIStatusBarStyle PreferredStatusBarStyle () => UIStatusBarStyle.Default;
		public virtual bool PrefersStatusBarHidden () => false;
		public virtual void SetNeedsStatusBarAppearanceUpdate () { }

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}

		/// <summary>
		/// Shows the controller as iOS does: pushed on the navigation controller this one is in, else
		/// presented over this one.
		/// </summary>
		public virtual void ShowViewController (UIViewController vc, NSObject sender)
		{
			if (NavigationController != null)
				NavigationController.PushViewController (vc, true);
			else
				PresentViewController (vc, true, null);
		}

		// There is no storyboard, so no segue is performed.
		public virtual void PerformSegue (string identifier, NSObject sender)
		{
		}
	}
}
