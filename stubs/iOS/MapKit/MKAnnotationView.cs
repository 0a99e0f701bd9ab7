// Stand-in of the iOS SDK: the view of a map annotation.
using CoreGraphics;
using UIKit;

namespace MapKit
{
	public class MKAnnotationView : UIView
	{
		public MKAnnotationView () { }
		public MKAnnotationView (CGRect frame) : base (frame) { }
	}
}
