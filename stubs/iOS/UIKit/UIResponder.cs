// Stand-in of the iOS SDK: the responder; touches arrive through these virtuals. One responder at a time is first.
using System;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public class UIResponder : NSObject
	{
		static UIResponder first;

		public UIResponder () { }
		public UIResponder (NSCoder coder) : base (coder) { }
		protected UIResponder (NSObjectFlag t) : base (t) { }
		protected internal UIResponder (IntPtr handle) : base (handle) { }

		public virtual void TouchesBegan (NSSet touches, UIEvent evt) { }
		public virtual void TouchesMoved (NSSet touches, UIEvent evt) { }
		public virtual void TouchesEnded (NSSet touches, UIEvent evt) { }
		public virtual void TouchesCancelled (NSSet touches, UIEvent evt) { }
		public virtual void MotionBegan (UIEventSubtype motion, UIEvent evt) { }
		public virtual void MotionEnded (UIEventSubtype motion, UIEvent evt) { }
		public virtual void MotionCancelled (UIEventSubtype motion, UIEvent evt) { }
		public virtual void RemoteControlReceived (UIEvent theEvent) { }

		public virtual bool CanBecomeFirstResponder => false;
		public virtual bool CanResignFirstResponder => true;
		public virtual bool IsFirstResponder => first == this;
		public virtual UIResponder NextResponder => (this as UIView)?.Superview;
		public virtual UIView InputView => null;
		public virtual UIView InputAccessoryView => null;

		public virtual bool BecomeFirstResponder ()
		{
			if (first == this)
				return true;
			if (!CanBecomeFirstResponder)
				return false;
			if (first != null && !first.ResignFirstResponder ())
				return false;
			first = this;
			return true;
		}

		public virtual bool ResignFirstResponder ()
		{
			if (first == this)
				first = null;
			return true;
		}

		public virtual bool CanPerform (Selector action, NSObject withSender) => false;

		/// <summary>No custom input view is shown here, so no responder has its controller.</summary>
		public virtual UIInputViewController InputViewController => null;

		public virtual void ReloadInputViews () { }
	}
}
