// Stand-in of the iOS SDK: a split view controller keeps its master and detail controllers and its display mode; its
// delegate and the popover the master column shows in on a narrow screen.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UISplitViewControllerDisplayMode : long
	{
		Automatic,
		PrimaryHidden,
		AllVisible,
		PrimaryOverlay
	}

	public class UISplitViewController : UIViewController
	{
		UIViewController [] viewControllers = new UIViewController [0];

		public UISplitViewController () { }
		public UISplitViewController (string nibName, NSBundle bundle) : base (nibName, bundle) { }
		public UISplitViewController (NSCoder coder) : base (coder) { }
		protected UISplitViewController (NSObjectFlag t) : base (t) { }
		protected internal UISplitViewController (IntPtr handle) : base (handle) { }

		public virtual UIViewController [] ViewControllers {
			get => (UIViewController []) viewControllers.Clone ();
			set => viewControllers = value ?? new UIViewController [0];
		}

		public virtual UISplitViewControllerDisplayMode PreferredDisplayMode { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual UISplitViewControllerDelegate Delegate {
			get => WeakDelegate as UISplitViewControllerDelegate;
			set => WeakDelegate = value;
		}

		// The detail column shows the controller: it replaces the second of ViewControllers.
		public virtual void ShowDetailViewController (UIViewController vc, NSObject sender)
		{
			viewControllers = viewControllers.Length == 0 ? new [] { vc } : new [] { viewControllers [0], vc };
		}
	}

	public class UISplitViewControllerDelegate : NSObject
	{
		public UISplitViewControllerDelegate () { }
		protected internal UISplitViewControllerDelegate (IntPtr handle) : base (handle) { }

		public virtual void WillShowViewController (UISplitViewController svc, UIViewController aViewController, UIBarButtonItem button) { }
		public virtual void WillPresentViewController (UISplitViewController svc, UIPopoverController pc, UIViewController aViewController) { }
	}

	public class UIPopoverController : NSObject
	{
		public UIPopoverController (UIViewController viewController) { ContentViewController = viewController; }
		protected internal UIPopoverController (IntPtr handle) : base (handle) { }

		public virtual UIViewController ContentViewController { get; set; }
		public virtual bool PopoverVisible { get; private set; }
		public virtual void Dismiss (bool animated) => PopoverVisible = false;
		public virtual CGSize PopoverContentSize { get; set; }
		/// <summary>Shows the popover pointing at the bar button (nothing is drawn).</summary>
		public virtual void PresentFromBarButtonItem (UIBarButtonItem item, UIPopoverArrowDirection arrowDirections, bool animated) => PopoverVisible = true;
		/// <summary>Shows the popover pointing at the rectangle of the view (nothing is drawn).</summary>
		public virtual void PresentFromRect (CGRect rect, UIView view, UIPopoverArrowDirection arrowDirections, bool animated) => PopoverVisible = true;
	}
}
