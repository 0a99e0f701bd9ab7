// Stand-in of the iOS SDK: a latitude and longitude.
namespace CoreLocation
{
	public struct CLLocationCoordinate2D
	{
		public double Latitude;
		public double Longitude;

		public CLLocationCoordinate2D (double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

		public bool IsValid () => Latitude >= -90 && Latitude <= 90 && Longitude >= -180 && Longitude <= 180;
	}
}
