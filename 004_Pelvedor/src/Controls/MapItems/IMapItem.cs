namespace Pelvedor.Controls.MapItems
{
	/// <summary>
	/// A place shown on a map: its position and title.
	/// </summary>
	interface IMapItem
	{
		double Latitude { get; }
		double Longitude { get; }
		string Title { get; }
	}
}
