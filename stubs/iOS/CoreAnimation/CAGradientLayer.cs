// Stand-in of the iOS SDK: a layer that keeps its gradient's colours and end points.
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CAGradientLayer : CALayer
	{
		public CAGradientLayer () { }

		public virtual CGColor [] Colors { get; set; }
		public virtual NSNumber [] Locations { get; set; }
		public virtual CGPoint StartPoint { get; set; } = new CGPoint (0.5, 0);
		public virtual CGPoint EndPoint { get; set; } = new CGPoint (0.5, 1);
	}
}
