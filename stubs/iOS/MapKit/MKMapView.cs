// Stand-in of the iOS SDK: a map view; no map is shown.
using CoreGraphics;
using UIKit;

namespace MapKit
{
	public class MKMapView : UIView
	{
		public MKMapView () { }
		public MKMapView (CGRect frame) : base (frame) { }
	}
}
