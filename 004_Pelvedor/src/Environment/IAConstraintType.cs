namespace Environment
{
	/// <summary>
	/// Whether a constraint sets a side's least, most or exact size.
	/// </summary>
	internal enum IAConstraintType
	{
		Exact,
		Minimum,
		Maximum,
	}
}
