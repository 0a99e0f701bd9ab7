// Stand-in of the iOS SDK: map points and rectangles in projection units.
namespace MapKit
{
	public struct MKMapPoint
	{
		public double X;
		public double Y;

		public MKMapPoint (double x, double y) { X = x; Y = y; }

		/// <summary>Spherical Mercator projection onto a world 2^28 units wide, as MapKit's.</summary>
		public static MKMapPoint FromCoordinate (CoreLocation.CLLocationCoordinate2D coordinate)
		{
			const double world = 268435456.0;
			var x = (coordinate.Longitude + 180.0) / 360.0 * world;
			var sin = System.Math.Sin (coordinate.Latitude * System.Math.PI / 180.0);
			var y = (0.5 - System.Math.Log ((1 + sin) / (1 - sin)) / (4 * System.Math.PI)) * world;
			return new MKMapPoint (x, y);
		}
	}

	public struct MKMapSize
	{
		public double Width;
		public double Height;

		public MKMapSize (double width, double height) { Width = width; Height = height; }
	}

	public struct MKMapRect
	{
		public MKMapPoint Origin;
		public MKMapSize Size;

		public MKMapRect (double x, double y, double width, double height) { Origin = new MKMapPoint (x, y); Size = new MKMapSize (width, height); }
	}
}
