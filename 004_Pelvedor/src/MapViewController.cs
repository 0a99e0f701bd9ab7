using System;

using CoreGraphics;
using CoreLocation;
using MapKit;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// This attribute registers the class under the widget name "Locatiemelder".
	/// </summary>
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

		public override void ViewDidLoad ()
		{
		}

		/// <summary>
		/// This handler uses the stored zoom level, so a level of 0 opens the location without zoom
		/// options.
		/// </summary>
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
