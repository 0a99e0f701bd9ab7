// Stand-in of the iOS SDK: a boxed value (rectangles, points, sizes).
using CoreGraphics;

namespace Foundation
{
	public class NSValue : NSObject
	{
		readonly object boxed;

		protected NSValue () { }
		NSValue (object boxed) { this.boxed = boxed; }

		public static NSValue FromCGRect (CGRect rect) => new NSValue (rect);
		public static NSValue FromCGPoint (CGPoint point) => new NSValue (point);
		public static NSValue FromCGSize (CGSize size) => new NSValue (size);

		public CGRect CGRectValue => boxed is CGRect r ? r : CGRect.Empty;
		public CGPoint CGPointValue => boxed is CGPoint p ? p : CGPoint.Empty;
		public CGSize CGSizeValue => boxed is CGSize s ? s : CGSize.Empty;

		public override bool Equals (object obj) => obj is NSValue v && boxed != null && boxed.Equals (v.boxed);
		public override int GetHashCode () => boxed?.GetHashCode () ?? 0;
		public override string ToString () => boxed?.ToString () ?? base.ToString ();
	}
}
