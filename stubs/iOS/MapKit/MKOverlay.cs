// Stand-in of the iOS SDK: map overlays (routes), their renderers, placemarks and the map view's event arguments; nothing is drawn.
using System;
using System.Linq;
using CoreLocation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace MapKit
{
	public interface IMKOverlay : IMKAnnotation
	{
	}

	public enum MKOverlayLevel : long
	{
		AboveRoads = 0,
		AboveLabels = 1
	}

	public delegate MKOverlayRenderer MKRendererForOverlayDelegate (MKMapView mapView, IMKOverlay overlay);

	public class MKPolyline : MKShape, IMKOverlay
	{
		public MKMapPoint [] Points { get; private set; } = new MKMapPoint [0];

		public static MKPolyline FromPoints (MKMapPoint [] points) => new MKPolyline { Points = points ?? new MKMapPoint [0] };
	}

	public class MKCircle : MKShape, IMKOverlay
	{
		public double Radius { get; private set; }

		public static MKCircle Circle (CLLocationCoordinate2D withcenterCoordinate, double radius)
		{
			var circle = new MKCircle { Radius = radius };
			circle.SetCoordinate (withcenterCoordinate);
			return circle;
		}
	}

	public class MKCircleView : UIView
	{
		public MKCircle Circle { get; private set; }

		public MKCircleView (MKCircle circle) { Circle = circle; }
	}

	public class MKOverlayRenderer : NSObject
	{
		public MKOverlayRenderer (IMKOverlay overlay) { Overlay = overlay; }

		public virtual IMKOverlay Overlay { get; }
	}

	public class MKPolylineRenderer : MKOverlayRenderer
	{
		public MKPolylineRenderer (MKPolyline polyline) : base (polyline) { }

		public virtual UIColor StrokeColor { get; set; }
		public virtual nfloat LineWidth { get; set; }
	}

	public class MKPlacemark : MKAnnotation
	{
		readonly CLLocationCoordinate2D coordinate;

		public MKPlacemark (CLLocationCoordinate2D coordinate) { this.coordinate = coordinate; }

		public override CLLocationCoordinate2D Coordinate => coordinate;
	}

	public class MKAnnotationViewEventArgs : EventArgs
	{
		public MKAnnotationViewEventArgs (MKAnnotationView view) { View = view; }

		public MKAnnotationView View { get; }
	}

	public class MKMapViewAccessoryTappedEventArgs : EventArgs
	{
		public MKMapViewAccessoryTappedEventArgs (MKAnnotationView view, UIControl control)
		{
			View = view;
			Control = control;
		}

		public MKAnnotationView View { get; }
		public UIControl Control { get; }
	}
}
