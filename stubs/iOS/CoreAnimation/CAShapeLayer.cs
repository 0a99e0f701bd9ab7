// Stand-in of the iOS SDK: a layer that keeps the path it would draw and its fill and stroke colours.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CAShapeLayer : CALayer
	{
		public CAShapeLayer () { }

		public virtual CGPath Path { get; set; }
		public virtual CGColor FillColor { get; set; }
		public virtual CGColor StrokeColor { get; set; }
		public virtual nfloat LineWidth { get; set; } = 1;
	}
}
