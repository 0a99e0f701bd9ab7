// Stand-in of the iOS SDK: an event that carries touches.
using Foundation;

namespace UIKit
{
	public class UIEvent : NSObject
	{
		public UIEvent () { }
		public UIEvent (NSSet touches) { AllTouches = touches; }

		public virtual NSSet AllTouches { get; }
	}
}
