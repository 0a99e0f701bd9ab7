using System;
using CoreAnimation;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The shape of a card.
	/// </summary>
	internal static class CardView
	{
		/// <summary>
		/// A mask of a card's rectangle with corners rounded by the radius.
		/// </summary>
		internal static CAShapeLayer CreateDefaultRoundedRect(nfloat radius)
		{
			return new CAShapeLayer { Path = UIBezierPath.FromRoundedRect(new CGRect(0, 0, 320, 200), radius).CGPath };
		}
	}
}
