// Stand-in of the iOS SDK: the delegate protocol of a map view.
using System;
using Foundation;
using ObjCRuntime;

namespace MapKit
{
	public interface IMKMapViewDelegate : INativeObject
	{
	}

	public class MKMapViewDelegate : NSObject, IMKMapViewDelegate
	{
		public MKMapViewDelegate () { }
		protected internal MKMapViewDelegate (IntPtr handle) : base (handle) { }

		public virtual MKAnnotationView GetViewForAnnotation (MKMapView mapView, IMKAnnotation annotation) => null;
		public virtual void DidSelectAnnotationView (MKMapView mapView, MKAnnotationView view) { }
		public virtual void DidUpdateUserLocation (MKMapView mapView, MKUserLocation userLocation) { }
		public virtual void DidDeselectAnnotationView (MKMapView mapView, MKAnnotationView view) { }
		public virtual void CalloutAccessoryControlTapped (MKMapView mapView, MKAnnotationView view, UIKit.UIControl control) { }
		public virtual void ChangedDragState (MKMapView mapView, MKAnnotationView annotationView, MKAnnotationViewDragState newState, MKAnnotationViewDragState oldState) { }
	}
}
