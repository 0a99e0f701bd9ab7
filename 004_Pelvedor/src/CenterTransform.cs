namespace Pelvedor
{
	/// <summary>
	/// Where a view's center goes within another view: the middle of an area of the size moved to.
	/// </summary>
	class CenterTransform
	{
		internal double X { get; private set; }
		internal double Y { get; private set; }

		internal CenterTransform Move(double x, double y)
		{
			X += x;
			Y += y;
			return this;
		}
	}
}
