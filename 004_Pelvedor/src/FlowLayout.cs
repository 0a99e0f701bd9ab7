namespace Pelvedor
{
	/// <summary>
	/// The direction a flow layout packs its views in.
	/// </summary>
	internal enum FlowLayout
	{
		leftright,
		rightleft
	}
}
