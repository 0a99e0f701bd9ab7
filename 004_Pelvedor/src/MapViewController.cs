/*
 * A map screen that reads a place from its item and puts a pin and a close region on it. A Route
 * button hands the place and zoom to LocatieInfo, which offers the maps apps. With no readable
 * place, the map follows the user's location instead.
 */
using System;

using CoreGraphics;
using CoreLocation;
using MapKit;
using UIKit;

namespace Pelvedor
{
	[Widget ("Locatiemelder")]
	class MapViewController : WidgetBase
	{
		MKMapView mapView;
		string title;
		string subtitle;
		double zoomlevel;
		LocatieInfo locatieInfo;

		public MapViewController() : base()
		{
		}

		public MapViewController(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// The map of the item's place (its Latitude and Longitude, named by its Naam or caption,
		/// Adres and Woonplaats under it) with the user's location on it; ZoomLevel is the zoom the
		/// maps app opens with. Without a place the map follows the user.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			var item = ApplicationItem;
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			double latitude = 0, longitude = 0;
			// The single & makes both TryParse calls run once the item is non-null. Parsing uses
			// the invariant culture, so Latitude "52.1" with Longitude "4.3" gives a place, but
			// "52,1" or a missing Longitude makes hasPlace false.
			var hasPlace = item != null
				&& double.TryParse (item ["Latitude"], System.Globalization.NumberStyles.Float, inv, out latitude)
				& double.TryParse (item ["Longitude"], System.Globalization.NumberStyles.Float, inv, out longitude);
			title = item? ["Naam"] ?? item?.Caption;
			// Null parts join as empty text, and the trim removes any leftover separator. Adres
			// "Dorpsstraat 1" with no Woonplaats gives "Dorpsstraat 1, ", which trims to
			// "Dorpsstraat 1". With both missing, the result is "".
			subtitle = string.Join (", ", new [] { item? ["Adres"], item? ["Woonplaats"] }).Trim (',', ' ');
			// A missing or unreadable ZoomLevel leaves zoomlevel at 0, and LocatieInfo then builds
			// its map links without a zoom value.
			double.TryParse (item? ["ZoomLevel"], System.Globalization.NumberStyles.Float, inv, out zoomlevel);
			locatieInfo = new LocatieInfo {
				Naam = title,
				Latitude = latitude,
				Longtitude = longitude,
				Adres = item? ["Adres"],
				Woonplaats = item? ["Woonplaats"],
				Website = item? ["Website"]
			};

			mapView = new MKMapView (View.Bounds);
			mapView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
			mapView.ShowsUserLocation = true;
			if (hasPlace) {
				var place = new CLLocationCoordinate2D (latitude, longitude);
				mapView.AddAnnotation (new MKPointAnnotation { Coordinate = place, Title = title, Subtitle = subtitle });
				// The region is a span of 0.05 degrees in both directions around the pin, set
				// without animation.
				mapView.SetRegion (new MKCoordinateRegion (place, new MKCoordinateSpan (0.05, 0.05)), false);
			} else {
				// Each location update recenters the map on the user, with animation.
				mapView.DidUpdateUserLocation += (sender, e) => mapView.SetCenterCoordinate (e.UserLocation.Coordinate, true);
			}
			View.AddSubview (mapView);

			if (hasPlace) {
				var button = UIButton.FromType (UIButtonType.System);
				button.SetTitle ("Route", UIControlState.Normal);
				// A full-width bar 44 points high along the bottom edge. Its flexible top margin
				// keeps it at the bottom when the view resizes.
				button.Frame = new CGRect (0, View.Bounds.Height - 44, View.Bounds.Width, 44);
				button.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;
				button.TouchUpInside += OpenLocationInGoogleMaps;
				View.AddSubview (button);
			}
		}

		void OpenLocationInGoogleMaps(object sender, EventArgs e) {
			this.locatieInfo.OpenInGoogleMaps (zoomlevel);
		}

		void MapViewCustomGestureRecognizerRecognized (object s, EventArgs e)
		{
		}

		void IsClickedInSuperView()
		{
		}

		internal class HalveTouchableView : UIView
		{
			public HalveTouchableView()
			{
			}

			public HalveTouchableView (IntPtr ptr) : base (ptr)
			{
			}

			public HalveTouchableView(CGRect rect) : base(rect)
			{
			}
		}
	}
}
