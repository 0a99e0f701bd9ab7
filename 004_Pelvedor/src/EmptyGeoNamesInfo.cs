namespace Pelvedor
{
	/// <summary>
	/// A place GeoNames did not find: no name, at 0,0.
	/// </summary>
	class EmptyGeoNamesInfo
	{
		public double lat;
		public double lng;
		public string name = string.Empty;
	}
}
