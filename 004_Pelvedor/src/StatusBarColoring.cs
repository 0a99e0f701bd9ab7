using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The status bar's text is light on dark bars and dark on light ones.
	/// </summary>
	internal class StatusBarColoring : IStatusBarColoring
	{
		public void UpdateStatusBarTextColor(UIColor color)
		{
			nfloat r, g, b, a;
			color.GetRGBA(out r, out g, out b, out a);
			var style = r + g + b > 1.5f ? UIStatusBarStyle.Default : UIStatusBarStyle.LightContent;
			UIApplication.SharedApplication.SetStatusBarStyle(style, false);
		}
	}
}
