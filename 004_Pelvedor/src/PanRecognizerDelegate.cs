using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Lets the menu's drag work together with the scrolling of the content below it.
	/// </summary>
	internal class PanRecognizerDelegate : UIGestureRecognizerDelegate
	{
		public override bool ShouldRecognizeSimultaneously(UIGestureRecognizer gestureRecognizer, UIGestureRecognizer otherGestureRecognizer)
		{
			return true;
		}
	}
}
