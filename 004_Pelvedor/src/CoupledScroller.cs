using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The scroll view that the menu's scrolling follows.
	/// </summary>
	internal static class CoupledScroller
	{
		internal static UIScrollView Current { get; private set; }

		internal static void Set(UIScrollView scrollView)
		{
			Current = scrollView;
		}
	}
}
