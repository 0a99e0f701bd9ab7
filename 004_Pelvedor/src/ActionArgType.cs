namespace Pelvedor
{
	/// <summary>
	/// The kind of value a logic action's argument holds.
	/// </summary>
	internal enum ActionArgType
	{
		String,
		Numeric,
		Bool,
		Date,
		Image
	}
}
