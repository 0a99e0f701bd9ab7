// Stand-in of the iOS SDK: the responder; touches arrive through these virtuals.
using Foundation;

namespace UIKit
{
	public class UIResponder : NSObject
	{
		public UIResponder () { }
		public UIResponder (NSCoder coder) : base (coder) { }

		public virtual void TouchesBegan (NSSet touches, UIEvent evt) { }
		public virtual void TouchesMoved (NSSet touches, UIEvent evt) { }
		public virtual void TouchesEnded (NSSet touches, UIEvent evt) { }
		public virtual void TouchesCancelled (NSSet touches, UIEvent evt) { }
		public virtual bool BecomeFirstResponder () => true;
		public virtual bool ResignFirstResponder () => true;
	}
}
