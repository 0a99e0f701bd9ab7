// Stand-in of the iOS SDK: map points and rectangles in projection units.
namespace MapKit
{
	public struct MKMapPoint
	{
		public double X;
		public double Y;

		public MKMapPoint (double x, double y) { X = x; Y = y; }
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
