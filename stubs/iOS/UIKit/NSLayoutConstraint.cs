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

	public class NSLayoutConstraint : NSObject
	{
		public NSLayoutConstraint () { }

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
	}
}
