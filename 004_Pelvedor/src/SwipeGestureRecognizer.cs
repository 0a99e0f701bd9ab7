namespace Pelvedor
{
	/// <summary>
	/// A swipe the app makes itself, to go back as a user's swipe does.
	/// </summary>
	internal class SwipeGestureRecognizer : UIKit.UISwipeGestureRecognizer
	{
	}
}
