/*
 * Declares a UIKit gesture-recognizer delegate that takes a view when constructed.
 */
using UIKit;

namespace Pelvedor
{
	internal class TapGestureRecognizerDelegate : UIGestureRecognizerDelegate
	{
		private UIView excludeView;
		public TapGestureRecognizerDelegate(UIView excludeView)
		{
		}
	}
}
