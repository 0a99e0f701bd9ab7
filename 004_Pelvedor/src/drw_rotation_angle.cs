namespace Pelvedor
{
	/// <summary>
	/// The four turns of a card laid around a stack, a quarter turn apart.
	/// </summary>
	enum drw_rotation_angle
	{
		up,
		left,
		down,
		right
	}
}
