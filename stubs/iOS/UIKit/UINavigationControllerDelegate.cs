// Stand-in of the iOS SDK: the delegate a navigation controller tells before and after it shows a controller.
using System;
using Foundation;

namespace UIKit
{
	public class UINavigationControllerDelegate : NSObject
	{
		public UINavigationControllerDelegate () { }
		protected internal UINavigationControllerDelegate (IntPtr handle) : base (handle) { }

		public virtual void WillShowViewController (UINavigationController navigationController, UIViewController viewController, bool animated) { }
		public virtual void DidShowViewController (UINavigationController navigationController, UIViewController viewController, bool animated) { }
	}
}
