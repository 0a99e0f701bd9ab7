namespace Pelvedor
{
	/// <summary>
	/// Where a layout puts itself in the room its parent gives it.
	/// </summary>
	enum Gravity
	{
		AlignLeft = 0,
		AlignRight = 1,
	}
}
