// Stand-in of the iOS SDK: how a tab bar's items look (their title's attributes); nothing is drawn.
namespace UIKit
{
	public class UITabBarAppearance
	{
		public UIStringAttributes TitleTextAttributes { get; set; }
	}
}
