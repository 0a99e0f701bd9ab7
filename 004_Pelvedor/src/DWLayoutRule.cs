namespace Pelvedor
{
	/// <summary>
	/// How a linear layout stacks its children, and how a child fills its slot.
	/// </summary>
	internal enum DWLayoutRule
	{
		Vertical,
		Horizontal,
		FullFill
	}
}
