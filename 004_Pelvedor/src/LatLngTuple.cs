namespace Pelvedor
{
	/// <summary>
	/// A position as GeoNames gives it, with the name and image of the place when it has them.
	/// </summary>
	class LatLngTuple
	{
		public double lat;
		public double lng;
		public string name;
		public string image;
	}
}
