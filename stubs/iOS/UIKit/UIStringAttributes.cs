// Stand-in of the iOS SDK: text attributes, kept as their values.
using System;
using Foundation;

namespace UIKit
{
	public class UIStringAttributes
	{
		public UIFont Font { get; set; }
		public UIColor ForegroundColor { get; set; }
		public UIColor BackgroundColor { get; set; }
		public UIColor StrokeColor { get; set; }
		public float? StrokeWidth { get; set; }
		public float? KerningAdjustment { get; set; }
		public NSUnderlineStyle? UnderlineStyle { get; set; }
		public NSParagraphStyle ParagraphStyle { get; set; }
	}

	public class NSParagraphStyle
	{
		public nfloat LineHeightMultiple { get; set; }
	}

	public class NSMutableParagraphStyle : NSParagraphStyle
	{
	}

	public enum NSUnderlineStyle : long
	{
		None = 0, Single = 1, Thick = 2, Double = 9,
	}
}
