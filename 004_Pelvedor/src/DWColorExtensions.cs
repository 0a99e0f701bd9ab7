using System;
using UIKit;

namespace Pelvedor
{
	internal static class DWColorExtensions
	{
		/// <summary>
		/// The colour's parts as a DWColor; no colour gives a fully transparent one.
		/// </summary>
		internal static DWColor GetDWColor(this UIColor color)
		{
			if (color == null)
				return new DWColor(0, 0, 0, 0);
			nfloat red, green, blue, alpha;
			color.GetRGBA(out red, out green, out blue, out alpha);
			return new DWColor((float)red, (float)green, (float)blue, (float)alpha);
		}

		/// <summary>
		/// The colour for a view.
		/// </summary>
		internal static UIColor ToColor(this DWColor color)
		{
			return color.ToNative();
		}
	}
}
