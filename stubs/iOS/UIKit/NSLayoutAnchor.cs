// Stand-in of the iOS SDK: layout anchors; the constraints they make keep their values, no solver runs here.
using System;
using Foundation;

namespace UIKit
{
	public class NSLayoutAnchor<AnchorType> : NSObject where AnchorType : NSObject
	{
		internal UIView Item;
		internal NSLayoutAttribute Attribute;

		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor<AnchorType> anchor) => ConstraintEqualTo (anchor, 0);

		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor<AnchorType> anchor, nfloat constant) =>
			NSLayoutConstraint.Create (Item, Attribute, NSLayoutRelation.Equal, anchor?.Item, anchor == null ? NSLayoutAttribute.NoAttribute : anchor.Attribute, 1, constant);
	}

	public class NSLayoutXAxisAnchor : NSLayoutAnchor<NSLayoutXAxisAnchor> { }

	public class NSLayoutYAxisAnchor : NSLayoutAnchor<NSLayoutYAxisAnchor> { }

	public class NSLayoutDimension : NSLayoutAnchor<NSLayoutDimension>
	{
		public NSLayoutConstraint ConstraintEqualTo (nfloat constant) =>
			NSLayoutConstraint.Create (Item, Attribute, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, constant);
	}
}
