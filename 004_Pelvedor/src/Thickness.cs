namespace Pelvedor
{
	/// <summary>
	/// A margin given left, top, right, bottom.
	/// </summary>
	class Thickness : DWPadding
	{
		public Thickness(double left, double top, double right, double bottom)
			: base(top, right, bottom, left)
		{
		}
	}
}
