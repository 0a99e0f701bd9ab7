// Stand-in of the iOS SDK: a map annotation and its protocol.
using CoreLocation;
using Foundation;
using ObjCRuntime;

namespace MapKit
{
	public interface IMKAnnotation : INativeObject
	{
	}

	public abstract class MKAnnotation : NSObject, IMKAnnotation
	{
		public abstract CLLocationCoordinate2D Coordinate { get; }
		public virtual string Title => null;
		public virtual string Subtitle => null;
		public virtual void SetCoordinate (CLLocationCoordinate2D value) { }
	}
}
