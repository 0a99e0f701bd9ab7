/*
 * A MapKit annotation that holds one coordinate, a title, a subtitle and the LocatieItem it
 * belongs to, all taken from the constructor.
 */
using CoreLocation;
using Foundation;
using MapKit;

namespace Pelvedor
{
	partial class LocationPinMarker : MKAnnotation
	{
		string title;
		string subtitle;
		CLLocationCoordinate2D coordinate;
		LocatieItem item;

		internal LocatieItem Item
		{
			set { item = value; }
		}

		internal LocationPinMarker (CLLocationCoordinate2D coordinate, string title, string subtitle, LocatieItem item)
		{
			this.coordinate = coordinate;
			this.title = title;
			this.subtitle = subtitle;
			Item = item;
		}

		/// <summary>
		/// Wrapping the assignment in WillChangeValue and DidChangeValue sends key-value observing
		/// notices for "coordinate", so an observing map view can move the pin. The key must match
		/// the native property name.
		/// </summary>
		public override void SetCoordinate (CLLocationCoordinate2D value)
		{
			WillChangeValue("coordinate");
			coordinate = value;
			DidChangeValue("coordinate");
		}

		public override CLLocationCoordinate2D Coordinate
		{
			get { return coordinate; }
		}

		public override string Title
		{
			get {return title;}
		}

		public override string Subtitle
		{
			get { return subtitle;}
		}
	}
}
