using CoreAnimation;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A white rounded background with a soft shadow, laid under a panel's content.
	/// </summary>
	internal class ShadowBackgroundLayer : CALayer
	{
		public ShadowBackgroundLayer()
		{
			BackgroundColor = UIColor.White.CGColor;
			CornerRadius = 4;
			ShadowColor = UIColor.Black.CGColor;
			ShadowOpacity = 0.4f;
			ShadowOffset = new CGSize(0, 2);
			ShadowRadius = 3;
		}
	}
}
