namespace Pelvedor
{
	/// <summary>
	/// Positions of an item's property values in its Content.
	/// </summary>
	enum ApplicationItemProperties
	{
		Caption
	}
}
