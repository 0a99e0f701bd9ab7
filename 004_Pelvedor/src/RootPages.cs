using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The pages of the root screen's round menu: the page control that shows which page is in front.
	/// </summary>
	internal class RootPages
	{
		public UIPageControl pageControl = new UIPageControl();
	}
}
