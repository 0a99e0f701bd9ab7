using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	internal static class NavigationArtBoardExtensions
	{
		extension(UINavigationController navigation)
		{
			/// <summary>
			/// The area the app's screens are drawn in: the navigation's view frame.
			/// </summary>
			internal CGRect ArtBoardFrame
			{
				get { return navigation.View.Frame; }
			}
		}
	}
}
