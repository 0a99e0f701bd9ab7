using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A colour as red, green, blue and alpha parts from 0 to 1, to compute with (e.g. lighten) before
	/// it goes to a view as a UIColor.
	/// </summary>
	internal struct DWColor
	{
		public DWColor(float red, float green, float blue, float alpha = 1)
		{
			R = Clamp(red);
			G = Clamp(green);
			B = Clamp(blue);
			A = Clamp(alpha);
		}

		public float R { get; }
		public float G { get; }
		public float B { get; }
		public float A { get; }

		/// <summary>
		/// Moves red, green and blue the given fraction of the way to white; alpha stays. E.g. black
		/// lightened by .1 gives a 10% grey.
		/// </summary>
		public DWColor Lighten(float amount)
		{
			amount = Clamp(amount);
			return new DWColor(R + (1 - R) * amount, G + (1 - G) * amount, B + (1 - B) * amount, A);
		}

		/// <summary>
		/// A fully transparent colour gives UIColor.Clear itself, so it can be told apart from other
		/// colours by reference.
		/// </summary>
		public UIColor ToNative()
		{
			if (A == 0)
				return UIColor.Clear;
			return UIColor.FromRGBA((nfloat)R, (nfloat)G, (nfloat)B, (nfloat)A);
		}

		static float Clamp(float value)
		{
			return Math.Max(0, Math.Min(1, value));
		}
	}
}
