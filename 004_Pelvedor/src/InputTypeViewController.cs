/*
 * A base controller that keeps its first subview, when that subview is a scroll view, clear of the
 * on-screen keyboard. Keyboard show and hide observers are added in ViewDidLoad, removed in
 * ViewDidDisappear and added again in ViewWillAppear, so they are active only while the view is on
 * screen. On show, the scroll view's bottom inset is set from the view's height minus the bottom
 * edge of the converted keyboard rect, plus a tenth of that value. On hide, all insets return to
 * zero.
 */
using System;
using Foundation;
using UIKit;
using ObjCRuntime;
using CoreGraphics;
using Pelvedor.Scripting;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class InputTypeViewController : UIViewController
	{
		NSObject _keyboardObserverWillShow;
		NSObject _keyboardObserverWillHide;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public InputTypeViewController () : base () 
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public InputTypeViewController (IntPtr ptr) : base (ptr) 
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// Observers are added here and removed in ViewDidDisappear; ViewWillAppear adds them
			// again when the controller reappears without reloading.
			this.RegisterForKeyboardNotifications ();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewWillAppear (bool animated)
		{
			// The null check avoids adding a second set of observers on the first appearance,
			// since ViewDidLoad has just added them.
			if (this._keyboardObserverWillShow == null)
				this.RegisterForKeyboardNotifications ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewDidDisappear (bool animated)
		{
			this.UnregisterKeyboardNotifications ();
			base.ViewDidDisappear (animated);
		}
	
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void RegisterForKeyboardNotifications ()
		{
			if (this._keyboardObserverWillShow != null) {
				this._keyboardObserverWillShow = null;
			}
			if (this._keyboardObserverWillHide != null) {
				this._keyboardObserverWillHide = null;
			}

			// AddObserver returns a token; UnregisterKeyboardNotifications disposes this token to
			// stop the callbacks.
			this._keyboardObserverWillShow = NSNotificationCenter.DefaultCenter.AddObserver (UIWindow.KeyboardWillShowNotification, this.KeyboardWillShowNotification);
			this._keyboardObserverWillHide = NSNotificationCenter.DefaultCenter.AddObserver (UIWindow.KeyboardWillHideNotification, this.KeyboardWillHideNotification);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void UnregisterKeyboardNotifications ()
		{
			// Each token is set to null after disposal. A repeated call then does nothing, and
			// ViewWillAppear knows it must register again.
			if (this._keyboardObserverWillShow != null) {
				this._keyboardObserverWillShow.Dispose ();
				this._keyboardObserverWillShow = null;
			}
			if (this._keyboardObserverWillHide != null) {
				this._keyboardObserverWillHide.Dispose ();
				this._keyboardObserverWillHide = null;
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void KeyboardWillShowNotification (NSNotification notification)
		{
			// Only the first subview is checked, and only when it is a UIScrollView; in any other
			// case the notification is ignored.
			if (this.View.Subviews.Length > 0) {
				var scrollView = this.View.Subviews[0] as UIScrollView;
				if (scrollView != null) {
					var keyboardFrame = UIKeyboard.BoundsFromNotification (notification);

					var keyboardRect = this.View.ConvertRectFromView (keyboardFrame, null);
					// Worked example: the view is 700 tall and the converted rect has Y -20 and
					// height 300. Then kheight is 280, differ is 420, and the bottom inset becomes
					// 420 + 42 = 462.
					var kheight = keyboardRect.Height + keyboardRect.Y;
					var myheight = this.View.GetHeight ();
					var differ = myheight - kheight;

					// Top, left and right insets are kept and only the bottom changes; the
					// indicator insets copy the result.
					scrollView.ContentInset = new UIEdgeInsets (scrollView.ContentInset.Top, scrollView.ContentInset.Left, differ + (differ / 10), scrollView.ContentInset.Right);
					scrollView.ScrollIndicatorInsets = scrollView.ContentInset;
				}
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void KeyboardWillHideNotification (NSNotification notification)
		{
			if (this.View.Subviews.Length > 0) {
				var scrollView = this.View.Subviews[0] as UIScrollView;
				if (scrollView != null) {
					// Resets every inset to zero, including any top inset that was set before the
					// keyboard appeared.
					scrollView.ContentInset = UIEdgeInsets.Zero;
					scrollView.ScrollIndicatorInsets = UIEdgeInsets.Zero;
				}
			}
		}
	}
}
