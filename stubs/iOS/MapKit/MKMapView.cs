// Stand-in of the iOS SDK: a map view; no map is shown. It keeps its annotations, region, center
// and flags; the user location has no fix, as on a device without GPS, until the host gives the device one
// (CLLocationManager.SetDeviceLocation): a map that shows the user location then reports it.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using CoreLocation;
using Foundation;
using UIKit;

namespace MapKit
{
	public enum MKMapType : ulong
	{
		Standard = 0,
		Satellite = 1,
		Hybrid = 2,
		SatelliteFlyover = 3,
		HybridFlyover = 4,
		MutedStandard = 5,
	}

	public struct MKCoordinateSpan
	{
		public double LatitudeDelta;
		public double LongitudeDelta;

		public MKCoordinateSpan (double latitudeDelta, double longitudeDelta)
		{
			LatitudeDelta = latitudeDelta;
			LongitudeDelta = longitudeDelta;
		}
	}

	public struct MKCoordinateRegion
	{
		public CLLocationCoordinate2D Center;
		public MKCoordinateSpan Span;

		public MKCoordinateRegion (CLLocationCoordinate2D center, MKCoordinateSpan span)
		{
			Center = center;
			Span = span;
		}
	}

	public class MKUserLocation : MKAnnotation
	{
		public override CLLocationCoordinate2D Coordinate => CLLocationManager.DeviceLocation?.Coordinate ?? new CLLocationCoordinate2D ();
		public virtual CLLocation Location => CLLocationManager.DeviceLocation;
		public virtual bool Updating => CLLocationManager.DeviceLocation != null;
	}

	public class MKUserLocationEventArgs : EventArgs
	{
		public MKUserLocationEventArgs (MKUserLocation userLocation) { UserLocation = userLocation; }

		public MKUserLocation UserLocation { get; set; }
	}

	public class MKMapView : UIView
	{
		readonly List<IMKAnnotation> annotations = new List<IMKAnnotation> ();
		readonly Dictionary<string, MKAnnotationView> reusable = new Dictionary<string, MKAnnotationView> ();
		MKCoordinateRegion region = new MKCoordinateRegion (new CLLocationCoordinate2D (), new MKCoordinateSpan (180, 360));

		public MKMapView () { }
		public MKMapView (CGRect frame) : base (frame) { }
		public MKMapView (NSCoder coder) : base (coder) { }
		protected internal MKMapView (IntPtr handle) : base (handle) { }

		public virtual IMKMapViewDelegate Delegate { get; set; }
		public virtual MKMapType MapType { get; set; } = MKMapType.Standard;
		bool showsUserLocation;

		/// <summary>A map showing the user location reports each fix of the device (the delegate and DidUpdateUserLocation).</summary>
		public virtual bool ShowsUserLocation {
			get => showsUserLocation;
			set {
				if (value == showsUserLocation)
					return;
				showsUserLocation = value;
				if (value) {
					CLLocationManager.DeviceLocationChanged += HandleDeviceLocationChanged;
					if (CLLocationManager.DeviceLocation != null)
						BeginInvokeOnMainThread (() => HandleDeviceLocationChanged (null, EventArgs.Empty));
				} else {
					CLLocationManager.DeviceLocationChanged -= HandleDeviceLocationChanged;
				}
			}
		}

		public event EventHandler<MKUserLocationEventArgs> DidUpdateUserLocation;

		void HandleDeviceLocationChanged (object sender, EventArgs e)
		{
			if (!showsUserLocation || CLLocationManager.DeviceLocation == null)
				return;
			(Delegate as MKMapViewDelegate)?.DidUpdateUserLocation (this, UserLocation);
			DidUpdateUserLocation?.Invoke (this, new MKUserLocationEventArgs (UserLocation));
		}
		public virtual bool ZoomEnabled { get; set; } = true;
		public virtual bool RotateEnabled { get; set; } = true;
		public virtual bool PitchEnabled { get; set; } = true;
		public virtual bool ScrollEnabled { get; set; } = true;
		public virtual MKUserLocation UserLocation { get; } = new MKUserLocation ();

