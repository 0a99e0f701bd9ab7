/*
 * A navigation controller that adds no behaviour of its own: the constructors hand a native handle
 * or a root page to UINavigationController, and both overrides defer to the base.
 */
using System;
using UIKit;

namespace Pelvedor
{
	internal class DWNavigationController : UINavigationController, IUIGestureRecognizerDelegate
	{
		public DWNavigationController (nint ptr) : base ((IntPtr)ptr)
		{
		}

		public DWNavigationController (Style style)
		{
		}

		public DWNavigationController (UIViewController viewController) : base (viewController)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
		}

		public override UIInterfaceOrientation InterfaceOrientation
		{
			get
			{
				return base.InterfaceOrientation;
			}
		}
	}
}
