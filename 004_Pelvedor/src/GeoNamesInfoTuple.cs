namespace Pelvedor
{
	/// <summary>
	/// A place of GeoNames: its position, name and the image of its marker.
	/// </summary>
	class GeoNamesInfoTuple
	{
		public double Latitude;
		public double Longtitude;
		public string Naam;
		public string image;

		public static explicit operator GeoNamesInfoTuple(LatLngTuple position)
		{
			return new GeoNamesInfoTuple { Latitude = position.lat, Longtitude = position.lng, Naam = position.name, image = position.image };
		}
	}
}
