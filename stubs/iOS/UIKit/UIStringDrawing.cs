// Stand-in of the iOS SDK: text measured by the stand-in's metrics; nothing is drawn.
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum NSStringDrawingOptions : long
	{
		UsesLineFragmentOrigin = 1 << 0,
		UsesFontLeading = 1 << 1,
		UsesDeviceMetrics = 1 << 3,
		TruncatesLastVisibleLine = 1 << 5,
	}

	public class NSStringDrawingContext
	{
	}

	public static class UIStringDrawing
	{
		public static CGSize StringSize (this NSString text, UIFont font) => UIStringMetrics.Measure (text.ToString (), font, CGSize.Empty, UILineBreakMode.Clip);

		public static CGRect GetBoundingRect (this NSString text, CGSize size, NSStringDrawingOptions options, UIStringAttributes attributes, NSStringDrawingContext context)
		{
			var measured = UIStringMetrics.Measure (text.ToString (), attributes?.Font, size, UILineBreakMode.WordWrap);
			return new CGRect (CGPoint.Empty, measured);
		}
	}
}
