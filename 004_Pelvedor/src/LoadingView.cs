using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The look of a screen while its page loads.
	/// </summary>
	internal class LoadingView
	{
		/// <summary>
		/// The background colour of the loading screen: the theme's BackgroundColor, white when the
		/// theme has none.
		/// </summary>
		internal static LoadingColor backgroundColor
		{
			get
			{
				var color = Theme.IsLoaded ? Theme.Colors.Get("BackgroundColor") : null;
				return new LoadingColor(color ?? UIColor.White);
			}
		}

		internal class LoadingColor
		{
			internal LoadingColor(UIColor color)
			{
				UIColor = color;
			}

			internal UIColor UIColor { get; }

			/// <summary>
			/// Black on a light colour, white on a dark one.
			/// </summary>
			internal LoadingColor ContrastColor()
			{
				nfloat r, g, b, a;
				UIColor.GetRGBA(out r, out g, out b, out a);
				var light = 0.299 * r + 0.587 * g + 0.114 * b > 0.5;
				return new LoadingColor(light ? UIColor.Black : UIColor.White);
			}
		}
	}
}
