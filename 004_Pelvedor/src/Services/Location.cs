/*
 * Supplies a RegionEventArgs with zero latitude, longitude and radius and no name.
 */
namespace Pelvedor.Services
{
	internal class Location : RegionEventArgs
	{
		public Location()
			: base(0, 0, 0, null)
		{
		}
	}
}
