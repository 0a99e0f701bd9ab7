/*
 * A gesture recognizer delegate that overrides nothing, leaving UIKit's default answers.
 */
using Foundation;
using UIKit;

namespace Pelvedor
{
	class WillBeginGestureRecognizerDelegate : UIGestureRecognizerDelegate
	{
		public WillBeginGestureRecognizerDelegate() : base()
		{
		}
	}
}
