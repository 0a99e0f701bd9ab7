namespace Pelvedor
{
	/// <summary>
	/// A named value passed along with a tracked event, such as the tab chosen in a list.
	/// </summary>
	internal class Segment
	{
		public string Name { get; set; }

		public int Value { get; set; }
	}
}
