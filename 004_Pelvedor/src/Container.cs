using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Maps sizes of the short (568 points tall) screen the layouts are made for to this screen.
	/// </summary>
	internal static class Container
	{
		internal const float ShortScreenHeight = 568;

		/// <summary>
		/// The height on this screen of a height on the short screen.
		/// </summary>
		internal static nfloat MapShortToActualHeight(nfloat height)
		{
			return height * UIScreen.MainScreen.Bounds.Height / ShortScreenHeight;
		}

		/// <summary>
		/// The room the screens are shown in: the whole screen.
		/// </summary>
		internal static CoreGraphics.CGRect Frame {
			get { return UIScreen.MainScreen.Bounds; }
		}
	}
}
