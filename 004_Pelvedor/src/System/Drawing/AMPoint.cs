namespace System.Drawing
{
	/// <summary>
	/// A place in points (left and top), as AMSize is a size.
	/// </summary>
	internal class AMPoint
	{
		public int X { get; set; }

		public float Y { get; set; }
	}
}
