// Stand-in of the iOS SDK: layout constraints, kept as their values; no solver runs here.
using System;
using Foundation;

namespace UIKit
{
	public enum NSLayoutAttribute : long
	{
		NoAttribute = 0, Left = 1, Right, Top, Bottom, Leading, Trailing, Width, Height, CenterX, CenterY, LastBaseline, Baseline = LastBaseline, FirstBaseline,
	}

	public enum NSLayoutRelation : long
	{
		LessThanOrEqual = -1, Equal = 0, GreaterThanOrEqual = 1,
	}

	[Flags]
	public enum NSLayoutFormatOptions : ulong
	{
		AlignAllLeft = 1 << 1, AlignAllRight = 1 << 2, AlignAllTop = 1 << 3, AlignAllBottom = 1 << 4,
		AlignAllLeading = 1 << 5, AlignAllTrailing = 1 << 6, AlignAllCenterX = 1 << 9, AlignAllCenterY = 1 << 10,
		AlignAllBaseline = 1 << 11,
		DirectionLeadingToTrailing = 0 << 16, DirectionLeftToRight = 1 << 16, DirectionRightToLeft = 2 << 16,
	}

	public class NSLayoutConstraint : NSObject
	{
		public NSLayoutConstraint () { }

		/// <summary>The format is not parsed here (no solver runs), so no constraints come of it.</summary>
		public static NSLayoutConstraint [] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, NSDictionary metrics, NSDictionary views) =>
			new NSLayoutConstraint [0];

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant) =>
			new NSLayoutConstraint {
				FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant,
			};

		public NSObject FirstItem { get; private set; }
		public NSLayoutAttribute FirstAttribute { get; private set; }
		public NSLayoutRelation Relation { get; private set; }
		public NSObject SecondItem { get; private set; }
		public NSLayoutAttribute SecondAttribute { get; private set; }
		public nfloat Multiplier { get; private set; } = 1;
		public virtual nfloat Constant { get; set; }
		public virtual float Priority { get; set; } = 1000;
		public virtual bool Active { get; set; }
		public virtual string Identifier { get; set; }
	}
}
