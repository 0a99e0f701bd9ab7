using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The size of the device's screen in points.
	/// </summary>
	internal static class ScreenSize
	{
		public static nfloat width
		{
			get { return UIScreen.MainScreen.Bounds.Width; }
		}

		public static nfloat height
		{
			get { return UIScreen.MainScreen.Bounds.Height; }
		}
	}
}