		public virtual IMKAnnotation [] Annotations => annotations.ToArray ();

		public virtual MKCoordinateRegion Region { get => region; set => region = value; }
		public virtual void SetRegion (MKCoordinateRegion region, bool animated) => this.region = region;

		public virtual CLLocationCoordinate2D CenterCoordinate { get => region.Center; set => region.Center = value; }
		public virtual void SetCenterCoordinate (CLLocationCoordinate2D coordinate, bool animated) => region.Center = coordinate;

		public virtual void AddAnnotation (IMKAnnotation annotation)
		{
			if (annotation != null)
				annotations.Add (annotation);
		}

		public virtual void AddAnnotations (params IMKAnnotation [] annotations)
		{
			foreach (var a in annotations ?? new IMKAnnotation [0])
				AddAnnotation (a);
		}

		public virtual void RemoveAnnotation (IMKAnnotation annotation) => annotations.Remove (annotation);

		readonly List<IMKOverlay> overlays = new List<IMKOverlay> ();
		readonly List<IMKAnnotation> selected = new List<IMKAnnotation> ();

		public virtual MKMapRect VisibleMapRect { get; set; }
		public virtual MKRendererForOverlayDelegate OverlayRenderer { get; set; }

		public virtual void AddOverlays (IMKOverlay [] overlays, MKOverlayLevel level) => this.overlays.AddRange (overlays ?? new IMKOverlay [0]);
		public virtual void RemoveOverlays (IMKOverlay [] overlays)
		{
			foreach (var o in overlays ?? new IMKOverlay [0])
				this.overlays.Remove (o);
		}

		public virtual void SetVisibleMapRect (MKMapRect mapRect, UIEdgeInsets edgePadding, bool animate) => VisibleMapRect = mapRect;

		/// <summary>Selects the annotation; the delegate is told, as when the user taps its pin.</summary>
		public virtual void SelectAnnotation (IMKAnnotation annotation, bool animated)
		{
			if (annotation == null)
				return;
			selected.Clear ();
			selected.Add (annotation);
			var view = ViewForAnnotation (annotation);
			if (view != null)
				(Delegate as MKMapViewDelegate)?.DidSelectAnnotationView (this, view);
		}

		public virtual MKAnnotationView ViewForAnnotation (IMKAnnotation annotation)
		{
			if (annotation == null || !annotations.Contains (annotation))
				return null;
			return (Delegate as MKMapViewDelegate)?.GetViewForAnnotation (this, annotation) ?? new MKAnnotationView (annotation, null);
		}

		public virtual void RemoveAnnotations (params IMKAnnotation [] annotations)
		{
			foreach (var a in (annotations ?? new IMKAnnotation [0]).ToArray ())
				this.annotations.Remove (a);
		}

		public virtual MKAnnotationView DequeueReusableAnnotation (string withViewIdentifier)
		{
			MKAnnotationView view;
			return withViewIdentifier != null && reusable.TryGetValue (withViewIdentifier, out view) ? view : null;
		}

		/// <summary>
		/// Linear mapping of the point in the view onto the shown region.
		/// </summary>
		public virtual CLLocationCoordinate2D ConvertPoint (CGPoint point, UIView toCoordinateFromView)
		{
			var p = toCoordinateFromView != null && toCoordinateFromView != this ? toCoordinateFromView.ConvertPointToView (point, this) : point;
			var w = (double) Bounds.Width;
			var h = (double) Bounds.Height;
			var lng = region.Center.Longitude + (w > 0 ? ((double) p.X / w - 0.5) * region.Span.LongitudeDelta : 0);
			var lat = region.Center.Latitude - (h > 0 ? ((double) p.Y / h - 0.5) * region.Span.LatitudeDelta : 0);
			return new CLLocationCoordinate2D (lat, lng);
		}
	}
}
